// Marks a C# replacement of a Java class (not a Unity API): AndroidJavaObject/AndroidJavaClass find it by the Java name.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class JavaClassAttribute : Attribute
    {
        static readonly Dictionary<string, Type> classes = new Dictionary<string, Type>();
        static readonly HashSet<Assembly> scanned = new HashSet<Assembly>();

        public readonly string name;

        public JavaClassAttribute(string name)
        {
            this.name = name;
        }

        /// <summary>The replacement registered as the Java class name; assemblies that refer to this one
        /// are read when first needed. An unknown name throws, as a missing Java class does.</summary>
        internal static Type Find(string name)
        {
            lock (classes)
            {
                if (!classes.ContainsKey(name))
                {
                    string own = typeof(JavaClassAttribute).Assembly.GetName().Name;
                    foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                    {
                        if (!scanned.Add(assembly) || (assembly.GetName().Name != own && !assembly.GetReferencedAssemblies().Any(r => r.Name == own)))
                        {
                            continue;
                        }
                        foreach (Type type in assembly.GetTypes())
                        {
                            foreach (JavaClassAttribute java in type.GetCustomAttributes(typeof(JavaClassAttribute), false))
                            {
                                classes[java.name] = type;
                            }
                        }
                    }
                }
                Type found;
                if (!classes.TryGetValue(name, out found))
                {
                    throw new AndroidJavaException("java.lang.ClassNotFoundException: " + name);
                }
                return found;
            }
        }

        /// <summary>The Java name a replacement is registered under.</summary>
        internal static string NameOf(Type type)
        {
            JavaClassAttribute java = (JavaClassAttribute)GetCustomAttribute(type, typeof(JavaClassAttribute));
            return java != null ? java.name : type.FullName;
        }
    }
}
