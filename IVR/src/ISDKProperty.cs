using System.Collections.Generic;

namespace IVR
{
    /// <summary>
    /// The store session the SDK keeps: the login, the account's info, the store's apps and the
    /// last download url. ISDKHandler fills it from the server's answers.
    /// </summary>
    public class ISDKProperty
    {
        public string Username;
        public string Password;
        public string Cookie;
        public string ColumnID;             // 用户在本地存储中的行号，空表示尚未保存
        public bool IsLogin;
        public string DownloadUri;
        public ISDKUserInfo UserInfo = new ISDKUserInfo();
        public List<ISDKAppItem> OnlineAppList = new List<ISDKAppItem>();

        /// <summary>
        /// Forgets the login, the account and the apps, as before a new login and after a logout.
        /// </summary>
        public void Reuse()
        {
            Username = string.Empty;
            Password = string.Empty;
            Cookie = string.Empty;
            ColumnID = string.Empty;
            IsLogin = false;
            DownloadUri = null;
            UserInfo = new ISDKUserInfo();
            OnlineAppList.Clear();
        }

        /// <summary>
        /// The app with this id from the list; an app not yet listed is added, so this never gives null.
        /// </summary>
        public ISDKAppItem GetAppInfoByID( string appID )
        {
            ISDKAppItem item = OnlineAppList.Find( x => x.AppID == appID );
            if( null == item )
            {
                item = new ISDKAppItem { AppID = appID };
                OnlineAppList.Add( item );
            }
            return item;
        }
    }
}
