// Downloads (issue 5): download, cancel, a failed download, delete, Wi-Fi only, and downloads after a restart.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Servers;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class DownloadTests
{
    /// <summary>
    /// Screen is read again on every access, so each assertion below sees the console's text as it
    /// is at that frame.
    /// </summary>
    static string Screen { get { return ConsolePointer.Screen(); } }

    /// <summary>
    /// Gives the folder a downloaded content id is stored in; id 1, for example, gives
    /// downloads/Content_1 under persistentDataPath.
    /// </summary>
    static string Folder(int id)
    {
        return Path.Combine(Application.persistentDataPath, "downloads", "Content_" + id);
    }

    /// <summary>Answers the dialog with that button and waits for it to be gone.</summary>
    static void Answer(string button)
    {
        // Type runs the click and then 0.1 s of frames.
        HomeTests.Type("click " + button);
        // Both the visibility and the type must be reset, so a dialog still on its way out is not
        // yet taken as answered.
        Assert.True(Play.Until(() => !ErrorSystem.errorVisible && ErrorSystem.activeErrorType == ErrorType.None));
    }

    /// <summary>
    /// Only opens the detail and presses Download; callers wait for the outcome themselves.
    /// </summary>
    static void Download(string tile)
    {
        HomeTests.Open(tile);
        HomeTests.Type("click Download");
    }

    [Fact]
    public void DownloadFillsTheFolderAndMarksTileAndDetail()
    {
        HomeTests.StartHome();
        Download("tile: 0");
        // Tile names count from 0 and content ids from 1, so tile 0 holds id 1. The test waits
        // both for the downloader's record and for the detail to offer Play.
        Assert.True(Play.Until(() => Downloader.GetDownloaded(1) && Screen.Contains("Play: [button]")));

        // The listing is sorted so that the comparison does not depend on the order the file
        // system returns.
        Assert.Equal(new[] { "1.mp4", "1_detail.jpg", "1_thumb.jpg", "content.json" }, Directory.GetFiles(Folder(1)).Select(Path.GetFileName).OrderBy(f => f));
        Assert.Contains("Delete: [button]", Screen);
        Assert.DoesNotContain("Download:", Screen);
        // The downloaded icon marks only the tile whose video was fetched; tile 1, which holds id
        // 2, stays unmarked.
        Assert.True(GameObject.Find("tile: 0").GetComponentInChildren<CanvasTile>().downloadedIcon.activeInHierarchy);
        Assert.False(GameObject.Find("tile: 1").GetComponentInChildren<CanvasTile>().downloadedIcon.activeInHierarchy);
    }

    [Fact]
    public void ListenerWithOnlySomeEventsSetLeavesTheOthersToTheAppsListener()
    {
        Play.Fresh();
        Play.Catalogue();
        // This listener is added before the start and sets only the failure delegate. The download
        // below must still complete and show Play.
        ContentDownloader.AddListener(new ContentDownloader.Listener { Del_OnDownloadFailed = (id, error) => { } });
        Play.Start();
        Assert.True(HomeTests.Shown("tile: 2"));

        Download("tile: 0");
        Assert.True(Play.Until(() => Downloader.GetDownloaded(1) && Screen.Contains("Play: [button]")));
    }

    [Fact]
    public void CanceledOrFailedDownloadLeavesTheVideoNotDownloaded()
    {
        // Removing id 2's video from a copy of the sample makes its download fail, while id 1
        // still downloads.
        string served = Play.SampleCopy(Play.Fresh());
        File.Delete(Path.Combine(served, "videos", "2.mp4"));
        Play.Catalogue(served);
        Play.Start();
        Assert.True(HomeTests.Shown("tile: 2"));

        // Throttling keeps id 1 in Downloading long enough for the cancel to land. The finally
        // puts the rate back to 0 even when an assertion fails.
        StaticFileServer.BytesPerSecond = 200;
        try
        {
            Download("tile: 0");
            Assert.True(Play.Until(() => Downloader.GetDownloadState(1) == DownloadState.Downloading));
            HomeTests.Type("click CancelDownload");
            Assert.True(Play.Until(() => ContentDownloader.GetContentState(1) == ContentDownloader.DownloadState.CANCELED));
        }
        finally
        {
            StaticFileServer.BytesPerSecond = 0;
        }
        Assert.Contains("Download: [button]", Screen);
        Assert.False(Downloader.GetDownloaded(1));
        // A cancel leaves no partial folder behind.
        Assert.False(Directory.Exists(Folder(1)));

        // Returns to the grid before another tile can be opened.
        HomeTests.Type("key Escape");
        Assert.True(Play.Until(() => CanvasBasedGrid.gridState == CanvasBasedGrid.GridState.Grid));
        Download("tile: 1");
        // The missing file surfaces as a dialog that quotes the server's 404.
        Assert.True(Play.Until(() => ErrorSystem.errorVisible && Screen.Contains("Title: \"Download Failed\"")));
        Assert.Contains("404", Screen);
        // ButtonA closes the dialog; the detail then offers Download again, and nothing is
        // recorded for id 2.
        Answer("ButtonA");
        Assert.Contains("Download: [button]", Screen);
        Assert.False(Downloader.GetDownloaded(2));
    }

    [Fact]
    public void CompletionListenerThatThrowsHearsItOnceAndLaterCompletionsStillArrive()
    {
        HomeTests.StartHome();
        var heard = new List<int>();
        // The handler throws only for id 1, so its exception must not stop id 2's completion from
        // being delivered.
        Downloader.DownloadCompleteEvent += id =>
        {
            heard.Add(id);
            if (id == 1) throw new InvalidOperationException("listener failed");
        };
        Download("tile: 0");
        Assert.True(Play.Until(() => heard.Count > 0));
        HomeTests.Type("key Escape");
        Assert.True(Play.Until(() => CanvasBasedGrid.gridState == CanvasBasedGrid.GridState.Grid));
        Download("tile: 1");
        Assert.True(Play.Until(() => Downloader.GetDownloaded(2)));
        // Runs frames for 1 s, which gives a repeated id 1 event time to arrive; the list must
        // then be exactly 1 then 2.
        Play.Until(() => false, 1);
        Assert.Equal(new List<int> { 1, 2 }, heard);
    }

    [Fact]
    public void DeleteAndWifiOnlyAskFirstAndDoOnlyWhatTheAnswerSays()
    {
        HomeTests.StartHome();
        Download("tile: 0");
        Assert.True(Play.Until(() => Screen.Contains("Delete: [button]")));

        HomeTests.Type("click Delete");
        Assert.True(Play.Until(() => ErrorSystem.activeErrorType == ErrorType.DownloadAreYouSure && ErrorSystem.errorVisible));
        // ButtonB declines the delete, so the files and Play stay.
        Answer("ButtonB");
        Assert.True(File.Exists(Path.Combine(Folder(1), "content.json")));
        Assert.Contains("Play: [button]", Screen);

        HomeTests.Type("click Delete");
        Assert.True(Play.Until(() => ErrorSystem.errorVisible));
        // ButtonA confirms the delete: the folder and the downloaded record both go.
        Answer("ButtonA");
        Assert.Contains("Download: [button]", Screen);
        Assert.False(Directory.Exists(Folder(1)));
        Assert.False(Downloader.GetDownloaded(1));

        // The setting starts Off. ButtonB on the first dialog switches it On, and ButtonA on the
        // next switches it Off.
        Assert.Contains("\"Wi-Fi only: Off\"", Screen);
        HomeTests.Type("click WifiOnly");
        Assert.True(Play.Until(() => ErrorSystem.activeErrorType == ErrorType.WifiOnlyOffAreYouSure && ErrorSystem.errorVisible));
        Answer("ButtonB");
        Assert.Contains("\"Wi-Fi only: On\"", Screen);
        Assert.True(ContentDownloader.GetDownloadOverWifiOnly());
        HomeTests.Type("click WifiOnly");
        Assert.True(Play.Until(() => ErrorSystem.errorVisible));
        Answer("ButtonA");
        Assert.Contains("\"Wi-Fi only: Off\"", Screen);
        Assert.False(ContentDownloader.GetDownloadOverWifiOnly());
    }

    [Fact]
    public void DownloadedVideoStaysDownloadedAfterARestartAndShowsOffline()
    {
        HomeTests.StartHome();
        Download("tile: 0");
        Assert.True(Play.Until(() => Downloader.GetDownloaded(1)));
        // The data path is kept so that both restarts reuse the downloads made here.
        string data = Application.persistentDataPath;

        Restart(data);
        Assert.True(HomeTests.Shown("tile: 2"));
        Assert.True(Downloader.GetDownloaded(1));
        Assert.True(GameObject.Find("tile: 0").GetComponentInChildren<CanvasTile>().downloadedIcon.activeInHierarchy);

        // With the server stopped, only the downloaded id 1 is available. Its title and cached
        // thumbnail still show, under the offline dialog.
        StaticFileServer.Stop();
        Restart(data);
        Assert.True(HomeTests.Shown("tile: 0"));
        Assert.Equal(new[] { 1 }, BridavikCaching2.availableIds);
        Assert.Contains("tile: 0: \"Harbour at Dawn\"", Screen);
        Assert.Contains("image 1_thumb.jpg", Screen);
        Assert.Equal(ErrorType.NoNetworkWithDownloadedContent, ErrorSystem.activeErrorType);
    }

    /// <summary>A new start over the same data folder.</summary>
    static void Restart(string data)
    {
        // Fresh is given the old folder, so the new start finds the earlier downloads.
        Play.Fresh(data);
        Play.Start();
    }
}
