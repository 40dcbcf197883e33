namespace IPCMessaging
{
    /// <summary>
    /// Asks the Background Downloader to drop a set from its queue, or to stop it if it is the
    /// current download.
    /// </summary>
    public class IPC_CancelVideoRequest : IPC_BaseMessage
    {
        public int setID;

        public IPC_CancelVideoRequest(int id)
        {
            Command = "CV";
            setID = id;
        }
    }
}
