/*
 * Gathers input from the InControl active device, Unity's Input buttons, keys and axes, and the
 * Daydream controller (GvrController) into static properties such as SelectButton, CancelButton,
 * Horizontal and Vertical. Each filtered wrapper ANDs its raw reading with !InputIsBlocked, or
 * multiplies it by zero, so setting ErrorMode or Fading silences every filtered property while the
 * Raw_ and Unfiltered members keep reporting. Tap and swipe events from CustomDaydreamInput reach
 * callers through two static delegates. The first subscription of each kind registers a forwarder
 * with CustomDaydreamInput, and the swipe forwarder maps VRInput directions onto the local
 * SwipeDirection enum.
 */
using UnityEngine;
using System.Collections.Generic;
using VRStandardAssets.Utils;
using System;
using InControl;

public class BridavikInput
{

    /// <summary>
    /// Becomes true once HandleTapHandlerEvent is registered with CustomDaydreamInput, so later
    /// subscribers do not register the forwarder again; UnsubscribeToTapEvent clears it.
    /// </summary>
    private static bool subscribedToDDTapHandler;
    /// <summary>
    /// Multicast delegate of swipe listeners; it is null while nobody is subscribed, which is why
    /// TriggerScrollEvent checks it before invoking.
    /// </summary>
    private static System.Action<SwipeDirection> scrollEventHandlers;
    /// <summary>
    /// Multicast delegate of tap listeners, invoked by HandleTapHandlerEvent; null when empty.
    /// </summary>
    private static System.Action OnTapEvent;

    /// <summary>
    /// Same guard as subscribedToDDTapHandler, for the swipe forwarder.
    /// </summary>
    private static bool subscribedToDDSwipeHandler = false;

    /// <summary>
    /// Listen for tap events
    /// </summary>
    /// <param name="tapEventHandler">Tap event handler.</param>
    public static void SubscribeToTapEvents(Action tapEventHandler)
    {
        // Hooks into CustomDaydreamInput lazily, on the first tap subscription only.
        if (!subscribedToDDTapHandler)
        {
            SubscribeToDDTapEvent();
        }
        // Removing before adding means subscribing the same handler twice still leaves a single
        // registration, so it fires once per tap.
        OnTapEvent -= tapEventHandler;
        OnTapEvent += tapEventHandler;
    }

    /// <summary>
    /// Stop Listening For Tap Events
    /// </summary>
    /// <param name="tapEventHandler"></param>
    public static void UnsubscribeToTapEvents(Action tapEventHandler)
    {
        // Only detaches the caller; the forwarder stays registered with CustomDaydreamInput even
        // when no listeners remain.
        OnTapEvent -= tapEventHandler;
    }


    /// <summary>
    /// handing swipe
    /// </summary>
    /// <param name="scrollEventHandler"></param>
    public static void SubscribeToScrollEvents(Action<SwipeDirection> scrollEventHandler)
    {
        if (!subscribedToDDSwipeHandler)
        {
            SubscribeToDDSwipeEvent();
        }

        // Remove-then-add for the same reason as in SubscribeToTapEvents: repeated calls leave one
        // registration.
        scrollEventHandlers -= scrollEventHandler;
        scrollEventHandlers += scrollEventHandler;
    }

    public static void UnsubscribeToScrollEvents(Action<SwipeDirection> scrollEventHandler)
    {
        scrollEventHandlers -= scrollEventHandler;
    }

    //handling tap
    private static void SubscribeToDDTapEvent()
    {
        CustomDaydreamInput.SubscribeToTapEvent(HandleTapHandlerEvent);
        // Set after the call, so the next public subscribe skips re-registration.
        subscribedToDDTapHandler = true;
    }

    private static void UnsubscribeToTapEvent()
    {
        CustomDaydreamInput.UnsubscribeToTapEvent(HandleTapHandlerEvent);
        // Clearing the flag lets the next SubscribeToTapEvents register the forwarder again.
        subscribedToDDTapHandler = false;
    }

    private static void SubscribeToDDSwipeEvent()
    {
        CustomDaydreamInput.SubscribeToSwipeEvent(HandleSwipeHandlerEvent);
        subscribedToDDSwipeHandler = true;
    }

    private static void UnsubscribeToDDSwipeEvent()
    {
        CustomDaydreamInput.UnsubscribeToSwipeEvent(HandleSwipeHandlerEvent);
        subscribedToDDSwipeHandler = false;
    }

    private static void HandleTapHandlerEvent()
    {
        // Logs on every tap before forwarding it to the listeners.
        Debug.Log("CLICK FOR REAL");
        if (OnTapEvent != null) OnTapEvent();
    }

