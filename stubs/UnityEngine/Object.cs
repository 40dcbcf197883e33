// Stand-in for Unity's Object: identity, null after Destroy, Instantiate and DontDestroyOnLoad.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        int id = ++nextId;
        internal bool destroyed;
        string objectName = "";

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public int GetInstanceID() { return id; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }

        public override int GetHashCode() { return id; }

        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        /// <summary>Destroys at the end of the frame, or after t seconds.</summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            if (IsNull(obj)) return;
            EngineLoop.DestroyLater(obj, t);
        }

        public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) obj.DestroyNow(); }

        internal virtual void DestroyNow() { destroyed = true; }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // Unity warns and keeps nothing for an object that is not a root; this stub marks the
            // object's whole root hierarchy to be kept.
            if (go != null) go.transform.root.gameObject.keepOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }

        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }

        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (GameObject go in GameObject.All.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                found.AddRange(go.components.Where(c => type.IsInstanceOfType(c) && !(c is Behaviour b && !b.enabled)));
            }
            return found.ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

        /// <summary>A copy: a GameObject with its children and components, references inside the
        /// copy pointed at the copy; any other object field by field.</summary>
        public static Object Instantiate(Object original)
        {
            if (original is GameObject go) return CopyTree(go);
            // Unlike Unity, where instantiating a component copies its whole GameObject and
            // returns the copy's component, this stub copies a component field by field, and the
            // copy stays on the original's GameObject.
            var copy = (Object)original.MemberwiseClone();
            copy.id = ++nextId;
            copy.name = original.name + "(Clone)";
            return copy;
        }

        static GameObject CopyTree(GameObject original)
        {
            var map = new Dictionary<Object, Object>();
            GameObject root = CopyObject(original, null, map);
            root.name = original.name + "(Clone)";
            foreach (var pair in map)
            {
                if (pair.Key is Component) Remap(pair.Value, map);
            }
            root.Activate();
            return root;
        }

        static GameObject CopyObject(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(original.name, original.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0], false);
            go.tag = original.tag;
            go.layer = original.layer;
            go.activeSelf = original.activeSelf;
            map[original] = go;
            map[original.transform] = go.transform;
            go.transform.CopyLocal(original.transform);
            if (parent != null) go.transform.SetParent(parent, false);
            foreach (Component c in original.components)
            {
                if (c is Transform) continue;
                map[c] = go.AttachCopy(c);
            }
            foreach (Transform child in original.transform.children.ToArray())
            {
                CopyObject(child.gameObject, go.transform, map);
            }
            return go;
        }

        internal static IEnumerable<FieldInfo> Fields(Type t)
        {
            for (; t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    yield return f;
                }
            }
        }

        /// <summary>Project components get their serialized fields copied (public or
        /// [SerializeField]); stand-in components keep all of their state.</summary>
        internal static void CopyFields(Component from, Component to)
        {
            bool stub = from.GetType().Assembly == typeof(Object).Assembly;
            foreach (FieldInfo f in Fields(from.GetType()))
            {
                if (f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                if (f.DeclaringType == typeof(Component) || f.DeclaringType == typeof(Behaviour) || f.DeclaringType == typeof(MonoBehaviour)) continue;
                if (stub || f.IsPublic || f.IsDefined(typeof(SerializeField), false))
                {
                    // Public readonly fields are copied here too, whereas Unity's serializer skips
                    // readonly fields.
                    f.SetValue(to, CopyValue(f.GetValue(from)));
                }
            }
        }

        static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        /// <summary>Plain [Serializable] objects are serialized values, not references.</summary>
        static bool IsPlain(object value)
        {
            return value != null && !(value is Object) && !(value is string) && !(value is IList) && value.GetType().IsClass && value.GetType().IsDefined(typeof(SerializableAttribute), false);
        }

        /// <summary>A field's value as a copy holds it: lists, arrays and plain serializable objects are copied, the rest shared.</summary>
        static object CopyValue(object value)
        {
            if (value is IList list && (value.GetType().IsArray ? ((Array)value).Rank == 1 : value.GetType().IsGenericType))
            {
                IList copy = value.GetType().IsArray ? (IList)Array.CreateInstance(value.GetType().GetElementType(), list.Count) : (IList)Activator.CreateInstance(value.GetType());
                for (int i = 0; i < list.Count; i++)
                {
                    if (copy.IsFixedSize) copy[i] = CopyValue(list[i]); else copy.Add(CopyValue(list[i]));
                }
                return copy;
            }
            if (!IsPlain(value)) return value;
            object plain = memberwiseClone.Invoke(value, null);
            foreach (FieldInfo f in plain.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                f.SetValue(plain, CopyValue(f.GetValue(plain)));
            }
            return plain;
        }

        /// <summary>As Unity's serializer does: a project component's serialized lists, arrays and strings
        /// start empty rather than null.</summary>
        internal static void SerializedDefaults(Component c)
        {
            if (c.GetType().Assembly == typeof(Object).Assembly) return;
            foreach (FieldInfo f in Fields(c.GetType()))
            {
                if (f.IsInitOnly || f.GetValue(c) != null || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                // Unity's serializer also gives a null field of a plain [Serializable] class a new
                // instance; this stub leaves such fields null.
                if (f.FieldType == typeof(string)) f.SetValue(c, "");
                else if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(f.FieldType));
            }
        }

        static void Remap(object target, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in target is Object ? Fields(target.GetType()) : target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                object value = f.GetValue(target);
                if (value is Object o && map.TryGetValue(o, out Object mapped)) f.SetValue(target, mapped);
                else if (value is Events.UnityEventBase ev) f.SetValue(target, ev.CopyFor(map));
                else if (IsPlain(value)) Remap(value, map);
                else if (value is IList list && !(value is string))
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (list[i] is Object e && map.TryGetValue(e, out Object m)) list[i] = m;
                        else if (IsPlain(list[i])) Remap(list[i], map);
                    }
                }
            }
        }
    }
}
