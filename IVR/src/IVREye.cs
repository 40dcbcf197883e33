using UnityEngine;

namespace IVR
{
    /// <summary>
    /// Marks an eye camera of the rig with the eye it renders.
    /// </summary>
    public class IVREye : MonoBehaviour
    {
        public EyeType m_EyeType;
    }
}
