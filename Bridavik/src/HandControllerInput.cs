using UnityEngine;

/// <summary>
/// An input module for tracked hand controllers (the Vive's, the PS4's Move): each controller
/// points with its forward axis and presses with its select button (BridavikInput's, by
/// controller order).
/// </summary>
public abstract class HandControllerInput : MotionControllerInputFancyInControl
{
    /// <summary>
    /// The tracked controllers, at most three.
    /// </summary>
    public GameObject[] controllers;

    protected override void Start()
    {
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
