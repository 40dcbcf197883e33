/// <summary>
/// Input actions: back, select, and scrolling left or right.
/// </summary>
public enum InputWrapperActions
{
    back,
    select,
    scrollLeft,
    scrollRight
}
