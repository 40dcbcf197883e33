/*
 * Logs a fixed message once on Start, and Update does nothing.
 */
using UnityEngine;

public class isActiveCheck : MonoBehaviour {

    private void Start()
    {
        Debug.Log("VideoPlayerLeft active");
    }

    void Update () {
	
	}
}
