/*
 * Central error reporting. ReportError stores the error type and an optional object to reselect,
 * then ShowError fills ErrorGUI from parallel per-type tables, or from the custom title, text and
 * buttons set by AddCustomErrorMessage. It then places the canvas in front of the headset camera
 * and fades it in. Button presses reach ErrorButtonA/B/CTriggered, which raise the custom event
 * and run PerformButtonAction on the action stored in ErrorGUI's button; each action raises its
 * own static event and then calls HideError. The errorVisible setter ties input state to the
 * panel. State lives in static fields, so one error is active at a time.
 */
using System.Collections;
using UnityEngine;
using Bridavik;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Awake keeps a single persistent instance; ReportError adds one to a new GameObject if none
/// exists.
/// </summary>
public class ErrorSystem : ButtonSelectionMutex
{
	public ErrorGUI ErrorUI;
	public GameObject ErrorCanvas;

    public static ErrorSystem instance = null;

    /// <summary>
    /// ErrorEvent fires when an error is reported and ErrorClosedEvent after the hide fade ends;
    /// both pass the error type.
    /// </summary>
    public delegate void ErrorEventHandler( ErrorType type );
    public static event ErrorEventHandler ErrorEvent;
    public static event ErrorEventHandler ErrorClosedEvent;
    private static bool _errorVisible = false;
    /// <summary>
    /// Only a change of value touches the selection. False to true clears it; true to false
    /// reselects the saved object and forgets it. Both changes are skipped when the input
    /// controller instance is missing. Every set, even a repeated one, writes ErrorMode.
    /// </summary>
    public static bool errorVisible 
    {
        get { return _errorVisible; }
        set 
        {
            if ( value && !_errorVisible && MotionControllerInputFancyInControl.instance != null )
            {
                MotionControllerInputFancyInControl.instance.SetSelectedGameObjectTo( null );
            }
            else if ( !value && _errorVisible && MotionControllerInputFancyInControl.instance != null )
            {
                MotionControllerInputFancyInControl.instance.SetSelectedGameObjectTo( _objectToReturnTo );
                _objectToReturnTo = null;
            }

            BridavikInput.ErrorMode = value; 
            _errorVisible = value; 
        }
    }

    /// <summary>
    /// Titles, messages and the A and B actions are parallel arrays indexed by the integer value of
    /// ErrorType. Their order must match the enum, and each table needs a row for every non-custom
    /// type.
    /// </summary>
    static string[] ErrorTitles =
    {
        string.Empty,                                               // No Error
        "No Network Detected",                                      // No Network
        "No Network Detected",                                      // No Network From Menu
        "Network Connection Lost",                                  // No Network Existing
        "An Error has Occurred",                                    // Internal From Menu
        "Video not Found",                                          // 404
        "An Internal Error has Occurred",                           // Internal From Player
        "Bandwidth too Low",                                        // Low Bandwidth
        "An Internal Video Player Error has Occurred",              // General From Player
        "Error downloading thumbnails.",                            // Thumb Download Error
        "Deleting Downloaded Content.",                             // Deleting Download 
        "Could Not Connect To Server.",                             // Download Could Not Connect
        "Could Not Connect To Server.",                             // Save no Netowrk 
        "No HMD Detected!",                                         // No HMD
        "Hard Drive Full.",                                         // Disk is Full.
	    "Download Only on Wi-Fi"
    };

    static string[] ErrorMessages =
    {
        string.Empty,                                               // No Error
        "A network connection could not be established.\n Please connect to the network and try again.",           // No Network
        "A network connection could not be established.\n Please connect to the network and try again.\nYou may still view your downloaded content.",           // No Network From Menu
        "The network connection had been lost.\nPlease reset the network connection and try again.",                // No Network Existing
        "Please refresh the application and try again.\nIf this issue continues to persist contact us at support@studio.example.",                                         // Internal From Menu
        "This video currently unavailable",                                                                         // 404
        "Please refresh the application and try again.\nIf this issue continues to persist contact us at support@studio.example.",                                         // Internal From Player
        "Bandwidth is too low to play this video.\nTry downloading the video to view at a higher quality.",         // Low Bandwidth
        "Please refresh the application and try again.\nIf this issue continues to persist contact us at support@studio.example.",                                         // General From Player
        "Please refresh the application and try again.\nIf this issue continues to persist contact us at support@studio.example.",                                         // Thumb Download Error
        "Are you sure you want to delete this file?",               // Deleting Download 
        "An error has occured and we could not establish connection with our server.\nPlease try again in a moment.",// Download Could Not Connect
        "An error has occured and we could not establish connection with our server.\nPlease try again in a moment.\nYou may still view your downloaded content.",// Save no Netowrk 
        "Please connect your Oculus or HTC Vive headset in order to use this application.",// No HMD
        "Could not save files to disk. Hard Drive is full. Please free up space and try downloading files again.",
	    "Downloading with Mobile data can cause additional charges. Please select your preference."
    };

