/*
 * Polls the Daydream controller every frame and relays its input through static events. Update
 * checks the connection state and shows a message canvas for any state but Connected. It then aims
 * controllerPivot with the controller orientation and, if enabled, logs directional clicks. Clicks
 * and swipes from the serialized VRInput go to the static TapHandler and SwipeHandler, which other
 * code joins through the Subscribe methods.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Utils;

/// <summary>
/// Input handler implementation for daydream controllers, this implementation scraps the FancyIn framework and builds a parallel mechanism for input handling
/// </summary>
public class CustomDaydreamInput : MonoBehaviour
{
    public GameObject controllerPivot;
    public GameObject messageCanvas;
    public Text messageText;

    /// <summary>
    /// Read in every Update, so it can be toggled while running.
    /// </summary>
    public bool enableDirectionalClicks;
    /// <summary>
    /// Read only in OnEnable and OnDisable, when the swipe handler is added or removed.
    /// </summary>
    public bool enableSwipes;
    
    /// <summary>
    /// Rewritten by each CheckControllerStatus, and true only in the Connected state.
    /// </summary>
    private bool controllerConnected;
    private Renderer controllerCursorRenderer;
                                 
    private GameObject selectedObject;
    private bool dragging;

    [SerializeField] private VRInput m_VRInput;


    /// <summary>
    /// events and subscription methods
    /// </summary>
    public class SwipeArgs : EventArgs
    {
        public VRStandardAssets.Utils.VRInput.SwipeDirection swipeDirection;
    }
    /// <summary>
    /// Static, so subscribers hear swipes from every instance and stay attached until they
    /// unsubscribe.
    /// </summary>
    private static event EventHandler SwipeHandler;
    private static event Action TapHandler;
    /// <summary>
    /// Removing before adding means a handler subscribed twice still fires once per event, and
    /// removing an absent handler does nothing.
    /// </summary>
    public static void SubscribeToSwipeEvent(EventHandler handler)
    {
        SwipeHandler -= handler;
        SwipeHandler += handler;
    }
    public static void UnsubscribeToSwipeEvent(EventHandler handler)
    {
        SwipeHandler -= handler;
    }
    public static void SubscribeToTapEvent(Action handler)
    {
        TapHandler -= handler;
        TapHandler += handler;
    }
    public static void UnsubscribeToTapEvent(Action handler)
    {
        TapHandler -= handler;
    }

    /// <summary>
    /// intialize this handler (in lieu of Awake since the controller architecture does not conform to the FancyIn architecture
    /// </summary>
    private void Start()
    {
        controllerConnected = false;
    }

    /// <summary>
    /// polling used to sample the state of the controller
    /// </summary>
    private void Update()
    {
        // Runs every frame whatever the connection state, because UpdatePointer reads
        // GvrController.State itself rather than controllerConnected.
        CheckControllerStatus();
        UpdatePointer();

        if (enableDirectionalClicks) {
            CheckDirectionalClicks();
        }
    }

    private void OnEnable()
    {
        m_VRInput.OnClick += HandleTap;
        if (enableSwipes)
        {
            m_VRInput.OnSwipe += HandleSwipe;
        }
    }

    private void OnDisable()
    {
        m_VRInput.OnClick -= HandleTap;
        if (enableSwipes)
        {
            m_VRInput.OnSwipe -= HandleSwipe;
        }
    }

    /// <summary>
    /// check for the state, and render the message canvas if the controller is disconnected
    /// </summary>
    private void CheckControllerStatus()
    {
        // The reset comes first, so any state, including an unexpected one, leaves the flag false
        // unless the Connected case sets it.
        controllerConnected = false;

        switch (GvrController.State)
        {
            case GvrConnectionState.Connected:
                messageCanvas.SetActive(false);
                controllerConnected = true;
                break;
            case GvrConnectionState.Disconnected:
                messageText.text = "Controller disconnected.";
                messageText.color = Color.white;
                messageCanvas.SetActive(true);
                controllerConnected = false;
                break;
            case GvrConnectionState.Scanning:
                messageText.text = "Controller scanning...";
                messageText.color = Color.white;
                messageCanvas.SetActive(true);
                controllerConnected = false;
                break;
            case GvrConnectionState.Connecting:
                messageText.text = "Controller connecting...";
                messageText.color = Color.white;
                messageCanvas.SetActive(true);
                controllerConnected = false;
                break;
            case GvrConnectionState.Error:
                messageText.text = "ERROR: " + GvrController.ErrorDetails;
                messageText.color = Color.white;
                messageCanvas.SetActive(true);
                controllerConnected = false;
                break;
            default:
                // Shouldn't happen.
                Debug.LogError("Invalid controller state: " + GvrController.State);
                break;
        }
    }

    /// <summary>
    /// Only logs, and each flag marks a transition in the current frame, so several lines can
    /// appear in one frame.
    /// </summary>
    private void CheckControllerEvents()
    {
        // Check various events we may be interested in
        if (GvrController.TouchDown)
        {
            Debug.Log("CONTROLLER EVENT: Touch down");
        }
        if (GvrController.TouchUp)
        {
            Debug.Log("CONTROLLER EVENT: Touch up");
        }                    
        if (GvrController.ClickButtonDown)
        {
            Debug.Log("CONTROLLER EVENT: CLICK button down");
        }
        if (GvrController.ClickButtonUp)
        {
            Debug.Log("CONTROLLER EVENT: CLICK button up");
        }
        if (GvrController.AppButtonDown)
        {
            Debug.Log("CONTROLLER EVENT: APP button down");
        }
        if (GvrController.AppButtonUp)
        {
            Debug.Log("CONTROLLER EVENT: APP button up");
        }
        if (GvrController.Recentered)
        {
            Debug.Log("CONTROLLER EVENT: Recentered.");
        }
                                
                                
    }

    /// <summary>
    /// Update the pointer based upon the orientation of the control pivot and report on its orientation
    /// </summary>
    private void UpdatePointer()
    {
        if (GvrController.State != GvrConnectionState.Connected)
        {
            // Without a connected controller the pivot is set to -90 degrees about X, which in
            // Unity turns its forward axis straight up.
            controllerPivot.transform.eulerAngles = new Vector3(-90, 0, 0);
        }
        else
        {
            // Reactivated on each connected frame, and the controller's orientation replaces
            // whatever rotation the pivot had.
            controllerPivot.SetActive(true);
            controllerPivot.transform.rotation = GvrController.Orientation;
        }
    }

    /// <summary>
    /// Forwards a VRInput click to TapHandler subscribers, and the null check covers the case of no
    /// subscribers.
    /// </summary>
    private void HandleTap()
    {
        if (TapHandler != null)
        {
            TapHandler.Invoke(); 
        }
    }

    private void HandleSwipe(VRInput.SwipeDirection swipeDirection )
    {
        switch(swipeDirection)
        {
            case VRInput.SwipeDirection.NONE:
                break;
            case VRInput.SwipeDirection.UP:
                Debug.Log("Swipe Up");
                break;
            case VRInput.SwipeDirection.DOWN:
                Debug.Log("Swipe Down");
                break;
            case VRInput.SwipeDirection.LEFT:
                Debug.Log("Swipe Left");
                break;
            case VRInput.SwipeDirection.RIGHT:
                Debug.Log("Swipe Right");
                break;
        }

        // NONE is never raised, and other directions reach subscribers wrapped in SwipeArgs with
        // this component as the sender.
        if(swipeDirection != VRInput.SwipeDirection.NONE && SwipeHandler != null)
            SwipeHandler(this, new SwipeArgs() { swipeDirection = swipeDirection });
    }

    /// <summary>
    /// On the frame the click button is released, the touch position picks a direction from edge
    /// bands of the 0 to 1 touchpad square, where small y is the UP edge. For example, (0.5, 0.1)
    /// logs UP and (0.9, 0.5) logs RIGHT. A corner such as (0.1, 0.1) or the centre logs nothing.
    /// </summary>
    private void CheckDirectionalClicks()
    {
        Vector2 touch = GvrController.TouchPos;
        if (GvrController.ClickButtonUp)
        {
            if (touch.x > .3 && touch.x < .7 && touch.y < .2)
            {
                Debug.Log("Clicked UP direction");
            }

            if (touch.x > .3 && touch.x < .7 && touch.y > .8)
            {
                Debug.Log("Clicked DOWN direction");
            }

            if (touch.x < .2 && touch.y > .3 && touch.y < .7)
            {
                Debug.Log("Clicked LEFT direction");
            }

            if (touch.x > .8 && touch.y > .3 && touch.y < .7)
            {
                Debug.Log("Clicked RIGHT direction");
            }
        }
    }
}
