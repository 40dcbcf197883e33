using UnityEngine;

namespace IVR
{
    /// <summary>
    /// Sits on the camera rig's root (children Anchor, LeftEye and RightEye, each eye with a
    /// Camera) and drives the rig from the headset each frame; holds the SDK's app switches.
    /// </summary>
    public class IVRManager : MonoBehaviour
    {
        public static IVRManager mInstence;

        /// <summary>The back key quits the app.</summary>
        public bool m_DefaultAppQuite;
        /// <summary>A long press on the touchpad resets the head pose.</summary>
        public bool m_useResetPosition;

        private IVRCameraConfig mCameraConfig;

        void Awake()
        {
            mInstence = this;
            mCameraConfig = new IVRCameraConfig(transform);
        }

        void Start()
        {
            mCameraConfig.Start();
        }

        void Update()
        {
            mCameraConfig.Update();
        }

        void OnDestroy()
        {
            mCameraConfig.OnDestroy();
            if (mInstence == this)
            {
                mInstence = null;
            }
        }
    }
}
