/*
 * Bridges the SDK to an Android adapter object created from the current Unity activity; that
 * adapter stores one user's login record and profile. ISDK_Init must run first, because it creates
 * the adapter every other method calls; it can also restore a stored session into the property.
 * ISDK_UpdateCookie writes the property back, creating the record on the first save and updating
 * it later, and DeleteUser removes it. Failed adapter results are logged rather than returned.
 */
using UnityEngine;


namespace IVR
{
    public static class ISDKAndroidHelper
    {
        /// <summary>
        /// Set only by ISDK_Init, so that method must run before any other method here.
        /// </summary>
        private static AndroidJavaObject activity;
        private static AndroidJavaClass unityPlayerClass;
        private static AndroidJavaObject adapter;

        /// <summary>
        /// Passed as int indexes to the adapter's GetUser, so their order decides which stored
        /// value each index fetches: user id 0, username 1, password 2, cookie 3.
        /// </summary>
        private enum USER_INDEX
        {
            USER_ID = 0,
            USERNAME,
            PASSWORD,
            COOKIE,
        };

        /// <summary>
        /// Indexes 0 to 7 for GetInfo, from mobile to pay account. The arrays built in
        /// ISDK_UpdateCookie list the profile fields in this same order.
        /// </summary>
        private enum INFO_INDEX
        {
            MOBILE = 0,
            EMAIL,
            NAME,
            USER_ID,
            PHOTO,
            BIG_PHOTO,
            ADDRESS,
            PAYINFO
        };

        /// <summary>
        /// 初始化ISDK.
        /// </summary>
        /// <param name="property">Property.</param>
        public static void ISDK_Init( ISDKProperty property )
        {
            unityPlayerClass = new AndroidJavaClass( "com.unity3d.player.UnityPlayer" );
            activity = unityPlayerClass.GetStatic<AndroidJavaObject>( "currentActivity" );

            adapter = new AndroidJavaObject("com.nortavio.vr.isdk.ISDKPropertyAdapter", activity);

            // The property is marked logged in and filled from the adapter only when InitISDK
            // returns true; with IsLogin set, ISDK's PrePost then sends the restored cookie.
            bool bRet = adapter.Call<bool>("InitISDK");
            if( bRet )
            {          
                property.IsLogin = true;
                // ColumnID is the stored record's id. ISDK_UpdateCookie checks whether it is empty
                // to choose between creating and updating the record.
                property.ColumnID    = adapter.Call<string>("GetUser", (int)USER_INDEX.USER_ID );
                property.Username    = adapter.Call<string>("GetUser", (int)USER_INDEX.USERNAME );
                property.Password    = adapter.Call<string>("GetUser", (int)USER_INDEX.PASSWORD );
                property.Cookie      = adapter.Call<string>("GetUser", (int)USER_INDEX.COOKIE );


                property.UserInfo.Mobile        = adapter.Call<string>("GetInfo", (int)INFO_INDEX.MOBILE );
                property.UserInfo.Email         = adapter.Call<string>("GetInfo", (int)INFO_INDEX.EMAIL );
                property.UserInfo.Name          = adapter.Call<string>("GetInfo", (int)INFO_INDEX.NAME );
                property.UserInfo.UserID        = adapter.Call<string>("GetInfo", (int)INFO_INDEX.USER_ID );
                property.UserInfo.Photo         = adapter.Call<string>("GetInfo", (int)INFO_INDEX.PHOTO );
                property.UserInfo.BigPhoto      = adapter.Call<string>("GetInfo", (int)INFO_INDEX.BIG_PHOTO );
                property.UserInfo.Address       = adapter.Call<string>("GetInfo", (int)INFO_INDEX.ADDRESS );
                property.UserInfo.AlipayUserID  = adapter.Call<string>("GetInfo", (int)INFO_INDEX.PAYINFO );
            }
        }

        public static void ISDK_UpdateCookie( ISDKProperty property )
        {
            // The create path: SetUser gets username, password and cookie (USER_INDEX order
            // without the id) and returns the new record's id.
            if( string.IsNullOrEmpty( property.ColumnID ) )
            {
                // 此时说明登录透明登录
                string[] sUserInfo = new string[]{ property.Username, property.Password, property.Cookie };

                int nResult = adapter.Call<int>( "SetUser", sUserInfo );
                // A positive result is kept as the record id in text form. For example, 3 becomes
                // "3" and is sent first in the SetInfo array, and SetInfo is expected to return
                // the same 3, otherwise a warning is logged.
                if( 0 < nResult )
                {
                    property.ColumnID = nResult + "";

                    string[] sUserInfoEx = new string[]{ property.ColumnID, property.UserInfo.Mobile,
                        property.UserInfo.Email, property.UserInfo.Name, property.UserInfo.UserID,
                        property.UserInfo.Photo,  property.UserInfo.BigPhoto, property.UserInfo.Address,
                        property.UserInfo.AlipayUserID
                    };

                    int nResultEx = adapter.Call<int>( "SetInfo", sUserInfoEx );
                    if( nResultEx != nResult )
                    {
                        UnityEngine.Debug.LogWarning( "Could not save user info!" );
                    }

                }
                else
                {
                    Debug.LogWarning( "Could not save user cookie!" );
                }
            }
            else // 此时表示账户登录
            {
                // The existing record is updated in place: the cookie first, then the profile
                // fields without the id. Each failure is logged on its own, so one failure does
                // not skip the other update.
                bool bResult = adapter.Call<bool>( "UpdateCookie", property.Cookie );
                if( false == bResult )
                {
                    Debug.LogWarning( "Could not update user cookie!" );
                }

                string[] sInfos = new string[]{ property.UserInfo.Mobile, property.UserInfo.Email, 
                    property.UserInfo.Name, property.UserInfo.UserID, property.UserInfo.Photo, property.UserInfo.BigPhoto, 
                    property.UserInfo.Address, property.UserInfo.AlipayUserID
                };
                bResult = adapter.Call<bool>( "UpdateInfo", sInfos );
                if( false == bResult )
                {
                    Debug.LogWarning( "Could not update user info!" );
                }

            }

        }
        /// <summary>
        /// ISDKs the delete user.
        /// </summary>
        public static void DeleteUser()
        {
            // Only logs on failure; DoLogout goes on to reset local state either way.
            bool bRet = adapter.Call<bool>( "DeleteUser" );
            if( false == bRet )
            {
                Debug.LogError( "can't delate user login info!" );
            }
        }

        /// <summary>
        /// Gets the device I.
        /// </summary>
        /// <returns>The device I.</returns>
        public static string GetDeviceID()
        {
            // Falls back to Unity's device identifier when the adapter returns null or empty.
            string sDeviceID = adapter.Call<string> ("getDeviceID");
            if (string.IsNullOrEmpty (sDeviceID)) 
            {
                sDeviceID = SystemInfo.deviceUniqueIdentifier;
            }
            return sDeviceID;
        }

    };

}
