/*
 * Tests the app's start: the splash and loading scenes, fetching the catalogue, caching its images
 * in the data folder, and reporting a missing image or a catalogue that does not parse. Each test
 * begins with Play.Fresh, and the catalogue server serves either the sample or a copy the test
 * changes. Calling Play.Fresh(data) again restarts the app over the same data folder, so a second
 * start shows what comes from the disk cache and what is fetched again after the served copy
 * changes between starts.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.VR;
using Xunit;

public class StartupTests
{
    /// <summary>
    /// Home alone is not enough: availableIds must also be filled. The ?. makes a null list count
    /// as not ready instead of throwing.
    /// </summary>
    static void StartToHome()
    {
        Play.Start();
        Assert.True(Play.Until(() => Play.Scene == "HomeAndroid" && BridavikCaching2.availableIds?.Count > 0, 20));
    }

    [Fact]
    public void SplashShowsForThreeSecondsThenTheLoadingSceneTurnsVROn()
    {
        Play.Fresh();
        Play.Catalogue();
        Play.Start();
        // At 2.9 seconds the splash scene, index 0, is still showing; after 0.3 more, at 3.2
        // seconds, index 1 is active.
        EngineLoop.Run(2.9f);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Assert.NotNull(GameObject.Find("IdealStart"));
        Assert.False(CameraRenderModeBase.Connected);
        EngineLoop.Run(0.3f);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.Null(GameObject.Find("IdealStart"));
        Assert.True(Play.Until(() => VRSettings.enabled && CameraRenderModeBase.Connected, 1));
        StartToHome();
    }

    [Fact]
    public void StartFetchesTheCatalogueCachesItsImagesAndOpensHome()
    {
        string data = Play.Fresh();
        Play.Catalogue();
        StartToHome();
        // The sample's fourth entry has no title: it is left out, the others stay.
        Assert.Equal(new[] { 1, 2, 3 }, BridavikCaching2.availableIds.OrderBy(i => i));
        foreach (int id in new[] { 1, 2, 3 })
        {
            // Each id is cached as two files: id_0 for the thumbnail and id_1 for the detail
            // image.
            Assert.True(File.Exists(Path.Combine(BridavikCaching2.iconPath, id + "_0.jpg")));
            Assert.True(File.Exists(Path.Combine(BridavikCaching2.iconPath, id + "_1.jpg")));
            // On the first start the icon carries the name of the server's file.
            Assert.Equal(id + "_thumb.jpg", BridavikCaching2.GetVideoThumbIcon(id).name);
        }

        // A second start with the same data folder takes the unchanged images from the disk cache.
        Play.Fresh(data);
        StartToHome();
        // On the second start the name is the cache file's, "1_0.jpg" instead of "1_thumb.jpg",
        // which shows the image came from the disk.
        Assert.Equal("1_0.jpg", BridavikCaching2.GetVideoThumbIcon(1).name);
        Assert.Equal("2_1.jpg", BridavikCaching2.GetVideoDetailIcon(2).name);
    }

    [Fact]
    public void AnImageTheServerLacksIsReportedAndEachResetRefreshesAgain()
    {
        string folder = Play.SampleCopy(Play.Fresh());
        string image = Path.Combine(folder, "images", "2_thumb.jpg");
        byte[] bytes = File.ReadAllBytes(image);
        File.Delete(image);
        Play.Catalogue(folder);
        Play.Start();
        Assert.True(Play.Until(() => Reported(ErrorType.Server404), 60));
        // Without its image on the server, id 2 has no cached thumbnail.
        Assert.False(File.Exists(Path.Combine(BridavikCaching2.iconPath, "2_0.jpg")));

        // The refresh that meets the missing image again still ends, so a later Reset is heard.
        ConsoleController.Enqueue("click ButtonA");
        // Waiting for refreshing to turn true first keeps the next wait from passing on the state
        // before the click.
        Assert.True(Play.Until(() => BridavikCaching2.refreshing, 1));
        Assert.True(Play.Until(() => !BridavikCaching2.refreshing && Reported(ErrorType.Server404), 60));

        // With the image restored, the next ButtonA click clears the error and caches the
        // thumbnail under the server's name.
        File.WriteAllBytes(image, bytes);
        ConsoleController.Enqueue("click ButtonA");
        Assert.True(Play.Until(() => !ErrorSystem.errorVisible && BridavikCaching2.GetVideoDataExists(2) && BridavikCaching2.GetVideoThumbIcon(2)?.name == "2_thumb.jpg", 60));
    }

    static bool Reported(ErrorType type)
    {
        // All three must hold: the right error type, the error shown, and the Home scene active.
        return ErrorSystem.activeErrorType == type && ErrorSystem.errorVisible && Play.Scene == "HomeAndroid";
    }

    [Fact]
    public void ACatalogueThatDoesNotParseIsReportedOnceAndHomeKeepsTheDownload()
    {
        string data = Play.Fresh();
        string folder = Play.SampleCopy(data);
        Play.Catalogue(folder);
        StartToHome();
        Downloader.AddItem(2);
        // The download of item 2 is what lets Home be rebuilt later without a catalogue.
        Assert.True(Play.Until(() => Downloader.GetDownloaded(2), 60));

        // An empty answer does not parse: one report, and Home is rebuilt from the download alone.
        File.WriteAllText(Path.Combine(folder, "catalogue.json"), "");
        Play.Fresh(data);
        int reports = 0;
        ErrorSystem.ErrorEvent += type => reports++;
        StartToHome();
        Assert.True(Play.Until(() => ErrorSystem.errorVisible, 5));
        // Runs two more game seconds, so a second report would be counted before the check.
        Play.Until(() => false, 2);
        Assert.Equal(ErrorType.Server404WithDownloadedContent, ErrorSystem.activeErrorType);
        Assert.Equal(1, reports);
        // Only the downloaded id 2 remains, shown as tile 0, and there is no tile 1.
        Assert.Equal(new[] { 2 }, BridavikCaching2.availableIds);
        Assert.Contains("tile: 0: \"Forest Walk\"", ConsolePointer.Screen());
        Assert.DoesNotContain("tile: 1", ConsolePointer.Screen());
    }

    [Fact]
    public void AnImageChangedOnTheServerIsFetchedAgainAndRecached()
    {
        string data = Play.Fresh();
        string folder = Play.SampleCopy(data);
        Play.Catalogue(folder);
        StartToHome();

        byte[] changed = File.ReadAllBytes(Path.Combine(folder, "images", "1_detail.jpg"));
        // The detail image of 1 replaces the thumbnail of 2, so the cached file's length shows
        // whether the new bytes were fetched.
        File.WriteAllBytes(Path.Combine(folder, "images", "2_thumb.jpg"), changed);
        Play.Fresh(data);
        StartToHome();
        Assert.True(Play.Until(() => new FileInfo(Path.Combine(BridavikCaching2.iconPath, "2_0.jpg")).Length == changed.Length, 5));
        Assert.Equal("2_thumb.jpg", BridavikCaching2.GetVideoThumbIcon(2).name);
        // Id 1 is unchanged and still comes from the cache, while id 2 carries the server's name
        // because it was fetched again.
        Assert.Equal("1_0.jpg", BridavikCaching2.GetVideoThumbIcon(1).name);
    }
}
