// Stand-in for Unity's Button: a click or submit on it invokes onClick.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left) Press();
        }

        /// <summary>
        /// Unlike Unity's, submit only invokes onClick, without the pressed-state transition.
        /// </summary>
        public virtual void OnSubmit(BaseEventData eventData) { Press(); }

        void Press()
        {
            if (IsActive() && IsInteractable()) onClick.Invoke();
        }
    }
}
