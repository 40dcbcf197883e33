using UnityEngine;

namespace IVR
{
    /// <summary>
    /// The headset's render settings: the eye render textures, HDR, single-camera mode and the
    /// eye geometry of the neck model.
    /// </summary>
    public class IVRStruct
    {
        public struct EyeInfo
        {
            public float ipd;           // 瞳距 (m)
            public float eyeHeight;     // 眼睛高度 (m)
            public float neckHeight;    // 颈部转轴高度 (m)
            public float eyeDepth;      // 眼睛到转轴的前向距离 (m)
        }

        private static IVRStruct mInstance;
        public static IVRStruct Instance
        {
            get
            {
                if (mInstance == null)
                {
                    mInstance = new IVRStruct();
                }
                return mInstance;
            }
        }

        // Each eye renders into one of BufferCount textures in turn, chosen by the headset's view number.
        private const int BufferCount = 2;
        private const int TextureSize = 1024;

        public bool Ishdr;
        public bool IsoneCamera;
        public EyeInfo m_EyeInfo = new EyeInfo { ipd = 0.064f, eyeHeight = 0.15f, neckHeight = 0.075f, eyeDepth = 0.08f };

        private RenderTexture[,] mTextures;
        private int mCurrent;

        /// <summary>
        /// Creates the eye render textures.
        /// </summary>
        public void ConfigTexture()
        {
            mTextures = new RenderTexture[2, BufferCount];
            for (int eye = 0; eye < 2; eye++)
            {
                for (int i = 0; i < BufferCount; i++)
                {
                    mTextures[eye, i] = new RenderTexture(TextureSize, TextureSize, 24);
                    mTextures[eye, i].name = (EyeType)eye + "_" + i;
                }
            }
            mCurrent = 0;
        }

        /// <summary>
        /// Moves on to the textures of the headset's current view.
        /// </summary>
        public void UpdateTexutre()
        {
            mCurrent = IVRCameraConfig.m_ViewNumber % BufferCount;
        }

        public RenderTexture GetTexture(EyeType type)
        {
            return mTextures[(int)type, mCurrent];
        }
    }
}
