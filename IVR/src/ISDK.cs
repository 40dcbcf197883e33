/*
 * Client front end for a store server. Each public call stores its inputs in shared state, and
 * PostToServer builds the form and URL for that request type. PrePost then adds device and cookie
 * headers and creates the request, which ISDKPoster queues for ISDKHandler to process. Session
 * data lives in one ISDKProperty object shared with the handler. The handler fills that object
 * from replies, so the getters return whatever the last handled reply left there.
 */
using System.Collections.Generic;
using IVR.MiniJSON;
using UnityEngine;



namespace IVR
{
    public class ISDK
    {
        // post type
        public enum PostMsgType
        {             
            /// <summary>
            /// PostToServer and ISDKHandler.RespondHandler both switch on these values, so a new
            /// value needs a case in each to send its fields and to parse its reply.
            /// </summary>
            PMT_LOGIN = 0,          // 登录
            PMT_LOGOUT = 1,         // 注销
            PMT_VERIFY_LOGIN = 2,  // 验证登录
            PMT_REFRESH_APP_LIST = 3,   // 刷新应用列表
            PMT_APP_INFO = 4,           // 应用信息
            PMT_BUY_APP = 5,            // 购买应用
            PMT_APP_DOWNLOAD = 6,        // 下载应用
            PMT_PAYINFO = 7,            // 更新服务器中的用户支付宝账户信息
        };

        private static ISDK m_Instance = null;
        /// <summary>
        /// The instance is built on first read. The constructor runs ISDK_Init and reads the device
        /// ID through the Android adapter, so that first access does the platform setup.
        /// </summary>
        public static ISDK Instance
        {
            get
            {
                if( null == m_Instance )
                {
                    m_Instance = new ISDK();
                }
                return m_Instance;
            }
        }

        private ISDKProperty m_Property = null;             // ISDK 属性
        private ISDKHandler  m_Handler = null;              // 网路请求回调

        /// <summary>
        /// Set by the app-related calls just before PostToServer reads it in the same call, so each
        /// request carries the ID passed to the call that created it.
        /// </summary>
        private string m_AppID          = string.Empty;         // 应用id，传输变量
        private string m_PayPassword    = string.Empty;         // 购买应用时候的密码

        private string m_DeviceID;
        public string DeviceID
        {
            get
            {
                return m_DeviceID;
            }
        }

        public ISDK()
        {
            m_Property = new ISDKProperty();
            m_Handler = new ISDKHandler();
            // The handler gets the same property object, so what it writes from replies is what
            // IsLogin, GetAccountInfo and the other getters read.
            m_Handler.Property = m_Property;

            m_AppID = string.Empty;
            m_PayPassword = string.Empty;

            // 初始化Android平台的Helper
            ISDKAndroidHelper.ISDK_Init( m_Property );
            // Must come after ISDK_Init, because that call creates the adapter GetDeviceID uses.
            m_DeviceID = ISDKAndroidHelper.GetDeviceID ();
        }
            
        public void DoLogin( string username, string passwd )
        {
            // 重置m_Property;
            m_Property.Reuse();

            // The credentials are assigned after the reset, so they survive it and PostToServer
            // sends them as the mobile and passwd fields.
            m_Property.Username = username;
            m_Property.Password = passwd;
            // 请求登录
            PostToServer( PostMsgType.PMT_LOGIN );
        }

        public void DoLogout()
        {
            // 请求注
            PostToServer( PostMsgType.PMT_LOGOUT );
            // The logout request, with its username field and cookie header, is fully built inside
            // PostToServer first, so deleting the stored user and resetting the property
            // afterwards does not change what is sent.
            ISDKAndroidHelper.DeleteUser();
            // 重置
            m_Property.Reuse();
        }

        public void DoVerifyLogin()
        {
            // 验证登录
            PostToServer( PostMsgType.PMT_VERIFY_LOGIN );
        }

        public void RefreshAppList()
        {
            // 刷新应用列表
            PostToServer( PostMsgType.PMT_REFRESH_APP_LIST );
        }

