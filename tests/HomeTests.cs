using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class HomeTests
{
    [Fact]
    public void Debug()
    {
        Play.Fresh();
        Play.Catalogue();
        Play.Start();
        Assert.True(Play.Until(() => Play.Scene == "HomeAndroid" && GameObject.Find("tile: 2") != null, 20));
        for (int i = 0; i < 5; i++)
        {
            System.Console.WriteLine("frame " + Time.frameCount + " selected " + EventSystem.current.currentSelectedGameObject);
            EngineLoop.Step(1f / 30);
        }
        System.Console.WriteLine(ConsolePointer.Screen());
    }
}
