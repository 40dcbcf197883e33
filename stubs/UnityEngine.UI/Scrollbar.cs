// Stand-in for Unity's Scrollbar: a value from 0 to 1, set by code, pointer or moves.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Scrollbar : Selectable, IDragHandler
    {
        [Serializable]
        public class ScrollEvent : UnityEvent<float> { }

        float current;

        public ScrollEvent onValueChanged = new ScrollEvent();

        /// <summary>Setting a new value (clamped to 0..1) invokes onValueChanged.</summary>
        public float value
        {
            get { return current; }
            set
            {
                float v = Mathf.Clamp01(value);
                if (v == current) return;
                current = v;
                onValueChanged.Invoke(v);
            }
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            base.OnPointerDown(eventData);
            OnDrag(eventData);
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable() && PointerAlong(eventData, out float n)) value = n;
        }

        /// <summary>Left and right step the value by a tenth; up and down move on.</summary>
        public override void OnMove(AxisEventData eventData)
        {
            if (IsActive() && IsInteractable() && eventData.moveDir == MoveDirection.Left) value -= 0.1f;
            else if (IsActive() && IsInteractable() && eventData.moveDir == MoveDirection.Right) value += 0.1f;
            else base.OnMove(eventData);
        }
    }
}
