/*
 * Central input hub for the touchpad and device keys. Handler methods take string arguments, parse
 * them, then raise static C# events and forward the same input to IVRAnchorHandler. In Update,
 * keyboard keys call those same handlers, so input can be simulated without the device. The back
 * key (Escape) runs a layered chain of bool callbacks: the highest KeyLayout goes first, and a
 * layer that consumes the key stops lower layers. Instance and mKeyList exist only after Awake has
 * run.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using IVR;

public class IVRTouchPad : MonoBehaviour {

    public static event VoidDelegate TouchEvent_onPressDown;
    public static event VoidDelegate TouchEvent_OnPressUp;
    public static event VoidDelegate TouchEvent_onDoubleTap;
    public static event VoidDelegate TouchEvent_onSingleTap;
    public static event VoidDelegate TouchEvent_onLongPress;
    public static event PointDelegate TouchEvent_onPress;
    public static event PointDelegate TouchEvent_onScroll;
    public static event VoidDelegate KeyEvent_Back;
    public static event KeyDelegate KeyEventAction;
    public static event SwipeDelegate TouchEvent_onSwipe;
    public enum VRKeyAction
    {
        ACTION_DOWN = 0,
        ACTION_UP = 1

    }

    public enum VRKeyCode
    {
        IDLE = 0,
        KEYCODE_VOLUME_UP = 1,
        KEYCODE_VOLUME_DOWN = 2,
        KEYCODE_BACK = 3
    }

    public struct KeyEvent
    {
        public VRKeyAction action;
        public VRKeyCode keycode;
    }

    /// <summary>
    /// Holds the most recently awoken instance; Instance returns null until some Awake has run.
    /// </summary>
    private static IVRTouchPad mInstace = null;

    public static IVRTouchPad Instance
    {
        get
        {
            return mInstace;
        }
    }

    public static bool mIsTPInit = false;
    private static AndroidJavaObject mTPCtl;

    void Awake()
    {
        mInstace = this;

        // The native controller is static and created once per process; later instances reuse it
        // and only rebuild their own key lists.
        if (!mIsTPInit)
        {
            Debug.Log("init tp control");
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            mTPCtl = new AndroidJavaObject("com.nortavio.vr.toolkit.TPCtr", jo);
            mIsTPInit = true;
        }
        // Gives every KeyLayout value an empty list up front, so AddKeyEvent and RunKey can index
        // any layout without a missing-key error.
        mKeyList = new Dictionary<KeyLayout, List<BoolDelegate>>();
        Array arr = Enum.GetValues(typeof(KeyLayout));

        foreach (var item in arr)
        {

            KeyLayout layout = (KeyLayout)item;
            mKeyList.Add(layout, new List<BoolDelegate>());
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // The quit request is made first, but the layered callbacks and KeyEvent_Back still
            // run in this frame.
            if (IVRManager.mInstence.m_DefaultAppQuite)
            {
                Application.Quit();
            }
            RunKey();
            if (KeyEvent_Back != null)
            {
                KeyEvent_Back();
            }
        }

        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            // Arrow keys and keypad 4 to 7 send swipe type strings 0 to 3; each string is cast to
            // SwipEnum in OnSwip.
            OnSwip("0");
        }
        if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            OnSwip("1");
        }
        if (Input.GetKeyDown(KeyCode.Space))
        {
            onSingleTap(null);
        }

        if (Input.GetKeyDown(KeyCode.Keypad4))
        {
            OnSwip("0");
        }
        if (Input.GetKeyDown(KeyCode.Keypad5))
        {
            OnSwip("1");
        }
        if (Input.GetKeyDown(KeyCode.Keypad6))
        {
            OnSwip("2");
        }
        if (Input.GetKeyDown(KeyCode.Keypad7))
        {
            OnSwip("3");
        }
        if (Input.GetKeyDown(KeyCode.Keypad2))
        {
            OnPressDown(string.Empty);
        }
        if (Input.GetKeyDown(KeyCode.Keypad3))
        {
            OnPressUp(string.Empty);
        }



        if (Input.GetKeyDown(KeyCode.Z))
        {
            // Z and X send the Android key codes for volume up and volume down through the same
            // path as native key messages.
            onKeyDown("24");
        }
        if (Input.GetKeyDown(KeyCode.X))
        {
            onKeyDown("25");
        }
    }

    public KeyEvent mKeyEvent;
    #region message from native touch backgruond
    void OnPressDown(string arg)
    {
        if (TouchEvent_onPressDown != null)
        {
            TouchEvent_onPressDown();

        }
        IVRAnchorHandler.Instance.Run_onPressDown();
    }

    void OnPressUp(string arg)
    {
        if (TouchEvent_OnPressUp != null)
        {
            TouchEvent_OnPressUp();
        }
        IVRAnchorHandler.Instance.Run_OnPressUp();
        // After a release, a zero scroll is sent to both listeners, so anything tracking scroll
        // sees the motion end.
        Vector2 wiper = Vector2.zero;
        if (TouchEvent_onScroll != null)
        {
            TouchEvent_onScroll(wiper);

        }

        IVRAnchorHandler.Instance.Run_onScroll(wiper);

    }

    void onDoubleTap(string arg)
    {
        if (TouchEvent_onDoubleTap != null)
        {
            TouchEvent_onDoubleTap();
        }
        IVRAnchorHandler.Instance.Run_onDoubleTap();

    }

    void onSingleTap(string arg)
    {
        if (TouchEvent_onSingleTap != null)
        {
            TouchEvent_onSingleTap();
        }
    }



    void onLongPress(string arg)
    {
        if (TouchEvent_onLongPress != null)
        {
            TouchEvent_onLongPress();
        }
        if (IVRManager.mInstence.m_useResetPosition)
        {
            UnityPluginSender.IVR_ResetPose();
        }
        IVRAnchorHandler.Instance.Run_onLongPress();
    }


    void onPress(string arg)
    {
        // Expects "x,y" with float parts, e.g. "0.5,1.2" raises onPress with (0.5, 1.2); the text
        // is not validated before parsing.
        string[] pointstr = arg.Split(',');
        float x = float.Parse(pointstr[0]);
        float y = float.Parse(pointstr[1]);
        Debug.Log("IVRTochPad  " + x + "   " + y);
        if (TouchEvent_onPress != null)
        {
            TouchEvent_onPress(new Vector2() { x = x, y = y });
        }
    }

    void onMove(string arg)
    {
        string[] pointstr = arg.Split(',');
        // Any input that does not split into exactly two parts is dropped without raising an
        // event.
        if (pointstr.Length != 2)
            return;
        // Parts are parsed as integers, so "1.5,2" throws instead of rounding.
        float x = int.Parse(pointstr[0]);
        float y = int.Parse(pointstr[1]);
        Vector2 delta = new Vector2()
        {
            x = x,
            y = y
        };
        if (TouchEvent_onScroll != null)
        {
            TouchEvent_onScroll(delta);
        }
        Vector2 wiper = Vector2.zero;
        float deltaX = delta.x;
        float deltaY = delta.y;
        // Subscribers get the raw delta, but the anchor handler gets it rotated: touch x goes into
        // y, and touch y is negated into x. For "3,-2", delta is (3,-2) and wiper is (2,3).
        if (Math.Abs(deltaX) > 0)
        {
            wiper.y += deltaX;
        }
        if (Math.Abs(deltaY) > 0)
        {
            wiper.x -= deltaY;
        }
        IVRAnchorHandler.Instance.Run_onScroll(wiper);

    }
    #endregion
    /// <summary>
    /// 处理按键信息
    /// </summary>
    void onKeyDown(string keycode)
    {
        HandeKey(VRKeyAction.ACTION_DOWN, keycode);
    }

    void onKeyUp(string keycode)
    {
        HandeKey(VRKeyAction.ACTION_UP, keycode);
    }

    void HandeKey(VRKeyAction _action, string keycode)
    {
        VRKeyCode vrKeyCode = VRKeyCode.IDLE;
        // Only Android codes 24, 25 and 4 are mapped; every other code stays IDLE and raises no
        // event.
        switch (keycode)
        {
            case "24":
                vrKeyCode = VRKeyCode.KEYCODE_VOLUME_UP;
                break;
            case "25":
                vrKeyCode = VRKeyCode.KEYCODE_VOLUME_DOWN;
                break;
            case "4":
                vrKeyCode = VRKeyCode.KEYCODE_BACK;
                break;

        }
        if (vrKeyCode != VRKeyCode.IDLE && KeyEventAction != null)
        {
            KeyEventAction(new KeyEvent()
            {
                action = _action,
                keycode = vrKeyCode
            });
        }
    }

    public void AddKeyEvent(BoolDelegate _delegate, KeyLayout layout)
    {
        // Duplicates are allowed, so a delegate added twice runs twice in RunKey.
        mKeyList[layout].Add(_delegate);
    }

    public void RemoveKeyEvent(BoolDelegate _delegate, KeyLayout layout)
    {
        // Removes only one occurrence; a delegate added twice must be removed twice.
        if (mKeyList[layout].Contains(_delegate))
        {
            mKeyList[layout].Remove(_delegate);
        }
    }

    void RunKey()
    {
        Array arr = Enum.GetValues(typeof(KeyLayout));
        // The reversal makes Layout_7 run first and Layout_1 last.
        System.Array.Reverse(arr);
        foreach (var item in arr)
        {
            KeyLayout _key = (KeyLayout)item;
            bool needBreak = false;
            for (int i = 0; i < mKeyList[_key].Count; i++)
            {
                // Every callback in the layer is still called, even after one of them returns
                // true; the consuming result only stops lower layers.
                if (mKeyList[_key][i]())
                {
                    needBreak = true;
                }
            }
            // For example, if a Layout_5 callback returns true, the rest of Layout_5 still runs,
            // but Layout_4 down to Layout_1 are skipped.
            if (needBreak)
            {
                break;
            }
        }
    }

    #region Message From native Touchpad

    void OnSwip(string type)
    {
        // The integer is cast to SwipEnum without checking the range, so an unknown number still
        // passes through as a SwipEnum value.
        SwipEnum _type = (SwipEnum)(int.Parse(type));
        if (TouchEvent_onSwipe != null)
        {
            TouchEvent_onSwipe(_type);
        }
        IVRAnchorHandler.Instance.Run_onSwipe(_type);
    }
    #endregion
    /// <summary>
    /// Declaration order sets priority in RunKey: later members are asked first.
    /// </summary>
    public enum KeyLayout
    {
        Layout_1,//全局
        Layout_2,
        Layout_3,
        Layout_4,
        Layout_5,
        Layout_6,
        Layout_7//系统级
    }

    //Call back When KeyAction
    public delegate void KeyDelegate(KeyEvent delta);

    public delegate void VoidDelegate();

    public delegate void SwipeDelegate(SwipEnum delta);

    public delegate void PointDelegate(Vector2 delta);

    /// <summary>
    /// Return true to mark the back key as consumed for lower layouts.
    /// </summary>
    public delegate bool BoolDelegate();

    private Dictionary<KeyLayout, List<BoolDelegate>> mKeyList;

    #region  TPCtr Message
    static Dictionary<string, int> gs;
    #endregion
}
