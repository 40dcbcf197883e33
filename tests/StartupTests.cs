using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.VR;
using Xunit;

public class StartupTests
{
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
            Assert.True(File.Exists(Path.Combine(BridavikCaching2.iconPath, id + "_0.jpg")));
            Assert.True(File.Exists(Path.Combine(BridavikCaching2.iconPath, id + "_1.jpg")));
            Assert.Equal(id + "_thumb.jpg", BridavikCaching2.GetVideoThumbIcon(id).name);
        }

        // A second start with the same data folder takes the unchanged images from the disk cache.
        Play.Fresh();
        System.Environment.SetEnvironmentVariable("BRIDAVIK_DATA", data);
        StartToHome();
        Assert.Equal("1_0.jpg", BridavikCaching2.GetVideoThumbIcon(1).name);
        Assert.Equal("2_1.jpg", BridavikCaching2.GetVideoDetailIcon(2).name);
    }

    [Fact]
    public void AnImageChangedOnTheServerIsFetchedAgainAndRecached()
    {
        string data = Play.Fresh();
        string folder = Play.SampleCopy(data);
        Play.Catalogue(folder);
        StartToHome();

        byte[] changed = File.ReadAllBytes(Path.Combine(folder, "images", "1_detail.jpg"));
        File.WriteAllBytes(Path.Combine(folder, "images", "2_thumb.jpg"), changed);
        Play.Fresh();
        System.Environment.SetEnvironmentVariable("BRIDAVIK_DATA", data);
        StartToHome();
        Assert.True(Play.Until(() => new FileInfo(Path.Combine(BridavikCaching2.iconPath, "2_0.jpg")).Length == changed.Length, 5));
        Assert.Equal("2_thumb.jpg", BridavikCaching2.GetVideoThumbIcon(2).name);
        Assert.Equal("1_0.jpg", BridavikCaching2.GetVideoThumbIcon(1).name);
    }
}
