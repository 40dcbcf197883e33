namespace IPCMessaging
{
    /// <summary>
    /// Asks the Background Downloader to queue a video set (JsonData, see
    /// IPCClient.RequestVideoSet) for download into TargetPath.
    /// </summary>
    public class IPC_RequestVideo : IPC_BaseMessage
    {
        public string JsonData;
        public string TargetPath;

        public IPC_RequestVideo(string jsonData, string targetPath)
        {
            Command = "RV";
            JsonData = jsonData;
            TargetPath = targetPath;
        }
    }
}
