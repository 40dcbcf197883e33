using UnityEngine;

public class RotateConstantly : MonoBehaviour
{
	float angle = 0.0f;
	public float lerpDistance = -200f;

	public float speed = 0.7f;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Each frame adds about lerpDistance * deltaTime * speed degrees, so the default speed is
		// roughly -140 degrees per second. The modulo keeps the angle within ±360.
		angle = Mathf.Lerp(angle, lerpDistance + angle, Time.deltaTime * speed) % 360.0f;
		transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, angle));
	}
}
