using UnityEngine;

namespace IVR
{
    public static class AndroidJavaObjectExtensions
    {
        /// <summary>
        /// Calls the Java object's method of that name and gives its result.
        /// </summary>
        public static T Interface_javaobjcall<T>( this AndroidJavaObject javaObject, string methodName, params object[] args )
        {
            return javaObject.Call<T>( methodName, args );
        }
    }
}
