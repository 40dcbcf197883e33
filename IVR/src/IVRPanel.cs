using UnityEngine;

namespace IVR
{
    /// <summary>
    /// A group of VREventListeners (this object and its children). While a panel is locked it is
    /// modal: IVRAnchorHandler gives touchpad gestures only to its listeners.
    /// </summary>
    public class IVRPanel : MonoBehaviour
    {
        public static IVRPanel Locked { get; private set; }

        public void SetPanelLock(bool isLock)
        {
            if (isLock)
            {
                Locked = this;
            }
            else if (Locked == this)
            {
                Locked = null;
            }
        }
    }
}
