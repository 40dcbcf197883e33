/*
 * Tracks the current VR camera through the static instance. Awake always claims it, OnEnable
 * claims it only when it is free, and OnDisable or OnDestroy release it. Update claims or releases
 * it each frame as the camera's active-and-enabled state changes.
 */
using UnityEngine;

public class VRCamera : MonoBehaviour
{

    public static VRCamera instance = null;
    Camera thisCam;
    public bool CamEnabled = true;

    void Awake ()
    {
        instance = this;
        thisCam = gameObject.GetComponent<Camera>();
    }

    void OnDisable ()
    {
        Debug.Log("Disabling this object: " + gameObject.name);
        if (instance == this)
        { 
            instance = null;
        }
    }

    void OnEnable ()
    {
        if (instance == null)
        { 
            instance = this;
        }
    }

    void Update ()
    {
        if (instance == null && thisCam.isActiveAndEnabled)
        { 
            instance = this;
        }
        else if (instance == this && thisCam.isActiveAndEnabled == false)
        { 
            instance = null;
        }
    }

    void OnDestroy ()
    {
        if (instance == this)
        { 
            instance = null;
        }
    }
}
