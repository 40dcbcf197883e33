// Stand-in for the project's Standard Assets Water: keeps its low-performance switch; nothing is drawn.
using UnityEngine;

namespace UnityStandardAssets.Water
{
    public class Water : MonoBehaviour
    {
        public static bool PerformanceLow;
    }
}
