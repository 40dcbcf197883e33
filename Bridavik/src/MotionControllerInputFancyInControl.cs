using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The app's input module. Each motion controller (or the gaze) is a pointer: its ray leaves a
/// camera put at the controller, through the middle of that camera's view, against every canvas.
/// A subclass owns the controllers and their buttons and runs the pointer steps below in its
/// Process. What a pointer hovers becomes the selection; the release of a press submits what was
/// pressed; the select button submits a selection that code made.
/// </summary>
public abstract class MotionControllerInputFancyInControl : BaseInputModule
{
    /// <summary>
    /// The module of the running scene.
    /// </summary>
    public static MotionControllerInputFancyInControl instance;

    /// <summary>
    /// True while the selection is one that a pointer made by hovering, false once code set it.
    /// </summary>
    public bool lastSelectedFromMotionController;

    /// <summary>
    /// One cursor per controller, placed where its ray hits; the subclass sizes the array before
    /// InitCursorsAndStuff fills it.
    /// </summary>
    public RectTransform[] Cursors;

    /// <summary>
    /// What each pointer is on now.
    /// </summary>
    public GameObject[] CurrentPoint;

    /// <summary>
    /// The look of the cursors this module makes.
    /// </summary>
    public Sprite cursorSprite;

    /// <summary>
    /// How far, in degrees, a controller must turn from where it pressed before the press drags.
    /// </summary>
    const float DragThresholdDegrees = 2f;

    protected bool Initialized;

    /// <summary>
    /// Whether a mouse may point as well. The gaze module turns it off; no mouse pointer is
    /// modelled here.
    /// </summary>
    protected bool allowMouseInput = true;

    protected Camera ControllerCamera;
    protected PointerEventData[] PointEvents;
    protected GameObject[] CurrentPressed;
    protected GameObject[] CurrentDragging;
    protected Vector3[] RayDirectionCurrent;
    protected Vector3[] RayDirectionOnClick;
    protected bool[] enableOrDisableCursor;
    protected bool enableOrDisableCursorMasterToggle = true;

    protected override void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Shows or hides the controllers' own objects.
    /// </summary>
    public abstract void EnableOrDisableMasterControllerObject(bool enable);

    /// <summary>
    /// Selects the object (null clears the selection) on behalf of code, not of a pointer.
    /// </summary>
    public void SetSelectedGameObjectTo(GameObject go)
    {
        lastSelectedFromMotionController = false;
        eventSystem.SetSelectedGameObject(go, GetBaseEventData());
    }

    /// <summary>
    /// Turns every pointer and cursor on or off; turning them off takes the pointers off what they
    /// were on.
    /// </summary>
    public void ToggleMasterCursorEnableDisable(bool enable)
    {
        enableOrDisableCursorMasterToggle = enable;
        if (enable || PointEvents == null)
        {
            return;
        }
        for (int i = 0; i < Cursors.Length; i++)
        {
            Cursors[i].gameObject.SetActive(false);
            CurrentPoint[i] = null;
            if (PointEvents[i] != null)
            {
                HandlePointerExitAndEnter(PointEvents[i], null);
            }
        }
    }

    /// <summary>
    /// The select button submits the selected object when code, not a pointer, selected it.
    /// </summary>
    public override void Process()
    {
        GameObject selected = eventSystem.currentSelectedGameObject;
        if (selected != null && !lastSelectedFromMotionController && BridavikInput.SelectButtonDown)
        {
            ExecuteEvents.Execute(selected, GetBaseEventData(), ExecuteEvents.submitHandler);
        }
    }

