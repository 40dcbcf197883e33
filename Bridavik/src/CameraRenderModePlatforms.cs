/*
 * Handles Android VR startup and dynamic resolution. The first instance to start becomes
 * persistent, picks Daydream, creates its viewer object, sets a performance mode from the device
 * model and launches StartVR, which enables VR, marks the headset connected and loads the opening
 * scene. On Daydream, each frame smooths the frame time and eases the viewport scale toward a
 * target inside the mode's range.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.VR;

public class CameraRenderModePlatforms : CameraRenderModeBase {

    /// <summary>
    /// Shared by subclasses; the first instance to run Start claims it, and later ones remove only
    /// their own component.
    /// </summary>
    static CameraRenderModePlatforms ANDROIDinstance;

    private bool FirstStartup = true;
    bool firstStartupComplete;
    bool startupTimedout;

    public enum AndroidPlatforms {
        DAYDREAM,
        CARDBOARD,
        GEARVR,
        LORMEVAN,
        NONE
    }

    bool HeadsetConnectedFirstTime;

    public static string currentPlatform = "DAYDREAM";

    /// <summary>
    /// Render scale bounds per performance mode: High spans 0.8 to 1, Low spans 0.7 to 0.9.
    /// </summary>
    static float renderScale_High = 1;
    static float renderScale_Low = .9f;

    static float renderScaleMin_High = .8f;
    static float renderScaleMin_Low = .7f;

    static float CurrentRenderScale = 1;

    /// <summary>
    /// Moving average of frame time; each frame it moves 10% of the way toward the latest delta,
    /// settling near 0.0167 at a steady 60 fps.
    /// </summary>
    static float smoothedDeltaTime = 0.0f;

    static float deltaTimeCheck;
    static float nextTimeCheck;

    void Awake()
    {
    }

    IEnumerator StartVR()
    {
        // Returns at once if already connected, so a repeated start does not reload the opening
        // scene.
        if (Connected) yield break;

        if (VRSettings.enabled == false && ErrorSystem.activeErrorType == ErrorType.NoHeadsetDetected)
        {
            ErrorSystem.HideErrorGUI();
        }

        yield return new WaitForEndOfFrame();
        VRSettings.enabled = true;
        VRSettings.renderScale = renderScale_High;
        // Setting Connected raises HMDConnectedEvent with the new value.
        Connected = true;
        GvrSettings.SustainedPerformanceMode = false;

        LoadOpeningScene();

    }

    public bool HMDMounted {
        get
        {
            Debug.Log("HMDMounted");

            Debug.Log("GVR FAIL");
            // True only when a GvrViewer instance exists and is active and enabled.
            bool mounted = GvrViewer.Instance != null && GvrViewer.Instance.isActiveAndEnabled ? true : false;

            Debug.Log("GVR FAIL");

            return mounted;
        }
    }

    /// <summary>
    /// Only Daydream builds an object, a persistent one with a GvrViewer component; Gear returns
    /// silently, Cardboard and Lormevan only log, and any other value logs an error.
    /// </summary>
    void CreateVRManagers()
    {
        switch (currentVRPlatform)
        {
            case CurrentVRPlatform.ANDROID_GEAR:
                break;
            case CurrentVRPlatform.ANDROID_DAYDREAM:
                Debug.Log(currentVRPlatform);

                GameObject TempGVRObject = Instantiate(new GameObject("GvrViewerMain"));
                DontDestroyOnLoad(TempGVRObject);

                 TempGVRObject.AddComponent<GvrViewer>();

                break;
            case CurrentVRPlatform.ANDROID_CARDBOARD:
                Debug.Log(currentVRPlatform);

                break;
            case CurrentVRPlatform.ANDROID_LORMEVAN:
                Debug.Log(currentVRPlatform);

                break;
            default:
                Debug.LogError("Invalid android platform: " + currentVRPlatform);
                break;

        }
    }

    bool HMDPresent {
        get
        {
            return false;
        }
    }

    public void AssignHMDBasedOnPlatform()
    {
        currentVRPlatform = CurrentVRPlatform.ANDROID_DAYDREAM;
    }

    /// <summary>
    /// Marks the platform as non-VR, disables VR and reports a missing headset unless an error is
    /// already shown.
    /// </summary>
    public void ShutdownVR()
    {
        currentVRPlatform = CurrentVRPlatform.PC_NoVR;
        VRSettings.enabled = false;
    
        if(!ErrorSystem.errorVisible)
            ErrorSystem.ReportError(ErrorType.NoHeadsetDetected);
    }


    /// <summary>
    /// The platform must be assigned before CreateVRManagers switches on it, and the performance
    /// mode must be set before StartVR runs. StartVR is launched but not awaited, so this coroutine
    /// ends right after starting it.
    /// </summary>
    protected virtual IEnumerator Start()
    {
        if (ANDROIDinstance == null)
        { 
            ANDROIDinstance = this;
        }
        else
        { 
            Destroy(this);
            yield break;
        }

        DontDestroyOnLoad(gameObject);

        GuaranteeVRCamera();
        Recenter();

        AssignHMDBasedOnPlatform();
        CreateVRManagers();

        Debug.Log("+++++++++DEVICE MODEL : " + SystemInfo.deviceModel);


        // One named device model runs in Low mode and lowers water quality; every other model runs
        // High.
        switch (SystemInfo.deviceModel)
        {
            case "Google Pixel XL":

                Debug.Log("+++++RUNNING LOW");

                performanceMode = PerformanceModes.Low;
                UnityStandardAssets.Water.Water.PerformanceLow = true;
                break;
            default:
                Debug.Log("");

                performanceMode = PerformanceModes.High;
                break;
        }

        StartCoroutine(StartVR());
    }

    /// <summary>
    /// startupTimedout stays true for 30 seconds after this starts, then turns false.
    /// </summary>
    IEnumerator StartupTimeout()
    {
        startupTimedout = true;
        yield return new WaitForSeconds(30);
        startupTimedout = false;
    }

    void OnApplicationFocus(bool hasFocus)
    {
        Debug.Log("++++++++++APP HAS FOCUS!!!! : " + hasFocus);
    }

    void OnApplicationPause(bool pause)
    {
        Debug.Log("++++++++++APP HAS pause!!!! : " + pause);
    }


    private void Update()
    {
        if (currentVRPlatform != CurrentVRPlatform.ANDROID_DAYDREAM) return;

        smoothedDeltaTime += (Time.deltaTime - smoothedDeltaTime) * 0.1f;

        float fps_miliseconds = smoothedDeltaTime * 1000.0f;
        float fps =  1.0f / smoothedDeltaTime;

        // Accumulates elapsed time and wraps to 0 on the first frame after it passes 1 second.
        if (nextTimeCheck > 1)
        {
            nextTimeCheck = 0;
        }
        else
        {
            nextTimeCheck += Time.deltaTime;
        }

        if (performanceMode == PerformanceModes.Low)
        {
            // The target is Global.map's result for fps over 30 to 60, clamped to the mode's
            // range; Lerp by Time.deltaTime closes that share of the gap each frame, about 1.7% at
            // 60 fps.
            CurrentRenderScale = Mathf.Lerp(CurrentRenderScale, Mathf.Clamp(Global.map(30,60,renderScaleMin_Low, renderScale_Low, fps), renderScaleMin_Low, renderScale_Low), Time.deltaTime);
        }
        else if (performanceMode == PerformanceModes.High)
        {
            CurrentRenderScale = Mathf.Lerp(CurrentRenderScale, Mathf.Clamp(Global.map(30,60,renderScaleMin_High, renderScale_High, fps), renderScaleMin_High, renderScale_High), Time.deltaTime);

        }

        // Only values strictly between 0 and 1 are applied, so a scale of exactly 1 leaves the
        // viewport at its last applied value.
        if (CurrentRenderScale < 1 && CurrentRenderScale > 0)
            VRSettings.renderViewportScale = CurrentRenderScale;

    }
}
