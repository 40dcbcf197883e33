/*
 * Main first starts the store server and runs the store part, then stops that server and runs the
 * rig part and the touchpad part. The store part chains its requests through a queue: each step
 * names the result type it waits for, Next runs the step's request, and OnResult moves on when a
 * result of that type arrives. Store keeps stepping the engine loop until the queue is drained or
 * time runs out. The exit code is 0 only if that chain finished.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using IVR;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Does an app's part with the IVR SDK: the store requests against the store stand-in (each result
/// printed as ISDKCallback delivers it), the camera rig for a few frames, touchpad keys and the
/// touchpad controller's messages, and the SDK's demo panel HodleDemoHigh under the gaze.
/// </summary>
static class Program
{
    /// <summary>
    /// The first login step pairs Mobile with a wrong password, and the second pairs it with this
    /// one.
    /// </summary>
    const string Mobile = "13800000001";
    const string Password = "secret1";

    /// <summary>
    /// Each entry pairs the result type to wait for with the request to send. A null request only
    /// waits for a result that an earlier request brings.
    /// </summary>
    static readonly Queue<KeyValuePair<ISDK.PostMsgType, Action>> steps = new Queue<KeyValuePair<ISDK.PostMsgType, Action>>();
    static ISDK.PostMsgType awaited;
    static bool waiting;

    static int Main()
    {
        string url = Servers.StoreServer.Start();
        // A url already set in IVR_STORE_URL is kept. The started server's url goes there only
        // when it is unset.
        if (Environment.GetEnvironmentVariable("IVR_STORE_URL") == null)
        {
            Environment.SetEnvironmentVariable("IVR_STORE_URL", url);
        }
        Console.WriteLine("IVR SDK " + IVRContext.getVersion() + ", debug " + DebugConfig.Instance.IsDebug());
        bool done = Store();
        // The server stops here whether the chain finished or timed out.
        Servers.StoreServer.Stop();
        Rig();
        TouchPad();
        return done ? 0 : 1;
    }

    static bool Store()
    {
        Console.WriteLine("== Store (" + ISDKConstant.SERVER_IP + ")");
        new GameObject("ISDKPoster").AddComponent<ISDKPoster>();
        // The handler is subscribed before Next sends anything, so the first result cannot be
        // missed.
        ISDKCallback.OnResult += OnResult;
        Then(ISDK.PostMsgType.PMT_LOGIN, () => ISDK.Instance.DoLogin(Mobile, "wrong"));
        Then(ISDK.PostMsgType.PMT_LOGIN, () => ISDK.Instance.DoLogin(Mobile, Password));
        Then(ISDK.PostMsgType.PMT_PAYINFO, null); // the login asks for it itself
        Then(ISDK.PostMsgType.PMT_REFRESH_APP_LIST, () => ISDK.Instance.RefreshAppList());
        Then(ISDK.PostMsgType.PMT_APP_INFO, () => ISDK.Instance.RequestAppInfo("2"));
        Then(ISDK.PostMsgType.PMT_BUY_APP, () => ISDK.Instance.BuyApp("2", "123456"));
        Then(ISDK.PostMsgType.PMT_APP_DOWNLOAD, () => ISDK.Instance.RequestAppDownloadUrl("2"));
        // No step buys app "1", so this request differs from the one for app "2" before it.
        Then(ISDK.PostMsgType.PMT_APP_DOWNLOAD, () => ISDK.Instance.RequestAppDownloadUrl("1"));
        Then(ISDK.PostMsgType.PMT_LOGOUT, () => ISDK.Instance.DoLogout());
        // This starts only the first step; OnResult starts each later one.
        Next();

        Stopwatch clock = Stopwatch.StartNew();
        // The loop takes 1/60 s engine steps with 5 ms sleeps, for at most 20 s of wall-clock
        // time. It ends early when Next finds the queue empty and clears waiting.
        while (waiting && clock.Elapsed.TotalSeconds < 20)
        {
            EngineLoop.Step(1f / 60);
            Thread.Sleep(5);
        }
        if (waiting)
        {
            Console.WriteLine("No answer to " + awaited);
        }
        return !waiting;
    }

    /// <summary>
    /// This only enqueues; nothing is sent until Next dequeues the step.
    /// </summary>
    static void Then(ISDK.PostMsgType type, Action request)
    {
        steps.Enqueue(new KeyValuePair<ISDK.PostMsgType, Action>(type, request));
    }

    /// <summary>
    /// awaited is set before the request runs. A result delivered during step.Value() is therefore
    /// matched, and Next runs again from inside OnResult.
    /// </summary>
    static void Next()
    {
        waiting = steps.Count > 0;
        if (!waiting)
        {
            return;
        }
        KeyValuePair<ISDK.PostMsgType, Action> step = steps.Dequeue();
        awaited = step.Key;
        if (step.Value != null)
        {
            step.Value();
        }
    }

    /// <summary>
    /// The chain advances on any code, so a failed step, such as the wrong-password login, still
    /// moves on. Results of other types, or results arriving after the chain ends, are only
    /// printed.
    /// </summary>
    static void OnResult(ISDK.PostMsgType type, int code)
    {
        Console.WriteLine("ISDKCallback " + type + ": code " + code);
        if (code == 200)
        {
            Filled(type);
        }
        if (waiting && type == awaited)
        {
            Next();
        }
    }

    /// <summary>
    /// This runs only for code 200 and reads what the SDK has stored. PMT_BUY_APP has no case, so
    /// its result prints only its code.
    /// </summary>
    static void Filled(ISDK.PostMsgType type)
    {
        ISDKUserInfo user = ISDK.Instance.GetAccountInfo();
        switch (type)
        {
            case ISDK.PostMsgType.PMT_LOGIN:
                Console.WriteLine("  user: " + user.Name + ", " + user.Mobile + ", " + user.Email + ", id " + user.UserID + ", " + user.Address);
                break;
            case ISDK.PostMsgType.PMT_PAYINFO:
                Console.WriteLine("  pay account: " + user.AlipayUserID);
                break;
            case ISDK.PostMsgType.PMT_REFRESH_APP_LIST:
                foreach (ISDKAppItem app in ISDK.Instance.GetOnlineAppList())
                {
                    Console.WriteLine("  app " + app.AppID + ": " + app.AppName + ", fee " + app.Price + ", owned " + app.Ownship);
                }
                break;
            case ISDK.PostMsgType.PMT_APP_INFO:
                ISDKAppItem item = ISDK.Instance.GetOnlineAppList().Find(a => a.AppID == "2");
                Console.WriteLine("  info: " + item.AppName + " " + item.Version + " by " + item.DeveloperName + ", " + item.Volumn + ": " + item.Content);
                break;
            case ISDK.PostMsgType.PMT_APP_DOWNLOAD:
                Console.WriteLine("  download url: " + ISDK.Instance.GetAppDownloadUrl());
                break;
            case ISDK.PostMsgType.PMT_LOGOUT:
                Console.WriteLine("  logged in: " + ISDK.Instance.IsLogin());
                break;
        }
    }

    /// <summary>
    /// The children are made before IVRManager is added, and m_useResetPosition is set here for the
    /// long press later in TouchPad.
    /// </summary>
    static void Rig()
    {
        Console.WriteLine("== Camera rig");
        GameObject root = new GameObject("IVRCamera");
        Child(root, "Anchor");
        Camera left = Child(root, "LeftEye").AddComponent<Camera>();
        Camera right = Child(root, "RightEye").AddComponent<Camera>();
        root.AddComponent<IVRManager>().m_useResetPosition = true;
        // Three frames, each setting the pose before one engine step: y is -10, -20, then -30
        // degrees.
        for (int frame = 1; frame <= 3; frame++)
        {
            // The head turns 10 degrees right a frame (the plugin's handedness negates y).
            UnityPluginSender.HeadPose = Quaternion.Euler(0f, -10f * frame, 0f);
            EngineLoop.Step(1f / 60);
            Console.WriteLine("frame " + frame);
            Eye(left);
            Eye(right);
        }
    }

    /// <summary>
    /// With worldPositionStays false, the new object keeps its zero local position and so sits at
    /// the parent's origin.
    /// </summary>
    static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        return child;
    }

    /// <summary>
    /// This prints the eye's state after the frame's step, including the IVREye component that the
    /// camera must carry by then.
    /// </summary>
    static void Eye(Camera eye)
    {
        Console.WriteLine("  " + eye.name + ": texture " + eye.targetTexture.name + ", fov " + eye.fieldOfView
            + ", position " + Format(eye.transform.localPosition) + ", rotation " + Format(eye.transform.localRotation.eulerAngles)
            + ", " + eye.GetComponent<IVREye>().m_EyeType);
    }

    /// <summary>
    /// The format uses three decimals per axis; for example 0.032 m prints as 0.032.
    /// </summary>
    static string Format(Vector3 v)
    {
        return string.Format("({0:F3}, {1:F3}, {2:F3})", v.x, v.y, v.z);
    }

    static void TouchPad()
    {
        Console.WriteLine("== Touchpad");
        IVRTouchPad pad = new GameObject("IVRTouchPad").AddComponent<IVRTouchPad>();
        IVRTouchPad.TouchEvent_onSwipe += swipe => Console.WriteLine("  swipe " + swipe);
        IVRTouchPad.TouchEvent_onSingleTap += () => Console.WriteLine("  single tap");
        IVRTouchPad.TouchEvent_onPressDown += () => Console.WriteLine("  press down");
        IVRTouchPad.TouchEvent_OnPressUp += () => Console.WriteLine("  press up");
        IVRTouchPad.TouchEvent_onScroll += delta => Console.WriteLine("  scroll " + delta);
        IVRTouchPad.TouchEvent_onDoubleTap += () => Console.WriteLine("  double tap");
        IVRTouchPad.TouchEvent_onLongPress += () => Console.WriteLine("  long press, head pose " + UnityPluginSender.HeadPose);
        IVRTouchPad.KeyEventAction += key => Console.WriteLine("  key " + key.keycode + " " + key.action);
        IVRTouchPad.KeyEvent_Back += () => Console.WriteLine("  back");
        pad.AddKeyEvent(() => { Console.WriteLine("  back taken by the top layer"); return true; }, IVRTouchPad.KeyLayout.Layout_7);
        pad.AddKeyEvent(() => { Console.WriteLine("  back reached the global layer"); return true; }, IVRTouchPad.KeyLayout.Layout_1);

        // Each key is pressed, then the loop takes one engine step.
        foreach (KeyCode key in new[] { KeyCode.LeftArrow, KeyCode.Space, KeyCode.Keypad2, KeyCode.Keypad3, KeyCode.Z, KeyCode.Escape })
        {
            Console.WriteLine("key " + key);
            Input.Press(key.ToString());
            EngineLoop.Step(1f / 60);
        }

        // Gestures only the touchpad's controller sends, as Unity messages with a string argument.
        Send(pad, "onDoubleTap", "");
        Send(pad, "onLongPress", ""); // the rig's IVRManager has m_useResetPosition set: the head is recentred
        Console.WriteLine("  head pose " + UnityPluginSender.HeadPose);

        // The SDK's demo panel, 2 m straight ahead: it locks its panel and shows what the touchpad does to it.
        GameObject panel = new GameObject("Panel");
        panel.transform.position = new Vector3(0f, 0f, 2f);
        Text text = Child(panel, "Text").AddComponent<Text>();
        panel.AddComponent<HodleDemoHigh>();
        EngineLoop.Step(1f / 60);
        // ExecuteEvents reaches only handlers on the panel object itself, so only a
        // VREventListener there becomes IVRAnchorHandler's hovered target.
        Gaze(panel, true);
        Console.WriteLine("  Panel: " + text.text);
        // A press followed by a release on the hovered, unblocked target runs its OnClickEvent
        // with its own GameObject.
        Send(pad, "OnPressDown", "");
        Send(pad, "OnPressUp", "");
        Console.WriteLine("  Panel: " + text.text);
        // The argument carries two comma-separated numbers.
        Send(pad, "onMove", "10,5");
        Console.WriteLine("  Panel: " + text.text);
        // After the exit the hover is cleared. If the panel is still locked, this release clicks
        // every listener under it with a null sender.
        Gaze(panel, false);
        Send(pad, "OnPressDown", "");
        Send(pad, "OnPressUp", "");
        Console.WriteLine("  Panel: " + text.text + ", shown " + panel.activeSelf);
    }

    static void Send(IVRTouchPad pad, string message, string argument)
    {
        Console.WriteLine("message " + message + " \"" + argument + "\"");
        // With RequireReceiver, Unity logs an error when no component on the pad's object has a
        // method of this name.
        pad.gameObject.SendMessage(message, argument, SendMessageOptions.RequireReceiver);
    }

    /// <summary>The gaze enters or leaves the object, meeting it at its position.</summary>
    static void Gaze(GameObject go, bool enter)
    {
        Console.WriteLine("gaze " + (enter ? "enters " : "leaves ") + go.name);
        PointerEventData data = new PointerEventData(EventSystem.current);
        // The hit point is the object's position. VREventListener copies it into hitPoint on
        // enter.
        data.pointerCurrentRaycast = new RaycastResult { gameObject = go, worldPosition = go.transform.position };
        if (enter)
        {
            ExecuteEvents.Execute(go, data, ExecuteEvents.pointerEnterHandler);
        }
        else
        {
            ExecuteEvents.Execute(go, data, ExecuteEvents.pointerExitHandler);
        }
    }
}
