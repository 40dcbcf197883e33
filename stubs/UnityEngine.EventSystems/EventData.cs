// Stand-in for Unity's event data (BaseEventData, PointerEventData, AxisEventData) and RaycastResult.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        readonly EventSystem eventSystem;

        public BaseEventData(EventSystem eventSystem) { this.eventSystem = eventSystem; }

        public bool used { get; private set; }

        public void Use() { used = true; }

        /// <summary>Clears the used flag, so the data can be sent again.</summary>
        public void Reset() { used = false; }

        public BaseInputModule currentInputModule { get { return eventSystem != null ? eventSystem.currentInputModule : null; } }

        public GameObject selectedObject
        {
            get { return eventSystem != null ? eventSystem.currentSelectedGameObject : null; }
            set { eventSystem?.SetSelectedGameObject(value, this); }
        }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left, Right, Middle }

        GameObject press;

        /// <summary>
        /// Every field starts at its type's default here, so pointerId is 0, unlike Unity's
        /// constructor, which sets it to -1.
        /// </summary>
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public GameObject pointerEnter;
        public GameObject lastPress;
        public GameObject rawPointerPress;
        public GameObject pointerDrag;
        public RaycastResult pointerCurrentRaycast;
        public RaycastResult pointerPressRaycast;
        public List<GameObject> hovered = new List<GameObject>();
        public bool eligibleForClick;
        public int pointerId;
        public Vector2 position;
        public Vector2 delta;
        public Vector2 pressPosition;
        public float clickTime;
        public int clickCount;
        public Vector2 scrollDelta;
        public bool useDragThreshold = true;
        public bool dragging;
        public InputButton button;

        /// <summary>The object that took the press; setting it keeps the one before as lastPress.</summary>
        public GameObject pointerPress
        {
            get { return press; }
            set
            {
                if (press == value) return;
                lastPress = press;
                press = value;
            }
        }

        public Camera enterEventCamera { get { return pointerCurrentRaycast.module != null ? pointerCurrentRaycast.module.eventCamera : null; } }

        public Camera pressEventCamera { get { return pointerPressRaycast.module != null ? pointerPressRaycast.module.eventCamera : null; } }
    }

    public enum MoveDirection { Left, Up, Right, Down, None }

    public class AxisEventData : BaseEventData
    {
        public AxisEventData(EventSystem eventSystem) : base(eventSystem) { }

        public Vector2 moveVector;
        public MoveDirection moveDir;
    }

    /// <summary>
    /// This stub has no sortingLayer or sortingOrder fields, which Unity's RaycastResult carries.
    /// </summary>
    public struct RaycastResult
    {
        public GameObject gameObject;
        public BaseRaycaster module;
        public float distance;
        public float index;
        public int depth;
        public Vector3 worldPosition;
        public Vector3 worldNormal;
        public Vector2 screenPosition;

        public bool isValid { get { return module != null && gameObject != null; } }

        public void Clear() { this = new RaycastResult(); }
    }
}
