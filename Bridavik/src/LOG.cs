using UnityEngine;

/// <summary>
/// The log that the platform plugin wrappers write their notes to; it goes to the Unity console.
/// </summary>
public static class LOG
{
    public static void Log(string message)
    {
        Debug.Log(message);
    }
}