    private static void HandleSwipeHandlerEvent(object sender, EventArgs e)
    {
        // Expects e to be a CustomDaydreamInput.SwipeArgs carrying a VRInput direction.
        CustomDaydreamInput.SwipeArgs swipeArgs = e as CustomDaydreamInput.SwipeArgs;
        // Starts as None so any VRInput value outside the four cases produces no scroll event.
        SwipeDirection dir = SwipeDirection.None;
        switch (swipeArgs.swipeDirection)
        {
            case VRInput.SwipeDirection.DOWN:
                dir = SwipeDirection.Down;
                break;
            case VRInput.SwipeDirection.UP:
                dir = SwipeDirection.Up;
                break;
            case VRInput.SwipeDirection.LEFT:
                dir = SwipeDirection.Left;
                break;
            case VRInput.SwipeDirection.RIGHT:
                dir = SwipeDirection.Right;
                break;
        }
        if (dir != SwipeDirection.None)
        {
            TriggerScrollEvent(dir);
        }
    }


    private static void TriggerScrollEvent(SwipeDirection dir)
    {
        // A None direction or an empty listener list sends nothing.
        if (dir != SwipeDirection.None && scrollEventHandlers != null)
        {
            scrollEventHandlers.Invoke(dir);
        }

    }

    private static void TriggerTapEvent()
    {
        if (OnTapEvent != null) OnTapEvent();
    }

    /// <summary>
    /// variables and methods for blocking input remotely
    /// </summary>
    static bool _ErrorMode;
    /// <summary>
    /// Either flag blocks input; both are public setters, so any caller can block or release the
    /// filtered readings.
    /// </summary>
    static bool _Fading;
    public static bool InputIsBlocked { get { return _ErrorMode || _Fading; } }
    public static bool ErrorMode { get { return _ErrorMode; } set { _ErrorMode = value; } }
    public static bool Fading { get { return _Fading; } set { _Fading = value; } }

    /// <summary>
    /// Example: Space goes down this frame while Fading is true, so Raw_Button returns true but
    /// Button returns false.
    /// </summary>
    static bool Button(string ID, bool down = true)
    {
        return Raw_Button(ID, down) && !InputIsBlocked;
    }
    static bool Button(KeyCode ID, bool down = true)
    {
        return Raw_Button(ID, down) && !InputIsBlocked;
    }
    static float Analog(string ID)
    {
        // Multiplying by zero while blocked turns an axis reading of 0.75 into 0 without branching
        // on the raw value.
        return Raw_Analog(ID) * (InputIsBlocked ? 0 : 1);
    }
    static bool MoveButtons(MoveControls val, int controller, bool down = true)
    {
        // Raw_MoveButtons returns false, so this is false whether or not input is blocked.
        return Raw_MoveButtons(val, controller, down) && !InputIsBlocked;
    }
    /// <summary>
    /// Raw_Incontrol_Button handles only Action1 and Action2; Action3 and Action4 read false.
    /// </summary>
    enum IncontrolButtons { Action1, Action2, Action3, Action4 };
    enum IncontrolAnalogs { Direction };
    static bool Incontrol_Button(IncontrolButtons button, bool down = true)
    {
        return Raw_Incontrol_Button(button, down) && !InputIsBlocked;
    }
    static Vector2 Incontrol_Analog(IncontrolAnalogs direction)
    {
        return Raw_Incontrol_Analog(direction) * (InputIsBlocked ? 0 : 1);
    }
    static bool DaydreamButton(int id)
    {
        return Raw_DaydreamButton(id) && !InputIsBlocked;
    }

    /// <summary>
    /// Raw functions that cannot be subverted by the error mode.
    /// </summary>
    /// <param name="ID"></param>
    /// <param name="down"></param>
    /// <returns></returns>
    static bool Raw_Button(string ID, bool down = true)
    {
        // down selects the frame the button went down; otherwise it reports the frame it was
        // released.
        if (down)
            return Input.GetButtonDown(ID);
        else
            return Input.GetButtonUp(ID);
    }
    static bool Raw_Button(KeyCode ID, bool down = true)
    {
        if (down)
            return Input.GetKeyDown(ID);
        else
            return Input.GetKeyUp(ID);
    }
    static float Raw_Analog(string ID)
    {
        // GetAxisRaw returns the axis without Unity's input smoothing.
        return Input.GetAxisRaw(ID);
    }
    static bool Raw_MoveButtons(MoveControls val, int controller, bool down = true)
    {
        return false;
    }