    /// <summary>
    /// Action for button A per error type; None hides the button, so the No HMD row has no A
    /// button.
    /// </summary>
    static ErrorButtonAction[] ErrorButtonAActions = 
    {
        ErrorButtonAction.OK,                     // No Error
        ErrorButtonAction.Reset,                  // No Network
        ErrorButtonAction.Reset,                  // No Network From Menu
        ErrorButtonAction.Reset,                  // No Netwrk Existing
        ErrorButtonAction.OK,                     // Internal From Menu
        ErrorButtonAction.OK,                     // 404
        ErrorButtonAction.OK,                     // Internal From Player
        ErrorButtonAction.OK,                     // No Bandwidth
        ErrorButtonAction.OK,                     // General from player
        ErrorButtonAction.OK,                     // Thumb Download Error
        ErrorButtonAction.DownloadAreYouSureYes,  // Deleting Download 
        ErrorButtonAction.Reset,                  // Download Could Not Connect
        ErrorButtonAction.Reset,                  // Save no Netowrk 
        ErrorButtonAction.None,                   // No HMD
        ErrorButtonAction.OK,                     // Disk full
	    ErrorButtonAction.WifiOnlyOffAreYouSureYes                      // Mobile Data
    };

    /// <summary>
    /// B actions per type. Only rows that offer a second choice differ from None, and SetButtons
    /// lays B out only when A is also active.
    /// </summary>
    static ErrorButtonAction[] ErrorButtonBActions = 
    {
        ErrorButtonAction.None,                     // No Error
        ErrorButtonAction.None,                     // No Network
        ErrorButtonAction.BackToMenu,               // No Network From Menu
        ErrorButtonAction.BackToMenu,               // No Netwrk Existing
        ErrorButtonAction.None,                     // Internal From Menu
        ErrorButtonAction.None,                     // 404
        ErrorButtonAction.None,                     // Internal From Player
        ErrorButtonAction.None,                     // No Bandwidth
        ErrorButtonAction.None,                     // General from player
        ErrorButtonAction.None,                     // Thumb Download Error
		ErrorButtonAction.DownloadAreYouSureNo,     // Deleting Download 
        ErrorButtonAction.None,                     // Download Could Not Connect
        ErrorButtonAction.BackToMenu,               // Save no Netowrk 
        ErrorButtonAction.None,                     // No HMD
        ErrorButtonAction.None,                     // Disk full
		ErrorButtonAction.WifiOnlyOffAreYouSureNo   // Mobile Data
    };

    /// <summary>
    /// Never filled, so each of the 16 entries keeps the enum's default value. The length matches
    /// the other tables.
    /// </summary>
    static ErrorButtonAction[] ErrorButtonCActions = new ErrorButtonAction[16];

    /// <summary>
    /// Read only when the active type is Custom; they keep their values until AddCustomErrorMessage
    /// is called again.
    /// </summary>
    private static ErrorButtonAction CustomErrorButtonA;
    private static ErrorButtonAction CustomErrorButtonB;
    private static ErrorButtonAction CustomErrorButtonC;
    
    private static string CustomErrorTitle = string.Empty;
    private static string CustomErrorText = string.Empty;

    /// <summary>
    /// The error shown now; HideError passes it to ErrorClosedEvent, then resets it to None.
    /// </summary>
    public static ErrorType activeErrorType = ErrorType.None;

    public delegate void ErrorButtonSelectedHandler();
    public static event ErrorButtonSelectedHandler ErrorOKSelectedHandler;
    public static event ErrorButtonSelectedHandler ErrorResetSelectedHandler;
    public static event ErrorButtonSelectedHandler ErrorBackToMenuSelectedHandler;
    public static event ErrorButtonSelectedHandler ErrorDownloadYesSelectedHandler;
    public static event ErrorButtonSelectedHandler ErrorDownloadNoSelectedHandler;
    public static event ErrorButtonSelectedHandler ErrorCustomASelectedHandler;
    public static event ErrorButtonSelectedHandler ErrorCustomBSelectedHandler;
    public static event ErrorButtonSelectedHandler ErrorCustomCSelectedHandler;
	public static event ErrorButtonSelectedHandler ErrorWiFiOnlyOffYesSelectedHandler;
	public static event ErrorButtonSelectedHandler ErrorWiFiOnlyOffNoSelectedHandler;


