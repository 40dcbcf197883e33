/// <summary>
/// The playback state VideoPlayerController keeps in videoState.
/// </summary>
public enum VideoPlayerState
{
    VIDEO_INITIALIZING,
    VIDEO_PLAYING,
    VIDEO_PAUSED,
    VIDEO_STOPPED
}
