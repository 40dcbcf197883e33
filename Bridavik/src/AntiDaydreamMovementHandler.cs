using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Utils;

/// <summary>
/// Daydream movement handler, accepts input from the daydream controller
/// </summary>
public class AntiDaydreamMovementHandler : AntiMovementHandler
{
	public override void SetVisibilityOfCursor (bool enable, GameObject go)
	{
		// Needs Android_DD_ControllerInput.Start to have run first, since that sets Instance.
		Android_DD_ControllerInput.Instance.SetCursorVisibleStateForGameObject (enable, go);
	}
}
