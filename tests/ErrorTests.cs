// Error dialogs (issue 6): no network and Reset, the catalogue's 404, offline with a download, a failed download's message.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Servers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class ErrorTests
{
    /// <summary>
    /// Read again on every access.
    /// </summary>
    static string Screen { get { return ConsolePointer.Screen(); } }

    static bool Showing(ErrorType type)
    {
        // Also requires the Home scene, so a dialog raised during the transition does not count
        // yet.
        return ErrorSystem.activeErrorType == type && ErrorSystem.errorVisible && Play.Scene == "HomeAndroid";
    }

    static void Click(string name)
    {
        ConsoleController.Enqueue("click " + name);
        // Steps a single 1/30 s frame, where HomeTests.Type runs 0.1 s of frames.
        EngineLoop.Step(1f / 30);
    }

    [Fact]
    public void NoNetworkThenResetLoadsTheCatalogueAndOpensHome()
    {
        Play.Fresh();
        Play.Catalogue();
        // With the server stopped before the start, the catalogue cannot be fetched.
        StaticFileServer.Stop();
        Play.Start();

        // Waits up to 60 s of frame time.
        Assert.True(Play.Until(() => Showing(ErrorType.NoNetwork), 60));
        Assert.Contains("Title: \"No Network Detected\"", Screen);
        Assert.Contains("\"Reset\"", Screen);
        // The no-network dialog has one button only.
        Assert.DoesNotContain("ButtonB", Screen);
        Assert.StartsWith("A network connection could not be established.", GameObject.Find("ErrorSystem/MessagingUI/ErrorMessages/NoConnection/Text2D").GetComponent<Text>().text);

        // Serving the catalogue again lets Reset load it; the app then passes through
        // TransitionScene back to Home.
        Play.Catalogue();
        Click("ButtonA");
        Assert.True(Play.Until(() => Play.Scene == "TransitionScene", 60));
        Assert.True(Play.Until(() => Play.Scene == "HomeAndroid"));
        // Sorted, because only which ids are available is checked here.
        Assert.Equal(new[] { 1, 2, 3 }, BridavikCaching2.availableIds.OrderBy(id => id));
        Assert.False(ErrorSystem.errorVisible);
        // Reset starts the dialog's 0.35 s fade-out and the refresh together; Home can open before it ends.
        Assert.True(Play.Until(() => ErrorSystem.activeErrorType == ErrorType.None));
        Assert.DoesNotContain("No Network Detected", Screen);
    }

    [Fact]
    public void CatalogueMissingOrWithoutAValidEntryGivesServer404()
    {
        // An empty served folder has no catalogue.json, which gives Server404.
        string folder = Path.Combine(Play.Fresh(), "served");
        Directory.CreateDirectory(folder);
        Play.Catalogue(folder);
        Play.Start();
        Assert.True(Play.Until(() => Showing(ErrorType.Server404), 60));
        Assert.Contains("Title: \"Could Not Connect To Server.\"", Screen);
        Assert.Contains("\"Reset\"", Screen);

        Play.Fresh();
        // A catalogue whose only entry holds just an id gives the same Server404.
        File.WriteAllText(Path.Combine(folder, "catalogue.json"), "{ \"videoData\": [ { \"id\": 1 } ] }");
        Play.Catalogue(folder);
        Play.Start();
        Assert.True(Play.Until(() => Showing(ErrorType.Server404), 60));
        Assert.Contains("Title: \"Could Not Connect To Server.\"", Screen);
    }

    [Fact]
    public void ServerDownWithADownloadShowsItsDialogAndTheVideoOnHome()
    {
        string data = Play.Fresh();
        Play.Catalogue();
        Play.Start();
        // Waits for the start-up to complete before asking for a download.
        Assert.True(Play.Until(() => Play.Scene == "HomeAndroid" && BridavikCaching2.StartUpCompleted, 60));
        // Downloads id 2 directly, without going through the grid.
        Downloader.AddItem(2);
        Assert.True(Play.Until(() => Downloader.GetDownloaded(2), 60));

        // Restarts over the same data with the server down, so the dialog for downloaded content
        // appears and lists Forest Walk.
        Play.Fresh(data);
        StaticFileServer.Stop();
        Play.Start();
        Assert.True(Play.Until(() => Showing(ErrorType.NoNetworkWithDownloadedContent), 60));
        Assert.Contains("You may still view your downloaded content.", Screen);
        Assert.Contains("\"Reset\"", Screen);
        Assert.Contains("\"Back / To / Menu\"", Screen);
        Assert.Contains("Forest Walk", Screen);

        // Back To Menu refreshes without reporting again: Home comes back with the download and no dialog.
        Click("ButtonB");
        Assert.True(Play.Until(() => Play.Scene == "TransitionScene", 60));
        Assert.True(Play.Until(() => Play.Scene == "HomeAndroid"));
        Assert.False(ErrorSystem.errorVisible);
        Assert.Equal(new[] { 2 }, BridavikCaching2.availableIds);
        // The Home left behind no longer hears the dialogs: only live screens do.
        foreach (string name in new[] { "ErrorEvent", "ErrorClosedEvent" })
        {
            // Reads the private static event fields. Each handler's target must compare as
            // non-null as a Unity object, which a destroyed one does not.
            var handlers = (Delegate)typeof(ErrorSystem).GetField(name, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            Assert.All(handlers.GetInvocationList(), h => Assert.True((UnityEngine.Object)h.Target != null, h.Target + " is destroyed"));
        }
    }

    [Fact]
    public void FailedDownloadShowsItsMessageAndOkGivesInputBack()
    {
        string folder = Play.SampleCopy(Play.Fresh());
        // Id 2's missing video makes its download fail.
        File.Delete(Path.Combine(folder, "videos", "2.mp4"));
        Play.Catalogue(folder);
        Play.Start();
        Assert.True(Play.Until(() => Play.Scene == "HomeAndroid" && BridavikCaching2.StartUpCompleted, 60));

        Downloader.AddItem(2);
        // A failed download shows the Custom type with its own title and a single OK.
        Assert.True(Play.Until(() => Showing(ErrorType.Custom), 60));
        Assert.Contains("Title: \"Download Failed\"", Screen);
        Assert.Contains("\"OK\"", Screen);
        Assert.DoesNotContain("ButtonB", Screen);
        // While the dialog shows, the grid's raycaster is off, so clicks cannot reach the tiles.
        GraphicRaycaster grid = UnityEngine.Object.FindObjectOfType<CanvasBasedGrid>().transform.root.GetComponentInChildren<GraphicRaycaster>();
        Assert.False(grid.enabled);

        Click("ButtonA");
        Assert.True(Play.Until(() => ErrorSystem.activeErrorType == ErrorType.None));
        Assert.DoesNotContain("Download Failed", Screen);
        // After OK, error mode is cleared and the grid takes clicks again.
        Assert.False(BridavikInput.ErrorMode);
        Assert.True(grid.enabled);
    }
}
