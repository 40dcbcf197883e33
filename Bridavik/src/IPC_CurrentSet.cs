namespace IPCMessaging
{
    /// <summary>
    /// The set being downloaded and how far it is, from 0 to 1.
    /// </summary>
    public class IPC_CurrentSet
    {
        public int setID;
        public float progress;
    }
}
