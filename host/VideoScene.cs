// The video scene: the Android video player with its eye spheres, the playback controls, analytics, 360 audio,
// music, and the PC and PS4 players that remove themselves.
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public static partial class Scenes
{
    /// <summary>"VideoPlayerWithNewUI_v3": each root is filled while inactive and then woken, as on Home.</summary>
    static partial void VideoPlayer()
    {
        Camera cam = EyeCamera("Main Camera", null);
        // The controller rig comes from Home (or, when missing, the playback UI loads it); here its cursor is off.
        ControllerTimeouts();

        var audio = Node("Audio360", null);
        audio.SetActive(false);
        for (int i = 0; i < 4; i++)
        {
            audio.AddComponent<AudioSource>();
        }
        var audio360 = audio.AddComponent<AudioController360>();
        audio360.cameraToRotateAudio = cam;
        audio360.volumeScalar = 1f;

        var music = Node("Music", null);
        music.SetActive(false);
        var crossfade = music.AddComponent<MusicCrossfade>();
        crossfade.clipA = MusicSource(music);
        crossfade.clipB = MusicSource(music);

        AndroidVideoPlayer player = Player(cam, audio360);
        CanvasBasedVideoPlaybackUI ui = PlaybackUI(cam, player);
        DecorateVideo(ui, player.VideoLeftMacro.gameObject);

        Node("GoogleAnalytics", null, typeof(GoogleAnalyticsV3), typeof(GoogleAnalyticsReporter));
        foreach (GameObject root in new[] { audio, music, ui.transform.root.gameObject, player.gameObject })
        {
            root.SetActive(true);
        }
    }

    static AudioSource MusicSource(GameObject music)
    {
        var source = music.AddComponent<AudioSource>();
        source.clip = AudioClip.Create("Ambient", 44100 * 60, 2, 44100, false);
        source.volume = 0f;
        return source;
    }

    /// <summary>The players: Android's with its texture player and the two eye spheres that follow the head;
    /// the PC and PS4 players with the children they remove.</summary>
    static AndroidVideoPlayer Player(Camera cam, AudioController360 audio360)
    {
        var root = Node("VideoPlayer", null);
        root.SetActive(false);
        var pc = root.AddComponent<PCVideoPlayer>();
        pc.MediaCtrl = Node("PC", root.transform, typeof(BridavikStandaloneVideoPlayer), typeof(ApplyBridavikVideoTexture)).GetComponent<BridavikStandaloneVideoPlayer>();
        root.AddComponent<PS4VideoPlayer>().AudioController = audio360;
        Node("PS4", root.transform);

        var player = root.AddComponent<AndroidVideoPlayer>();
        var android = Node("Android", root.transform);
        player.PlayerCtrl = android.AddComponent<TexturePlayer>();
        player.AutoPlay = android.AddComponent<GVRSample.AutoPlayVideo>();
        player.AutoPlay.player = player.PlayerCtrl;
        player.VideoLeftMacro = Eye("VideoLeft", root.transform, cam);
        player.VideoRightMacro = Eye("VideoRight", root.transform, cam);
        player.VideoLeft = player.VideoLeftMacro.GetComponent<Renderer>();
        player.VideoRight = player.VideoRightMacro.GetComponent<Renderer>();
        return player;
    }

    /// <summary>An eye's video sphere, shown once the player starts, kept at the head's position.</summary>
    static MirrorPosition Eye(string name, Transform parent, Camera cam)
    {
        var eye = Node(name, parent, typeof(MeshRenderer), typeof(MirrorPosition));
        eye.GetComponent<MeshRenderer>().material = new Material(new Shader { name = "Video/Equirectangular" });
        eye.SetActive(false);
        var mirror = eye.GetComponent<MirrorPosition>();
        mirror.positionToMirror = cam.transform;
        return mirror;
    }

    /// <summary>The playback UI's canvas: the buffering spinner and text, and the pause screen with the title,
    /// author, times, scrubber, resume and back-to-menu; the blurs sit on the eye camera.</summary>
    static CanvasBasedVideoPlaybackUI PlaybackUI(Camera cam, AndroidVideoPlayer player)
    {
        var canvas = Ui("VideoUICanvas", null);
        canvas.SetActive(false);
        canvas.AddComponent<Canvas>();
        canvas.AddComponent<GraphicRaycaster>();
        var root = Ui("PlaybackUI", canvas.transform);
        var ui = root.AddComponent<CanvasBasedVideoPlaybackUI>();
        ui.mainCam = cam;
        ui.leftBlur = cam.gameObject.AddComponent<BlurOptimized>();
        ui.rightBlur = cam.gameObject.AddComponent<BlurOptimized>();
        ui.leftBlur.enabled = ui.rightBlur.enabled = false;
        ui.bigBufferingImage = Spinner("BigBuffering", root.transform, 0.2f);
        ui.bufferingText = Label("BufferingText", root.transform, new Vector2(0f, -0.15f), "Buffering");
        ui.bufferingText.gameObject.SetActive(false);

        ui.pausedObject = Ui("Paused", root.transform);
        ui.pausedCanvasGroup = ui.pausedObject.AddComponent<CanvasGroup>();
        Transform paused = ui.pausedObject.transform;
        ui.titleText = Label("Title", paused, new Vector2(0f, 0.25f), "");
        ui.authorTxt = Label("Author", paused, new Vector2(0f, 0.17f), "");
        ui.currentTimeTxt = Label("CurrentTime", paused, new Vector2(-0.45f, -0.08f), "");
        ui.durationTxt = Label("Duration", paused, new Vector2(0.45f, -0.08f), "");
        ui.miniBufferingImage = Spinner("MiniBuffering", paused, 0.06f);
        ui.miniBufferingImage.transform.localPosition = new Vector3(0f, 0.06f, 0f);

        // The scrubber counts the 30 steps of the playback UI; its first listener is the one the UI switches
        // off while moving it from code.
        var scrubber = Ui("Scrubber", paused, typeof(CanvasBasedButtonHandler)).AddComponent<Slider>();
        ((RectTransform)scrubber.transform).sizeDelta = new Vector2(0.7f, 0.04f);
        scrubber.maxValue = 30f;
        scrubber.wholeNumbers = true;
        scrubber.onValueChanged.AddPersistentListener(ui.HandleScrubberScrubbed);

        ui.playButton = PlaybackButton("PlayButton", paused, new Vector2(-0.2f, -0.22f), "Resume");
        ui.playButton.onClick.AddPersistentListener(ui.HidePausedUI);
        // Back to menu leaves through the player's exit, which sends its analytics hit.
        PlaybackButton("BackToMenu", paused, new Vector2(0.2f, -0.22f), "Back to menu").onClick.AddPersistentListener(player.Exit);
        return ui;
    }

    static Image Spinner(string name, Transform parent, float size)
    {
        var image = Ui(name, parent).AddComponent<Image>();
        ((RectTransform)image.transform).sizeDelta = new Vector2(size, size);
        image.sprite = BlankSprite("buffering");
        image.gameObject.SetActive(false);
        return image;
    }

    static Button PlaybackButton(string name, Transform parent, Vector2 position, string text)
    {
        var go = Ui(name, parent, typeof(Image));
        ((RectTransform)go.transform).sizeDelta = new Vector2(0.3f, 0.1f);
        go.transform.localPosition = position;
        Label("Label", go.transform, Vector2.zero, text);
        var button = go.AddComponent<Button>();
        go.AddComponent<CanvasBasedButtonHandler>();
        return button;
    }
}
