using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using VRStandardAssets.Utils;
#if UNITY_5_6_OR_NEWER
#elif UNITY_5_4_OR_NEWER
using UnityEngine.VR;
#endif

public class AndroidControllerInput : MotionControllerInputFancyInControl
{
	public static AndroidControllerInput Instance;
	private AndroidVR_ControllerManager ControllerManager;
	private Android_TrackedObject[] Controllers;

	private bool singleTapThisFrame;



	protected override void Start ()
	{
		if (!Initialized) {
			allowMouseInput = false;
			Instance = this;
			ControllerManager = GameObject.FindObjectOfType<AndroidVR_ControllerManager> ();

			Controllers = new Android_TrackedObject[] {
				ControllerManager.cameraObject.GetComponent<Android_TrackedObject> ()
			};

			Controllers [0].index = Android_TrackedObject.EIndex.Gaze;

			ControllerManager.Init ();

			Cursors = new RectTransform[Controllers.Length];
			InitCursorsAndStuff ();

			singleTapThisFrame = false;

			Initialized = true;
			SetCursorVisibleStateForGameObject(true, Controllers [0].gameObject);

		}
	}

	public override void EnableOrDisableMasterControllerObject (bool enable)
	{
		if (Controllers != null) {
			for (int i = 0; i < Controllers.Length; ++i) {
				Controllers [i].gameObject.SetActive (enable);
			}
		}
	}


	void UpdateCameraPosition (int index)
	{
		ControllerCamera.transform.position = Controllers [index].transform.position;
		ControllerCamera.transform.forward = Controllers [index].transform.forward;
		RayDirectionCurrent [index] = Controllers [index].transform.forward;
	}

	void InitializeControllers ()
	{
	}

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

	public override void Process ()
	{
		InitializeControllers ();

		base.Process ();

		for (int i = 0; i < Cursors.Length; ++i) {
           

            if (!Controllers [i].gameObject.activeInHierarchy || !enableOrDisableCursor [i] || !enableOrDisableCursorMasterToggle) {
                if (Cursors[i].gameObject.activeInHierarchy)
                {
                    Cursors[i].gameObject.SetActive(false);

                }
				continue;
			}
            
            UpdateCameraPosition(i);
            if (!enableOrDisableCursor[i] || !enableOrDisableCursorMasterToggle) {
				continue;
			}

			if (!GetLookPointerEventData (i)) {
				continue;
			}

			CurrentPoint [i] = PointEvents [i].pointerCurrentRaycast.gameObject;
            BCHandlePointerExitAndEnter(PointEvents [i], CurrentPoint [i]);

			UpdateCursor (i, PointEvents [i]);

			if (Controllers [i] != null) {
                if (ButtonDown (i)) {
                    PointEvents [i].pressPosition = PointEvents [i].position;
					PointEvents [i].pointerPressRaycast = PointEvents [i].pointerCurrentRaycast;
					PointEvents [i].pointerPress = null;
					RayDirectionOnClick [i] = Controllers [i].transform.forward;
					if (CurrentPoint [i] != null) {
						RaycastableSelectableElement rse;
						rse = CurrentPoint [i].GetComponent<RaycastableSelectableElement> ();

                        if (rse != null && rse.raycastableStyle == RaycastableElementStyle.REGIONS)
                        {
                            CurrentPressed[i] = rse.selectableRegionParent;
						} else {
                            CurrentPressed[i] = CurrentPoint[i];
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

				if (ButtonUp (i)) {
					HandlePointerUp (i, true);
					HandleDragEnd (i);
				}

				if (CurrentDragging [i] != null && PointEvents [i].dragging) {
					ExecuteEvents.Execute<IDragHandler> (CurrentDragging [i], PointEvents [i], ExecuteEvents.dragHandler);
				}
			}
		}
	}

	bool ButtonDown (int index)
	{
		switch (index) {

		case 0:
			return BridavikInput.SelectButtonDown;

		case 1:
			return BridavikInput.SelectButtonController2;

		case 2:
			return BridavikInput.SelectButtonController3;

		default:
			return false;

		}
	}

	bool ButtonUp (int index)
	{
		switch (index) {

		case 0:
			return BridavikInput.SelectButtonUp;

		case 1:
			return BridavikInput.SelectButtonUPController2;

		case 2:
			return BridavikInput.SelectButtonUPController3;

		default:
			return false;

		}
	}
}
