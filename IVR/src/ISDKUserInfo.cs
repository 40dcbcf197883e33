namespace IVR
{
    /// <summary>
    /// The signed-in account as the store gives it.
    /// </summary>
    public class ISDKUserInfo
    {
        public string Mobile;
        public string Email;
        public string Name;
        public string UserID;
        public string Photo;
        public string BigPhoto;
        public string Address;
        public string AlipayUserID;
    }
}
