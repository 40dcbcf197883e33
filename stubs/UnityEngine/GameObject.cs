// Stand-in for Unity's GameObject: a named node holding components, active or not, in a scene.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> All = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool keepOnLoad;
        bool active = true;

        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, new Type[0]) { }

        public GameObject(string name, params Type[] components) : this(name, components, true) { }

        internal GameObject(string name, Type[] types, bool awake)
        {
            this.name = name;
            Type transformType = types.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform);
            Attach((Component)Activator.CreateInstance(transformType, true));
            All.Add(this);
            foreach (Type t in types.Where(t => t != transformType))
            {
                AddComponent(t);
            }
        }

        public GameObject gameObject { get { return this; } }

        public Transform transform { get { return (Transform)components[0]; } }

        public bool activeSelf { get { return active; } internal set { active = value; } }

        public bool activeInHierarchy { get { return !destroyed && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (active == value) return;
            if (!value) Broadcast(false);
            active = value;
            if (value) Activate();
        }

        /// <summary>Awake and OnEnable for every component that has just become active.</summary>
        internal void Activate()
        {
            if (!activeInHierarchy) return;
            foreach (Component c in components.ToArray())
            {
                (c as Behaviour)?.Wake();
            }
            foreach (Transform child in transform.children.ToArray())
            {
                child.gameObject.Activate();
            }
        }

        void Broadcast(bool enable)
        {
            if (!activeInHierarchy) return;
            foreach (Transform child in transform.children.ToArray())
            {
                child.gameObject.Broadcast(enable);
            }
            foreach (Component c in components.ToArray())
            {
                (c as Behaviour)?.Sleep(true);
            }
        }

        void Attach(Component c)
        {
            c.owner = this;
            components.Add(c);
        }

        internal Component AttachCopy(Component original)
        {
            var c = (Component)Activator.CreateInstance(original.GetType(), true);
            Attach(c);
            Object.CopyFields(original, c);
            return c;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type needed in new[] { r.m_Type0, r.m_Type1 })
                {
                    if (needed != null && GetComponent(needed) == null) AddComponent(needed);
                }
            }
            var c = (Component)Activator.CreateInstance(type, true);
            Object.SerializedDefaults(c);
            Attach(c);
            if (activeInHierarchy) (c as Behaviour)?.Wake();
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed); }

        public T[] GetComponents<T>() { return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray(); }

        public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            if (!includeInactive && !activeInHierarchy) return found.ToArray();
            found.AddRange(GetComponents<T>());
            foreach (Transform child in transform.children)
            {
                found.AddRange(child.gameObject.GetComponentsInChildren<T>(includeInactive));
            }
            return found.ToArray();
        }

        public T GetComponentInParent<T>() { return GetComponentsInParent<T>().FirstOrDefault(); }

        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            for (Transform t = transform; t != null; t = t.parent)
            {
                if (includeInactive || t.gameObject.activeInHierarchy) found.AddRange(t.gameObject.GetComponents<T>());
            }
            return found.ToArray();
        }

        /// <summary>
        /// Only compares the strings here; Unity also logs an error when t is not a defined tag.
        /// </summary>
        public bool CompareTag(string t) { return tag == t; }

        /// <summary>Finds an active object by name, or by a path of names separated by '/'.</summary>
        public static GameObject Find(string name)
        {
            string[] path = name.Trim('/').Split('/');
            foreach (GameObject go in All.ToArray())
            {
                if (go.activeInHierarchy && go.transform.parent == null && path.Length > 1 && go.name == path[0])
                {
                    Transform t = go.transform.Find(string.Join("/", path.Skip(1)));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                if (path.Length == 1 && go.activeInHierarchy && go.name == name) return go;
            }
            return null;
        }

        /// <summary>
        /// options is ignored here and in BroadcastMessage, so a missing receiver passes silently;
        /// with RequireReceiver, Unity logs an error when no component has the method.
        /// </summary>
        public void SendMessage(string method, object value, SendMessageOptions options)
        {
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour m) m.Message(method, value);
            }
        }

        public void BroadcastMessage(string method, SendMessageOptions options)
        {
            if (!activeInHierarchy) return;
            SendMessage(method, null, options);
            foreach (Transform child in transform.children.ToArray())
            {
                child.gameObject.BroadcastMessage(method, options);
            }
        }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            Transform t = transform;
            foreach (Transform child in t.children.ToArray())
            {
                child.gameObject.DestroyNow();
            }
            Broadcast(false);
            foreach (Component c in components.ToArray())
            {
                if (c != t) c.DestroyNow();
            }
            t.destroyed = true;
            t.parent?.children.Remove(t);
            All.Remove(this);
            base.DestroyNow();
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
