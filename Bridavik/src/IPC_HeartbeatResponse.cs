using System.Collections.Generic;

namespace IPCMessaging
{
    /// <summary>
    /// The Background Downloader's state (command "HB"): the set it is downloading (null when
    /// idle), the sets waiting in order, and the sets it has finished.
    /// </summary>
    public class IPC_HeartbeatResponse : IPC_BaseMessage
    {
        public IPC_CurrentSet Current;
        public List<int> QueuedToDownload;
        public List<int> Downloaded;
    }
}
