// Stand-in for the headset's native pose plugin: a head held at HeadPose, a fixed field of view, a view count.
namespace IVR
{
    public static class UnityPluginSender
    {
        /// <summary>The head's orientation in the plugin's handedness; identity looks straight ahead.</summary>
        public static UnityEngine.Quaternion HeadPose = UnityEngine.Quaternion.identity;
        public const float FieldOfView = 90f;
        static int views;

        /// <summary>Gives the head's pose and the lens field of view; each call is a new view.</summary>
        public static void IVR_GetHMDPose(bool oneCamera, ref float w, ref float x, ref float y, ref float z, ref float fov, ref int viewNumber)
        {
            w = HeadPose.w;
            x = HeadPose.x;
            y = HeadPose.y;
            z = HeadPose.z;
            fov = FieldOfView;
            viewNumber = ++views;
        }

        /// <summary>Makes the current head direction straight ahead.</summary>
        public static void IVR_ResetPose()
        {
            HeadPose = UnityEngine.Quaternion.identity;
        }
    }
}
