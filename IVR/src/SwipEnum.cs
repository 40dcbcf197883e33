namespace IVR
{
    /// <summary>
    /// A touchpad swipe, in the touchpad's codes 0 to 3.
    /// </summary>
    public enum SwipEnum
    {
        LEFT = 0,
        RIGHT = 1,
        UP = 2,
        DOWN = 3,
    }
}
