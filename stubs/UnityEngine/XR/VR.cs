// Stand-in for Unity's VR device API (UnityEngine.VR): a headset that is always present; settings are kept.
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
        /// <summary>Makes the current head pose the centre; the stand-in headset has no pose, so it only says so.</summary>
        public static void Recenter() { Debug.Log("VR: recenter"); }
    }
}
