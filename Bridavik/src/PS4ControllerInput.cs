using UnityEngine;

/// <summary>
/// The input module for the PS4's Move controllers.
/// </summary>
public class PS4ControllerInput : HandControllerInput
{
    public static PS4ControllerInput Instance;

    protected override void Start()
    {
        Instance = this;
        base.Start();
    }
}
