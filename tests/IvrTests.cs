// The IVR SDK (issue 10): the store client against the store stand-in, the camera rig, the touchpad, the debug switch.
using System;
using System.Collections.Generic;
using System.Linq;
using IVR;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Every test here shares static SDK state and one store server, so tests run one at a time (the
/// assembly disables parallelization). Each test restores any static it changes, such as the head
/// pose, the one-camera flag or an event handler, in a finally block, so the next test starts from
/// the same state.
/// </summary>
public class IvrTests
{
    /// <summary>
    /// Ask matches a result only by this message type, so these two names pick which result a wait
    /// ends on.
    /// </summary>
    const ISDK.PostMsgType Login = ISDK.PostMsgType.PMT_LOGIN, PayInfo = ISDK.PostMsgType.PMT_PAYINFO;
    /// <summary>
    /// Kept so that a test that stops the server can start it again at the address the SDK has
    /// already read.
    /// </summary>
    static readonly int storePort;

    /// <summary>The store stand-in on a free port; the SDK reads its address once, so it stays up for all these tests.</summary>
    static IvrTests()
    {
        // Binding port 0 lets the system choose a free port; the listener is stopped at once so
        // the store server can bind that port.
        var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        probe.Start();
        storePort = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        // The address that Start returns is placed in IVR_STORE_URL in the static constructor,
        // which runs before any test here calls the SDK.
        Environment.SetEnvironmentVariable("IVR_STORE_URL", Servers.StoreServer.Start(storePort));
    }

    /// <summary>A fresh scene with the ISDKPoster an app puts in it.</summary>
    static void Poster()
    {
        // Fresh comes first because it clears the scene; a poster added before it would be cleared
        // along with the old scene.
        Play.Fresh();
        new GameObject("ISDKPoster").AddComponent<ISDKPoster>();
    }

    /// <summary>Makes the request and steps frames until ISDKCallback hands over its result; gives the result code.</summary>
    static int Ask(ISDK.PostMsgType type, Action request)
    {
        // Zero means no answer yet. If no result of this type arrives within the wait, Ask returns
        // 0, which the caller's assertion rejects.
        int code = 0;
        // Results for other types are ignored, so a PayInfo result that arrives during a Login
        // wait does not end that wait.
        Action<ISDK.PostMsgType, int> answered = (t, c) => { if (t == type) code = c; };
        // Subscribing before the request means a result raised during request itself is not
        // missed.
        ISDKCallback.OnResult += answered;
        request();
        // This steps frames for up to 300 game seconds. Its return value is ignored because a
        // timeout already shows up as a code of 0.
        Play.Until(() => code != 0, 300);
        // OnResult is static, so an unremoved handler would keep writing into this closure in
        // later tests.
        ISDKCallback.OnResult -= answered;
        return code;
    }

    /// <summary>The camera rig IVRManager drives: Anchor, LeftEye and RightEye, each eye with a camera.</summary>
    static Transform Rig()
    {
        GameObject root = new GameObject("IVRCamera");
        // Passing false keeps each child's local pose at identity, so any angle or position
        // asserted later comes only from what the rig sets.
        new GameObject("Anchor").transform.SetParent(root.transform, false);
        new GameObject("LeftEye", typeof(Camera)).transform.SetParent(root.transform, false);
        new GameObject("RightEye", typeof(Camera)).transform.SetParent(root.transform, false);
        // The three children exist before IVRManager is added, so anything it looks up by these
        // names is already in place.
        root.AddComponent<IVRManager>();
        return root.transform;
    }

    /// <summary>
    /// Sends the enter or exit event straight to the object, with no raycast, so the object counts
    /// as under the gaze wherever it is. Callers pair enter with exit in a finally block.
    /// </summary>
    static void Pointer(GameObject go, bool enter)
    {
        var data = new PointerEventData(EventSystem.current);
        if (enter) ExecuteEvents.Execute(go, data, ExecuteEvents.pointerEnterHandler);
        else ExecuteEvents.Execute(go, data, ExecuteEvents.pointerExitHandler);
    }

    /// <summary>
    /// Steps one 1/30-second frame after each press, so every key is handled in its own frame and
    /// in the given order.
    /// </summary>
    static void Keys(params string[] keys)
    {
        foreach (string key in keys)
        {
            Input.Press(key);
            EngineLoop.Step(1f / 30);
        }
    }

    [Fact]
    public void StoreSignsInListsAppsAndBuyingAnswersUnpaid()
    {
        Poster();
        Assert.Equal(200, Ask(Login, () => ISDK.Instance.DoLogin("13800000001", "secret1")));
        Assert.Equal("Sample User", ISDK.Instance.GetAccountInfo().Name);
        // With an empty request, Ask only waits for the PayInfo result that follows the sign-in.
        Assert.Equal(200, Ask(PayInfo, () => { })); // the login asks for it itself
        Assert.Equal(200, Ask(ISDK.PostMsgType.PMT_REFRESH_APP_LIST, ISDK.Instance.RefreshAppList));
        Assert.Equal(new[] { "Sample Cinema", "Sample Racer", "Sample Gallery" }, ISDK.Instance.GetOnlineAppList().Select(a => a.AppName));
        // 402 is the unpaid answer for app "2", and the test expects it as a result, not as a
        // failure of the request.
        Assert.Equal(402, Ask(ISDK.PostMsgType.PMT_BUY_APP, () => ISDK.Instance.BuyApp("2", "123456")));
        Assert.Equal(200, Ask(ISDK.PostMsgType.PMT_APP_DOWNLOAD, () => ISDK.Instance.RequestAppDownloadUrl("1")));
        // Only the end of the URL is checked, because its start holds the server's address with a
        // port chosen at run time.
        Assert.EndsWith("/com.example.cinema.apk", ISDK.Instance.GetAppDownloadUrl());
    }

    /// <summary>The server sends a user's missing email as null: the sign-in still completes with the rest of the user.</summary>
    [Fact]
    public void SignInOfAUserWithoutAnEmailCompletes()
    {
        Poster();
        Assert.Equal(200, Ask(Login, () => ISDK.Instance.DoLogin("13800000002", "secret2")));
        Assert.Null(ISDK.Instance.GetAccountInfo().Email);
        Assert.Equal("2 Sample Street", ISDK.Instance.GetAccountInfo().Address);
        Assert.Equal(200, Ask(PayInfo, () => { }));
    }

    [Fact]
    public void FailedRequestsGiveTheServersCodeOr500()
    {
        Poster();
        // With a wrong password the server's own 401 is passed through, and the SDK stays signed
        // out.
        Assert.Equal(401, Ask(Login, () => ISDK.Instance.DoLogin("13800000001", "wrong")));
        Assert.False(ISDK.Instance.IsLogin());
        // With the server stopped there is no answer from it at all, and the SDK then reports 500.
        Servers.StoreServer.Stop();
        try
        {
            Assert.Equal(500, Ask(ISDK.PostMsgType.PMT_APP_INFO, () => ISDK.Instance.RequestAppInfo("1")));
        }
        finally
        {
            // Restarting on the same port keeps the address the SDK read once valid for the tests
            // that run after this one.
            Servers.StoreServer.Start(storePort);
        }
    }

    [Fact]
    public void SignInIsKeptRenewedWhenTheServerForgetsItAndForgottenOnLogout()
    {
        Poster();
        Ask(Login, () => ISDK.Instance.DoLogin("13800000001", "secret1"));
        Ask(PayInfo, () => { });
        ISDKProperty kept = new ISDKProperty();
        // Filling a new ISDKProperty shows what the SDK keeps of a sign-in: the state, the
        // username and the user info from the PayInfo result.
        ISDKAndroidHelper.ISDK_Init(kept);
        Assert.True(kept.IsLogin);
        Assert.Equal("13800000001", kept.Username);
        Assert.Equal("pay-u1001", kept.UserInfo.AlipayUserID);

        Servers.StoreServer.Start(storePort); // a restarted server has lost its sessions
        // The restarted server no longer knows the session, so verifying it answers 401.
        Assert.Equal(401, Ask(ISDK.PostMsgType.PMT_VERIFY_LOGIN, ISDK.Instance.DoVerifyLogin));
        // No new request is made: the SDK signs in again by itself, and the PayInfo result follows
        // as after the first sign-in.
        Assert.Equal(200, Ask(Login, () => { }));
        Assert.Equal(200, Ask(PayInfo, () => { }));
        Assert.True(ISDK.Instance.IsLogin());

        Assert.Equal(200, Ask(ISDK.PostMsgType.PMT_LOGOUT, ISDK.Instance.DoLogout));
        Assert.False(ISDK.Instance.IsLogin());
        ISDKProperty after = new ISDKProperty();
        // After logout, a new property object shows that no kept sign-in remains.
        ISDKAndroidHelper.ISDK_Init(after);
        Assert.False(after.IsLogin);
    }

    [Fact]
    public void CameraRigGivesEachEyeItsTextureAndPose()
    {
        Play.Fresh();
        Transform rig = Rig();
        Camera left = rig.Find("LeftEye").GetComponent<Camera>(), right = rig.Find("RightEye").GetComponent<Camera>();
        UnityPluginSender.HeadPose = Quaternion.Euler(0f, -30f, 0f); // 30 degrees right, in the plugin's handedness
        try
        {
            EngineLoop.Step(1f / 30);
            EngineLoop.Step(1f / 30);
        }
        finally
        {
            // Reset in finally so that a failed assertion does not leave the turned head pose for
            // the next test.
            UnityPluginSender.HeadPose = Quaternion.identity;
        }
        Assert.Equal(EyeType.RIGHT_EYE, right.GetComponent<IVREye>().m_EyeType);
        // Each eye renders into the same texture object that IVRStruct gives for that eye.
        Assert.Same(IVRStruct.Instance.GetTexture(EyeType.LEFT_EYE), left.targetTexture);
        Assert.Same(IVRStruct.Instance.GetTexture(EyeType.RIGHT_EYE), right.targetTexture);
        Assert.Equal(90f, right.fieldOfView);
        // A yaw of -30 from the plugin shows up as +30 on the eyes and the Anchor, because the
        // sign flips between the two handednesses.
        Assert.Equal(30f, left.transform.localEulerAngles.y, 3);
        Assert.Equal(30f, rig.Find("Anchor").localEulerAngles.y, 3);
        Vector3 between = right.transform.localPosition - left.transform.localPosition;
        // The eye separation is 0.064 along x, rotated by the head's 30 degrees: (0.064 cos 30, 0,
        // -0.064 sin 30), or about (0.0554, 0, -0.032).
        Assert.True(between == Quaternion.Euler(0f, 30f, 0f) * new Vector3(0.064f, 0f, 0f), "eyes " + between);
    }

    [Fact]
    public void EyeTexturesTakeTurnsAndOneCameraModeRendersOnlyTheLeftEye()
    {
        Play.Fresh();
        Transform rig = Rig();
        Camera left = rig.Find("LeftEye").GetComponent<Camera>(), right = rig.Find("RightEye").GetComponent<Camera>();
        EngineLoop.Step(1f / 30);
        RenderTexture first = left.targetTexture;
        EngineLoop.Step(1f / 30);
        // Frame 1 gives texture A and frame 2 gives a different texture, B.
        Assert.NotSame(first, left.targetTexture);
        EngineLoop.Step(1f / 30);
        // Frame 3 gives A again, so each eye alternates between two textures.
        Assert.Same(first, left.targetTexture);

        // One-camera mode is set for a single frame only and reset in finally, so later tests see
        // two cameras again.
        IVRStruct.Instance.IsoneCamera = true;
        UnityPluginSender.HeadPose = Quaternion.Euler(0f, -30f, 0f);
        try
        {
            EngineLoop.Step(1f / 30);
        }
        finally
        {
            IVRStruct.Instance.IsoneCamera = false;
            UnityPluginSender.HeadPose = Quaternion.identity;
        }
        Assert.False(right.enabled);
        // In this mode the right camera is disabled, neither eye is offset, and the right eye
        // still follows the 30-degree head turn.
        Assert.True(left.transform.localPosition == Vector3.zero && right.transform.localPosition == Vector3.zero);
        Assert.Equal(30f, right.transform.localEulerAngles.y, 3);
    }

    [Fact]
    public void TouchPadKeysReachTheListenerUnderTheGaze()
    {
        Play.Fresh();
        new GameObject("IVRTouchPad").AddComponent<IVRTouchPad>();
        GameObject panel = new GameObject("Panel");
        VREventListener listener = VREventListener.Get(panel);
        var got = new List<string>();
        listener.onKey = (go, code) => got.Add(go.name + " " + code);
        listener.OnClickEvent = go => got.Add(go.name + " click");
        IVRTouchPad.KeyDelegate volume = key => got.Add(key.keycode + " " + key.action);
        IVRTouchPad.KeyEventAction += volume;
        Pointer(panel, true);
        try
        {
            // Four presses give three entries, in press order: a key on the panel under the gaze,
            // a click on it, then a volume-up key down raised through the static KeyEventAction.
            Keys("LeftArrow", "Keypad2", "Keypad3", "Z");
        }
        finally
        {
            IVRTouchPad.KeyEventAction -= volume;
            Pointer(panel, false);
        }
        Assert.Equal(new[] { "Panel LeftArrow", "Panel click", "KEYCODE_VOLUME_UP ACTION_DOWN" }, got);
    }

    [Fact]
    public void BackGoesDownTheLayersUntilOneTakesIt()
    {
        Play.Fresh();
        Rig();
        IVRTouchPad pad = new GameObject("IVRTouchPad").AddComponent<IVRTouchPad>();
        var order = new List<string>();
        // Handlers are added out of layout order to show that Back asks layouts from highest to
        // lowest whatever the order of registration.
        pad.AddKeyEvent(() => { order.Add("7"); return false; }, IVRTouchPad.KeyLayout.Layout_7);
        pad.AddKeyEvent(() => { order.Add("3 takes"); return true; }, IVRTouchPad.KeyLayout.Layout_3);
        pad.AddKeyEvent(() => { order.Add("3 too"); return false; }, IVRTouchPad.KeyLayout.Layout_3);
        pad.AddKeyEvent(() => { order.Add("1"); return true; }, IVRTouchPad.KeyLayout.Layout_1);
        IVRTouchPad.VoidDelegate back = () => order.Add("back");
        IVRTouchPad.KeyEvent_Back += back;
        try
        {
            Keys("Escape");
        }
        finally
        {
            IVRTouchPad.KeyEvent_Back -= back;
        }
        // Layout 7 declines and the first layout-3 handler takes the key. The other layout-3
        // handler still runs, layout 1 is never asked, and KeyEvent_Back is raised last.
        Assert.Equal(new[] { "7", "3 takes", "3 too", "back" }, order);
    }

    /// <summary>What only the touchpad's controller sends: a move of "x,y" scrolls by that distance (a move of
    /// another part count is none), and a long press recentres the head only when the rig asks for it.</summary>
    [Fact]
    public void ControllerMovesScrollAndALongPressRecentresWhenTheRigAsks()
    {
        Play.Fresh();
        Transform rig = Rig();
        IVRTouchPad pad = new GameObject("IVRTouchPad").AddComponent<IVRTouchPad>();
        var scrolls = new List<Vector2>();
        IVRTouchPad.PointDelegate scroll = delta => scrolls.Add(delta);
        IVRTouchPad.TouchEvent_onScroll += scroll;
        Quaternion turned = Quaternion.Euler(0f, -30f, 0f);
        UnityPluginSender.HeadPose = turned;
        try
        {
            // RequireReceiver makes SendMessage complain if the pad has no such method. The "10,5"
            // move becomes a scroll of (10, 5).
            pad.gameObject.SendMessage("onMove", "10,5", SendMessageOptions.RequireReceiver);
            // A move with only one part is dropped, which is why just one scroll is recorded.
            pad.gameObject.SendMessage("onMove", "10", SendMessageOptions.RequireReceiver);
            pad.gameObject.SendMessage("onLongPress", "", SendMessageOptions.RequireReceiver);
            // With m_useResetPosition unset, a long press leaves the head pose turned.
            Assert.Equal(turned, UnityPluginSender.HeadPose);
            rig.GetComponent<IVRManager>().m_useResetPosition = true;
            pad.gameObject.SendMessage("onLongPress", "", SendMessageOptions.RequireReceiver);
            // With the flag set, the long press resets the head pose to identity.
            Assert.Equal(Quaternion.identity, UnityPluginSender.HeadPose);
        }
        finally
        {
            IVRTouchPad.TouchEvent_onScroll -= scroll;
            UnityPluginSender.HeadPose = Quaternion.identity;
        }
        Assert.Equal(new[] { new Vector2(10f, 5f) }, scrolls);
    }

    [Fact]
    public void ALockedPanelTakesTheClicksUntilItHides()
    {
        Play.Fresh();
        new GameObject("IVRTouchPad").AddComponent<IVRTouchPad>();
        GameObject demo = new GameObject("Demo");
        Text label = new GameObject("Label", typeof(RectTransform), typeof(Text)).GetComponent<Text>();
        label.transform.SetParent(demo.transform, false);
        // HodleDemoHigh is added after the label is parented, so the Text is already under the
        // Demo object when the component is added.
        demo.AddComponent<HodleDemoHigh>();
        GameObject outside = new GameObject("Outside");
        int outsideClicks = 0;
        VREventListener.Get(outside).OnClickEvent = go => outsideClicks++;
        Pointer(outside, true);
        try
        {
            Keys("Keypad2", "Keypad3"); // the demo's panel is locked: a click on anything else is a click on nothing there
            // While the panel is locked, the click on Outside lands on nothing: the label shows
            // "Null OnClick", the demo hides, and Outside gets no click.
            Assert.Equal("Null OnClick", label.text);
            Assert.False(demo.activeSelf);
            Assert.Equal(0, outsideClicks);
            // Once the demo is hidden, the same two keys reach Outside.
            Keys("Keypad2", "Keypad3");
            Assert.Equal(1, outsideClicks);
        }
        finally
        {
            Pointer(outside, false);
        }
    }

    [Fact]
    public void DebugSwitchAndVersion()
    {
        Play.Fresh();
        Environment.SetEnvironmentVariable("IVR_DEBUG", "1");
        try
        {
            // IVR_DEBUG set to "1" turns debug on; after the variable is cleared, a new
            // DebugConfig reads it as off.
            Assert.True(new DebugConfig().IsDebug());
        }
        finally
        {
            Environment.SetEnvironmentVariable("IVR_DEBUG", null);
        }
        Assert.False(new DebugConfig().IsDebug());
        Assert.Equal("1.1.2", IVRContext.getVersion());
    }
}