    /// <summary>
    /// States are advanced one step per call by ProcessMoveButton.
    /// </summary>
    public enum MoveButtonStates
    {
        down,
        //frame after first button press
        pressed,
        up,
        released
    }
    /// <summary>
    /// Bit flags running from 1 &lt;&lt; 1 (2) to 1 &lt;&lt; 7 (128), so several controls can be
    /// ORed into one value.
    /// </summary>
    public enum MoveControls
    {
        trigger = 1 << 1,
        select = 1 << 2,
        start = 1 << 3,
        triangle = 1 << 4,
        circle = 1 << 5,
        cross = 1 << 6,
        square = 1 << 7
    }

    public enum SwipeDirection
    {
        Up,
        Down,
        Left,
        Right,
        None
    }

    /// <summary>
    /// Per-controller record of each button's state; every button starts out released.
    /// </summary>
    public class MoveInputObject
    {
        public int processedFrame = 0;
        public MoveButtonStates move_trigger = MoveButtonStates.released;
        public MoveButtonStates move_select = MoveButtonStates.released;
        public MoveButtonStates move_cross = MoveButtonStates.released;
        public MoveButtonStates move_circle = MoveButtonStates.released;
        public MoveButtonStates move_square = MoveButtonStates.released;
        public MoveButtonStates move_triangle = MoveButtonStates.released;
        public MoveButtonStates move_start = MoveButtonStates.released;
    }

    static List<MoveInputObject> move_input; 
    
    static void ProcessMoveInput(int controller)
    {
    }

    /// <summary>
    /// Steps a button one frame through released -&gt; down -&gt; pressed -&gt; up -&gt; released;
    /// for example released with a press gives down, the next pressed frame gives pressed, and the
    /// first frame without a press gives up. A press seen in the up state goes straight back to
    /// down, and any unknown state resets to released.
    /// </summary>
    static MoveButtonStates ProcessMoveButton(MoveButtonStates buttonState, bool pressedEvent)
    {
        switch (buttonState)
        {
            case MoveButtonStates.released:
                if (pressedEvent)
                    return MoveButtonStates.down;
                else
                    return MoveButtonStates.released;

            case MoveButtonStates.down:
                if (pressedEvent)
                    return MoveButtonStates.pressed;
                else
                    return MoveButtonStates.up;

            case MoveButtonStates.pressed:
                if (!pressedEvent)
                    return MoveButtonStates.up;
                else
                    return MoveButtonStates.pressed;

            case MoveButtonStates.up:
                if (!pressedEvent)
                    return MoveButtonStates.released;
                else
                    return MoveButtonStates.down;
            default:
                return MoveButtonStates.released;
        }
    }


    static bool Raw_Incontrol_Button(IncontrolButtons button, bool down = true)
    {
        // Reads whichever InControl device is currently active, so input from any connected pad
        // counts.
        var device = InputManager.ActiveDevice;
        switch (button)
        {
            case IncontrolButtons.Action1:
                if (down)
                    return device.Action1.WasPressed;
                else
                    return device.Action1.WasReleased;

            case IncontrolButtons.Action2:
                if (down)
                    return device.Action2.WasPressed;
                else
                    return device.Action2.WasReleased;
        }
        // Reached for Action3 and Action4.
        return false;
    }
    static Vector2 Raw_Incontrol_Analog(IncontrolAnalogs direction)
    {
        var device = InputManager.ActiveDevice;
        switch (direction)
        {
            case IncontrolAnalogs.Direction:
                return device.Direction.Value;
        }
        // Reached only for values outside the declared enum; it returns the Value of a freshly
        // built TwoAxisInputControl.
        return new TwoAxisInputControl().Value;
    }

    /// <summary>
    /// The ids are 1 for the app button press, 2 for the touchpad click held, and 3 for the touchpad
    /// click release. Any other id reads false.
    /// </summary>
    static bool Raw_DaydreamButton(int id)
    {
        if (id == 1)
            return GvrController.AppButtonDown;
        if (id == 2)
            return GvrController.ClickButton;
        if (id == 3)
        {
            return GvrController.ClickButtonUp;
        }

        return false;
    }



    //SelectButton
    public static bool SelectButton {
        get {
            // Covers the InControl Action1 press and the Space key only; the Daydream click is
            // handled in SelectButtonDown.
            return Incontrol_Button(IncontrolButtons.Action1) || Button(KeyCode.Space);
        }
    }
    public static bool SelectButtonController2 { 
        get { 
            // The second and third controller select properties always return false, so
            // AnySelectButtonDown reduces to SelectButtonDown.
            return false;
        } 
    }
    public static bool SelectButtonController3
    {
        get
        {
            return false;
        }
    }

