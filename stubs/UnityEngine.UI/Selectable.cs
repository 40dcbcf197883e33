// Stand-in for Unity's Selectable: a UI control that can be interacted with, selected and moved from.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, IPointerDownHandler, IMoveHandler, ISelectHandler, IDeselectHandler
    {
        static readonly List<Selectable> enabledSelectables = new List<Selectable>();

        public bool interactable = true;
        public Navigation navigation = new Navigation { mode = Navigation.Mode.Automatic };

        /// <summary>Interactable, and not inside a canvas group that forbids interaction.</summary>
        public virtual bool IsInteractable() { return interactable && CanvasGroup.Allows(gameObject, true); }

        public virtual void Select()
        {
            if (EventSystem.current != null && !EventSystem.current.alreadySelecting) EventSystem.current.SetSelectedGameObject(gameObject);
        }

        protected override void OnEnable() { enabledSelectables.Add(this); }

        protected override void OnDisable() { enabledSelectables.Remove(this); }

        /// <summary>A press selects the control, unless it takes no part in navigation.</summary>
        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (IsInteractable() && navigation.mode != Navigation.Mode.None && EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject, eventData);
        }

        public virtual void OnSelect(BaseEventData eventData) { }

        public virtual void OnDeselect(BaseEventData eventData) { }

        /// <summary>Selects the nearest interactable control in the moved direction, as the navigation mode allows.</summary>
        public virtual void OnMove(AxisEventData eventData)
        {
            bool sideways = eventData.moveDir == MoveDirection.Left || eventData.moveDir == MoveDirection.Right;
            Navigation.Mode mode = navigation.mode;
            if (eventData.moveDir == MoveDirection.None || mode == Navigation.Mode.None || (mode == Navigation.Mode.Horizontal && !sideways) || (mode == Navigation.Mode.Vertical && sideways)) return;
            Vector3 local = eventData.moveDir == MoveDirection.Left ? -Vector3.right : eventData.moveDir == MoveDirection.Right ? Vector3.right : eventData.moveDir == MoveDirection.Up ? Vector3.up : -Vector3.up;
            Vector3 direction = transform.rotation * local;
            Selectable best = null;
            float bestScore = 0f;
            foreach (Selectable s in enabledSelectables)
            {
                if (s == this || !s.IsInteractable() || s.navigation.mode == Navigation.Mode.None) continue;
                Vector3 offset = s.transform.position - transform.position;
                float along = Vector3.Dot(direction, offset);
                if (along <= 0f) continue;
                float score = along / offset.sqrMagnitude;
                if (score > bestScore)
                {
                    best = s;
                    bestScore = score;
                }
            }
            if (best != null) EventSystem.current?.SetSelectedGameObject(best.gameObject, eventData);
        }

        /// <summary>Where the pointer's hit lies along the control's width, from 0 at its left edge to 1 at its right.</summary>
        internal bool PointerAlong(PointerEventData eventData, out float normalized)
        {
            normalized = 0f;
            var rt = transform as RectTransform;
            if (rt == null || eventData.pointerCurrentRaycast.gameObject == null) return false;
            Rect r = rt.rect;
            if (r.width <= 0f) return false;
            normalized = Mathf.Clamp01((rt.InverseTransformPoint(eventData.pointerCurrentRaycast.worldPosition).x - r.xMin) / r.width);
            return true;
        }
    }
}
