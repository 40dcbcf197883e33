using UnityEngine;
using System.Collections;
using UnityEngine.VR;



[RequireComponent( typeof( Canvas ) )]
public class ControllerTracker : MonoBehaviour 
{  
    #region Public

    /// <summary>
    /// The virtual camera-representation of the controller to be position and oriented based off 
    /// the location and orientation of the real controllers
    /// </summary>
    public Transform controller;

    public Transform crosshair;

    public LayerMask Grid;

    public LayerMask Details;

    public LayerMask CollisionSphere;
    #endregion

    #region Private Member Variables
    int m_handle = -1;

    int move_handle = -1;

    Vector3 position = Vector3.zero;

    Quaternion orientation = Quaternion.identity;

    Quaternion lastMoveQuat = Quaternion.identity;

    private float lastMoveQuatTime = 0f;
    #endregion

    #region Public Member Functions
    /// <summary>
    /// The initialization callback
    /// </summary>
    /// <returns>
    /// Returns IEnumerator to yield until HMD is present
    /// </returns>
    IEnumerator Start() 
    {
        // Early out if we are missing the controller gameObject or it's disabled
        if ( !controller || !controller.gameObject.activeSelf )
        {
            Debug.LogWarning ( "The controller gameObject is either null or inactive!" );
            // Disabling stops Update, but this coroutine keeps running and still waits for the
            // device below.
            enabled = false;
        }
        // if not on ps4 we don't want to see the controller
        if ( Application.platform != RuntimePlatform.PS4 && crosshair != null )
        {
            crosshair.gameObject.SetActive( false );
        }

        // Polls once per second until a VR device is present.
        while ( !VRDevice.isPresent )
        {
            yield return new WaitForSeconds ( 1 );
        }
    }

	void Update () 
    {
        // Returns early when not connected. Update does nothing else.
        if ( !CameraRenderModeBase.Connected )
        {
            return;
        }
    }

    /// <summary>
    /// Reset the controller tracking
    /// </summary>
    public void ResetControllerTracking()
    {
        // RegisterPadController is empty, so only the pose reset takes effect.
        UnregisterController();
        RegisterPadController();
    }

    #endregion

    #region Private Member Functions

    void RegisterPadController ()
    {
    }

    /// <summary>
    /// Reset the controller gameObject's local position and rotation
    /// </summary>
    void UnregisterController()
    {
        // controller must be non-null here. Start only disables the component when it is missing.
        controller.localPosition = Vector3.zero;
        controller.localRotation = Quaternion.identity;
    }

    #endregion
}
