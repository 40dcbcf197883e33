using System;
using UnityEngine;

/// <summary>
/// Turns stick, button and key input into static events, so listeners subscribe without holding an
/// instance.
/// </summary>
class InputWrapper : MonoBehaviour {

    public delegate void CursorEventHandler(string direction);
    public static event CursorEventHandler CursorEvent;

    public delegate void ActionEventHandler(InputWrapperActions action);
    public static event ActionEventHandler ActionEvent;

    public const string SCROLL_LEFT = "scroll-left";
    public const string SCROLL_RIGHT = "scroll-right";

    // one-press-per axis state
    bool isAxisInUse = false;

    // x state
    bool x = false;
    // y state
    bool y = false;

    /// <summary>
    /// Lets other code raise an action; it does nothing when no one subscribes.
    /// </summary>
    public static void TriggerAction(InputWrapperActions action) {
        if (ActionEvent != null) {
            ActionEvent(action);
        }
    }

    /// <summary>
    /// The stick must go past 0.2 either way to count. Exactly 0.2 fires nothing.
    /// </summary>
    private static float DEADSPACE = 0.2f;
    /// <summary>
    /// Static, so every InputWrapper in the scene shares and overwrites the last read values.
    /// </summary>
    private static float h, v;

    public static float HorizontalAxis {
        get {
            // Reads the live value, not the h cached by Update.
            return BridavikInput.Horizontal;
        }
    }

    /**
    * Adding an InputWrapper to a monobeh object is the same as adding input to 
    * the Update pipeline.
    * NOTE: Your action might not be triggered if you have InputWrapper scripts wildly
    * distributed throughout the scene: so always keep your input wrappers--or at
    * least, the ones you care about order--in the same monobeh object.
    */
    public void Update() {
        // X axis state is monitored and managed: states are RIGHT, BACK, and NONE ( execution order matters! )
        h = BridavikInput.Horizontal;
        // Y axis state is monitored and managed: states are UP, DOWN, and NONE ( execution order matters! )
        v = BridavikInput.Vertical;

        // if h is not in the deadspace and x is false (not in use)
        if (System.Math.Abs(h) > DEADSPACE && x == false) {

            x = true; // input is now in use-- we'll trigger exactly once while value is going-- no matter 
                        // how hard the user pushes the stick. 
                        // we will wait until the user has lifted the stick.

            if (CursorEvent != null) {
                // Negative h means left and positive means right.
                CursorEvent(h < 0 ? "left" : "right"); // trigger left or right
            }
        }

        // if v is not in the deadspace and y is false (not in use)
        if (System.Math.Abs(v) > DEADSPACE && y == false) {

            y = true; // input is now in use-- we'll trigger exactly once while value is going-- no matter 
                      // how hard the user pushes the stick. 
                      // we will wait until the user has lifted the stick.

            if (CursorEvent != null) {
                // Negative v means down and positive means up.
                CursorEvent(v < 0 ? "down" : "up"); // trigger up or down
            }
        }

        // we have now returned to the dead state for the h axis
        if (h == 0) {
            x = false;
        }

        // we have now returned to the dead state for the v axis
        if (v == 0) {
            y = false;
        }

        // check for the BRIDAVIK 'select' action
        if (BridavikInput.SelectButton || Input.GetKeyDown(KeyCode.H)) {
            if (ActionEvent != null) {
                ActionEvent(InputWrapperActions.select);
            }
        }

        // check for the BRIDAVIK 'back' action
        if (BridavikInput.CancelButton) {
            if (ActionEvent != null) {
                ActionEvent(InputWrapperActions.back);
            }
        }

        // check for the BRIDAVIK 'scroll-left' action
        if (Input.GetKeyDown(KeyCode.K)) {
            if (ActionEvent != null) {
                ActionEvent(InputWrapperActions.scrollLeft);
            }
        }

        // check for the BRIDAVIK 'scroll-right' action
        if (Input.GetKeyDown(KeyCode.L)) {
            if (ActionEvent != null) {
                ActionEvent(InputWrapperActions.scrollRight);
            }
        }
    }

}
