/*
 * Holds the tracking data for one watched Transform: its position samples, a fixed-size buffer of
 * inactivity flags, the movement and time thresholds, and the current MovementState.
 * AntiMovementHandler switches on that state to show or hide controller visuals. Init must run
 * before the buffer is read, since it allocates the buffer and resets the state to Disabled.
 */
using System;
using UnityEngine;

[Serializable]
public class AntiMovementObject
{
    public enum MovementState
    {
        Moving,
        UnmovingAndConsideringDisabling,
        UnmovingAndCursorShouldDisable,
        Disabled,
    };

    [SerializeField]
    public Transform obj;

    [HideInInspector]
    public Vector3 lastPosition;

    [HideInInspector]
    public Vector3 deltaPosition;


    [HideInInspector]
    public float timeCachedWhenUnmoving;

    [HideInInspector]
    public int[] frameCacheOfInactivity;

    [HideInInspector]
    public int frameCacheIndexPointer;

    [HideInInspector]
    private int frameCacheMaxCount;

    [HideInInspector]
    public float frameCacheAverage;

    [SerializeField]
    public float disableIfMovementLessThanThisValue = .05f;

    [SerializeField]
    public float enableIfMovementGreaterThanThisValue = .5f;

    [SerializeField]
    public float disableFullyTimeThreshold = 20.0f;

    [SerializeField]
    public float disableCursorTimeThreshold = 5.0f;

    public MovementState movementState = MovementState.Disabled;

    [HideInInspector]
    public bool initializedFirstTime;

    public void Init()
    {
        frameCacheMaxCount = 60;
        frameCacheIndexPointer = 0;
        movementState = MovementState.Disabled;
        // The buffer always has 60 slots after Init. frameCacheMaxCount is private, so only Init
        // sets it.
        frameCacheOfInactivity = new int[frameCacheMaxCount];
        for (int i = 0; i < frameCacheMaxCount; i++)
        {
            //we start with all the samples being unmoving, that way we can remove disability due to sketchiness
            //caching initially as moving would prevent this.
            frameCacheOfInactivity[i] = 1;
        }

        // Cleared so that the first use after Init can be recognised.
        initializedFirstTime = false;
    }
}
