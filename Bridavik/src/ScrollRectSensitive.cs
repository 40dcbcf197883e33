using UnityEngine.UI;

/// <summary>
/// The grid's scroll view. Tiles hand it the drags that start on them (CanvasTile), so a drag on
/// any tile scrolls the grid; the scrolling itself is the ScrollRect's.
/// </summary>
public class ScrollRectSensitive : ScrollRect
{
}
