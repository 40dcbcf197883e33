/*
 * Holds shared VR camera state: static Connected and Mounted flags that raise change events, a
 * throttled Recenter that notifies listeners before resetting tracking, and the chosen platform
 * and performance mode. Every LateUpdate makes sure a stereo camera carries a VRCamera while none
 * is registered.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.VR;

public class CameraRenderModeBase : MonoBehaviour {
    

    private static bool _connected = false;
    public static bool Connected
    {
        get
        {
            return _connected;
        }
        set
        {
            // Listeners get the new value, while Connected still reads the old one.
            if(_connected != value)
                if (HMDConnectedEvent != null)
                    HMDConnectedEvent(value);
                
            _connected = value;
        }
    }

    /// <summary>
    /// Earliest time the next Recenter may run; each accepted call pushes it 0.1 seconds past the
    /// current time.
    /// </summary>
    static float recenteringTime = 0;
    static Vector3 lastVRCamPos = Vector3.zero;


    /// <summary>
    /// Acts only while VRCamera.instance is null; once a VRCamera registers itself, this does
    /// nothing each frame.
    /// </summary>
    protected void GuaranteeVRCamera()
    {
        if (VRCamera.instance == null)
        {
            Camera[] cams = Camera.allCameras;
            
            //if this is one of our renderable cameras
            foreach (Camera c in cams)
            {
                // Stops at the first camera rendering to either or both eyes, in Camera.allCameras
                // order, whether or not it already had a VRCamera; non-stereo cameras are skipped.
                if (c.stereoTargetEye == StereoTargetEyeMask.Left || c.stereoTargetEye == StereoTargetEyeMask.Right || c.stereoTargetEye == StereoTargetEyeMask.Both)
                {
                    if (c.gameObject.GetComponent<VRCamera>() == null)
                    {
                        c.gameObject.AddComponent<VRCamera>();
                    }
                    break;
                }
            }
            
        }
    }
    /// <summary>
    /// Runs at most once per 0.1 seconds: a call at time 5.0 runs and sets the limit to 5.1, a call
    /// at 5.05 is ignored, and one at 5.2 runs again. Listeners are notified before tracking is
    /// reset.
    /// </summary>
    public static void Recenter()
    {
        if (recenteringTime < Time.time)
        {
            lastVRCamPos = Vector3.zero;

            if (HMDRecenterEvent != null)
                HMDRecenterEvent();

            InputTracking.Recenter();
            recenteringTime = Time.time + .1f;
        }
    }

    protected IEnumerator StartUp()
    {
        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Starts an asynchronous load of build index 1 only when the active scene is build index 0;
    /// from any other scene it does nothing.
    /// </summary>
    public void LoadOpeningScene()
    {
        if(UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex == 0)
        {
            AsyncOperation asyncOp = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(1);
            asyncOp.allowSceneActivation = true;
        }
    }
    

    private static bool _mounted = false;
    public static bool Mounted
    {
        get
        {
            return _mounted;
        }
        set
        {
            // On change, listeners get the new value; mounting additionally recenters.
            if (_mounted != value)
            {
                if (HMDMountedEvent != null)
                    HMDMountedEvent(value);

                if (value)
                {
                    Recenter();
                }

            }

            _mounted = value;
        }
    }

    //event system
    public delegate void HMDRecenterEventHandler ();

    public delegate void HMDConnectedEventHandler (bool connect);
    public static event HMDConnectedEventHandler HMDConnectedEvent;

    public delegate void HMDMountedEventHandler (bool mounted);
    public static event HMDMountedEventHandler HMDMountedEvent;

    //event system
    public static event HMDRecenterEventHandler HMDRecenterEvent;

    /// <summary>
    /// Defaults to High; the platform startup overwrites it based on the device model.
    /// </summary>
    public static PerformanceModes performanceMode = PerformanceModes.High;

    public enum CurrentVRPlatform
    {
        Unknown,
        PC_Vive,
        PC_Rift,
        PC_NoVR,
        PS4,
        PS4_NoVR,
        ANDROID_GEAR,
        ANDROID_CARDBOARD,
        ANDROID_DAYDREAM,
        ANDROID_LORMEVAN
    }
    public static CurrentVRPlatform currentVRPlatform;

    public void LateUpdate()
    {
        GuaranteeVRCamera();
    }
}
