// Stand-in for Unity's UnityEvent family: listeners wired by the scene (persistent) or added in code, invoked in order.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public enum UnityEventCallState { Off, EditorAndRuntime, RuntimeOnly }

    public abstract class UnityEventBase
    {
        List<Delegate> persistent = new List<Delegate>();
        List<UnityEventCallState> states = new List<UnityEventCallState>();
        List<Delegate> runtime = new List<Delegate>();

        public void SetPersistentListenerState(int index, UnityEventCallState state) { states[index] = state; }

        public void RemoveAllListeners() { runtime.Clear(); }

        protected void AddPersistent(Delegate call)
        {
            persistent.Add(call);
            states.Add(UnityEventCallState.RuntimeOnly);
        }

        protected void Add(Delegate call) { runtime.Add(call); }

        protected void Remove(Delegate call) { runtime.Remove(call); }

        /// <summary>The calls to make now: the scene's wiring that is not switched off, then the code's listeners.</summary>
        protected Delegate[] Calls()
        {
            return persistent.Where((d, i) => states[i] != UnityEventCallState.Off).Concat(runtime).ToArray();
        }

        /// <summary>For Instantiate: a copy whose scene wiring points at the copied objects
        /// (a target, or an object a wired lambda holds); listeners added in code are not copied.</summary>
        internal UnityEventBase CopyFor(IDictionary<Object, Object> map)
        {
            var copy = (UnityEventBase)MemberwiseClone();
            copy.persistent = persistent.Select(d => Retarget(d, map)).ToList();
            copy.states = new List<UnityEventCallState>(states);
            copy.runtime = new List<Delegate>();
            return copy;
        }

        static Delegate Retarget(Delegate d, IDictionary<Object, Object> map)
        {
            object target = d.Target;
            if (target is Object o && map.TryGetValue(o, out Object mapped)) return Delegate.CreateDelegate(d.GetType(), mapped, d.Method);
            if (target == null || !target.GetType().IsDefined(typeof(CompilerGeneratedAttribute), false)) return d;
            object closure = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, null);
            foreach (FieldInfo f in target.GetType().GetFields())
            {
                if (f.GetValue(target) is Object held && map.TryGetValue(held, out Object heldCopy)) f.SetValue(closure, heldCopy);
            }
            return Delegate.CreateDelegate(d.GetType(), closure, d.Method);
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }

        public void RemoveListener(UnityAction call) { Remove(call); }

        /// <summary>Wires a call as the scene would (not a Unity runtime API: the start builds scenes with it).</summary>
        public void AddPersistentListener(UnityAction call) { AddPersistent(call); }

        public void Invoke()
        {
            foreach (UnityAction call in Calls())
            {
                call();
            }
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }

        public void RemoveListener(UnityAction<T0> call) { Remove(call); }

        /// <summary>Wires a call as the scene would (not a Unity runtime API: the start builds scenes with it).</summary>
        public void AddPersistentListener(UnityAction<T0> call) { AddPersistent(call); }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in Calls())
            {
                call(arg0);
            }
        }
    }
}
