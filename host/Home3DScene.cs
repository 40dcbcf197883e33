// The keyboard-driven 3D home: its scene (tiles on a ring around the camera, the focused video's detail
// with its ring buttons, the camera's glide between them, key input and sounds), the pause panel with its
// harness, and the decorations other scenes add.
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>The 3D home's scene, named after its grid controller's file.</summary>
    public const string Home3DScene = "VRHomePage";

    /// <summary>The pause panel's scene, named after its harness.</summary>
    public const string PauseTestScene = "VideoPauseTest";

    /// <summary>Appends the 3D home and the pause panel's scene to the build's list.</summary>
    public static void AddHome3DToBuild()
    {
        SceneManager.AddToBuild(Home3DScene, Home3D);
        SceneManager.AddToBuild(PauseTestScene, PauseTest);
    }

    /// <summary>The start's --home3d: the level Home is the 3D home.</summary>
    public static void UseHome3D()
    {
        TransitionController.ActiveLevels[(int)Levels.Home] = Home3DScene;
    }

    /// <summary>An app type the code keeps internal (InputWrapper, VideoPauseTest).</summary>
    static Type AppType(string name)
    {
        return typeof(Grid).Assembly.GetType(name, true);
    }

    /// <summary>"VRHomePage": the camera at the centre of the tiles' ring, the input with its sounds, the
    /// persistent controller rig that the dialogs need, the grid with its tile prefab and the detail; each
    /// root is filled while inactive and then woken.</summary>
    static void Home3D()
    {
        EyeCamera("Main Camera", null).gameObject.AddComponent<CameraControl>();
        Node("Input", null, AppType("InputWrapper"), typeof(UISounds));
        ControllerRig().SetActive(true);

        var gridObject = Node("Grid", null, typeof(Canvas));
        gridObject.SetActive(false);
        var grid = gridObject.AddComponent<Grid>();
        grid.tile = Home3DTile();
        grid.detail = Home3DDetail();

        grid.detail.gameObject.SetActive(true);
        gridObject.SetActive(true);

        if (!ConsolePointer.Describers.Contains(Home3DState)) ConsolePointer.Describers.Add(Home3DState);
    }

    /// <summary>The tile prefab under an inactive holder: a 1 x 0.5 image with its own material.</summary>
    static GameObject Home3DTile()
    {
        var holder = Node("Prefabs", null);
        holder.SetActive(false);
        var tile = Ui("Tile", holder.transform, typeof(RawImage));
        ((RectTransform)tile.transform).sizeDelta = new Vector2(1f, 0.5f);
        tile.AddComponent<Tile>().defaultMaterial = new Material(new Shader { name = "Tile" });
        return tile;
    }

    /// <summary>The detail's canvas: splash, title, author, description and the stream, download and back
    /// rings, the download ring looped by the buttons' stylesheet.</summary>
    static Detail Home3DDetail()
    {
        var go = Ui("Detail", null, typeof(Canvas));
        go.SetActive(false);
        var detail = go.AddComponent<Detail>();
        var splash = Ui("Splash", go.transform, typeof(Image));
        ((RectTransform)splash.transform).sizeDelta = new Vector2(1.2f, 0.6f);
        splash.transform.localPosition = new Vector3(-0.7f, 0.1f, 0f);
        splash.GetComponent<Image>().material = new Material(new Shader { name = "Splash" });
        detail.splash = splash.transform;
        detail.title = Home3DText("Title", go.transform, 0.3f);
        detail.author = Home3DText("Author", go.transform, 0.2f);
        detail.description = Home3DText("Description", go.transform, 0f);
        detail.stream = Ring("Stream", go.transform, new Vector2(-0.45f, -0.45f), "Stream");
        detail.download = Ring("Download", go.transform, new Vector2(0f, -0.45f), "Download");
        detail.back = Ring("Back", go.transform, new Vector2(0.45f, -0.45f), "Back");
        go.AddComponent<ButtonStylesheet>().downloading = detail.download;
        return detail;
    }

    static Text Home3DText(string name, Transform parent, float y)
    {
        var go = Ui(name, parent, typeof(Text));
        ((RectTransform)go.transform).sizeDelta = new Vector2(0.8f, 0.1f);
        go.transform.localPosition = new Vector3(0.5f, y, 0f);
        return go.GetComponent<Text>();
    }

    /// <summary>A ring button as its prefab holds it: "baseCircle", "Canvas/label-pro" and "icon", its white
    /// and fill circles. The parent must be inactive (it wakes with its label set).</summary>
    static CircleButton Ring(string name, Transform parent, Vector2 position, string label)
    {
        var go = Node(name, parent);
        go.transform.localPosition = position;
        Node("baseCircle", go.transform, typeof(LineRenderer));
        Ui("label-pro", Ui("Canvas", go.transform, typeof(Canvas)).transform, typeof(TextMeshProUGUI));
        Node("icon", go.transform, typeof(MeshRenderer));
        var button = go.AddComponent<CircleButton>();
        button.label = label;
        button.circle_white = Ui("CircleWhite", go.transform, typeof(Image)).GetComponent<Image>();
        button.circle_fill = Ui("CircleFill", go.transform, typeof(Image)).GetComponent<Image>();
        return button;
    }

    /// <summary>For the console's screen: a 3D tile shows its video's title, and "outlined" while its
    /// material draws the focus outline; the detail is "away" while it is sent below the view (uiY -1000).</summary>
    static string Home3DState(GameObject go)
    {
        if (go.GetComponent<Detail>() != null) return go.transform.position.y < -100f ? "away" : null;
        Tile tile = go.GetComponent<Tile>();
        if (tile == null || tile.Data == null) return null;
        bool outlined = go.GetComponent<RawImage>().material.GetFloat("_OutlineMix") > 0.5f;
        return "\"" + tile.Data.Title + "\"" + (outlined ? "  outlined" : "");
    }

    /// <summary>"VideoPauseTest": the pause panel (title, author, times, back and play rings, the scrubber)
    /// with its harness, which pauses on select.</summary>
    static void PauseTest()
    {
        Camera cam = EyeCamera("Main Camera", null);
        Node("Input", null, AppType("InputWrapper"), typeof(UISounds));

        var go = Node("VideoPause", null);
        go.SetActive(false);
        var pause = go.AddComponent<VideoPause>();
        pause.mainCam = cam;
        pause.pauseElements = Ui("PauseElements", go.transform, typeof(Canvas));
        Transform panel = pause.pauseElements.transform;
        pause.title = PauseText("Title", panel, new Vector2(0f, 0.3f));
        pause.author = PauseText("Author", panel, new Vector2(0f, 0.2f));
        pause.time = PauseText("Time", panel, new Vector2(-0.5f, -0.2f));
        pause.duration = PauseText("Duration", panel, new Vector2(0.5f, -0.2f));
        pause.back = Ring("Back", panel, new Vector2(-0.3f, 0f), "Back");
        pause.play = Ring("Play", panel, new Vector2(0.3f, 0f), "Play");
        var scrubber = Node("Scrubber", panel, typeof(MeshRenderer));
        scrubber.transform.localPosition = new Vector3(0f, -0.3f, 0f);
        scrubber.transform.localScale = new Vector3(1f, 0.02f, 1f);
        pause.scrubber = scrubber.AddComponent<VideoScrubber>();

        Component harness = Node("VideoPauseTest", null).AddComponent(AppType("VideoPauseTest"));
        harness.GetType().GetField("vp").SetValue(harness, pause);
        go.SetActive(true);
    }

    static TextMeshProUGUI PauseText(string name, Transform parent, Vector2 position)
    {
        var go = Ui(name, parent, typeof(TextMeshProUGUI));
        go.transform.localPosition = position;
        return go.GetComponent<TextMeshProUGUI>();
    }

    /// <summary>Home's sky (its brightness follows the grid's state and the sun), the sun rising over it and
    /// butterflies circling; the camera is the one the sky's brightness faces with.</summary>
    public static void DecorateHome(Camera cam)
    {
        var sky = Node("Sky", null, typeof(MeshRenderer));
        sky.SetActive(false);
        var background = sky.AddComponent<BackgroundSky>();
        background.m = sky.GetComponent<MeshRenderer>().material;
        background.c = cam.transform;

        var sun = Node("Sun", sky.transform, typeof(Light));
        sun.transform.rotation = Quaternion.Euler(-10f, 90f, 0f);
        background.sun = sun.transform;
        var animate = sky.AddComponent<SunAnimate>();
        animate.light = sun.GetComponent<Light>();
        animate.lightSourceRotation = Node("SunRise", sky.transform);
        animate.lightSourceRotation.transform.rotation = sun.transform.rotation;
        animate.lightDestinationRotation = Node("SunHigh", sky.transform);
        animate.lightDestinationRotation.transform.rotation = Quaternion.Euler(40f, 150f, 0f);
        animate.srcColor = new Color(1f, 0.6f, 0.4f);
        animate.dstColor = new Color(0.5f, 0.7f, 1f);
        animate.tweenType = LeanTweenType.easeInOutQuad;
        animate.skyboxTweenType = LeanTweenType.easeInOutQuad;
        animate.proceduralSkybox1 = new Material(new Shader { name = "Skybox/Procedural" });
        animate.proceduralSkybox2 = new Material(animate.proceduralSkybox1);
        animate.cloudsMaterial = Node("Clouds", sky.transform, typeof(MeshRenderer)).GetComponent<MeshRenderer>().material;

        for (int i = 0; i < 3; i++)
        {
            Node("Butterfly", sky.transform, typeof(Animation), typeof(Butterfly));
        }
        sky.SetActive(true);
    }

    /// <summary>The video scene's playback UI: its buffering spinners turn; its scrubber resumes on a click or
    /// submit and, while dragged, holds the play button's selection (both need a CanvasBasedButtonHandler), its
    /// handle passing pointer events on to it; the left eye's video logs when it first shows.</summary>
    public static void DecorateVideo(CanvasBasedVideoPlaybackUI ui, GameObject videoLeft)
    {
        ui.bigBufferingImage.gameObject.AddComponent<RotateConstantly>();
        ui.miniBufferingImage.gameObject.AddComponent<RotateConstantly>();
        Slider scrubber = ui.GetComponentInChildren<Slider>(true);
        scrubber.gameObject.AddComponent<ScrollBarSelectHandler>().playButton = ui.playButton.GetComponent<CanvasBasedButtonHandler>();
        Ui("Handle", scrubber.transform, typeof(Image), typeof(ScrollBarDragForwarder));
        videoLeft.AddComponent<isActiveCheck>();
    }
}
