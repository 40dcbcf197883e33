/// <summary>
/// How a video frame is laid out for the two eyes; VideoPlayerController.ResetVideoAlignment maps
/// the catalogue's format strings to these.
/// </summary>
public enum VideoAlignment
{
    MONO,
    MONO_LEFT_ONLY,
    MONO_RIGHT_ONLY,
    MONO_TOP_ONLY,
    MONO_BOTTOM_ONLY,
    STEREO_LR,
    STEREO_TB
}
