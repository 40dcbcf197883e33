// The Home scene: the grid of videos on a world-space canvas, the detail view, the camera, and the controller rig it holds.
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>"HomeAndroid": each root is filled while inactive and then woken, as a scene's objects
    /// wake with their inspector values set. Sizes are in metres (the canvases are not scaled: the
    /// grid and its tiles measure their rects against world positions).</summary>
    static partial void Home()
    {
        var rig = Node("CameraRig", null);
        rig.SetActive(false);
        Camera cam = EyeCamera("Main Camera", rig.transform);
        // The input, event system and controllers that persist from here on (a copy brought again goes).
        GameObject controllers = ControllerRig();
        ControllerTimeouts();

        CanvasBasedGrid grid = HomeGrid();
        GameObject detail = Detail(cam, grid);

        DecorateHome(cam);
        rig.SetActive(true);
        controllers.SetActive(true);
        grid.transform.root.gameObject.SetActive(true);
        detail.SetActive(true);

        if (!ConsolePointer.Describers.Contains(TileTitle)) ConsolePointer.Describers.Add(TileTitle);
    }

    /// <summary>The grid's canvas: scroll view, viewport and the grid with its tile prefab.</summary>
    static CanvasBasedGrid HomeGrid()
    {
        var canvas = Ui("HomeCanvas", null);
        canvas.SetActive(false);
        canvas.AddComponent<Canvas>();
        canvas.AddComponent<GraphicRaycaster>();
        var canvasRect = (RectTransform)canvas.transform;
        canvasRect.sizeDelta = new Vector2(3.5f, 1.2f);
        canvasRect.position = new Vector3(0f, 0.25f, 3f);

        var scrollView = Stretched(Ui("ScrollView", canvas.transform));
        var viewport = Stretched(Ui("Viewport", scrollView.transform));
        // The content starts at the viewport's left edge and fills its height; its width follows its tiles.
        var content = Ui("Grid", viewport.transform);
        var contentRect = (RectTransform)content.transform;
        contentRect.anchorMin = Vector2.zero;
        contentRect.anchorMax = new Vector2(0f, 1f);
        contentRect.pivot = new Vector2(0f, 0.5f);
        contentRect.sizeDelta = Vector2.zero;
        contentRect.localPosition = new Vector3(((RectTransform)viewport.transform).rect.xMin, 0f, 0f);
        content.AddComponent<ContentSizeFitter>().horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
        var scroll = scrollView.AddComponent<ScrollRectSensitive>();
        scroll.content = contentRect;
        scroll.viewport = (RectTransform)viewport.transform;
        scroll.vertical = false;

        var layout = content.AddComponent<GridLayoutGroup>();
        layout.cellSize = new Vector2(0.8f, 1.0f);
        layout.spacing = new Vector2(0.1f, 0f);
        layout.constraint = GridLayoutGroup.Constraint.FixedRowCount;
        layout.constraintCount = 1;

        var grid = content.AddComponent<CanvasBasedGrid>();
        grid.tile = TilePrefab();
        // The stand-in draws nothing, so the tiles stay flat in their cells, where pointers' rays meet them.
        grid.disableCurve = true;
        return grid;
    }

    /// <summary>A RectTransform filling its parent.</summary>
    static GameObject Stretched(GameObject go)
    {
        var rt = (RectTransform)go.transform;
        rt.anchorMin = Vector2.zero;
        rt.anchorMax = new Vector2(1f, 1f);
        rt.sizeDelta = Vector2.zero;
        return go;
    }

    /// <summary>The tile prefab, kept off the scene under an inactive holder: a cell the layout places,
    /// holding the tile (thumbnail, button, the child that catches the pointer, the downloaded icon and the
    /// tile's countdown, whose texts follow the tile's look).</summary>
    static GameObject TilePrefab()
    {
        var holder = Node("Prefabs", null);
        holder.SetActive(false);
        var cell = Ui("Tile", holder.transform);
        ((RectTransform)cell.transform).sizeDelta = new Vector2(0.8f, 1.0f);
        var tileObject = Stretched(Ui("Thumbnail", cell.transform));
        tileObject.AddComponent<RawImage>();
        var tile = tileObject.AddComponent<CanvasTile>();
        tile.button = tileObject.AddComponent<Button>();
        tile.mobileShader = new Shader { name = "Mobile/Tile" };
        tile.mobileShaderSelected = new Shader { name = "Mobile/TileSelected" };
        tile.transparentShader = new Shader { name = "Mobile/TileTransparent" };
        tile.defaultMaterial = new Material(tile.mobileShader);

        var catcher = Stretched(Ui("PointerArea", tileObject.transform));
        catcher.AddComponent<RawImage>().color = new Color(1f, 1f, 1f, 0f);
        catcher.AddComponent<CanvasTileBufferDeselect>();
        // A region of the tile: presses and swipes on it go to the tile.
        var region = catcher.AddComponent<RaycastableSelectableElement>();
        region.raycastableStyle = RaycastableElementStyle.REGIONS;
        region.selectableRegionParent = tileObject;

        var icon = Ui("DownloadedIcon", tileObject.transform);
        ((RectTransform)icon.transform).sizeDelta = new Vector2(0.12f, 0.12f);
        icon.transform.localPosition = new Vector3(0.3f, 0.4f, 0f);
        icon.AddComponent<RawImage>().texture = new Texture2D(2, 2) { name = "downloaded" };
        icon.AddComponent<CanvasTileRenderingChild>();
        tile.downloadedIcon = icon;

        tile.countdownScript = Countdown(tileObject.transform, new Vector2(0f, -0.35f), true);
        return cell;
    }

    /// <summary>A countdown: its display of days, hours, minutes and seconds, and its label beside it.</summary>
    static CanvasCountdown Countdown(Transform parent, Vector2 position, bool onTile)
    {
        var countdown = Ui("Countdown", parent).AddComponent<CanvasCountdown>();
        countdown.transform.localPosition = position;
        countdown.CountdownObj = Ui("CountdownDisplay", countdown.transform);
        countdown.CountdownDays = CountdownText("Days", countdown.CountdownObj.transform, -0.15f, onTile);
        countdown.CountdownHours = CountdownText("Hours", countdown.CountdownObj.transform, -0.05f, onTile);
        countdown.CountdownMins = CountdownText("Minutes", countdown.CountdownObj.transform, 0.05f, onTile);
        countdown.CountdownSec = CountdownText("Seconds", countdown.CountdownObj.transform, 0.15f, onTile);
        countdown.CountdownLabel = CountdownText("CountdownLabel", countdown.transform, 0f, onTile);
        countdown.CountdownLabel.transform.localPosition = new Vector3(0f, 0.08f, 0f);
        return countdown;
    }

    static GameObject CountdownText(string name, Transform parent, float x, bool onTile)
    {
        var text = Ui(name, parent);
        ((RectTransform)text.transform).sizeDelta = new Vector2(0.09f, 0.06f);
        text.transform.localPosition = new Vector3(x, 0f, 0f);
        text.AddComponent<TextMeshProUGUI>();
        if (onTile) text.AddComponent<CanvasTileRenderingChildTMPro>();
        return text;
    }

    /// <summary>The detail view's canvas: texts, image, the buttons its states show, the Wi-Fi-only
    /// toggle, the queue text, the countdown and the image that flies from the tile.</summary>
    static GameObject Detail(Camera cam, CanvasBasedGrid grid)
    {
        var canvas = Ui("DetailCanvas", null);
        canvas.SetActive(false);
        canvas.AddComponent<Canvas>();
        canvas.AddComponent<GraphicRaycaster>();
        var root = Ui("Detail", canvas.transform);
        ((RectTransform)root.transform).sizeDelta = new Vector2(1.6f, 1.0f);
        var detail = root.AddComponent<CanvasBasedDetail>();
        detail.mainCam = cam;

        var view = Stretched(Ui("DetailView", root.transform));
        detail.detailViewParent = view.AddComponent<CanvasGroup>();
        var splash = Ui("Splash", view.transform);
        ((RectTransform)splash.transform).sizeDelta = new Vector2(0.7f, 0.45f);
        splash.transform.localPosition = new Vector3(-0.4f, 0.15f, 0f);
        splash.AddComponent<RawImage>();
        detail.splash = splash.transform;
        detail.title = Label("Title", view.transform, new Vector2(0.4f, 0.35f), "");
        detail.author = Label("Author", view.transform, new Vector2(0.4f, 0.25f), "");
        detail.description = Label("Description", view.transform, new Vector2(0.4f, 0.05f), "");
        detail.queuedDownloadText = Label("Queued", view.transform, new Vector2(0.45f, -0.1f), "");

        Vector2 streamSlot = new Vector2(0.1f, -0.2f), downloadSlot = new Vector2(0.45f, -0.2f);
        detail.playStream = DetailButton("Stream", "Stream", view.transform, streamSlot, detail.ClickedStreamButton);
        detail.playDownloaded = DetailButton("Play", "Play", view.transform, streamSlot, detail.ClickedPlayDownloadedButton);
        detail.download = DetailButton("Download", "Download", view.transform, downloadSlot, detail.ClickedDownloadButton);
        // Named apart from the persistent "Cancel" sound, so that a click by name finds the button.
        detail.cancelDownload = DetailButton("CancelDownload", "Cancel", view.transform, downloadSlot, detail.ClickedCancelDownloadButton);
        detail.deleteDownload = DetailButton("Delete", "Delete", view.transform, downloadSlot, detail.ClickedDeleteDownloadButton);
        detail.back = DetailButton("Back", "Back", view.transform, new Vector2(-0.25f, -0.2f), grid.MoveToGridOnlyIfInDetail);
        var fill = Ui("Progress", detail.cancelDownload.transform);
        ((RectTransform)fill.transform).sizeDelta = new Vector2(0.1f, 0.1f);
        detail.circleFill = fill.AddComponent<Image>();

        var wifi = DetailButton("WifiOnly", "WifiOnly", view.transform, new Vector2(0.45f, -0.35f), null);
        detail.wifiOnly = wifi;
        var toggle = wifi.GetComponent<CanvasToggleButtonHandler>();
        toggle.toggleOnColor = Color.white;
        toggle.toggleOffColor = new Color(0.5f, 0.5f, 0.5f);
        toggle.toggleOnTxt1 = "Wi-Fi only: On";
        toggle.toggleOffTxt1 = "Wi-Fi only: Off";
        wifi.onClick.AddPersistentListener(() => detail.ClickedWifiOnlyButton(toggle));
        detail.wifiToggleButton = toggle;

        detail.countdownScript = Countdown(view.transform, new Vector2(0f, 0.45f), false);

        var flying = Ui("DetailImage", root.transform);
        detail.detailImageForLerping = flying.AddComponent<RawImage>();
        detail.detailImageForLerping.material = new Material(new Shader { name = "Mobile/TileBlend" });
        var flyingIcon = Ui("DownloadedIcon", flying.transform);
        ((RectTransform)flyingIcon.transform).sizeDelta = new Vector2(0.12f, 0.12f);
        detail.childDownloadedIconForLerping = flyingIcon.AddComponent<RawImage>();
        detail.childDownloadedIconForLerping.texture = new Texture2D(2, 2) { name = "downloaded" };
        detail.childDownloadedIconForLerping.material = new Material(new Shader { name = "Mobile/Tile" });
        return canvas;
    }

    static TextMeshProUGUI Label(string name, Transform parent, Vector2 position, string text)
    {
        var go = Ui(name, parent);
        ((RectTransform)go.transform).sizeDelta = new Vector2(0.7f, 0.08f);
        go.transform.localPosition = position;
        var label = go.AddComponent<TextMeshProUGUI>();
        label.text = text;
        return label;
    }

    /// <summary>A detail button: its image, its label as a child, the canvas button handler (the toggle's
    /// for the Wi-Fi-only button) and its click wired to the detail.</summary>
    static Button DetailButton(string name, string label, Transform parent, Vector2 position, UnityAction click)
    {
        var go = Ui(name, parent);
        ((RectTransform)go.transform).sizeDelta = new Vector2(0.3f, 0.1f);
        go.transform.localPosition = position;
        go.AddComponent<Image>();
        var button = go.AddComponent<Button>();
        if (click != null) button.onClick.AddPersistentListener(click);
        Label("Label", go.transform, Vector2.zero, label);
        if (click != null) go.AddComponent<CanvasBasedButtonHandler>();
        else go.AddComponent<CanvasToggleButtonHandler>();
        return button;
    }

    /// <summary>For the console's screen: a grid cell shows the title of the video its tile holds.</summary>
    static string TileTitle(GameObject go)
    {
        if (go.GetComponent<CanvasTile>() != null || go.transform.childCount == 0) return null;
        CanvasTile tile = go.transform.GetChild(0).GetComponent<CanvasTile>();
        return tile != null && tile.data != null ? "\"" + tile.data.Title + "\"" : null;
    }
}
