// Stand-in for the Google VR sample's AutoPlayVideo: starts its video player after a delay.
using UnityEngine;

namespace GVRSample
{
    public class AutoPlayVideo : MonoBehaviour
    {
        /// <summary>The video player component; its Play method is called.</summary>
        public MonoBehaviour player;
        public float delay = 2f;

        public void Init()
        {
            player.Invoke("Play", delay);
        }
    }
}
