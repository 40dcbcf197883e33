/*
 * Holds the server base URL and endpoint paths. The base comes from the IVR_STORE_URL environment
 * variable, or a built-in test server if it is unset, and ISDK.PostToServer appends one path per
 * request type.
 */
using UnityEngine;

namespace IVR
{
    public class ISDKConstant
    {
        // 服务器常量定义
        public static readonly string SERVER_IP     = System.Environment.GetEnvironmentVariable( "IVR_STORE_URL" ) ?? "https://test.store.example";	// 测试服务器
        public static readonly string USER_LOGIN_URL    = "/user/login";
        public static readonly string USER_LOGOUT_URL   = "/user/logout";

        public static readonly string VERIFY_LOGIN_URL  = "/user/check_login";
        public static readonly string REFRESH_APP_LIST  = "/applist";
        public static readonly string APP_INFO          = "/appinfo";
        public static readonly string BUY_APP           = "/app/buy";
        public static readonly string APP_DOWNLOAD      = "/app/dl";
        public static readonly string PAYINFO           = "/api/payinfo";
    };
}
