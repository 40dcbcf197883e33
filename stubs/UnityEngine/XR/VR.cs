// Stand-in for Unity's VR device API (UnityEngine.VR): a headset that is always present, turned by "head X Y Z"
// console lines; settings are kept.
using System;
using System.Globalization;

namespace UnityEngine.VR
{
    public static class VRSettings
    {
        static float viewportScale = 1f;

        public static bool enabled = true;
        public static float renderScale = 1f;

        /// <summary>The share of the eye texture rendered into, in [0, 1].</summary>
        public static float renderViewportScale { get { return viewportScale; } set { viewportScale = Mathf.Clamp01(value); } }
    }

    public static class VRDevice
    {
        public static bool isPresent { get { return true; } }
    }

    public static class InputTracking
    {
        static Quaternion head = Quaternion.identity, centre = Quaternion.identity;

        /// <summary>Makes the current head orientation the centre that the cameras' orientation is measured from.</summary>
        public static void Recenter()
        {
            centre = head;
            Debug.Log("VR: recenter");
        }

        /// <summary>The "head X Y Z" console line: the head turns to these Euler angles, in degrees.</summary>
        internal static void Turn(string angles)
        {
            string[] a = angles.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (a.Length != 3) throw new ArgumentException("use head X Y Z");
            head = Quaternion.Euler(float.Parse(a[0], CultureInfo.InvariantCulture), float.Parse(a[1], CultureInfo.InvariantCulture),
                float.Parse(a[2], CultureInfo.InvariantCulture));
        }

        /// <summary>As Unity does at the start of a frame while VR is enabled: each camera that renders to an eye
        /// takes the head's orientation from the centre as its local rotation.</summary>
        internal static void PoseEyeCameras()
        {
            if (!VRSettings.enabled) return;
            foreach (Camera cam in Camera.allCameras)
            {
                if (cam.stereoTargetEye != StereoTargetEyeMask.None) cam.transform.localRotation = Quaternion.Inverse(centre) * head;
            }
        }
    }
}
