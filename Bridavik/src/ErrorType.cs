/// <summary>
/// Kinds of error the code tells apart; no-network and server 404 also have variants with
/// downloaded content, and Custom is the last value.
/// </summary>
public enum ErrorType
{
    None,
    NoNetwork,
    NoNetworkWithDownloadedContent,
    LostNetwork,
    Generic,
    Video404,
    InternalError,
    NetworkSlow,
    VideoPlayerError,
    ThumbnailDownloadError,
    DownloadAreYouSure,
    Server404,
    Server404WithDownloadedContent,
    NoHeadsetDetected,
    HardDriveFull,
    WifiOnlyOffAreYouSure,
    Custom
}
