// Controllers (issues 8 and 14): the Daydream controller stand-in pointing, clicking, swiping (scrolling the grid)
// and idling on Home, as the start joins its rig; and the gaze (issue 15), pointed by turning the headset; the
// headset's events and the sky's butterflies turning.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class ControllerTests
{
    /// <summary>Starts the app with the Daydream controller stand-in connected (over the sample catalogue, or seven
    /// videos); once Home is up, raises the controller (at rest it points below the grid) until its pointer rests on
    /// a tile and Home's fade-in (which holds buttons back) is over; returns that tile.</summary>
    static CanvasTile Home(bool sevenVideos = false)
    {
        string data = Play.Fresh();
        Play.Catalogue(sevenVideos ? SevenVideos(data) : null);
        GvrController.AddConsoleCommands();
        Type("controller state connected", "controller recenter");
        Play.Start();
        Assert.True(Play.Until(() => Play.Scene == "HomeAndroid", 30));
        Type("controller orient -10 0 0");
        Assert.True(Play.Until(() => Pointed() != null && Pointed().data != null && !BridavikInput.Fading, 10));
        return Pointed();
    }

    /// <summary>A copy of the sample catalogue with four more videos (the first one's, titled "Video 5" to "Video 8"):
    /// seven, more than the grid shows at once.</summary>
    static string SevenVideos(string data)
    {
        string folder = Play.SampleCopy(data);
        string path = Path.Combine(folder, "catalogue.json");
        JObject catalogue = JObject.Parse(File.ReadAllText(path));
        var videos = (JArray)catalogue["videoData"];
        for (int id = 5; id <= 8; id++)
        {
            JToken video = videos[0].DeepClone();
            video["id"] = id;
            video["title"] = "Video " + id;
            videos.Add(video);
        }
        File.WriteAllText(path, catalogue.ToString());
        return folder;
    }

    static CanvasTile Pointed()
    {
        Android_DD_ControllerInput input = Android_DD_ControllerInput.Instance;
        GameObject point = input != null && input.CurrentPoint != null ? input.CurrentPoint[0] : null;
        return point != null ? point.GetComponentInParent<CanvasTile>() : null;
    }

    static CanvasBasedDetail Detail { get { return UnityEngine.Object.FindObjectOfType<CanvasBasedDetail>(); } }

    static void Type(params string[] lines)
    {
        foreach (string line in lines)
        {
            ConsoleController.Enqueue(line);
        }
    }

    [Fact]
    public void ClickOpensTheTileThePointerSelects()
    {
        CanvasTile tile = Home();
        Assert.Equal(tile.gameObject, EventSystem.current.currentSelectedGameObject);
        Type("controller click");
        Assert.True(Play.Until(() => Detail.title.text == tile.data.Title, 5));
    }

    static ScrollRectSensitive Scroll { get { return CanvasBasedGrid.Instance.scrollRect; } }

    /// <summary>A tile takes input and shows its image.</summary>
    static bool Reachable(CanvasTile tile) { return tile.button.interactable && tile.GetComponent<RawImage>().enabled; }

    /// <summary>A swipe to the right on a tile scrolls the grid to the tiles past its right edge, which then take
    /// input and show their images; a swipe to the left scrolls back.</summary>
    [Fact]
    public void SwipeOnATileScrollsTheGridBothWays()
    {
        Home(sevenVideos: true);
        CanvasTile[] tiles = CanvasBasedGrid.Instance.GetComponentsInChildren<CanvasTile>();
        Assert.Equal(0f, Scroll.normalizedPosition.x);
        Assert.False(Reachable(tiles[5]) || Reachable(tiles[6]));

        Type("controller touch 0.2 0.5", "controller touch 0.9 0.5", "controller release");
        Assert.True(Play.Until(() => Scroll.normalizedPosition.x > 0.5f && Reachable(tiles[5]) && Reachable(tiles[6]), 3));
        // A swipe while the grid still scrolls is dropped, so the next one waits for it to end.
        Play.Until(() => false, 1);

        Type("controller touch 0.9 0.5", "controller touch 0.2 0.5", "controller release");
        Assert.True(Play.Until(() => Scroll.normalizedPosition.x < 0.001f && !Reachable(tiles[6]), 3));
    }

    /// <summary>Pointing at the last tile in view (past the canvas' right edge) scrolls the grid on; the last video's
    /// tile, brought in, opens its detail.</summary>
    [Fact]
    public void PointingAtTheLastTileInViewScrollsOnToTheLastVideo()
    {
        Home(sevenVideos: true);
        Type("controller orient -10 35 0");
        Assert.True(Play.Until(() => Scroll.normalizedPosition.x > 0.5f, 3));
        Play.Until(() => false, 1); // the scroll ends
        Type("controller orient -10 30 0");
        Assert.True(Play.Until(() => Pointed() != null && Pointed().data.Title == "Video 8", 3));
        Type("controller click");
        Assert.True(Play.Until(() => Detail.title.text == "Video 8", 5));
    }

    [Fact]
    public void IdleControllerHidesItsModelAndCursorUntilItMoves()
    {
        Home();
        GameObject model = UnityEngine.Object.FindObjectOfType<Android_DD_ControllerManager>().daydream.transform.GetChild(0).gameObject;
        GameObject cursor = Android_DD_ControllerInput.Instance.Cursors[0].gameObject;
        Assert.True(Play.Until(() => !model.activeSelf && !cursor.activeSelf, 40));
        Type("controller orient -12 0 0");
        Assert.True(Play.Until(() => model.activeSelf && cursor.activeSelf, 3));
    }

    [Fact]
    public void AppButtonGoesBackFromTheDetail()
    {
        Home();
        Type("controller click");
        Assert.True(Play.Until(() => CanvasBasedGrid.gridState == CanvasBasedGrid.GridState.Detail, 5));
        Type("controller app");
        Assert.True(Play.Until(() => CanvasBasedGrid.gridState == CanvasBasedGrid.GridState.Grid, 5));
    }

    /// <summary>The app button held down for a while on the pause panel resumes once.</summary>
    [Fact]
    public void HeldAppButtonResumesThePausePanelOnce()
    {
        Play.Fresh();
        Play.Catalogue();
        GvrController.AddConsoleCommands();
        Play.Start();
        Assert.True(Play.Until(() => Play.Scene == "HomeAndroid", 30));
        VideoPause pause = Play.PauseScene();
        int resumed = 0;
        pause.ResumeEvent += (progress, time) => resumed++;
        Type("key Space");
        Assert.True(Play.Until(() => pause.IsPaused, 3));

        Type("controller app down");
        Assert.True(Play.Until(() => !pause.IsPaused, 3));
        Play.Until(() => false, 0.5f);
        Type("controller app up");
        Play.Until(() => false, 0.2f);
        Assert.Equal(1, resumed);
    }

    /// <summary>Only a connected controller points: otherwise the rig says why, hides the controller, its pointer
    /// leaves the tiles and a click opens nothing.</summary>
    [Fact]
    public void ControllerNotConnectedShowsWhyAndOpensNothing()
    {
        CanvasTile tile = Home();
        var custom = UnityEngine.Object.FindObjectOfType<CustomDaydreamInput>();
        GameObject daydream = UnityEngine.Object.FindObjectOfType<Android_DD_ControllerManager>().daydream;

        Type("controller state disconnected");
        Assert.True(Play.Until(() => custom.messageCanvas.activeSelf && Pointed() == null, 3));
        Assert.Equal("Controller disconnected.", custom.messageText.text);
        Assert.False(daydream.activeSelf);
        Type("controller click");
        Play.Until(() => false, 1);
        Assert.Equal(CanvasBasedGrid.GridState.Grid, CanvasBasedGrid.gridState);

        Type("controller state error no bluetooth");
        Assert.True(Play.Until(() => custom.messageText.text == "ERROR: no bluetooth", 3));

        Type("controller state connected");
        Assert.True(Play.Until(() => !custom.messageCanvas.activeSelf && Pointed() == tile, 3));
        Assert.True(daydream.activeSelf);
        Type("controller click");
        Assert.True(Play.Until(() => Detail.title.text == tile.data.Title, 5));
    }

    /// <summary>The rig outlives the scenes: after playback turned the pointers off and Home loaded again with its
    /// own copy of the rig, one module points again and clicks.</summary>
    [Fact]
    public void RigComesBackToHomeAfterPlaybackWithOneWorkingPointer()
    {
        Home();
        Type("controller click");
        Assert.True(Play.Until(() => CanvasBasedGrid.gridState == CanvasBasedGrid.GridState.Detail, 5));
        Type("click Stream");
        Assert.True(Play.Until(() => Play.Scene == TransitionController.ActiveLevels[(int)Levels.VideoPlayer], 20));
        Assert.True(Play.Until(() => Play.Scene == "HomeAndroid" && Pointed() != null && Pointed().data != null, 40));

        Assert.Single(UnityEngine.Object.FindObjectsOfType<EventSystem>());
        Assert.Single(UnityEngine.Object.FindObjectsOfType<Android_DD_ControllerInput>());
        Assert.True(MotionControllerInputFancyInControl.instance == Android_DD_ControllerInput.Instance);
        Assert.True(Android_DD_ControllerInput.Instance.Cursors[0].gameObject.activeSelf);
        Type("controller click");
        Assert.True(Play.Until(() => Detail.title.text == Pointed().data.Title, 5));
    }

    /// <summary>The headset's events carry its new state: connected as the loading scene turns VR on, then mounted.</summary>
    [Fact]
    public void HeadsetEventsTellTheNewState()
    {
        Play.Fresh();
        Play.Catalogue();
        var told = new List<string>();
        CameraRenderModeBase.HMDConnectedEvent += connected => told.Add("connected " + connected);
        CameraRenderModeBase.HMDMountedEvent += mounted => told.Add("mounted " + mounted);
        Play.Start();
        Assert.True(Play.Until(() => CameraRenderModeBase.Connected, 10));
        CameraRenderModeBase.Mounted = true;
        Assert.Equal(new[] { "connected True", "mounted True" }, told);
    }

    /// <summary>A butterfly turns as far as it goes round its orbit.</summary>
    [Fact]
    public void ButterflyTurnsWithItsOrbit()
    {
        Play.Fresh();
        Transform butterfly = new GameObject("Butterfly", typeof(Animation), typeof(Butterfly)).transform;
        Func<double> orbit = () => Math.Atan2(butterfly.position.z / 1.33, butterfly.position.x) * 180 / Math.PI;
        Func<double, double, double> apart = (from, to) => Math.Abs(((to - from) % 360 + 540) % 360 - 180);
        EngineLoop.Step(1f / 30);
        double startOrbit = orbit(), startYaw = butterfly.eulerAngles.y;
        for (int i = 0; i < 100; i++)
        {
            EngineLoop.Step(1f / 30);
        }
        Assert.InRange(apart(startYaw, butterfly.eulerAngles.y) - apart(startOrbit, orbit()), -0.1, 0.1);
    }

    /// <summary>Counts what a controller object is told as its manager connects or disconnects it.</summary>
    class HandlesWatch : MonoBehaviour
    {
        public int told;
        void RegisterControllerHandles() { told++; }
        void UnRegisterControllerHandles() { told++; }
        void OnDisable() { told++; }
    }

    /// <summary>With --gaze, the gaze pointer stays connected while the headset is there: its manager neither
    /// hides it nor registers or unregisters it frame after frame.</summary>
    [Fact]
    public void GazePointerStaysConnectedWithTheHeadset()
    {
        Play.Fresh();
        Play.Catalogue();
        Scenes.UseGaze();
        Play.Start();
        Assert.True(Play.Until(() => Play.Scene == "HomeAndroid", 30));
        GameObject pointer = UnityEngine.Object.FindObjectOfType<AndroidVR_ControllerManager>().cameraObject;
        var watch = pointer.AddComponent<HandlesWatch>();
        Play.Until(() => false, 0.5f);
        Assert.True(pointer.activeSelf);
        Assert.Equal(0, watch.told);
    }

    /// <summary>The start with --gaze recentres the head it finds turned 8 degrees left, so the gaze looks between two
    /// tiles: turning the head onto a tile (8 degrees further left) selects it and the select key opens it;
    /// back at the grid, turning to the right opens another.</summary>
    [Fact]
    public void GazeTurnedOntoATileSelectsItAndTheSelectKeyOpensIt()
    {
        Play.Fresh();
        Play.Catalogue();
        Scenes.UseGaze();
        Type("head 0 -8 0");
        Play.Start();
        Assert.True(Play.Until(() => Play.Scene == "HomeAndroid", 30));
        Func<CanvasTile> selected = () => EventSystem.current.currentSelectedGameObject?.GetComponentInParent<CanvasTile>();
        var opened = new List<string>();
        foreach (string turn in new[] { "head 0 -16 0", "head 0 0 0" })
        {
            Type(turn);
            Assert.True(Play.Until(() => selected() != null && !opened.Contains(selected().data.Title) && !BridavikInput.Fading, 5));
            opened.Add(selected().data.Title);
            Type("key Space");
            Assert.True(Play.Until(() => CanvasBasedGrid.gridState == CanvasBasedGrid.GridState.Detail && Detail.title.text == opened[opened.Count - 1], 5));
            Type("key Escape");
            Assert.True(Play.Until(() => CanvasBasedGrid.gridState == CanvasBasedGrid.GridState.Grid, 5));
        }
    }
}
