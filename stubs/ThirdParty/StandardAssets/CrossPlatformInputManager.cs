// Stand-in for Standard Assets' CrossPlatformInputManager: a virtual axis set here is read through Unity's Input.
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        public static void SetAxis(string name, float value)
        {
            Input.SetAxis(name, value);
        }
    }
}
