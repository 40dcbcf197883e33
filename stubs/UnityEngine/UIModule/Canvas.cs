// Stand-in for Unity's Canvas: the root of a UI; every canvas here is a world-space one seen through a camera.
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        public bool pixelPerfect;

        /// <summary>The camera its raycaster looks through; none means Camera.main.</summary>
        public Camera worldCamera;
    }
}
