using System.Collections.Generic;
using UnityEngine;

public class CameraControl : MonoBehaviour {
	/// <summary>
	/// Field initializers run in textual order, but static gridZ is set before any instance field,
	/// so the camera starts at the grid.
	/// </summary>
	public float currentZ = gridZ;
	private float targetZ = gridZ;
	public static float gridZ = -1.8f;
	public static float detailZ = -4f;
	private static List<IFadeable> fadeables = new List<IFadeable>();
	private bool targetReached  = true;
	private float ALMOST0 = 0.2f;
	private float ALMOST1 = 0.9f;

	void Start () {
		InputWrapper.ActionEvent += OnAction;

		if (CameraRenderMode.instance == null && gameObject.GetComponent<CameraRenderMode>() == null)
			gameObject.AddComponent<CameraRenderMode>();
	}

	public void OnDestroy() {
		InputWrapper.ActionEvent -= OnAction;
		// The list is static, so it is cleared here or items from a destroyed scene would keep
		// being faded.
		fadeables.Clear();
	}

	public static void RegisterFadeable(IFadeable f) {
		fadeables.Add(f);
	}

	void Update () {
		// Position follows the target rather than the camera, so a second select or cancel is
		// accepted as soon as the glide starts.
		Home.State.Position = targetZ == gridZ ? Home.GRID : Home.DETAIL;

		// This line drives the camera transition
		currentZ = Mathf.Lerp(currentZ, targetZ, .05f);

		// Determine position between detail and grid
		float progressToDetail = (currentZ - gridZ) / (detailZ - gridZ);
		// progressToDetail is 0 at the grid and 1 at detail; the sine is 0 at both ends and peaks
		// at 1 midway, e.g. progressToDetail = 0.5 gives 1.
		for (int i = 0; i < fadeables.Count; ++i) {
			fadeables[i].Fade (progressToDetail, Mathf.Sin (progressToDetail * Mathf.PI));
		}

		// Occurs once after reaching grid
		if (targetZ == gridZ && progressToDetail <= ALMOST0 && !targetReached)
		{
			// Reached is flagged before notifying, so each view fires once per transition; the
			// lerp never lands exactly, hence the thresholds.
			targetReached = true;
			for (int i = 0; i < fadeables.Count; ++i) {
				fadeables[i].ReachedGrid ();
			}
		}

		// Occurs once after reaching detail
		if (targetZ == detailZ && progressToDetail >= ALMOST1 && !targetReached)
		{
			targetReached = true;
			for (int i = 0; i < fadeables.Count; ++i) {
				fadeables[i].ReachedDetail ();
			}
		}
	}

	void OnAction(InputWrapperActions action) {
        if (action == InputWrapperActions.select && Home.State.Position == Home.GRID) {
 			targetZ = detailZ;
            targetReached = false;

			UISounds.Instance.OnSelect();
		} else if (action == InputWrapperActions.back && Home.State.Position == Home.DETAIL) {
			targetZ = gridZ;
            targetReached = false;

			UISounds.Instance.OnBack ();
		}
	}
}