	/// <summary>
	/// Object the UI selection returns to when errorVisible goes false; ReportError overwrites it
	/// with its argument, null included.
	/// </summary>
	static GameObject _objectToReturnTo = null;
    public static GameObject ObjectToReturnTo
    {
        set 
        {
            _objectToReturnTo = value;
        }
    }

    /// <summary>
    /// Must run before ReportError with ErrorType.Custom, since ShowError reads these fields when
    /// the error is shown.
    /// </summary>
    public static void AddCustomErrorMessage( string Title, string Text, ErrorButtonAction buttonA, ErrorButtonAction buttonB, ErrorButtonAction buttonC )
    {
        CustomErrorTitle = Title;
        CustomErrorText = Text;
        CustomErrorButtonA = buttonA;
        CustomErrorButtonB = buttonB;
        CustomErrorButtonC = buttonC;
    }

    #region Public Static


    public static bool CheckConnected()
    {
        return PS4BridavikVideo.ConnectionUp() ? true : false;
    }

    #endregion

    #region Public Unity Callbacks

    /// <summary>
    /// The first instance survives scene loads; any other destroys its own GameObject.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        if ( instance == null || instance == this )
        {
            instance = this;
            DontDestroyOnLoad( gameObject );
        }
        else
        {
            Destroy( gameObject );
        }
    }

    /// <summary>
    /// StartCoroutine runs ShowError up to its first yield at once, so text and buttons are filled
    /// before ErrorEvent fires, while the fade and errorVisible follow over later frames. A report
    /// made while an error is visible replaces the type and text, but ErrorGUI.Show does nothing
    /// while visible.
    /// </summary>
    public static void ReportError( ErrorType type, GameObject objectToReturnTo = null,float fadeInAlphaValue = 1 )
    {
        if ( instance == null )
        {

            GameObject go = Instantiate( new GameObject( "ERRORHANDLER" ) );
            instance = go.AddComponent<ErrorSystem>();
        }
        _objectToReturnTo = objectToReturnTo;
        activeErrorType = type;
        instance.StartCoroutine( instance.ShowError(fadeInAlphaValue) );
        
        if(ErrorEvent != null)
            ErrorEvent.Invoke( type );
    }

    public IEnumerator ShowError( float fadeInAlphaValue = 1 )
    {
        // ErrorMode is set here at once, while errorVisible and its selection clearing wait until
        // the fade has ended.
        BridavikInput.ErrorMode = true;
        ErrorUI.gameObject.SetActive( BridavikInput.ErrorMode );
        if ( activeErrorType == ErrorType.Custom )
        {
            ErrorUI.SetText( CustomErrorTitle, CustomErrorText );
            ErrorUI.SetButtons( CustomErrorButtonA, CustomErrorButtonB, CustomErrorButtonC );
        }
        else
        {
            // The enum value picks the row: a value of 5 reads the sixth entry of each table.
            ErrorUI.SetText( ErrorTitles[(int)activeErrorType], ErrorMessages[(int)activeErrorType] );
            ErrorUI.SetButtons( ErrorButtonAActions[(int)activeErrorType],
                                    ErrorButtonBActions[(int)activeErrorType],
                                    ErrorButtonCActions[(int)activeErrorType] );
        }
        // Only the first camera that renders to a headset eye is used. If there is none, the panel
        // is not shown and errorVisible stays false, although ErrorMode is already true.
        foreach ( Camera cam in Camera.allCameras )
        {
            if ( cam.stereoTargetEye == StereoTargetEyeMask.Both ||
                 cam.stereoTargetEye == StereoTargetEyeMask.Left ||
                 cam.stereoTargetEye == StereoTargetEyeMask.Right )
            {
                Vector3 cForward = cam.transform.forward.normalized * 1.5f;
                cForward.y = 0;
                // Places the canvas 1.75 units in front of where that camera faces.
                Global.CenterObjectWhereUserIsFacingWithCamAtDistance(cam,1.75f,ErrorCanvas.transform);
                // Waits one frame after placement before the fade starts.
                yield return new WaitForEndOfFrame();
                yield return StartCoroutine( ErrorUI.Show( fadeInAlphaValue ) );
                errorVisible = true;
                break;
            }
        }

    }

    public static void HideErrorGUI()
    {
        // Calls through the static instance, so an ErrorSystem must already exist.
        instance.StartCoroutine(instance.HideError());
    }

    /// <summary>
    /// errorVisible goes false first, which restores the saved selection and clears ErrorMode
    /// before the fade. ErrorClosedEvent then gets the type before it is reset. Last, the GUI
    /// object is switched off unless a new error has set ErrorMode again in the meantime.
    /// </summary>
    public IEnumerator HideError()
    {
        errorVisible = false;
        yield return StartCoroutine( ErrorUI.Hide() );
        if ( ErrorClosedEvent != null )
            ErrorClosedEvent.Invoke( activeErrorType );
        activeErrorType = ErrorType.None;
        ErrorUI.gameObject.SetActive( BridavikInput.ErrorMode );
    }

    public void Update()
    {
        // While an error shows and nothing is selected, the first directional press selects button
        // A's object so the controller can move between buttons.
        if ( errorVisible )
        {
            if ( EventSystem.current.currentSelectedGameObject == null )
            {
                if(BridavikInput.UnfilteredVerticalButton || BridavikInput.UnfilteredHorizontalButton)
                {
                    ToggleNavOffOn(0.1f);
                    MotionControllerInputFancyInControl.instance.SetSelectedGameObjectTo( ErrorUI.error.ButtonA.ButtonImage.transform.parent.gameObject );
                }
            }
        }
    }

    #endregion

    #region Private

    /// <summary>
    /// Each action raises its own event before hiding, so listeners run while the panel is still
    /// up. BackToMenu starts a fade, waits until FadeController.Fading ends, and refreshes the
    /// cache with true before hiding. Reset starts the same fade without waiting and refreshes with
    /// false. None only waits a frame.
    /// </summary>
    public IEnumerator PerformButtonAction( ErrorButtonAction action )
    {
        switch ( action )
        {
            case ErrorButtonAction.None:
                break;
            case ErrorButtonAction.BackToMenu:
                if( ErrorBackToMenuSelectedHandler != null )
                    ErrorBackToMenuSelectedHandler.Invoke();
                if ( FadeController.instance != null )
                    FadeController.instance.FadeOut( 0 );
                while ( FadeController.Fading )
                    yield return new WaitForEndOfFrame();
                BridavikCaching2.instance.RefreshCache( true );
                yield return StartCoroutine( HideError() );
                break;
            case ErrorButtonAction.OK:
                if( ErrorOKSelectedHandler != null )
                    ErrorOKSelectedHandler.Invoke();
                yield return StartCoroutine( HideError() );
                break;
            case ErrorButtonAction.Reset:
                if( ErrorResetSelectedHandler != null )
                    ErrorResetSelectedHandler.Invoke();
                if ( FadeController.instance != null )
                    FadeController.instance.FadeOut( 0 );
                BridavikCaching2.instance.RefreshCache( false );
                yield return StartCoroutine( HideError() );
                break;
            case ErrorButtonAction.DownloadAreYouSureYes:
                if ( ErrorDownloadYesSelectedHandler != null )  
                    ErrorDownloadYesSelectedHandler.Invoke();
                yield return StartCoroutine( HideError() );
                break;
            case ErrorButtonAction.DownloadAreYouSureNo:
                if ( ErrorDownloadNoSelectedHandler != null )
                    ErrorDownloadNoSelectedHandler.Invoke();
                yield return StartCoroutine( HideError() );
                break;
			case ErrorButtonAction.WifiOnlyOffAreYouSureYes:
				if( ErrorWiFiOnlyOffYesSelectedHandler != null )
					ErrorWiFiOnlyOffYesSelectedHandler.Invoke();
				yield return StartCoroutine( HideError() );
				break;
			case ErrorButtonAction.WifiOnlyOffAreYouSureNo:
				if( ErrorWiFiOnlyOffNoSelectedHandler != null )
					ErrorWiFiOnlyOffNoSelectedHandler.Invoke();
				yield return StartCoroutine( HideError() );
				break;
        }
        yield return new WaitForEndOfFrame();
    }

    #endregion

    #region Public Listeners

    /// <summary>
    /// The custom A event fires on every A press, whatever the action, and before the action's own
    /// event. The action is read from ErrorGUI.instance, where SetButtons stored it.
    /// </summary>
    public void ErrorButtonATriggered()
    {
        if ( ErrorCustomASelectedHandler != null )
            ErrorCustomASelectedHandler.Invoke();

        StartCoroutine( PerformButtonAction( ErrorGUI.instance.error.ButtonA.action ) );
    }
    public void ErrorButtonBTriggered()
    {
        if ( ErrorCustomBSelectedHandler != null )
            ErrorCustomBSelectedHandler.Invoke();

        // Same order as for A: the custom B event first, then the action stored on button B.
        StartCoroutine( PerformButtonAction( ErrorGUI.instance.error.ButtonB.action ) );
    }
    public void ErrorButtonCTriggered()
    {
        if ( ErrorCustomCSelectedHandler != null )
            ErrorCustomCSelectedHandler.Invoke();

        // Same order for C; the action comes from the C table or from the custom C button.
        StartCoroutine( PerformButtonAction( ErrorGUI.instance.error.ButtonC.action ) );
    }
    #endregion
}
