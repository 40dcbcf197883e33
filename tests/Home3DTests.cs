// The keyboard-driven 3D home, as the start joins it with --home3d, and its pause panel.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class Home3DTests
{
    /// <summary>Steps frames at about a third of real time, for up to 60 s of game time, while real HTTP and
    /// sockets run: the start's downloads give up after seconds of frame time.</summary>
    static bool Paced(Func<bool> condition)
    {
        for (int i = 0; i < 1800 && !condition(); i++)
        {
            EngineLoop.Step(1f / 30);
            Thread.Sleep(10);
        }
        return condition();
    }

    /// <summary>The start with --home3d (over the catalogue in the folder given, else the sample), until the 3D
    /// home takes keys with its first tile focused.</summary>
    static Detail Start3DHome(string folder = null)
    {
        if (folder == null) Play.Fresh();
        Play.Catalogue(folder);
        Play.Start();
        Scenes.UseHome3D();
        Assert.True(Paced(() => Play.Scene == Scenes.Home3DScene && Line("tile-0x0").Contains("outlined") && !BridavikInput.InputIsBlocked), ConsolePointer.Screen());
        return UnityEngine.Object.FindObjectOfType<Detail>();
    }

    /// <summary>The screen's line of the object of that name ("" when it shows none).</summary>
    static string Line(string name)
    {
        return ConsolePointer.Screen().Split('\n').Select(l => l.Trim()).FirstOrDefault(l => l.StartsWith(name + ":")) ?? "";
    }

    /// <summary>A key down for a frame, and a frame with it up (a held axis moves the cursor once).</summary>
    static void Key(string key)
    {
        ConsoleController.Enqueue("key " + key);
        EngineLoop.Step(1f / 30);
        EngineLoop.Step(1f / 30);
    }

    static bool Shown(UnityEngine.UI.Text text)
    {
        return ConsolePointer.Screen().Contains(text.name + ": \"" + text.text + "\"");
    }

    /// <summary>Opens the detail of the focused tile and waits until its texts have faded in and the fade-in's
    /// 3 s are over (a back before then hides the texts, but the fade-in draws them again on the panel sent away).</summary>
    static void OpenDetail(Detail detail)
    {
        Key("Space");
        Assert.True(Play.Until(() => Home.State.Position == Home.DETAIL && detail.description.color.a >= 1f));
        Play.Until(() => false, 1f);
    }

    [Fact]
    public void ArrowsMoveTheFocusTheDetailFollowsSelectOpensItAndEscapeReturns()
    {
        try
        {
            Detail detail = Start3DHome();
            string screen = ConsolePointer.Screen();
            Assert.Contains("\"Harbour at Dawn\"", screen);
            Assert.Contains("\"Forest Walk\"", screen);
            Assert.Contains("\"Mountain Ridge\"", screen);
            Assert.False(Shown(detail.title));

            Key("DownArrow");
            Assert.True(Play.Until(() => Line("tile-1x0").Contains("outlined") && !Line("tile-0x0").Contains("outlined")), ConsolePointer.Screen());
            Assert.Equal("Forest Walk", detail.title.text);

            OpenDetail(detail);
            Assert.True(Shown(detail.title) && Shown(detail.author));

            Key("Escape");
            Assert.True(Play.Until(() => Home.State.Position == Home.GRID && !Shown(detail.title)));
            Assert.Equal(Scenes.Home3DScene, Play.Scene);
        }
        finally
        {
            TransitionController.ActiveLevels[(int)Levels.Home] = "HomeAndroid";
        }
    }

    /// <summary>Up from the top row wraps to the bottom; right, into a column without videos, keeps the focus;
    /// in the detail, left from Stream wraps to Back, whose select returns to the grid.</summary>
    [Fact]
    public void TheFocusWrapsUpAndDownStaysOffEmptyCellsAndBackReturnsToTheGrid()
    {
        try
        {
            Detail detail = Start3DHome();
            Key("UpArrow");
            Assert.True(Play.Until(() => Line("tile-2x0").Contains("outlined") && !Line("tile-0x0").Contains("outlined")), ConsolePointer.Screen());
            Key("RightArrow");
            Play.Until(() => false, 0.5f);
            Assert.Contains("outlined", Line("tile-2x0"));
            Assert.Equal("Mountain Ridge", detail.title.text);

            OpenDetail(detail);
            Key("LeftArrow");
            Assert.True(Play.Until(() => !detail.back.circle_white.color.Equals(Color.white) && detail.stream.circle_white.color.Equals(Color.white)));
            Key("Space");
            Assert.True(Play.Until(() => Home.State.Position == Home.GRID && !Shown(detail.title)));
        }
        finally
        {
            TransitionController.ActiveLevels[(int)Levels.Home] = "HomeAndroid";
        }
    }

    /// <summary>Stream plays only once the video's streaming audio is on the device: without audio listed it does
    /// nothing; with audio, the first select downloads it and the next leads into playback.</summary>
    [Fact]
    public void StreamWaitsForTheStreamingAudioAndThenLeadsIntoPlayback()
    {
        try
        {
            Detail detail = Start3DHome();
            OpenDetail(detail);
            Key("Space");
            Play.Until(() => false, 1f);
            Assert.Equal(Scenes.Home3DScene, Play.Scene);
            Assert.False(FadeController.Fading);

            Key("Escape");
            Assert.True(Play.Until(() => Home.State.Position == Home.GRID && !BridavikInput.InputIsBlocked));
            Key("UpArrow");
            Assert.True(Play.Until(() => detail.title.text == "Mountain Ridge"));
            OpenDetail(detail);
            Key("Space");
            Assert.True(Paced(() => ContentDownloader.IsAudioDownloaded(3)));
            Assert.Equal(Scenes.Home3DScene, Play.Scene);

            Key("Space");
            Assert.True(Play.Until(() => Play.Scene == TransitionController.ActiveLevels[(int)Levels.VideoPlayer], 15));
            Assert.Equal(3, VideoPlayerController.data.id);
        }
        finally
        {
            TransitionController.ActiveLevels[(int)Levels.Home] = "HomeAndroid";
        }
    }

    /// <summary>A download whose video answers 404 raises its dialog over the 3D home, which runs without an
    /// exception while it shows; OK closes it and the arrows move the focus on the grid again.</summary>
    [Fact]
    public void AFailedDownloadsDialogCanBeReadAndClosed()
    {
        var exceptions = new List<string>();
        Action<string> log = line => { if (line.StartsWith("Exception")) exceptions.Add(line); };
        try
        {
            string folder = Play.SampleCopy(Play.Fresh());
            File.Delete(Path.Combine(folder, "videos", "1.mp4"));
            Detail detail = Start3DHome(folder);
            OpenDetail(detail);
            Debug.Logged += log;
            Key("RightArrow");
            Key("Space");
            Assert.True(Paced(() => ErrorSystem.errorVisible && Line("Title") == "Title: \"Download Failed\""), ConsolePointer.Screen());
            Assert.Contains("Label: \"OK\"", ConsolePointer.Screen());
            Play.Until(() => false, 1f);
            Assert.Empty(exceptions);

            ConsoleController.Enqueue("click OK");
            Assert.True(Play.Until(() => ErrorSystem.activeErrorType == ErrorType.None));
            Assert.DoesNotContain("Download Failed", ConsolePointer.Screen());
            Key("Escape");
            Assert.True(Play.Until(() => Home.State.Position == Home.GRID && !BridavikInput.InputIsBlocked));
            Key("DownArrow");
            Assert.True(Play.Until(() => Line("tile-1x0").Contains("outlined")), ConsolePointer.Screen());
        }
        finally
        {
            Debug.Logged -= log;
            TransitionController.ActiveLevels[(int)Levels.Home] = "HomeAndroid";
        }
    }

    /// <summary>An empty catalogue opens the 3D home under its dialog, and the home runs without an exception.</summary>
    [Fact]
    public void AnEmptyCatalogueOpensTheHomeUnderItsDialogWithoutAnException()
    {
        var exceptions = new List<string>();
        Action<string> log = line => { if (line.StartsWith("Exception")) exceptions.Add(line); };
        Debug.Logged += log;
        try
        {
            string folder = Path.Combine(Play.Fresh(), "served");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "catalogue.json"), "{ \"videoData\": [] }");
            Play.Catalogue(folder);
            Play.Start();
            Scenes.UseHome3D();
            Assert.True(Paced(() => Play.Scene == Scenes.Home3DScene && ErrorSystem.errorVisible), ConsolePointer.Screen());
            Assert.Equal(ErrorType.Server404, ErrorSystem.activeErrorType);
            Play.Until(() => false, 1f);
            Assert.Empty(exceptions);
        }
        finally
        {
            Debug.Logged -= log;
            TransitionController.ActiveLevels[(int)Levels.Home] = "HomeAndroid";
        }
    }

    /// <summary>The pause panel: select pauses, Escape resumes; select on its back ring asks for the menu and
    /// stays paused.</summary>
    [Fact]
    public void ThePausePanelPausesResumesOnEscapeAndAsksForTheMenuFromBack()
    {
        Play.Fresh();
        Play.Catalogue();
        Play.Start();
        Assert.True(Paced(() => Play.Scene == TransitionController.ActiveLevels[(int)Levels.Home]));
        VideoPause pause = Play.PauseScene();
        bool menu = false;
        pause.BackMenuEvent += () => menu = true;

        Key("Space");
        Assert.True(Play.Until(() => pause.IsPaused));
        Key("Escape");
        Assert.True(Play.Until(() => !pause.IsPaused));

        Key("Space");
        Assert.True(Play.Until(() => pause.IsPaused));
        Key("DownArrow");
        Key("UpArrow");
        Key("Space");
        Play.Until(() => false, 0.5f);
        Assert.True(menu);
        Assert.True(pause.IsPaused);
    }

    /// <summary>Home's sky (a decoration of the canvas Home): its brightness drops as the grid tweens to the
    /// detail and rises again on the way back.</summary>
    [Fact]
    public void HomesSkyDimsForTheDetailAndBrightensBackForTheGrid()
    {
        Play.Fresh();
        Play.Catalogue();
        Play.Start();
        Assert.True(Paced(() => Play.Scene == "HomeAndroid" && GameObject.Find("tile: 1") != null && !BridavikInput.InputIsBlocked));
        BackgroundSky sky = UnityEngine.Object.FindObjectOfType<BackgroundSky>();
        Assert.NotNull(sky);
        Assert.Equal(1f, sky.m.GetFloat("_Brightness"));

        ConsoleController.Enqueue("click tile: 1");
        Assert.True(Play.Until(() => sky.detailOrGrid >= 0.999f && CanvasBasedGrid.gridState == CanvasBasedGrid.GridState.Detail));
        float inDetail = sky.m.GetFloat("_Brightness");
        ConsoleController.Enqueue("click Back");
        Assert.True(Play.Until(() => sky.detailOrGrid <= 0.001f));
        Assert.True(inDetail < 0.5f && sky.m.GetFloat("_Brightness") > inDetail, inDetail + " then " + sky.m.GetFloat("_Brightness"));
    }
}
