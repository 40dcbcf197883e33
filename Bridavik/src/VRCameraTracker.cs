/*
 * Each frame, copies the pose of the VR camera onto this object. If VRCamera.instance is null, it
 * adds a VRCamera to the first active camera that renders to a stereo eye.
 */
using UnityEngine;

public class VRCameraTracker : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        if(VRCamera.instance == null)
        {
            Camera[] allCams = Camera.allCameras;
            foreach(Camera cam in allCams)
            {
                if(cam.stereoTargetEye != StereoTargetEyeMask.None && cam.isActiveAndEnabled)
                {
                    cam.gameObject.AddComponent<VRCamera>();
                    break;
                }
            }
        }

        // If there is still no instance, this object targets itself, so its pose stays unchanged.
        Transform target = (VRCamera.instance != null) ? VRCamera.instance.transform : transform;
        if(target != null) {
            transform.position = target.position;
            transform.rotation = target.rotation;
        }

    }
}
