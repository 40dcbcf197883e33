/*
 * Tags the Daydream controller object that Android_DD_ControllerInput finds under the manager's
 * daydream object at Start.
 */
using UnityEngine;

public class Android_DD_TrackedObject : MonoBehaviour
{
	public enum EIndex
	{
		None = -1,
		Daydream = 0,
	}

	public Android_DD_TrackedObject.EIndex index;

	public Transform origin;
	public bool isValid = false;
	bool connected;
	int[] handles = new int[1];
	int handle = -1;
}
