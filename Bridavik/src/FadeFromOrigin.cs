using UnityEngine;

/// <summary>
/// Fades this object's alpha as it moves from its starting position.
/// </summary>
public class FadeFromOrigin : MonoBehaviour {

	Vector3 Origin;
	public float scalar;

	// Use this for initialization
	void Start () {
		Origin = transform.position;
	}
	
	// Update is called once per frame
	void Update () {
		// Alpha is 1 minus distance times scalar; at scalar 0.5 it reaches 0 after 2 units, and
		// farther gives a negative value.
		GetComponent<Renderer>().material.color = new Color(1,1,1,1 - Vector3.Distance(Origin,transform.position) * scalar);
	}
}
