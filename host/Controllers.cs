// The controllers, the gaze and the headset's parts, as the scenes hold them: the persistent rig of input,
// event system and controllers (Home holds it; the video scene loads it from Resources when it is missing),
// each scene's idle-controller timeouts, and what the loading scene adds to the headset's camera rig.
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using VRStandardAssets.Utils;

public static partial class Scenes
{
    const string ControllerRigPath = "Input_EventSystem_Controllers-DoNotDestroy";
    static bool gaze;

    /// <summary>The start's --gaze: a Cardboard-style headset, pointed with the head, instead of the Daydream controller.</summary>
    public static void UseGaze()
    {
        gaze = true;
    }

    /// <summary>The loading scene's part: the Daydream's permissions and its closing, and the rig made loadable
    /// from Resources, kept as an asset is under an inactive holder.</summary>
    static void Controllers()
    {
        Node("DaydreamPermissions", null, typeof(DaydreamPermissions));
        Node("HandleDaydreamClosing", null, typeof(HandleDaydreamClosing));
        var assets = Node("Resources", null);
        assets.SetActive(false);
        Object.DontDestroyOnLoad(assets);
        GameObject rig = ControllerRig();
        rig.transform.SetParent(assets.transform, false);
        rig.SetActive(true);
        Resources.Register(ControllerRigPath, rig);
    }

    /// <summary>The rig as a scene holds it, not yet woken: its monitor keeps it across scenes and destroys
    /// the copy that a scene loaded again brings.</summary>
    static GameObject ControllerRig()
    {
        var rig = Node(ControllerRigPath, null);
        rig.SetActive(false);
        // First on the root, so that a copy is gone before anything else in it wakes.
        var monitor = rig.AddComponent<AntiMovementMonitorDisablerController>();
        var events = Node("EventSystem", rig.transform);
        events.AddComponent<EventSystem>();
        var controllers = Node("Controllers", rig.transform);
        GameObject controller = gaze ? GazeRig(rig, events, controllers) : DaydreamRig(rig, events, controllers);
        // It watches the controller's turning.
        monitor.gameObjectModels = new[] { new AntiMovementObject { obj = controller.transform } };
        return rig;
    }

    /// <summary>The Daydream controller: its manager, the tracked object held at the right hand with its model
    /// as first child, the device, the touchpad input and the message shown while it is not connected; returns
    /// the controller.</summary>
    static GameObject DaydreamRig(GameObject rig, GameObject events, GameObject controllers)
    {
        controllers.AddComponent<Android_DD_ControllerManager>();
        var daydream = TrackedController("Daydream", controllers.transform, new Vector3(0.2f, -0.3f, 0.3f));
        daydream.AddComponent<Android_DD_TrackedObject>().index = Android_DD_TrackedObject.EIndex.Daydream;
        controllers.GetComponent<Android_DD_ControllerManager>().daydream = daydream;
        Node("GvrControllerMain", rig.transform).AddComponent<GvrController>();
        events.AddComponent<Android_DD_ControllerInput>().cursorSprite = BlankSprite("cursor");

        var input = Node("DaydreamInput", rig.transform);
        var touchpad = input.AddComponent<VRInput>();
        var custom = input.AddComponent<CustomDaydreamInput>();
        typeof(CustomDaydreamInput).GetField("m_VRInput", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(custom, touchpad);
        custom.controllerPivot = daydream;
        custom.enableSwipes = true;
        custom.enableDirectionalClicks = true;
        custom.messageCanvas = Ui("ControllerMessage", rig.transform);
        custom.messageCanvas.AddComponent<Canvas>();
        custom.messageCanvas.transform.localPosition = new Vector3(0f, 0f, 2f);
        custom.messageText = Ui("Message", custom.messageCanvas.transform).AddComponent<Text>();

        // The crosshair is the PS4's; elsewhere the tracker hides it.
        var canvas = Ui("ControllerCanvas", rig.transform);
        var tracker = canvas.AddComponent<ControllerTracker>();
        tracker.controller = daydream.transform;
        tracker.crosshair = Ui("Crosshair", canvas.transform).transform;
        tracker.crosshair.gameObject.AddComponent<Image>();

        var idle = rig.AddComponent<AntiDaydreamMovementHandler>();
        idle.controllerObjectsToDisable = new[] { daydream };
        // One controller: none need stay shown, so an idle one hides.
        idle.minimumSimultaneousControllers = 0;
        return daydream;
    }

    /// <summary>The gaze: the pointer follows the headset's camera; its managers, the Daydream controller that
    /// may also connect, and the reticle as the pointer's model; returns the pointer.</summary>
    static GameObject GazeRig(GameObject rig, GameObject events, GameObject controllers)
    {
        var pointer = TrackedController("Gaze", controllers.transform, Vector3.zero);
        pointer.AddComponent<VRCameraTracker>();
        pointer.AddComponent<Android_TrackedObject>();
        var daydream = TrackedController("Daydream", controllers.transform, new Vector3(0.2f, -0.3f, 0.3f));
        controllers.AddComponent<AndroidVR_ControllerManager>().cameraObject = pointer;
        controllers.AddComponent<AndroindTesting>().cameraObject = pointer;
        controllers.AddComponent<Android_ControllerManager>().daydream = daydream;
        events.AddComponent<AndroidControllerInput>().cursorSprite = BlankSprite("cursor");
        var idle = rig.AddComponent<AntiAndroidMovementHandler>();
        idle.controllerObjectsToDisable = new[] { pointer };
        idle.minimumSimultaneousControllers = 0;
        rig.AddComponent<AndroidPowerManagement>();
        return pointer;
    }

    /// <summary>A controller object with its model as its first child.</summary>
    static GameObject TrackedController(string name, Transform parent, Vector3 position)
    {
        var controller = Node(name, parent);
        controller.transform.localPosition = position;
        Node("Model", controller.transform).AddComponent<MeshRenderer>();
        return controller;
    }

    /// <summary>A scene's own idle timeouts; in Home it turns the pointers on, in the video scene off.</summary>
    static void ControllerTimeouts()
    {
        Node("ControllerTimeouts", null, typeof(ModifyAntiMovementMonitorDisablerControllerTimeouts));
    }

    /// <summary>The loading scene's camera rig: its parts for the other headsets (the offset and zoom of a
    /// tracked camera, the six-axis camera, the Lormevan setup).</summary>
    static void HeadsetStartup(GameObject rig, Camera cam)
    {
        var offset = rig.AddComponent<CameraOffsetFix>();
        offset.MorpheusCamera = cam.transform;
        var zoom = rig.AddComponent<CameraZoomModes>();
        zoom.MorpheusCameraLeft = zoom.MorpheusCameraRight = cam.transform;
        zoom._CameraOffsetFix = offset;
        cam.gameObject.AddComponent<CameraSixAxisController>();
        rig.AddComponent<LormevanController>();
    }
}
