// Stand-in for Unity's AndroidJavaProxy: a C# object implementing a Java interface; the Java side (a replacement) calls Invoke with the method's name.
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaProxy
    {
        /// <summary>The Java interface's binary name.</summary>
        public readonly string javaInterface;

        public AndroidJavaProxy(string javaInterface)
        {
            this.javaInterface = javaInterface;
        }

        /// <summary>Runs the subclass's method of that name that takes these arguments.</summary>
        public virtual object Invoke(string methodName, params object[] args)
        {
            args = args ?? new object[0];
            MethodBase method = AndroidJavaObject.Pick(GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).Where(m => m.Name == methodName), args);
            if (method == null)
            {
                throw new AndroidJavaException("No such proxy method: " + GetType() + "." + methodName + " for " + javaInterface);
            }
            return AndroidJavaObject.Run(method, this, args);
        }
    }
}
