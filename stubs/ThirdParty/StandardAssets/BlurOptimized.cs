// Stand-in for Standard Assets' BlurOptimized image effect: a camera component that is switched on and off; nothing is drawn.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class BlurOptimized : MonoBehaviour
    {
    }
}
