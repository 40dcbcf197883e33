/*
 * Routes cursor visibility for a given object to the Vive controller input singleton.
 */
using UnityEngine;

public class AntiViveMovementHandler : AntiMovementHandler {

    public override void SetVisibilityOfCursor(bool enable, GameObject go) {
        ViveControllerInput.Instance.SetCursorVisibleStateForGameObject(enable, go);
    }

}
