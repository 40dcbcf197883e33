// Stand-in for Unity's AndroidJavaException: a Java exception (here also a missing class, method or field) surfacing in C#.
using System;

namespace UnityEngine
{
    public sealed class AndroidJavaException : Exception
    {
        internal AndroidJavaException(string message, Exception inner = null) : base(message, inner)
        {
        }
    }
}
