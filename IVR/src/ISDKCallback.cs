namespace IVR
{
    /// <summary>
    /// Hands each request's result to the app: subscribe to OnResult to get the request's type and
    /// the result code (200 done, 500 no answer, otherwise the server's code).
    /// </summary>
    public static class ISDKCallback
    {
        public static event System.Action<ISDK.PostMsgType, int> OnResult;

        public static void DoCallback( ISDK.PostMsgType eType, int code )
        {
            if( null != OnResult )
            {
                OnResult( eType, code );
            }
        }
    }
}
