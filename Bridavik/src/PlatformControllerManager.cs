using UnityEngine;

/// <summary>
/// Reaches the controllers of the platform the app runs on, through the scene's input module:
/// their cursors, and switching them off and on.
/// </summary>
public class PlatformControllerManager
{
    public static readonly PlatformControllerManager instance = new PlatformControllerManager();

    /// <summary>
    /// The cursor of the pointer that is on that object now, or null when none is.
    /// </summary>
    public RectTransform CursorThatIsHoveringOverThisGameObject(GameObject go)
    {
        MotionControllerInputFancyInControl input = MotionControllerInputFancyInControl.instance;
        if (input == null || input.CurrentPoint == null)
        {
            return null;
        }
        for (int i = 0; i < input.CurrentPoint.Length; i++)
        {
            if (input.CurrentPoint[i] == go && input.Cursors[i].gameObject.activeSelf)
            {
                return input.Cursors[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Turns the controllers and their pointers off (while a stream waits for its audio) or back on.
    /// </summary>
    public void ToggleControllerEnabled(bool enable)
    {
        MotionControllerInputFancyInControl input = MotionControllerInputFancyInControl.instance;
        if (input != null)
        {
            input.EnableOrDisableMasterControllerObject(enable);
            input.ToggleMasterCursorEnableDisable(enable);
        }
    }
}
