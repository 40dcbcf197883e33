// Stand-in for Unity's Camera: the view settings are kept; nothing is drawn.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float aspect = 16f / 9f;
        public bool hdr;
        public RenderTexture targetTexture;
        public Rect rect = new Rect(0, 0, 1, 1);
        public StereoTargetEyeMask stereoTargetEye = StereoTargetEyeMask.Both;

        /// <summary>Every enabled camera on an active object.</summary>
        public static Camera[] allCameras { get { return FindObjectsOfType<Camera>(); } }

        /// <summary>The first enabled camera tagged "MainCamera", or null.</summary>
        public static Camera main { get { return allCameras.FirstOrDefault(c => c.CompareTag("MainCamera")); } }
    }

    public enum StereoTargetEyeMask { None = 0, Left = 1, Right = 2, Both = 3 }
}