    public static bool SelectButtonUp { 
        get { 
            return Incontrol_Button(IncontrolButtons.Action1,false) || Button (KeyCode.Space,false);
        } 
    }

    public static bool AnySelectButtonDown
    {
        // Combines the first controller's select-down with the second and third controller
        // properties.
        get {return SelectButtonDown || SelectButtonController2 || SelectButtonController3;}
    }

    public static bool SelectButtonDown {
        get {
			// A touchpad click release counts as select only when it falls outside every
			// directional zone. Example: a release at (0.5, 0.5) gives UnfilteredHorizontal 0 and
			// UnfilteredVertical 0, so it selects; a release at (0.1, 0.5) gives horizontal -1, so
			// it does not. A corner such as (0.1, 0.1) matches neither zone and also selects.
			return Incontrol_Button (IncontrolButtons.Action1) || Button (KeyCode.Space) || (DaydreamButton (3) && UnfilteredVertical == 0 && UnfilteredHorizontal == 0);
        }
    }
    public static bool SelectButtonUPController2
    {
        get
        {
            return false;
        }
    }
    public static bool SelectButtonUPController3
    {
        get
        {
            return false;
        }
    }

    //CancelButton
    public static bool CancelButton { 
        get { 
            // Cancel is any of InControl Action2, the "Fire2" button, Escape, or the Daydream app
            // button (id 1), all subject to blocking.
            return Incontrol_Button(IncontrolButtons.Action2) || Button ("Fire2")  || Button(KeyCode.Escape) || DaydreamButton(1);
        } 
    }


    public static float Horizontal {
        get { 
            // The x value of the InControl direction stick; it reads 0 while input is blocked.
            return Incontrol_Analog(IncontrolAnalogs.Direction).x;
        } 
    }
    public static bool HorizontalButton {
        get { 
            return false;
        } 
    }



    public static float Vertical {
        get { 
            // The y value of the same stick, also 0 while blocked.
            return Incontrol_Analog(IncontrolAnalogs.Direction).y;
        } 
    }
    public static bool VerticalButton {
        get { 
            return false;  
        }
    }

    //unfiltered Daydream touchpad
    public static bool UnfilteredSelectButton
    {
        get
        {
            // Ignores ErrorMode and Fading, and also accepts "Fire1", which SelectButton does not
            // check.
            return Raw_Incontrol_Button(IncontrolButtons.Action1) || Raw_Button("Fire1") || Raw_Button(KeyCode.Space) || (Raw_DaydreamButton(3) && UnfilteredVertical == 0 && UnfilteredHorizontal == 0); 
        }
    }

    public static float UnfilteredHorizontal
    {
        get
        {
            // Reads the touchpad only on the frame the click is released. x < 0.2 gives -1 (left)
            // and x > 0.8 gives 1 (right), in both cases only within the band 0.3 < y < 0.7.
            // Example: a release at (0.9, 0.5) returns 1; (0.9, 0.1) returns 0.
            Vector2 touchPos = GvrController.TouchPos;
			if (Raw_DaydreamButton (3)) {
				if (touchPos.x < 0.2f && touchPos.y > 0.3f && touchPos.y < 0.7f) {
					Debug.Log ("Clicked LEFT direction");
					return -1;
				}
				if (touchPos.x > 0.8f && touchPos.y > 0.3f && touchPos.y < 0.7f) {
					Debug.Log ("Clicked RIGHT direction");
					return 1;
				}
			}

            return 0;
        }
    }
    public static bool UnfilteredHorizontalButton
    {
        get
        {
            return false;
        }
    }



    public static float UnfilteredVertical
    {
        get
        {
			// Small y counts as up here: within the band 0.3 < x < 0.7, y < 0.2 returns 1 and y >
			// 0.8 returns -1. Example: a release at (0.5, 0.9) returns -1.
			Vector2 touchPos = GvrController.TouchPos;
			if (Raw_DaydreamButton (3)) {
				if (touchPos.x > 0.3f && touchPos.x < 0.7f && touchPos.y < 0.2f) {
					Debug.Log ("Clicked UP direction");
					return 1;
				}
				if (touchPos.x > 0.3f && touchPos.x < 0.7f && touchPos.y > 0.8f) {
					Debug.Log ("Clicked DOWN direction");
					return -1;
				}
			}
            return 0;
        }
    }
    public static bool UnfilteredVerticalButton
    {
        get
        {
            return false;
        }
    }

}
