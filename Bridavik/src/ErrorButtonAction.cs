/// <summary>
/// Actions an error dialog button can trigger, including yes/no confirmation answers.
/// </summary>
public enum ErrorButtonAction
{
    None,
    OK,
    Reset,
    BackToMenu,
    DownloadAreYouSureYes,
    DownloadAreYouSureNo,
    WifiOnlyOffAreYouSureYes,
    WifiOnlyOffAreYouSureNo
}
