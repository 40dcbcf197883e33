/*
 * Turns a Daydream controller into UI pointer events. Each frame Process moves the shared
 * controller camera to the controller's pose and raycasts. It then updates hover and the cursor,
 * and turns a click-button press into a press and a potential drag. Taps and swipes come through
 * BridavikInput callbacks and wait in queues until Process drains them. A tap releases the press,
 * and a swipe scrolls the object under the pointer.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using VRStandardAssets.Utils;

public class Android_DD_ControllerInput : MotionControllerInputFancyInControl
{
	public static Android_DD_ControllerInput Instance;
	private Android_DD_ControllerManager ControllerManager;
	private Android_DD_TrackedObject[] Controllers;
	private GvrController[] ControllerDevices;

	/// <summary>
	/// Swipes and taps arrive through BridavikInput callbacks and are queued here, then consumed in
	/// Process against that frame's raycast.
	/// </summary>
	private Queue<BridavikInput.SwipeDirection> swipeQueue;
	/// <summary>
	/// Only true is ever enqueued, because Process just needs to know that a tap arrived since its
	/// last pass.
	/// </summary>
	private Queue<bool> tapQueue;



	protected override void Start ()
	{
		base.Start ();
		// The lookup, arrays, queues and subscriptions happen only on the first Start, while
		// InitCursorsAndStuff runs on every Start.
		if (!Initialized) {
			Instance = this;
			swipeQueue = new Queue<BridavikInput.SwipeDirection> ();
			tapQueue = new Queue<bool> ();
			BridavikInput.SubscribeToScrollEvents (SwipeEventHandler);
			BridavikInput.SubscribeToTapEvents (TapEventHandler);

			ControllerManager = GameObject.FindObjectOfType<Android_DD_ControllerManager> ();

			// There is one controller, found under the manager's daydream object, and Cursors is
			// sized to match, so Process handles exactly index 0.
			Controllers = new Android_DD_TrackedObject[] {
				ControllerManager.daydream.GetComponentInChildren<Android_DD_TrackedObject> ()
			};
			ControllerDevices = new GvrController[] {
				GvrController.Instance
			};

			Cursors = new RectTransform[Controllers.Length];
		}
		InitCursorsAndStuff ();
		Initialized = true;
	}

    /// <summary>
    /// Removes the static callbacks so BridavikInput stops calling this destroyed component.
    /// </summary>
    private void OnDestroy()
    {
		BridavikInput.UnsubscribeToScrollEvents(SwipeEventHandler);
		BridavikInput.UnsubscribeToTapEvents(TapEventHandler);
	}

    public override void EnableOrDisableMasterControllerObject (bool enable)
	{
        if (Controllers != null)
        {
			for (int i = 0; i < Controllers.Length; ++i)
			{
			}
		}
	}

	/// <summary>
	/// The camera is shared, so it is moved to this index's controller right before that index's
	/// raycast.
	/// </summary>
	void UpdateCameraPosition (int index)
	{
		ControllerCamera.transform.position = Controllers [index].transform.position;
		ControllerCamera.transform.forward = Controllers [index].transform.forward;
		RayDirectionCurrent [index] = Controllers [index].transform.forward;
	}

	void InitializeControllers ()
	{
		for (int i = 0; i < Controllers.Length; ++i) {
			if (Controllers[i] != null && Controllers [i].index != Android_DD_TrackedObject.EIndex.None) {
				continue;
			}
		}
	}

	/// <summary>
	/// Hiding a cursor clears its hovered object and resets its event data. Exit and enter handling
	/// then runs with null, so the old target gets pointer exit.
	/// </summary>
	public void SetCursorVisibleStateForGameObject (bool enable, GameObject go)
	{
		for (int i = 0; i < Controllers.Length; ++i) {
			if (go == Controllers [i].gameObject) {
				enableOrDisableCursor [i] = enable;
				if (!enable) {
					CurrentPoint [i] = null;
					if (PointEvents [i] != null) {
						PointEvents [i].Reset ();
						HandlePointerExitAndEnter (PointEvents [i], CurrentPoint [i]);
					}
				}
			}
		}
	}

	public override void ActivateModule ()
	{
		base.ActivateModule ();
	}


	public override void Process ()
	{
		InitializeControllers ();

		for (int i = 0; i < Cursors.Length; ++i) {


			UpdateCameraPosition(i);

			if (!GetLookPointerEventData (i)) {
				continue;
			}

			CurrentPoint [i] = PointEvents [i].pointerCurrentRaycast.gameObject;
			BCHandlePointerExitAndEnter (PointEvents [i], CurrentPoint [i]);

			UpdateCursor (i, PointEvents [i]);

			if (Controllers [i] != null) {
                // A press records where it began and which object takes it, and a REGIONS-style
                // element hands the press to its selectableRegionParent.
                if (ButtonDown (i)) {
					PointEvents [i].pressPosition = PointEvents [i].position;
					PointEvents [i].pointerPressRaycast = PointEvents [i].pointerCurrentRaycast;
					PointEvents [i].pointerPress = null;
					RayDirectionOnClick [i] = Controllers [i].transform.forward;
					if (CurrentPoint [i] != null) {
						RaycastableSelectableElement rse = CurrentPoint [i].GetComponent<RaycastableSelectableElement> ();
						
						if (rse != null && rse.raycastableStyle == RaycastableElementStyle.REGIONS) {
                            CurrentPressed [i] = rse.selectableRegionParent;
						} else {
							CurrentPressed [i] = CurrentPoint [i];
						}
						CurrentDragging [i] = CurrentPressed [i];

                        //Begin drag
                        GameObject dragHandler = ExecuteEvents.GetEventHandler<IDragHandler> (CurrentPressed [i]);
						if (dragHandler != null) {
							ExecuteEvents.Execute<IInitializePotentialDragHandler> (CurrentDragging [i], PointEvents [i], ExecuteEvents.initializePotentialDrag);
						}
					}

				}


				if (CurrentDragging [i] != null && ShouldStartDrag (PointEvents [i], i) && !PointEvents [i].dragging) {
					HandleBeginDrag (i);
				}

				bool tappingOnce = false;

				// Draining keeps only the last value, so several taps in one frame release once.
				// The queue empties on the first index, so any later index would find it empty.
				while (tapQueue.Count > 0)
				{
					tappingOnce = tapQueue.Dequeue();
				}

				if (tappingOnce) 
				{
					HandlePointerUp (i, true);
					HandleDragEnd (i);
				}

				if (CurrentDragging [i] && PointEvents [i].dragging) {
					ExecuteEvents.Execute<IDragHandler> (CurrentDragging [i], PointEvents [i], ExecuteEvents.dragHandler);
				}

				// Each swipe ends the current drag and restarts the press at the pointer's
				// position. It then scrolls the pressed object, and with nothing under the pointer
				// it only ends the drag.
				while (swipeQueue.Count > 0) 
				{
					BridavikInput.SwipeDirection direction = swipeQueue.Dequeue();

					HandleDragEnd (i);

					PointEvents[i].pressPosition = PointEvents[i].position;
					PointEvents[i].pointerPressRaycast = PointEvents[i].pointerCurrentRaycast;
					PointEvents[i].pointerPress = null;
					RayDirectionOnClick[i] = Controllers[i].transform.forward;
					if (CurrentPoint[i] != null)
					{
						RaycastableSelectableElement rse;
						rse = CurrentPoint[i].GetComponent<RaycastableSelectableElement>();
						if (rse != null && rse.raycastableStyle == RaycastableElementStyle.REGIONS)
						{
							CurrentPressed[i] = rse.selectableRegionParent;
						}
						else
						{
							CurrentPressed[i] = CurrentPoint[i];
						}


						CurrentPressed[i].SendMessage("OnPointerScroll", direction, SendMessageOptions.DontRequireReceiver);
					}

				}


			}
		}
	}

	/// <summary>
	/// Logs when the device slot is null and then reports no press. Otherwise it reads the global
	/// click state, so the index only picks which slot gets the null check.
	/// </summary>
	public bool ButtonDown (int index)
	{
		if(ControllerDevices[index] == null)
        {
			Debug.Log("Controller Devices is null");
        }

		return ControllerDevices[index] != null && GvrController.ClickButtonDown;
	}

	/// <summary>
	/// Always false, and in Process a press is released by a queued tap.
	/// </summary>
	bool ButtonUp (int index)
	{
		return false;
	}

	/// <summary>
	/// Events that arrive before the first Start finishes are dropped, since the queues don't exist
	/// yet.
	/// </summary>
	void SwipeEventHandler(BridavikInput.SwipeDirection dir)
	{
		if (Initialized)
		{
			swipeQueue.Enqueue(dir);
		}
		
	}

	void TapEventHandler() 
	{
		if (Initialized)
		{
			tapQueue.Enqueue(true);
		}
	}
}
