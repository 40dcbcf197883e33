using UnityEngine;

/// <summary>
/// The input module for the Vive's hand controllers: each tracked controller points with its
/// forward axis and presses with its select button (BridavikInput's, by controller order).
/// </summary>
public class ViveControllerInput : MotionControllerInputFancyInControl
{
    public static ViveControllerInput Instance;

    /// <summary>
    /// The tracked controllers, at most three.
    /// </summary>
    public GameObject[] controllers;

    /// <summary>
    /// Whether a Vive controller's select button went down this frame; never without a running
    /// Vive module.
    /// </summary>
    public static bool GotAViveButtonDownPressThisFrame()
    {
        if (Instance == null || !Instance.isActiveAndEnabled)
        {
            return false;
        }
        for (int i = 0; i < Instance.controllers.Length; i++)
        {
            if (SelectButtonDown(i))
            {
                return true;
            }
        }
        return false;
    }

    protected override void Start()
    {
        Instance = this;
        Cursors = new RectTransform[controllers.Length];
        InitCursorsAndStuff();
        Initialized = true;
    }

    public override void EnableOrDisableMasterControllerObject(bool enable)
    {
        foreach (GameObject controller in controllers)
        {
            controller.SetActive(enable);
        }
    }

    public void SetCursorVisibleStateForGameObject(bool enable, GameObject go)
    {
        int index = System.Array.IndexOf(controllers, go);
        if (index >= 0)
        {
            SetCursorVisibleState(index, enable);
        }
    }

    public override void Process()
    {
        base.Process();
        for (int i = 0; i < controllers.Length; i++)
        {
            ProcessController(i, controllers[i], SelectButtonDown(i), SelectButtonUp(i));
        }
    }
}
