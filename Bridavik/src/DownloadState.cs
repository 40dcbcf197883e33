/// <summary>
/// States of a content download, from Downloaded through NotDownloaded.
/// </summary>
public enum DownloadState
{
    Downloaded,
    SetToDownload,
    Downloading,
    Canceling,
    NotDownloaded
}