        public void RequestAppInfo( string appID )
        {
            m_AppID = appID;
            // 请求应用信息
            PostToServer( PostMsgType.PMT_APP_INFO );
        }
        
        public void BuyApp( string appID, string password )
        {
            m_AppID = appID;
            m_PayPassword = password;

            PostToServer( PostMsgType.PMT_BUY_APP );
        }

        public void RequestAppDownloadUrl( string appID )
        {
            m_AppID = appID;
            PostToServer( PostMsgType.PMT_APP_DOWNLOAD );
        }

        public void RequestUserPayInfo()
        {
            PostToServer( PostMsgType.PMT_PAYINFO );
        }

   
       
        public ISDKUserInfo GetAccountInfo()
        {
            return m_Property.UserInfo;
        }

        public bool IsLogin()
        {
            return m_Property.IsLogin;
        }

        public List<ISDKAppItem> GetOnlineAppList()
        {
            return m_Property.OnlineAppList;
        }

        public string GetAppDownloadUrl()
        {
            // Holds the url from the latest successful download reply; call RequestAppDownloadUrl
            // and wait for its callback before reading it.
            return m_Property.DownloadUri;
        }

        // private functions

        private void PostToServer( PostMsgType eType )
        {
            WWWForm postData = new WWWForm();
            // Each case below adds the fields its endpoint expects and appends that endpoint's
            // path to this base; login always sends remember_passwd as "0".
            string sServerUrl = ISDKConstant.SERVER_IP;

            switch( eType )
            {
            case PostMsgType.PMT_LOGIN:
                postData.AddField( "mobile", m_Property.Username );
                postData.AddField( "passwd", m_Property.Password );
                postData.AddField( "remember_passwd", "0" );
                sServerUrl += ISDKConstant.USER_LOGIN_URL;
                break;

            case PostMsgType.PMT_LOGOUT:
                postData.AddField( "username", m_Property.Username );
                sServerUrl += ISDKConstant.USER_LOGOUT_URL;
                break;

            case PostMsgType.PMT_VERIFY_LOGIN:
                postData.AddField( "username", m_Property.Username );
                sServerUrl += ISDKConstant.VERIFY_LOGIN_URL;
                break;

            case PostMsgType.PMT_REFRESH_APP_LIST:
                postData.AddField( "username", m_Property.Username );
                sServerUrl += ISDKConstant.REFRESH_APP_LIST;
                break;

            case PostMsgType.PMT_APP_INFO:
                postData.AddField( "app_id", m_AppID );
                sServerUrl += ISDKConstant.APP_INFO;
                break;

            case PostMsgType.PMT_BUY_APP:
                postData.AddField( "app_id", m_AppID );
                postData.AddField( "pay_passwd", m_PayPassword );
                sServerUrl += ISDKConstant.BUY_APP;
                break;

            case PostMsgType.PMT_APP_DOWNLOAD:
                postData.AddField( "app_id", m_AppID );
                sServerUrl += ISDKConstant.APP_DOWNLOAD;
                break;

            case PostMsgType.PMT_PAYINFO:
                postData.AddField( "username", m_Property.Username );
                sServerUrl += ISDKConstant.PAYINFO;
                break;
            };

            // 开始Post
            ISDKPoster.Instance.PostToServer( eType, PrePost( sServerUrl, postData ), m_Handler );

        }

        private WWW PrePost( string url, WWWForm postData )
        {
            // Starting from the form's own headers keeps its content type; the Device header then
            // adds the ID read once at construction.
            Dictionary<string, string> headers = postData.headers;
            headers[ "Device" ] = m_DeviceID;
            byte[] data = postData.data;
           

            // 加入cookie
            if( m_Property.IsLogin )
            {
                // Requests made while logged out, such as the login request itself, carry no
                // Cookie header.
                headers[ "Cookie" ] = m_Property.Cookie;
            }
            // Creating the WWW starts the transfer at once, so ISDKPoster's queue orders how
            // responses are handled, not when they are sent.
            return new WWW(url, data, headers);
        }

    }

}
