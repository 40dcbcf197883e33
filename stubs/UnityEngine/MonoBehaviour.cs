// Stand-in for Unity's MonoBehaviour: script messages found by name, coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        internal static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            if (methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length <= 1) { found = m; break; }
                }
            }
            return methods[key] = found;
        }

        /// <summary>Calls the script's method of that name, if it has one; an IEnumerator result runs as a coroutine.</summary>
        internal bool Message(string method, object value = null)
        {
            MethodInfo m = FindMethod(GetType(), method);
            if (m == null) return false;
            object result;
            try
            {
                result = m.Invoke(this, m.GetParameters().Length == 0 ? new object[0] : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return true;
            }
            if (result is IEnumerator routine) StartCoroutine(routine);
            return true;
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine(this, routine);
            coroutines.Add(c);
            c.Advance();
            return c;
        }

        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            MethodInfo m = FindMethod(GetType(), methodName);
            return StartCoroutine((IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? new object[0] : new[] { value }));
        }

        public void StopCoroutine(Coroutine routine) { routine?.Stop(); }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.Runs(routine)) c.Stop();
            }
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.method == methodName) c.Stop();
            }
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                c.Stop();
            }
        }

        public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1); }

        public void InvokeRepeating(string methodName, float time, float repeatRate) { StartCoroutine(Invoking(methodName, time, repeatRate)).method = "Invoke:" + methodName; }

        IEnumerator Invoking(string methodName, float time, float repeatRate)
        {
            yield return new WaitForSeconds(time);
            do
            {
                Message(methodName);
                if (repeatRate >= 0) yield return new WaitForSeconds(repeatRate);
            }
            while (repeatRate >= 0);
        }

        public void CancelInvoke() { foreach (Coroutine c in coroutines.ToArray()) if (c.method?.StartsWith("Invoke:") == true) c.Stop(); }

        public void CancelInvoke(string methodName) { StopCoroutine("Invoke:" + methodName); }

        public bool IsInvoking(string methodName) { return coroutines.Exists(c => c.method == "Invoke:" + methodName); }

        public static void print(object message) { Debug.Log(message); }
    }
}
