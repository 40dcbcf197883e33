/*
 * Tags the gaze camera object, and AndroidControllerInput sets its index to Gaze, slot 0, at
 * Start.
 */
using UnityEngine;

public class Android_TrackedObject : MonoBehaviour
{
	public enum EIndex
	{
		None = -1,
		Gaze = 0,
	}

	public Android_TrackedObject.EIndex index;

	public Transform origin;
	public bool isValid = false;
	bool connected;
	int[] handles = new int[1];
	int handle = -1;
}
