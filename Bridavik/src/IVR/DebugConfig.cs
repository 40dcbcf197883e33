/*
 * Lazily created singleton that asks a native Android controller, reached through the current
 * Unity activity, whether debug mode is on. The answer is read once in the constructor and cached
 * in debug.
 */
namespace IVR
{
    using UnityEngine;
    public class DebugConfig
    {
        private static DebugConfig mInstance;
        private AndroidJavaObject mDebugJNIObject;
        public bool debug = false;
        public static DebugConfig Instance
        {
            get
            {
                if (mInstance == null)
                {
                    // Not locked, so two threads reading Instance at the same time could each
                    // build a native object.
                    mInstance = new DebugConfig();
                }
                return mInstance;
            }
        }
		
        /// <summary>
        /// JNI调用初始化
        /// </summary>
        public DebugConfig()
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            mDebugJNIObject = new AndroidJavaObject("com.nortavio.vr.debug.DebugController", jo);
            // Read only here, so later changes on the native side are not seen unless debug is
            // assigned directly.
            debug = mDebugJNIObject.Call<bool>("isDebug");
        }

        /// <summary>
        /// 判断是否开启debug模式
        /// </summary>
        public bool IsDebug()
        {
            return debug;
        }
    }
}