    /// <summary>
    /// Makes the camera that aims the rays (it renders nothing), and the per-pointer state and a
    /// cursor for each controller.
    /// </summary>
    protected void InitCursorsAndStuff()
    {
        if (ControllerCamera == null)
        {
            ControllerCamera = new GameObject("Controller Camera").AddComponent<Camera>();
            ControllerCamera.transform.SetParent(transform, false);
            ControllerCamera.enabled = false;
        }
        int count = Cursors.Length;
        PointEvents = new PointerEventData[count];
        CurrentPoint = new GameObject[count];
        CurrentPressed = new GameObject[count];
        CurrentDragging = new GameObject[count];
        RayDirectionCurrent = new Vector3[count];
        RayDirectionOnClick = new Vector3[count];
        enableOrDisableCursor = new bool[count];
        for (int i = 0; i < count; i++)
        {
            enableOrDisableCursor[i] = true;
            if (Cursors[i] == null)
            {
                var cursor = new GameObject("Cursor " + i, typeof(RectTransform), typeof(Image));
                cursor.GetComponent<Image>().sprite = cursorSprite;
                cursor.GetComponent<Image>().raycastTarget = false;
                Cursors[i] = (RectTransform)cursor.transform;
                Cursors[i].SetParent(transform, false);
                Cursors[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Casts the pointer's ray from the controller camera as it stands now, against every canvas
    /// shown (each is pointed at that camera, those shown since as well). False, with its cursor
    /// hidden, when that pointer is switched off.
    /// </summary>
    protected bool GetLookPointerEventData(int index)
    {
        if (!enableOrDisableCursorMasterToggle || !enableOrDisableCursor[index])
        {
            Cursors[index].gameObject.SetActive(false);
            return false;
        }
        if (PointEvents[index] == null)
        {
            PointEvents[index] = new PointerEventData(eventSystem) { pointerId = index };
        }
        foreach (Canvas canvas in FindObjectsOfType<Canvas>())
        {
            canvas.worldCamera = ControllerCamera;
        }
        PointerEventData data = PointEvents[index];
        data.Reset();
        data.position = new Vector2(Screen.width * ControllerCamera.rect.width, Screen.height * ControllerCamera.rect.height) * 0.5f;
        eventSystem.RaycastAll(data, m_RaycastResultCache);
        data.pointerCurrentRaycast = FindFirstRaycast(m_RaycastResultCache);
        m_RaycastResultCache.Clear();
        return true;
    }

    /// <summary>
    /// Pointer exit and enter, then the hover selects: the selectable the pointer reached becomes
    /// the selection, and reaching nothing selectable drops a selection that a pointer made.
    /// </summary>
    protected void BCHandlePointerExitAndEnter(PointerEventData data, GameObject target)
    {
        GameObject before = data.pointerEnter;
        HandlePointerExitAndEnter(data, target);
        if (target == before)
        {
            return;
        }
        GameObject selectable = ExecuteEvents.GetEventHandler<ISelectHandler>(target);
        GameObject selected = eventSystem.currentSelectedGameObject;
        if (selectable != null && selectable != selected)
        {
            lastSelectedFromMotionController = true;
            eventSystem.SetSelectedGameObject(selectable, data);
        }
        else if (selectable == null && selected != null && lastSelectedFromMotionController)
        {
            eventSystem.SetSelectedGameObject(null, data);
        }
    }

    /// <summary>
    /// Puts the cursor on the hit, facing as the hit object does; hides it when there is no hit.
    /// </summary>
    protected void UpdateCursor(int index, PointerEventData data)
    {
        RaycastResult hit = data.pointerCurrentRaycast;
        bool show = hit.gameObject != null && enableOrDisableCursor[index] && enableOrDisableCursorMasterToggle;
        Cursors[index].gameObject.SetActive(show);
        if (show)
        {
            Cursors[index].position = hit.worldPosition;
            Cursors[index].rotation = hit.gameObject.transform.rotation;
        }
    }

    /// <summary>
    /// A press drags once its object takes drags and the controller has turned past the threshold
    /// since the press (at once when the object asked for no threshold).
    /// </summary>
    protected bool ShouldStartDrag(PointerEventData data, int index)
    {
        if (!ExecuteEvents.CanHandleEvent<IDragHandler>(CurrentDragging[index]))
        {
            return false;
        }
        float cos = Vector3.Dot(RayDirectionOnClick[index].normalized, RayDirectionCurrent[index].normalized);
        return !data.useDragThreshold || cos < Mathf.Cos(DragThresholdDegrees * Mathf.Deg2Rad);
    }

    protected void HandleBeginDrag(int index)
    {
        PointerEventData data = PointEvents[index];
        data.dragging = true;
        data.pointerDrag = CurrentDragging[index];
        ExecuteEvents.Execute(CurrentDragging[index], data, ExecuteEvents.beginDragHandler);
    }

    /// <summary>
    /// Ends the press. As a click (not after a drag, and with the pointer still on what it
    /// pressed) it submits the pressed object, or clicks it when nothing there takes a submit.
    /// </summary>
    protected void HandlePointerUp(int index, bool click)
    {
        GameObject pressed = CurrentPressed[index];
        CurrentPressed[index] = null;
        PointerEventData data = PointEvents[index];
        if (!click || pressed == null || data.dragging || CurrentPoint[index] == null || !CurrentPoint[index].transform.IsChildOf(pressed.transform))
        {
            return;
        }
        data.pointerPress = pressed;
        if (ExecuteEvents.ExecuteHierarchy(pressed, data, ExecuteEvents.submitHandler) == null)
        {
            ExecuteEvents.ExecuteHierarchy(pressed, data, ExecuteEvents.pointerClickHandler);
        }
    }

    /// <summary>
    /// Ends the press's drag, begun or only possible, on the object it went to.
    /// </summary>
    protected void HandleDragEnd(int index)
    {
        PointerEventData data = PointEvents[index];
        if (CurrentDragging[index] != null)
        {
            ExecuteEvents.Execute(CurrentDragging[index], data, ExecuteEvents.endDragHandler);
        }
        data.dragging = false;
        data.pointerDrag = null;
        data.useDragThreshold = true;
        CurrentDragging[index] = null;
    }

    /// <summary>
    /// One frame of a pointer on a controller that points with its forward axis and presses with
    /// one button: aim, hover, cursor, press, drag and release.
    /// </summary>
    protected void ProcessController(int index, GameObject controller, bool down, bool up)
    {
        if (controller.activeInHierarchy)
        {
            ControllerCamera.transform.position = controller.transform.position;
            ControllerCamera.transform.rotation = controller.transform.rotation;
            RayDirectionCurrent[index] = controller.transform.forward;
        }
        if (!controller.activeInHierarchy || !GetLookPointerEventData(index))
        {
            Cursors[index].gameObject.SetActive(false);
            return;
        }
        PointerEventData data = PointEvents[index];
        CurrentPoint[index] = data.pointerCurrentRaycast.gameObject;
        BCHandlePointerExitAndEnter(data, CurrentPoint[index]);
        UpdateCursor(index, data);
        if (down && CurrentPoint[index] != null)
        {
            data.pressPosition = data.position;
            data.pointerPressRaycast = data.pointerCurrentRaycast;
            RayDirectionOnClick[index] = RayDirectionCurrent[index];
            RaycastableSelectableElement rse = CurrentPoint[index].GetComponent<RaycastableSelectableElement>();
            CurrentPressed[index] = rse != null && rse.raycastableStyle == RaycastableElementStyle.REGIONS ? rse.selectableRegionParent : CurrentPoint[index];
            CurrentDragging[index] = CurrentPressed[index];
            ExecuteEvents.Execute(CurrentDragging[index], data, ExecuteEvents.initializePotentialDrag);
        }
        if (CurrentDragging[index] != null && !data.dragging && ShouldStartDrag(data, index))
        {
            HandleBeginDrag(index);
        }
        if (CurrentDragging[index] != null && data.dragging)
        {
            ExecuteEvents.Execute(CurrentDragging[index], data, ExecuteEvents.dragHandler);
        }
        if (up)
        {
            HandlePointerUp(index, true);
            HandleDragEnd(index);
        }
    }

    /// <summary>
    /// Shows or hides one pointer's cursor; hiding it also takes that pointer off what it was on.
    /// </summary>
    protected void SetCursorVisibleState(int index, bool enable)
    {
        enableOrDisableCursor[index] = enable;
        if (!enable)
        {
            CurrentPoint[index] = null;
            if (PointEvents[index] != null)
            {
                PointEvents[index].Reset();
                HandlePointerExitAndEnter(PointEvents[index], null);
            }
        }
    }

    /// <summary>
    /// The select button of controller 0, 1 or 2, as BridavikInput reads it.
    /// </summary>
    protected static bool SelectButtonDown(int controller)
    {
        return controller == 0 ? BridavikInput.SelectButtonDown : controller == 1 ? BridavikInput.SelectButtonController2 : controller == 2 && BridavikInput.SelectButtonController3;
    }

    protected static bool SelectButtonUp(int controller)
    {
        return controller == 0 ? BridavikInput.SelectButtonUp : controller == 1 ? BridavikInput.SelectButtonUPController2 : controller == 2 && BridavikInput.SelectButtonUPController3;
    }
}
