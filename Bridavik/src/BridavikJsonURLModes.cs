/// <summary>
/// Which catalogue BridavikCaching2 loads. DOWNLOADED is 0: it loads no catalogue, only the
/// downloaded videos, so tiles do not mark them as downloaded.
/// </summary>
public enum BridavikJsonURLModes
{
    DOWNLOADED,
    RELEASE,
    STAGING_PUBLIC,
    STAGING_INTERNAL
}
