using UnityEngine;

/// <summary>
/// Keeps this object (a video eye's sphere) at the position of another transform, the head, so
/// the video stays centred on the viewer. VideoPlayerController reads the mirrored transform's yaw.
/// </summary>
public class MirrorPosition : MonoBehaviour
{
    public Transform positionToMirror;

    void LateUpdate()
    {
        if (positionToMirror != null)
        {
            transform.position = positionToMirror.position;
        }
    }
}
