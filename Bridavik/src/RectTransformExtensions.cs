using UnityEngine;

/// <summary>
/// Size helpers for RectTransform.
/// </summary>
public static class RectTransformExtensions
{
    public static float GetWidth(this RectTransform trans)
    {
        return trans.rect.width;
    }

    public static float GetHeight(this RectTransform trans)
    {
        return trans.rect.height;
    }

    /// <summary>
    /// Resizes the rect to that size, whatever its anchors stretch, keeping its pivot in place.
    /// </summary>
    public static void SetSize(this RectTransform trans, Vector2 newSize)
    {
        trans.sizeDelta += newSize - trans.rect.size;
    }
}
