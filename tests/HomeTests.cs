// Home (issue 4): the grid of videos, a tile's detail and the way back.
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class HomeTests
{
    static string Screen { get { return ConsolePointer.Screen(); } }

    /// <summary>Starts the app over the sample catalogue and waits for Home's three tiles.</summary>
    internal static void StartHome()
    {
        Play.Fresh();
        Play.Catalogue();
        Play.Start();
        Assert.True(Shown("tile: 2"));
    }

    /// <summary>Home is up with that text on the screen, and its fade-in (which holds keys back) is over.</summary>
    internal static bool Shown(string text)
    {
        return Play.Until(() => Play.Scene == "HomeAndroid" && Screen.Contains(text) && !BridavikInput.Fading, 30);
    }

    /// <summary>Runs a console line and the frames after it.</summary>
    internal static void Type(string line)
    {
        ConsoleController.Enqueue(line);
        Play.Until(() => false, 0.1f);
    }

    internal static void Open(string tile)
    {
        Type("click " + tile);
        Assert.True(Play.Until(() => CanvasBasedGrid.gridState == CanvasBasedGrid.GridState.Detail));
    }

    [Fact]
    public void TilesShowTitlesAndATileOpensItsDetailUntilEscape()
    {
        StartHome();
        Assert.Contains("tile: 0: \"Harbour at Dawn\"", Screen);
        Assert.Contains("tile: 1: \"Forest Walk\"", Screen);
        Assert.Contains("tile: 2: \"Mountain Ridge\"", Screen);

        Open("tile: 0");
        Assert.Contains("Title: \"Harbour at Dawn\"", Screen);
        Assert.Contains("Author: \"Sample Studio\"", Screen);
        Assert.Contains("Description: \"Boats leave the harbour as the sun comes up.\"", Screen);
        Assert.Contains("Stream: [button]", Screen);
        Assert.Contains("Download: [button]", Screen);

        Type("key Escape");
        Assert.True(Play.Until(() => CanvasBasedGrid.gridState == CanvasBasedGrid.GridState.Grid && !Screen.Contains("Title: \"Harbour")));
    }

    /// <summary>A tile removed while the grid rests goes at once, and the grid stays resting.</summary>
    [Fact]
    public void ATileRemovedOnTheRestingGridGoesAndTheGridStays()
    {
        StartHome();
        CanvasBasedGrid.Instance.RemoveGridItem(2);
        Play.Until(() => false, 1f);
        Assert.Equal(CanvasBasedGrid.GridState.Grid, CanvasBasedGrid.gridState);
        Assert.Null(GameObject.Find("tile: 1"));
        Assert.DoesNotContain("Forest Walk", Screen);
    }

    /// <summary>A video available until a date (as the catalogue's 1.0 schema gives it) shows its countdown on its
    /// tile; each of the countdown's texts keeps the one material of its own that it draws with.</summary>
    [Fact]
    public void ACountdownOnATileKeepsOneMaterialForEachText()
    {
        Play.Fresh();
        Play.Catalogue();
        Play.Start();
        Assert.True(Play.Until(() => Play.Scene == "TransitionScene", 30));
        BridavikCaching2.GetVideoData(1).use_countdown_end = true;
        BridavikCaching2.GetVideoData(1).available_until_date = "2099-01-01T00:00:00";
        Assert.True(Shown("tile: 2"));

        var texts = GameObject.Find("tile: 0").GetComponentsInChildren<CanvasTileRenderingChildTMPro>();
        Assert.Equal(5, texts.Length);
        var materials = texts.Select(t => t.GetComponent<TextMeshProUGUI>().material).ToArray();
        Play.Until(() => false, 0.5f);
        Assert.Equal(materials, texts.Select(t => t.GetComponent<TextMeshProUGUI>().material));
        Assert.Equal(5, materials.Distinct().Count());
    }

    [Fact]
    public void DetailOffersWhatTheEntryAllowsAndBackReturnsToItsTile()
    {
        StartHome();
        Open("tile: 1");
        Assert.Contains("Download: [button]", Screen);
        Assert.DoesNotContain("Stream:", Screen);
        Type("click Back");
        Assert.True(Play.Until(() => CanvasBasedGrid.gridState == CanvasBasedGrid.GridState.Grid));
        Assert.True(Play.Until(() => EventSystem.current.currentSelectedGameObject == GameObject.Find("tile: 1").transform.GetChild(0).gameObject));

        // The cancel key on the grid stays on the grid (the grid's way back must not open a detail).
        Type("key Escape");
        Assert.Equal(CanvasBasedGrid.GridState.Grid, CanvasBasedGrid.gridState);

        Open("tile: 2");
        Assert.Contains("Stream: [button]", Screen);
        Assert.DoesNotContain("Download:", Screen);
        Assert.Contains("Title: \"Mountain Ridge\"", Screen);
    }
}
