// Stand-in for Unity's BaseRaycaster: an enabled raycaster is asked by EventSystem.RaycastAll what a pointer hits.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class BaseRaycaster : UIBehaviour
    {
        internal static readonly List<BaseRaycaster> active = new List<BaseRaycaster>();

        public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);

        public abstract Camera eventCamera { get; }

        protected override void OnEnable() { active.Add(this); }

        protected override void OnDisable() { active.Remove(this); }
    }
}
