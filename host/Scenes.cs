// The build's scene list: for each scene, the objects, components, inspector values and button
// wiring that its scripts read, as the scene files would hold them.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>The catalogue's address: BRIDAVIK_CATALOGUE_URL, or the catalogue stand-in on this machine
    /// (at port BRIDAVIK_CATALOGUE_PORT, default 8088).</summary>
    public static string CatalogueUrl
    {
        get
        {
            return Environment.GetEnvironmentVariable("BRIDAVIK_CATALOGUE_URL")
                ?? "http://127.0.0.1:" + (Environment.GetEnvironmentVariable("BRIDAVIK_CATALOGUE_PORT") ?? "8088") + "/catalogue.json";
        }
    }

    public static void AddToBuild()
    {
        SceneManager.AddToBuild(TransitionController.ActiveLevels[(int)Levels.Startup], Startup);
        SceneManager.AddToBuild("Startup 1", Loading);
        foreach (Levels level in new[] { Levels.Home, Levels.VideoPlayer, Levels.TransitionScene, Levels.Error })
        {
            string name = TransitionController.ActiveLevels[(int)level];
            SceneManager.AddToBuild(name, () => Build(level));
        }
        AddHome3DToBuild();
    }

    static void Build(Levels level)
    {
        switch (level)
        {
            case Levels.Home:
                Home();
                break;
            case Levels.VideoPlayer:
                VideoPlayer();
                break;
            case Levels.TransitionScene:
                Transition();
                break;
        }
    }

    // Each scene's builder stands in a file of its own.
    static partial void Home();
    static partial void VideoPlayer();
    static partial void ErrorSystem();

    /// <summary>A new object with these components, under the parent if one is given.</summary>
    public static GameObject Node(string name, Transform parent, params Type[] components)
    {
        var go = new GameObject(name, components);
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>A UI object: with a RectTransform and these components.</summary>
    public static GameObject Ui(string name, Transform parent, params Type[] components)
    {
        var types = new Type[components.Length + 1];
        types[0] = typeof(RectTransform);
        components.CopyTo(types, 1);
        return Node(name, parent, types);
    }

    /// <summary>A blank placeholder for a sprite of the scene's art, named as its texture.</summary>
    static Sprite BlankSprite(string name)
    {
        return Sprite.Create(new Texture2D(2, 2) { name = name }, new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f));
    }

    /// <summary>A camera rendering to both eyes, tagged MainCamera.</summary>
    public static Camera EyeCamera(string name, Transform parent)
    {
        var cam = Node(name, parent, typeof(Camera)).GetComponent<Camera>();
        cam.gameObject.tag = "MainCamera";
        cam.stereoTargetEye = StereoTargetEyeMask.Both;
        return cam;
    }

    /// <summary>Build index 0: the splash image, which shows for three seconds and loads level 1.</summary>
    static void Startup()
    {
        var canvas = Ui("Canvas", null, typeof(Canvas));
        Ui("IdealStart", canvas.transform, typeof(Image), typeof(IdealStart)).GetComponent<Image>().sprite = BlankSprite("splash");
    }

    /// <summary>Build index 1: what persists across scenes: the camera rig, which turns VR on (it loads level 1
    /// only from build index 0); BridavikCaching2 fetches the catalogue and opens Home.</summary>
    static void Loading()
    {
        var rig = Node("CameraRig", null, typeof(CameraRenderMode));
        HeadsetStartup(rig, EyeCamera("Main Camera", rig.transform));

        var cameraParent = Node("CameraParent", null);
        EyeCamera("Main Camera", cameraParent.transform);

        var caching = Node("BridavikCaching", null).AddComponent<BridavikCaching2>();
        caching.JSONMode = BridavikJsonURLModes.RELEASE;
        caching.ANDROID_JSON_URLS = new BridavikJsonUrls { JSON_RELEASE = CatalogueUrl };
        caching.texTemplate = new Texture2D(2, 2);

        Node("Downloader", null, typeof(Downloader));

        var fade = Node("FadeController", null).AddComponent<FadeController>();
        fade._FadeCam = Node("FadeCam", fade.transform, typeof(Camera)).GetComponent<Camera>();
        fade.FadeSphere = Node("FadeSphere", fade.transform, typeof(MeshRenderer)).GetComponent<MeshRenderer>();

        var sfx = Node("SFXController", null).AddComponent<SFXController>();
        sfx.FlipHorizontal = Node("FlipHorizontal", sfx.transform, typeof(AudioSource)).GetComponent<AudioSource>();
        sfx.FlipVertical = Node("FlipVertical", sfx.transform, typeof(AudioSource)).GetComponent<AudioSource>();
        sfx.Select = Node("Select", sfx.transform, typeof(AudioSource)).GetComponent<AudioSource>();
        sfx.Cancel = Node("Cancel", sfx.transform, typeof(AudioSource)).GetComponent<AudioSource>();
        sfx.Pause = Node("Pause", sfx.transform, typeof(AudioSource)).GetComponent<AudioSource>();
        sfx.BackgroundAudioMainMenu = Node("BackgroundAudioMainMenu", sfx.transform, typeof(AudioSource)).GetComponent<AudioSource>();

        ErrorSystem();
        Controllers();
    }

    /// <summary>The transition scene: its TransitionController loads the next level.</summary>
    static void Transition()
    {
        Node("TransitionController", null, typeof(TransitionController));
        EyeCamera("Main Camera", null);
    }
}
