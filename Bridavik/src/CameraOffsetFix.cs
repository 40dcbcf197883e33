using UnityEngine;
using System.Collections;

public class CameraOffsetFix : MonoBehaviour {

    public Transform MorpheusCamera;

    // Use this for initialization
    IEnumerator Start () {
        // Offsets this transform by the negated camera local position for the first two seconds of
        // play time only.
        while (Time.time < 2) {
            transform.position = -1 * MorpheusCamera.localPosition;
            yield return new WaitForEndOfFrame();
        }
    }
	
	// Update is called once per frame
	void Update () {

    }
}
