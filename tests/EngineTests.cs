using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class EngineTests
{
    [Fact]
    public void SplashWaitsThreeSecondsThenLoadsLevelOne()
    {
        Play.Fresh();
        SceneManager.AddToBuild("Startup", () => new GameObject("Splash", typeof(RectTransform), typeof(Image), typeof(IdealStart)));
        SceneManager.AddToBuild("Loading", () => { });
        SceneManager.LoadScene(0);
        EngineLoop.Run(2.9f);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        EngineLoop.Run(0.3f);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.Null(GameObject.Find("Splash"));
    }
}
