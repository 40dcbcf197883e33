/// <summary>
/// How a pointer's press on a raycastable element is taken.
/// </summary>
public enum RaycastableElementStyle
{
    /// <summary>
    /// The element itself takes the press.
    /// </summary>
    NORMAL,
    /// <summary>
    /// The element is one region of a larger control: its selectableRegionParent takes the press
    /// and any drag.
    /// </summary>
    REGIONS
}
