/*
 * Keeps one slot, holding cameraObject, active while a VR headset is present. Awake must run
 * before Init so the slot array is filled. Update then calls Refresh every frame, which compares
 * each stored connected flag with headset presence and broadcasts register or unregister messages
 * to the object's children only when that state changes.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.VR;

public class AndroidVR_ControllerManager : MonoBehaviour
{
	public GameObject cameraObject;
	private GameObject[] objects;
	private uint[] indices;
	/// <summary>
	/// Never assigned here, so it stays 0 and Refresh treats slot 0 as the camera slot.
	/// </summary>
	private uint CameraIndexIndex;
	bool[] connected = new bool[1];

	public AndroidVR_ControllerManager ()
	{
	}

	void Awake ()
	{
		objects = new GameObject[1];
		indices = new uint[1];

		objects [0] = cameraObject;
		indices [0] = 0;
	}

	public void Init ()
	{
		// Marks the slot connected without broadcasting RegisterControllerHandles, so Refresh
		// sends no register message for a headset already present at Init.
		for (int i = 0; i < objects.Length; ++i) {
			GameObject o = objects [i];

			connected [i] = true;
			if (o != null) {
				o.SetActive (true);
			}
		}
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
		for (int i = 0; i < connected.Length; ++i) {
			bool connect = false;

			// The camera slot is the headset's gaze, so it is connected while a headset is present.
			if (i == CameraIndexIndex && VRDevice.isPresent) {
				connect = true;
			}

			if (!connected [i]) {
				if (connect) {
					objects [i].SetActive (connect);
					connected [i] = connect;
					RegisterDevice (i);
				}
			} else {
				if (!connect) {
					connected [i] = connect;
					// Hidden after unregistering, which activates the object to reach it.
					UnregisterDevice (i);
					objects [i].SetActive (connect);
				}
			}
		}
	}

	void Update ()
	{
		Refresh ();
	}
}
