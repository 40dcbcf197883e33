namespace IVR
{
    /// <summary>
    /// One app of the store: the list gives the short form, the app's info fills in the rest.
    /// Ints the server did not send are -1.
    /// </summary>
    public class ISDKAppItem
    {
        public string AppID;
        public string AppName;
        public string EName;
        public string LogoURL;
        public int AppType;
        public int PublistDate;
        public int DownloadCount;
        public int Price;
        public int Ownship;                 // 1 表示已拥有
        public string DeveloperID;
        public string DeveloperName;
        public string Subject;
        public string Content;
        public string Version;
        public string Volumn;
        public string ValidDevx;
        public string VersionNO;
        public string Package;
        public int HasInappPay;
        public int Comfortable;
        public int Weight;
        public string[] ScreenShots;
    }
}
