namespace IPCMessaging
{
    /// <summary>
    /// Asks the Background Downloader for its state; it answers with an IPC_HeartbeatResponse.
    /// </summary>
    public class IPC_RequestHeartbeat : IPC_BaseMessage
    {
        public IPC_RequestHeartbeat()
        {
            Command = "RHB";
        }
    }
}
