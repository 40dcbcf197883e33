// Stand-in for Google VR's GvrViewer: the headset viewer's component; it only registers itself as the one instance.
using UnityEngine;

public class GvrViewer : MonoBehaviour
{
    public static GvrViewer Instance { get; private set; }

    void Awake()
    {
        if (Instance == null) Instance = this;
    }

    void OnDestroy()
    {
        if (Instance == this) Instance = null;
    }
}
