namespace IPCMessaging
{
    /// <summary>
    /// A message between IPCClient and the Background Downloader, sent as one line of JSON.
    /// </summary>
    public interface IIPC_Message
    {
        string GetCommand();
    }
}
