using UnityEngine;

/// <summary>
/// The input module for the Vive's hand controllers.
/// </summary>
public class ViveControllerInput : HandControllerInput
{
    public static ViveControllerInput Instance;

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
        base.Start();
    }
}
