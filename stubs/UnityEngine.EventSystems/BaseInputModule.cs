// Stand-in for Unity's BaseInputModule: the base of input modules an EventSystem runs, with pointer enter/exit.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    [RequireComponent(typeof(EventSystem))]
    public abstract class BaseInputModule : UIBehaviour
    {
        protected List<RaycastResult> m_RaycastResultCache = new List<RaycastResult>();

        protected EventSystem eventSystem { get { return GetComponent<EventSystem>(); } }

        public abstract void Process();

        public virtual void UpdateModule() { }

        public virtual bool IsModuleSupported() { return true; }

        public virtual bool ShouldActivateModule() { return enabled && gameObject.activeInHierarchy; }

        public virtual void ActivateModule() { }

        public virtual void DeactivateModule() { }

        /// <summary>
        /// Each call here makes a new BaseEventData, unlike Unity, which keeps one instance per
        /// module and resets it before returning it.
        /// </summary>
        protected virtual BaseEventData GetBaseEventData() { return new BaseEventData(eventSystem); }

        /// <summary>The nearest hit with an object, or an empty result.</summary>
        protected static RaycastResult FindFirstRaycast(List<RaycastResult> candidates)
        {
            foreach (RaycastResult r in candidates)
            {
                if (r.gameObject != null) return r;
            }
            return new RaycastResult();
        }

        protected void HandlePointerExitAndEnter(PointerEventData currentPointerData, GameObject newEnterTarget) { ExitAndEnter(currentPointerData, newEnterTarget); }

        /// <summary>Exit for the objects the pointer left (up to the root it shares with the new target), enter for those it reached.</summary>
        internal static void ExitAndEnter(PointerEventData data, GameObject target)
        {
            if (target == null || data.pointerEnter == null)
            {
                foreach (GameObject left in data.hovered.ToArray())
                {
                    ExecuteEvents.Execute(left, data, ExecuteEvents.pointerExitHandler);
                }
                data.hovered.Clear();
                if (target == null)
                {
                    data.pointerEnter = null;
                    return;
                }
            }
            if (data.pointerEnter == target) return;
            Transform common = null;
            for (Transform t = data.pointerEnter != null ? data.pointerEnter.transform : null; t != null && common == null; t = t.parent)
            {
                if (target.transform.IsChildOf(t)) common = t;
            }
            for (Transform t = data.pointerEnter != null ? data.pointerEnter.transform : null; t != null && t != common; t = t.parent)
            {
                ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerExitHandler);
                data.hovered.Remove(t.gameObject);
            }
            data.pointerEnter = target;
            for (Transform t = target.transform; t != null && t != common; t = t.parent)
            {
                ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerEnterHandler);
                data.hovered.Add(t.gameObject);
            }
        }
    }
}
