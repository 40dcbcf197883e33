// Playback (issue 7): stream or play a downloaded video through the video scene to the Android activity and back
// Home; a stream's own audio is awaited; the playback controls and their analytics hits.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Servers;
using UnityEngine;
using Xunit;

public class PlaybackTests
{
    static readonly List<string> log = new List<string>();

    static PlaybackTests()
    {
        Debug.Logged += line => { lock (log) log.Add(line); };
    }

    static bool Logged(string text)
    {
        lock (log) return log.Any(l => l.Contains(text));
    }

    static int Count(string text)
    {
        lock (log) return log.Count(l => l.Contains(text));
    }

    /// <summary>Starts the app over the sample catalogue, or a copy of it without the stream's audio.</summary>
    static void StartApp(bool withoutAudio = false)
    {
        string data = Play.Fresh();
        string folder = null;
        if (withoutAudio)
        {
            folder = Play.SampleCopy(data);
            File.Delete(Path.Combine(folder, "audio", "3.ogg"));
        }
        Play.Catalogue(folder);
        lock (log) log.Clear();
        Play.Start();
        Assert.True(HomeTests.Shown("tile: 2"));
    }

    /// <summary>Opens the tile's detail and clicks the button (Stream or Play).</summary>
    static void Open(string tile, string button)
    {
        HomeTests.Open(tile);
        Type("click " + button);
    }

    static void Type(string line) { HomeTests.Type(line); }

    static bool InVideoScene { get { return Play.Scene == "VideoPlayerWithNewUI_v3" && Logged("_instance = this finished"); } }

    [Fact]
    public void StreamStartsTheStreamingActivityAndReturnsHome()
    {
        StartApp();
        Open("tile: 0", "Stream");
        Assert.True(Play.Until(() => Logged("PlayStreamingContentActivity: streaming content 1,") && Play.Scene == "HomeAndroid"));
        Assert.True(Logged("\"title\":\"Harbour at Dawn\""));
        Assert.True(VideoPlayerController.videoIsStreaming);
        Assert.Equal(VideoAlignment.MONO, VideoPlayerController.videoAlignment);
    }

    /// <summary>A side-by-side stereo video gives each eye its half of the frame; a mono one after it gives both
    /// eyes the whole frame.</summary>
    [Fact]
    public void StereoGivesEachEyeItsHalfOfTheFrameAndMonoTheWholeFrame()
    {
        StartApp();
        Open("tile: 2", "Stream");
        Assert.True(Play.Until(() => Logged("PlayStreamingContentActivity: streaming content 3,")));
        Assert.Equal(VideoAlignment.STEREO_LR, VideoPlayerController.videoAlignment);
        Assert.Equal(new Vector2(0.5f, 1f), VideoPlayerController.leftEyeScale);
        Assert.Equal(new Vector2(0.5f, 0f), VideoPlayerController.rightEyeOffset);

        Assert.True(HomeTests.Shown("tile: 0"));
        Open("tile: 0", "Stream");
        Assert.True(Play.Until(() => Logged("PlayStreamingContentActivity: streaming content 1,") && Play.Scene == "HomeAndroid"));
        Assert.Equal(new Vector2(1f, 1f), VideoPlayerController.leftEyeScale);
        Assert.Equal(new Vector2(1f, 1f), VideoPlayerController.rightEyeScale);
        Assert.Equal(Vector2.zero, VideoPlayerController.rightEyeOffset);
    }

    /// <summary>Off the console the PS4 video plugin's calls answer without it: the connection reads as down, an
    /// audio decode gives no clip and the callbacks are not set up.</summary>
    [Fact]
    public void OffTheConsoleThePS4PluginsCallsAnswerWithoutIt()
    {
        Assert.False(ErrorSystem.CheckConnected());
        AudioClip clip;
        Assert.False(Bridavik.PS4BridavikVideo.DecodeMP3AudioFileAtPath(new byte[16], out clip));
        Assert.Null(clip);
        Bridavik.PS4BridavikVideo.InitCallbacks();
    }

    [Fact]
    public void DownloadedVideoPlaysLocallyFromItsPath()
    {
        StartApp();
        Open("tile: 1", "Download");
        Assert.True(Play.Until(() => GameObject.Find("Play") != null));
        Type("click Play");
        Assert.True(Play.Until(() => Logged("PlayLocalContentActivity: playing content 2 from file:") && Play.Scene == "HomeAndroid"));
        Assert.False(VideoPlayerController.videoIsStreaming);
        Assert.True(Logged("Content_2/2.mp4"));
        Assert.Equal(VideoAlignment.STEREO_TB, VideoPlayerController.videoAlignment);
        Assert.False(Logged("PlayStreamingContentActivity"));
    }

    [Fact]
    public void StreamedAudioIsAwaitedForThirtySecondsAtMost()
    {
        // Served slowly, the audio arrives while the scene waits; only then does the activity start.
        StartApp();
        StaticFileServer.BytesPerSecond = 10;
        try
        {
            Open("tile: 2", "Stream");
            Assert.True(Play.Until(() => InVideoScene, 6));
            Assert.False(ContentDownloader.IsAudioDownloaded(3));
            Assert.False(Logged("PlayStreamingContentActivity"));
            Assert.True(Play.Until(() => Play.Scene == "HomeAndroid" && Logged("PlayStreamingContentActivity: streaming content 3,"), 25));
            Assert.True(ContentDownloader.IsAudioDownloaded(3));
        }
        finally
        {
            StaticFileServer.BytesPerSecond = 0;
        }

        // Audio that never comes gives the video player's error after thirty seconds, and no activity.
        StartApp(withoutAudio: true);
        Open("tile: 2", "Stream");
        Assert.True(Play.Until(() => InVideoScene, 6));
        Func<bool> error = () => GameObject.Find("ErrorSystem/ErrorGUI/ErrorCanvas/Panel/Title")?.GetComponent<TMPro.TextMeshProUGUI>().text == "An Internal Video Player Error has Occurred";
        Assert.False(Play.Until(error, 29));
        Assert.True(Play.Until(error, 2));
        Assert.Equal(ErrorType.VideoPlayerError, ErrorSystem.activeErrorType);
        Assert.False(Logged("PlayStreamingContentActivity"));
        ErrorSystem.HideErrorGUI();
        Assert.True(Play.Until(() => !ErrorSystem.errorVisible));
    }

