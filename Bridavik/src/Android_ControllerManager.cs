/*
 * Shows the daydream object only while GvrController reports a connected controller. Init clears
 * the connected flag, hides the object and runs Refresh once. Update then runs Refresh every
 * frame, so the children receive RegisterControllerHandles on each change from disconnected to
 * connected and UnRegisterControllerHandles on each change back.
 */
using UnityEngine;
using UnityEngine.Events;

public class Android_ControllerManager : MonoBehaviour
{
	public GameObject daydream;
	private GameObject[] objects;
	private uint[] indices;
	/// <summary>
	/// Never assigned, so it stays 0 and matches the single slot.
	/// </summary>
	private uint daydreamIndex;
	bool[] connected = new bool[1];

	void Awake ()
	{
		objects = new GameObject[1];
		indices = new uint[1];

		objects [0] = daydream;
		indices [0] = 0;
	}

	public void Init ()
	{
		int tempIndex;

		for (tempIndex = 0; tempIndex < objects.Length; ++tempIndex) {
			GameObject tempObject = objects [tempIndex];

			connected [tempIndex] = false;
			if (tempObject != null) {
				tempObject.SetActive (false);
			}
		}

		OnTrackedDeviceRoleChanged ();
	}

	/// <summary>
	/// The params array lets Init call this with no arguments.
	/// </summary>
	void OnTrackedDeviceRoleChanged (params object[] args)
	{
		Refresh ();
	}

	void RegisterDevice (int objectIndex)
	{
		GameObject o = objects [objectIndex];
		if (o != null) {
			o.SetActive (true);
			o.BroadcastMessage ("RegisterControllerHandles", SendMessageOptions.DontRequireReceiver);
		}
	}

	void UnregisterDevice (int objectIndex)
	{
		GameObject o = objects [objectIndex];
		if (o != null) {
			o.SetActive (true);
			o.BroadcastMessage ("UnRegisterControllerHandles", SendMessageOptions.DontRequireReceiver);
		}
	}

	public void Refresh ()
	{
		for (int objectIndex = 0; objectIndex < connected.Length; ++objectIndex) {
			bool connect = false;

			if (objectIndex == daydreamIndex && GvrController.State == GvrConnectionState.Connected) {
				connect = true;
			}

			if (!connected [objectIndex]) {
				if (connect) {
					objects [objectIndex].SetActive (connect);
					connected [objectIndex] = connect;
					// On connect the children get UnRegisterControllerHandles and then
					// RegisterControllerHandles, in that order, within the same frame.
					UnregisterDevice (objectIndex);
					RegisterDevice (objectIndex);
				}
			} else {
				if (!connect) {
					connected [objectIndex] = connect;
					// Hidden after unregistering, which activates the object to reach it.
					UnregisterDevice (objectIndex);
					objects [objectIndex].SetActive (connect);
				}
			}
		}
	}

	void Update ()
	{
		Refresh ();
	}
}
