/*
 * Declares the zoom mode enum and a component holding camera and offset references.
 */
using UnityEngine;

public enum ZoomModes
{
    Standard,
    Custom
}

public class CameraZoomModes : MonoBehaviour {

    public ZoomModes _zoomMode;
    public Transform MorpheusCameraLeft;
    public Transform MorpheusCameraRight;
    public CameraOffsetFix _CameraOffsetFix;

    private bool FirstMorpheusTracking;
    private float FirstTrackDistance;

    void Start () {
	}
	
	/// <summary>
	/// Remaps linearly, then clamps to the new range: map(0, 10, 0, 100, 5) gives 50, and an oldVal
	/// of 15 gives 150, clamped to 100.
	/// </summary>
	float map (float oldMin, float oldMax, float newMin, float newMax, float oldVal) {
		float result = (oldVal - oldMin) / ( oldMax - oldMin) * (newMax - newMin) + newMin;

		if (result > newMax) {
			result = newMax;
		}

		if (result < newMin) {
			result = newMin;
		}

		return result;
	}


	void LateUpdate () {

    }
}