    /// <summary>The pause panel's scrubber follows the stick only while the panel is shown: not when the cursor
    /// reaches it during playback, nor after a resume that leaves it focused.</summary>
    [Fact]
    public void ThePausePanelsScrubberMovesOnlyWhileThePanelIsShown()
    {
        StartApp();
        VideoPause pause = Play.PauseScene();
        int scrubs = 0;
        pause.ScrubberEvent += (normalized, time) => scrubs++;
        Type("key DownArrow");
        Type("key DownArrow");
        Type("key RightArrow");
        Assert.Equal(0, scrubs);
        Assert.Equal("0:00", pause.time.text);

        Type("key Space");
        Assert.True(Play.Until(() => pause.IsPaused));
        Type("key RightArrow");
        Assert.NotEqual(0, scrubs);
        Type("key Escape");
        Assert.True(Play.Until(() => !pause.IsPaused));
        int paused = scrubs;
        string time = pause.time.text;
        Type("key RightArrow");
        Assert.Equal(paused, scrubs);
        Assert.Equal(time, pause.time.text);
    }

    /// <summary>Progress hits go out once a bucket per viewing; once a film is watched to its end, the next
    /// film's progress is reported from its start.</summary>
    [Fact]
    public void TheNextFilmsProgressIsReportedAfterOneIsWatchedToItsEnd()
    {
        Play.Fresh();
        new GameObject("GoogleAnalytics", typeof(GoogleAnalyticsV3), typeof(GoogleAnalyticsReporter));
        EngineLoop.Step(0);
        lock (log) log.Clear();
        GoogleAnalyticsReporter.EventPercentPlayed("1", "Harbour at Dawn", 100, 100);
        GoogleAnalyticsReporter.EventFinish("1", "Harbour at Dawn", 100);
        GoogleAnalyticsReporter.EventPercentPlayed("2", "Forest Walk", 30, 100);
        Assert.True(Logged("action=percent_played_100 label=1 - Harbour at Dawn"));
        Assert.True(Logged("action=percent_played_30 label=2 - Forest Walk"));
    }

    /// <summary>The 360 audio plays from where a seek in seconds put it, not from a position set before.</summary>
    [Fact]
    public void Audio360PlaysFromASeekInSeconds()
    {
        Play.Fresh();
        var go = new GameObject("Audio360");
        for (int i = 0; i < 4; i++)
        {
            go.AddComponent<AudioSource>();
        }
        var audio = go.AddComponent<AudioController360>();
        audio.cameraToRotateAudio = new GameObject("Camera", typeof(Camera)).GetComponent<Camera>();
        audio.AudioClipCreate(44100 * 60, 2, 44100);
        Assert.True(Play.Until(() => audio.staggeredLoadingState == AudioController360.StaggeredAudioLoadingState.Done, 1));
        audio.timeSamples = 44100 * 10;
        audio.timeSeconds = 30f;
        audio.Play();
        Assert.Equal(30f, audio.timeSeconds, 1);
    }

    [Fact]
    public void ControlsWhileTheAudioIsAwaitedReachThePlayerAndSendTheirHits()
    {
        StartApp(withoutAudio: true);
        Open("tile: 2", "Stream");
        // The failed audio download says so first.
        Assert.True(Play.Until(() => InVideoScene && ErrorSystem.errorVisible, 6));
        Type("click ButtonA");
        Assert.True(Play.Until(() => !BridavikInput.InputIsBlocked));
        var ui = CanvasBasedVideoPlaybackUI.instance;

        Type("key Space");
        Assert.True(Play.Until(() => ui.pausedState == CanvasBasedVideoPlaybackUI.VideoUIPausedState.Paused));
        Assert.Equal(VideoPlayerState.VIDEO_PAUSED, VideoPlayerController.videoState);
        Assert.Contains("Title: \"Mountain Ridge\"", UnityEngine.EventSystems.ConsolePointer.Screen());
        Assert.True(Logged("action=pause label=3 - Mountain Ridge"));

        Type("click Scrubber");
        Assert.True(Play.Until(() => Logged("action=seek label=3 - Mountain Ridge")));

        Type("click PlayButton");
        Assert.True(Play.Until(() => ui.pausedState == CanvasBasedVideoPlaybackUI.VideoUIPausedState.Playing));
        Assert.Equal(VideoPlayerState.VIDEO_PLAYING, VideoPlayerController.videoState);
        Assert.True(Logged("action=play label=3 - Mountain Ridge"));

        Type("key Space");
        Assert.True(Play.Until(() => ui.pausedState == CanvasBasedVideoPlaybackUI.VideoUIPausedState.Paused));
        Type("click BackToMenu");
        Assert.True(Play.Until(() => Play.Scene == "HomeAndroid"));
        Assert.Equal(2, Count("action=pause label=3"));
        Assert.True(Logged("action=forced_exit label=3 - Mountain Ridge"));
        Assert.False(Logged("PlayStreamingContentActivity"));
    }
}
