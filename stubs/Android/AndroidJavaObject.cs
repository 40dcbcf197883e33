// Stand-in for Unity's AndroidJavaObject: a Java object, here an instance of the C# replacement registered under the Java class name (JavaClassAttribute), reached by reflection.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        /// <summary>The replacement object; null for a class.</summary>
        readonly object obj;
        readonly Type type;

        /// <summary>Creates the replacement through its constructor that takes these arguments.</summary>
        public AndroidJavaObject(string className, params object[] args)
        {
            // Unity creates the Java object through JNI, but this stub finds the C# type
            // registered under the class name and builds an instance of it by reflection, so the
            // object exists only in C#.
            type = JavaClassAttribute.Find(className);
            args = Unwrap(args);
            MethodBase constructor = Pick(type.GetConstructors(), args);
            if (constructor == null)
            {
                throw new AndroidJavaException("java.lang.NoSuchMethodError: no constructor of " + className + " for these arguments");
            }
            obj = Invoke(constructor, null, args);
        }

        internal AndroidJavaObject(Type type, object obj)
        {
            this.type = type;
            this.obj = obj;
        }

        public void Call(string methodName, params object[] args) { Dispatch(obj, methodName, args); }

        public T Call<T>(string methodName, params object[] args) { return Wrap<T>(Dispatch(obj, methodName, args)); }

        public void CallStatic(string methodName, params object[] args) { Dispatch(null, methodName, args); }

        public T CallStatic<T>(string methodName, params object[] args) { return Wrap<T>(Dispatch(null, methodName, args)); }

        public T Get<T>(string fieldName) { return Wrap<T>(Field(obj, fieldName).GetValue(obj)); }

        public void Set<T>(string fieldName, T val) { Field(obj, fieldName).SetValue(obj, Unwrap(new object[] { val })[0]); }

        public T GetStatic<T>(string fieldName) { return Wrap<T>(Field(null, fieldName).GetValue(null)); }

        public void SetStatic<T>(string fieldName, T val) { Field(null, fieldName).SetValue(null, Unwrap(new object[] { val })[0]); }

        static BindingFlags Flags(object target) { return BindingFlags.Public | (target == null ? BindingFlags.Static : BindingFlags.Instance); }

        object Dispatch(object target, string name, object[] args)
        {
            args = Unwrap(args);
            // Unity finds the Java method through JNI by a signature built from the argument
            // types, but this stub chooses among the replacement type's public C# methods of that
            // name, preferring an exact fit over one that needs a primitive conversion.
            MethodBase method = Pick(type.GetMethods(Flags(target)).Where(m => m.Name == name), args);
            if (method == null)
            {
                throw new AndroidJavaException("java.lang.NoSuchMethodError: " + name + " in " + JavaClassAttribute.NameOf(type));
            }
            return Invoke(method, target, args);
        }

        FieldInfo Field(object target, string name)
        {
            FieldInfo field = type.GetField(name, Flags(target));
            if (field == null)
            {
                throw new AndroidJavaException("java.lang.NoSuchFieldError: " + name + " in " + JavaClassAttribute.NameOf(type));
            }
            return field;
        }

        /// <summary>Java objects reach the replacement as their C# objects (a class as its Type); the rest as they are.</summary>
        static object[] Unwrap(object[] args)
        {
            return (args ?? new object[] { null }).Select(a => a is AndroidJavaObject j ? (j.obj ?? j.type) : a).ToArray();
        }

        /// <summary>A returned replacement object comes back as an AndroidJavaObject; strings, primitives and arrays as they are.</summary>
        static T Wrap<T>(object result)
        {
            if (result == null)
            {
                return default(T);
            }
            if (typeof(AndroidJavaObject).IsAssignableFrom(typeof(T)) && !(result is AndroidJavaObject))
            {
                result = new AndroidJavaObject(result.GetType(), result);
            }
            else if (typeof(T).IsPrimitive && result.GetType() != typeof(T))
            {
                result = Convert.ChangeType(result, typeof(T));
            }
            return (T)result;
        }

        /// <summary>An exception of the replacement comes out as a Java exception does.</summary>
        static object Invoke(MethodBase method, object target, object[] args)
        {
            try
            {
                return Run(method, target, args);
            }
            catch (Exception e) when (!(e is AndroidJavaException))
            {
                throw new AndroidJavaException(e.GetType().Name + ": " + e.Message, e);
            }
        }

        /// <summary>The method (or constructor) whose parameters take these arguments; an exact fit before
        /// one that needs a Java widening (e.g. int to float).</summary>
        internal static MethodBase Pick(IEnumerable<MethodBase> candidates, object[] args)
        {
            return candidates.Where(m => Fit(m.GetParameters(), args) > 0).OrderByDescending(m => Fit(m.GetParameters(), args)).FirstOrDefault();
        }

        static int Fit(ParameterInfo[] parameters, object[] args)
        {
            if (parameters.Length != args.Length)
            {
                return 0;
            }
            int fit = 2;
            for (int i = 0; i < args.Length; i++)
            {
                Type p = parameters[i].ParameterType;
                if (args[i] == null ? !p.IsValueType : p.IsInstanceOfType(args[i]))
                {
                    continue;
                }
                if (args[i] == null || !p.IsPrimitive || !args[i].GetType().IsPrimitive)
                {
                    return 0;
                }
                fit = 1;
            }
            return fit;
        }

        internal static object Run(MethodBase method, object target, object[] args)
        {
            ParameterInfo[] parameters = method.GetParameters();
            object[] values = args.Select((a, i) => a == null || parameters[i].ParameterType.IsInstanceOfType(a) ? a : Convert.ChangeType(a, parameters[i].ParameterType)).ToArray();
            try
            {
                ConstructorInfo constructor = method as ConstructorInfo;
                return constructor != null ? constructor.Invoke(values) : method.Invoke(target, values);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }
    }
}
