// Stand-in for Unity's Slider: a value between a minimum and a maximum, set by code, pointer or moves.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Slider : Selectable, IDragHandler, IInitializePotentialDragHandler
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        float current;

        public float minValue;
        public float maxValue = 1f;
        public bool wholeNumbers;
        public SliderEvent onValueChanged = new SliderEvent();

        /// <summary>Setting a new value (clamped, and rounded for whole numbers) invokes onValueChanged.</summary>
        public float value
        {
            get { return current; }
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (wholeNumbers) v = (float)System.Math.Round(v);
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
            if (IsActive() && IsInteractable() && eventData.button == PointerEventData.InputButton.Left && PointerAlong(eventData, out float n)) value = minValue + n * (maxValue - minValue);
        }

        public void OnInitializePotentialDrag(PointerEventData eventData) { eventData.useDragThreshold = false; }

        /// <summary>Left and right step the value (one whole number, or a tenth of the range); up and down move on.</summary>
        public override void OnMove(AxisEventData eventData)
        {
            float step = wholeNumbers ? 1f : (maxValue - minValue) * 0.1f;
            if (IsActive() && IsInteractable() && eventData.moveDir == MoveDirection.Left) value -= step;
            else if (IsActive() && IsInteractable() && eventData.moveDir == MoveDirection.Right) value += step;
            else base.OnMove(eventData);
        }
    }
}
