using UnityEngine;

/// <summary>
/// The input module for the PS4's Move controllers: each tracked controller points with its
/// forward axis and presses with its select button (BridavikInput's, by controller order).
/// </summary>
public class PS4ControllerInput : MotionControllerInputFancyInControl
{
    public static PS4ControllerInput Instance;

    /// <summary>
    /// The tracked controllers, at most three.
    /// </summary>
    public GameObject[] controllers;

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
