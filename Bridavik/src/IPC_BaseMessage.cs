namespace IPCMessaging
{
    /// <summary>
    /// The part every message carries: its command. A received line is read as this first, and the
    /// command ("HB" for a heartbeat response) tells which message type to read it as.
    /// </summary>
    public class IPC_BaseMessage : IIPC_Message
    {
        public string Command;

        public string GetCommand()
        {
            return Command;
        }
    }
}
