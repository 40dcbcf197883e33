// Stand-in for Unity's Component and Behaviour: parts of a GameObject; behaviours can be enabled.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject { get { return owner; } }

        public override string name { get { return owner != null ? owner.name : base.name; } set { if (owner != null) owner.name = value; else base.name = value; } }

        public Transform transform { get { return owner?.transform; } }

        public string tag { get { return owner.tag; } set { owner.tag = value; } }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }

        public T[] GetComponents<T>() { return owner.GetComponents<T>(); }

        public T GetComponentInChildren<T>(bool includeInactive = false) { return owner.GetComponentInChildren<T>(includeInactive); }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return owner.GetComponentsInChildren<T>(includeInactive); }

        public T GetComponentInParent<T>() { return owner.GetComponentInParent<T>(); }

        public T[] GetComponentsInParent<T>(bool includeInactive = false) { return owner.GetComponentsInParent<T>(includeInactive); }

        public bool CompareTag(string t) { return owner.CompareTag(t); }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            (this as Behaviour)?.Sleep(true);
            if ((this as Behaviour)?.awoken == true) (this as MonoBehaviour)?.Message("OnDestroy");
            owner?.components.Remove(this);
            base.DestroyNow();
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        internal bool awoken, started, onEnabled;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (value) Wake(); else Sleep();
            }
        }

        public bool isActiveAndEnabled { get { return isEnabled && !destroyed && owner != null && owner.activeInHierarchy; } }

        /// <summary>Awake once when first active, then OnEnable while enabled.</summary>
        internal void Wake()
        {
            if (destroyed || owner == null || !owner.activeInHierarchy) return;
            if (!awoken)
            {
                awoken = true;
                EngineLoop.Register(this);
                (this as MonoBehaviour)?.Message("Awake");
            }
            if (isEnabled && !onEnabled && !destroyed)
            {
                onEnabled = true;
                (this as MonoBehaviour)?.Message("OnEnable");
            }
        }

        internal void Sleep(bool deactivated = false)
        {
            if (onEnabled)
            {
                onEnabled = false;
                (this as MonoBehaviour)?.Message("OnDisable");
            }
            if (deactivated) (this as MonoBehaviour)?.StopAllCoroutines();
        }
    }
}
