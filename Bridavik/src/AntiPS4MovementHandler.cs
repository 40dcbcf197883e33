/*
 * Routes cursor visibility for a given object to the PS4 controller input, and calls
 * SetVisibilityOfAllMeshes(false) after the base Start runs.
 */
using UnityEngine;

public class AntiPS4MovementHandler : AntiMovementHandler 
{
    public override void SetVisibilityOfCursor(bool enable, GameObject go) 
    {
        PS4ControllerInput.Instance.SetCursorVisibleStateForGameObject(enable, go);
    }

    public override void Start()
    {
        base.Start();
        
        SetVisibilityOfAllMeshes(false);
    }
}
