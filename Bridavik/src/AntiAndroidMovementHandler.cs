/*
 * Hides all meshes once the base Start has run, and forwards cursor visibility to the
 * AndroidControllerInput singleton, whose Start must have set Instance first.
 */
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Utils;

public class AntiAndroidMovementHandler : AntiMovementHandler
{

	public override void SetVisibilityOfCursor (bool enable, GameObject go)
	{

		AndroidControllerInput.Instance.SetCursorVisibleStateForGameObject (enable, go);


	}

	public override void Start ()
	{
		base.Start ();

		SetVisibilityOfAllMeshes (false);
	}
}
