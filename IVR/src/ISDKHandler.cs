/*
 * Turns a server reply into updates of the shared session property, then reports a result code
 * through ISDKCallback. RespondHandler runs as a coroutine under ISDKPoster. It parses the JSON
 * text and handles failures, including the verify-login re-login, then stores any returned cookie
 * and dispatches to one parser per request type. The parsers read through GetString, GetInt,
 * GetList and GetObject, which all look into m_RespondData. A parser that narrows that field to a
 * nested object therefore changes what later lookups see.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using IVR.MiniJSON;
using UnityEngine;

namespace IVR
{
    public class ISDKHandler
    {
        // 属性
        protected static ISDKProperty m_Property = null;
        /// <summary>
        /// The backing field is static, so assigning through any handler sets the property every
        /// handler uses; ISDK's constructor does this assignment.
        /// </summary>
        public ISDKProperty Property{ set{ m_Property = value; } }

        // 内部实现变量
        protected Dictionary<string, object> m_RespondData = null;
        /// <summary>
        /// Holds the code of the reply being handled; VerifyLoginHandler reads it from here instead
        /// of taking a parameter.
        /// </summary>
        protected int m_ResultCode = 0;
        /// <summary>
        /// The single code reported for any reply that is not a JSON object.
        /// </summary>
        private static readonly int SERVER_INTERNAL_ERROR_CODE = 500;


        public IEnumerator RespondHandler( ISDK.PostMsgType eType, string data, Dictionary<string, string> headers )
        {
            Debug.Log( "Get data: " + data );
            // 将返回的字符串转成Json格式
            m_RespondData = Json.Deserialize( data ) as Dictionary< string, object>;

            // A reply that is not a JSON object, such as an array or a bare value, fails the cast
            // and ends up here.
            if( null == m_RespondData )
            {
                // 这种情况大部分都是因为服务器返回错误信.
                Debug.LogError( "Wrong Respond Msg data : " + data );
                ISDKCallback.DoCallback( eType, SERVER_INTERNAL_ERROR_CODE );
            }
            else
            {
                // A missing code key makes GetInt return -1, which counts as a failure.
                m_ResultCode = GetInt( "code" );
                if( 200 != m_ResultCode )
                {
                    // For a failed verify, the re-login is queued before the failure callback
                    // runs, so the caller hears of the failure while a login request is already
                    // pending.
                    if( ISDK.PostMsgType.PMT_VERIFY_LOGIN == eType )
                    {
                        VerifyLoginHandler();
                    }
                    // 对服务器错误回调
                    ISDKCallback.DoCallback( eType, m_ResultCode );
                    // 打印日志信息
                    ErrorMsgHandler();
                }
                else
                {
                    // The cookie is stored before dispatch because LoginHandler sets IsLogin and
                    // then queues the pay-info request at once, and that request needs this cookie
                    // in its headers.
                    if( headers.ContainsKey( "SET-COOKIE" ) )
                    {
                        // 设置cookie
                        m_Property.Cookie = headers[ "SET-COOKIE" ];
                    }

                    yield return null;


                    switch( eType )
                    {
                    case ISDK.PostMsgType.PMT_LOGIN:
                        LoginHandler();
                        break;
                    case ISDK.PostMsgType.PMT_REFRESH_APP_LIST:
                        // The list parser is itself a coroutine that yields once per item, so it
                        // is awaited here before the callback. The other types parse
                        // synchronously, and logout and verify-login need no parsing.
                        yield return AppListHandler();
                        break;
                    case ISDK.PostMsgType.PMT_APP_INFO:
                        AppInfoHandler();
                        break;
                    case ISDK.PostMsgType.PMT_BUY_APP:
                        BuyAppHandler();
                        break;
                    case ISDK.PostMsgType.PMT_APP_DOWNLOAD:
                        DownloadAppHandler();
                        break;
                    case ISDK.PostMsgType.PMT_PAYINFO:
                        PayinfoHandler();
                        break;
                    }
                    yield return null;

                    // 所有数据处理结束后，回调外部方法
                    ISDKCallback.DoCallback( eType, m_ResultCode );
                }

            }
        }

        // 处理payinfo及时获取支付宝账户信息
        protected void PayinfoHandler()
        {
            // After the pay account id is stored, the whole property is saved through the Android
            // adapter; this is also how a fresh login's cookie and profile get saved.
            m_Property.UserInfo.AlipayUserID = GetString( "sign_alipay_user_id" );

            ISDKAndroidHelper.ISDK_UpdateCookie( m_Property );
        }

        protected void DownloadAppHandler()
        {
            // Stays null if the reply has no url, since GetString then returns null.
            m_Property.DownloadUri = GetString( "url" );
        }

        protected void BuyAppHandler()
        {
        }


        // 处理app信息
        protected void AppInfoHandler()
        {
            // m_RespondData is replaced by the nested appinfo object, so every lookup below reads
            // from it, and it stays narrowed after this method returns.
            m_RespondData = GetObject( "appinfo" ) as Dictionary< string, object >;

            if( null == m_RespondData )
            {
                Debug.LogError( "no app info found!" );
                return;
            }

            // The item is found by the app_id in the reply rather than the ID that was sent, and
            // its fields are overwritten in place.
            ISDKAppItem appItem = m_Property.GetAppInfoByID( GetString( "app_id" ) );										

            appItem.AppName          = GetString( "app_name" );
            appItem.LogoURL          = GetString( "logo_url" );
            appItem.AppType          = GetInt( "app_type" );
            appItem.PublistDate      = GetInt( "publish_date" );
            appItem.Price            = GetInt( "fee" );
            appItem.Ownship          = GetInt( "app_owned" );
            appItem.DeveloperID      = GetString( "developer_id" );
            appItem.DeveloperName    = GetString( "developer_name" );
            appItem.Subject          = GetString( "subject" );
            appItem.Content          = GetString( "content" );
            appItem.Version          = GetString( "version" );
            appItem.Volumn           = GetString( "volumn" );
            appItem.ValidDevx        = GetString( "applyDevs" );
            appItem.VersionNO        = GetString( "version_no" );
            appItem.Package          = GetString( "package" );
            appItem.HasInappPay      = GetInt( "has_inapp_pay" );
            appItem.Comfortable      = GetInt( "comfortable" );


            // Screenshots are copied only when the key holds a list. Each entry goes through
            // ToString, so a number becomes its text.
            List<object> screenshotList = GetList( "screenshot_urls" );
            if( null != screenshotList )
            {
                appItem.ScreenShots = new string[ screenshotList.Count ];
                for( int i = 0, count = screenshotList.Count; i < count; ++i )
                {
                    appItem.ScreenShots[ i ] = screenshotList[ i ].ToString();
                }
            }
        }

        // 解析app列表
        protected IEnumerator AppListHandler()
        {
            // A missing or non-list applist ends the parse with an error log, but RespondHandler
            // still reports code 200 afterwards.
            List<object> appList = GetList( "applist" );
            if( null == appList )
            {
                Debug.LogError( "no app list found!" );
                yield  break;
            }

            Debug.Log( "applist count: " + appList.Count );

            for( int i = 0, count = appList.Count; i < count; ++i )
            {
                // Each element becomes the lookup source in turn, so the Get helpers read that
                // item's fields.
                m_RespondData = appList[ i ] as Dictionary< string, object >;

                ISDKAppItem appItem = m_Property.GetAppInfoByID( GetString( "app_id" ) );										

                appItem.AppName          = GetString( "app_name" );
                appItem.LogoURL          = GetString( "logo_url" );
                appItem.EName            = GetString( "e_name" );
                appItem.AppType          = GetInt( "app_type" );
                appItem.PublistDate      = GetInt( "publish_date" );
                appItem.DownloadCount    = GetInt( "download_count" );
                appItem.Price            = GetInt( "fee" );
                appItem.Ownship          = GetInt( "app_owned" );
                appItem.Version          = GetString( "version" );
                appItem.VersionNO        = GetString( "version_no" );
                appItem.Package          = GetString( "package" );
                appItem.Weight           = GetInt( "weight" );

                // Parses one item per frame, so a list of 100 apps takes 100 frames before the
                // callback.
                yield return null;
            }
        }


        // 以下是登录过程的处理函数
        protected void LoginHandler()
        {
            // Profile fields come from the top level of the reply. Only the first user_addr entry
            // is kept, as null if it is not a string; a missing or empty list leaves Address
            // unchanged.
            m_Property.UserInfo.Mobile   = GetString( "mobile" );
            m_Property.UserInfo.Email    = GetString( "email" );
            m_Property.UserInfo.Name     = GetString( "name" );
            m_Property.UserInfo.UserID   = GetString( "user_id" );
            m_Property.UserInfo.Photo    = GetString( "photo" );
            m_Property.UserInfo.BigPhoto = GetString( "photo_big" );

            List<object> addressInfo = GetList( "user_addr" );
            if( null != addressInfo && 0 < addressInfo.Count )
            {
                m_Property.UserInfo.Address = addressInfo[ 0 ] as string;
            }


            // IsLogin must be true before the pay-info request is queued, so that request is built
            // with the Cookie header.
            m_Property.IsLogin = true;

            ISDK.Instance.RequestUserPayInfo();			// 处理登录完成后发送请求支付账号信息 
        }

        protected void VerifyLoginHandler()
        {
            // Re-login happens only if a username is known. The username and password are read as
            // arguments before DoLogin resets the property, so they survive the reset.
            if( 200 != m_ResultCode && !string.IsNullOrEmpty( m_Property.Username ) )
            {
                m_Property.IsLogin = false;
                ISDK.Instance.DoLogin( m_Property.Username, m_Property.Password );
            }
        }



        protected void ErrorMsgHandler()
        {
            // A failure reply without msg also triggers GetString's missing-key error log.
            string sErrorMsg = GetString( "msg" );
            Debug.LogError( sErrorMsg );
        }

        //=============================================================
        protected string GetString( string key )
        {
            // Returns null for a missing key, with an error log, and for a JSON null, without one.
            // Other values go through ToString, so the number 5 comes back as "5".
            if( m_RespondData.ContainsKey( key ) )
            {
                return null == m_RespondData[ key ] ? null : m_RespondData[ key ].ToString();
            }
            else
            {
                Debug.LogError( "The respond data do not have key : " + key );
            }
            return null;
        }

        protected int GetInt( string key )
        {
            // A missing key or JSON null gives -1, and a value that fits an int is parsed. A
            // larger integer such as 3000000000 fails the int parse, parses as long and is cast
            // unchecked to -1294967296. Text like "abc" gives 0, because the failed TryParse has
            // already written 0 over the -1.
            int iValue = -1;

            if( m_RespondData.ContainsKey( key ) )
            {
                if( null != m_RespondData[ key ] && false == int.TryParse( m_RespondData[ key ].ToString(), out iValue ) )
                {
                    Debug.LogWarning( "Key [" + key + "] is not an Integer! Try long type!" );
                    long l;
                    if( long.TryParse( m_RespondData[ key ].ToString(), out l ) )
                    {
                        Debug.LogWarning( "Turn long number [" + l + "] to int number!" );
                        iValue = ( int ) l;
                    }
                }
            }
            else
            {
                Debug.LogError( "The respond data do not have key : " + key );
            }
            return iValue;
        }

        protected List< object > GetList( string key )
        {
            // Null, with no log, when the key is missing or holds something other than a list, so
            // callers test for null.
            List< object > ret = null;
            if( m_RespondData.ContainsKey( key ) )
            {
                ret = m_RespondData[ key ] as List<object>;
            }
            return ret;
        }

        protected object GetObject( string key )
        {
            // Returns the raw value, or null for a missing key; callers cast it themselves.
            object ret = null;
            if( m_RespondData.ContainsKey( key ) )
            {
                ret = m_RespondData[ key ];
            }
            return ret;
        }

    };
}
