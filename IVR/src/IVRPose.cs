using UnityEngine;

namespace IVR
{
    /// <summary>
    /// An eye's place and facing relative to the rig.
    /// </summary>
    public struct IVRPose
    {
        public Vector3 position;
        public Quaternion orientation;
    }
}
