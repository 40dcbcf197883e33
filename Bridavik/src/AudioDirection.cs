/// <summary>
/// Four compass directions; when cast to int, NORTH is 0 and WEST is 3.
/// </summary>
public enum AudioDirection
{
    NORTH,
    SOUTH,
    EAST,
    WEST
}
