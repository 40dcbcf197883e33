/*
 * Holds the camera object in a one-slot array built in Awake, and Init marks that slot
 * disconnected and hides its object. Three connected flags exist, but only slot 0 is touched.
 */
using UnityEngine;
using UnityEngine.Events;

public class AndroindTesting : MonoBehaviour
{
	public GameObject cameraObject;
	private GameObject[] objects;
	private uint[] indices;
	private uint CameraIndexIndex;
	bool[] connected = new bool[3];

	void Awake ()
	{
		objects = new GameObject[1];
		indices = new uint[1];

		objects [0] = cameraObject;
		indices [0] = 0;
	}

	public void Init ()
	{
		for (int i = 0; i < objects.Length; ++i) {
			GameObject o = objects [i];

			connected [i] = false;

			if (o != null) {
				o.SetActive (false);
			}
		}
	}
}
