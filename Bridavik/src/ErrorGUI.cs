/*
 * Drives the error panel's look. ErrorMenuItem groups the title, body text and three buttons, and
 * ErrorGUI fills them, lays the buttons out, and fades the panel and a backdrop sphere in and out
 * over 0.35 seconds. Show and Hide are coroutines that share the visible and transitioning flags,
 * so a call made during a fade, or in the wrong state, does nothing. SetEnableErrors switches the
 * objects and both cameras on before a fade in and off after a fade out. SetOpacErrors records the
 * level that Hide later starts from. A select press while the panel is visible starts Hide.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using TMPro;

/// <summary>
/// One error-panel button. SetButtons sets active from whether its action is None, and every move
/// or hide acts on the image's parent object, not on the image itself.
/// </summary>
[System.Serializable]
public class ErrorMenuButton
{
	public TextMeshProUGUI ButtonText;
    public Image ButtonImage;
    public ErrorButtonAction action;
    public bool active = true;

    public void SetPos( float X )
    {
        // Only the parent's local X changes; Y and Z are kept, so the buttons stay on one row.
        Vector3 parentPosition = ButtonImage.transform.parent.localPosition;
        ButtonImage.transform.parent.localPosition = new Vector3( X, parentPosition.y, parentPosition.z );
    }

    public void SetOpac( float i )
    {
        // Runs on every fade step, so a button whose action is None is switched off again right
        // after SetEnableErrors(true) has switched all three buttons on.
        if ( !active )
        {
            ButtonImage.transform.parent.gameObject.SetActive( false );
            return;
        }

    }
}


[System.Serializable]
public class ErrorMenuItem
{
    public TextMeshProUGUI text;
    public TextMeshProUGUI title;
    public ErrorMenuButton ButtonA;
    public ErrorMenuButton ButtonB;
    public ErrorMenuButton ButtonC;

    public void SetActive( bool val )
    {
        // Toggles the parent of each element, so any siblings under those parents appear or vanish
        // with them.
        text.transform.parent.gameObject.SetActive( val );
        title.transform.parent.gameObject.SetActive( val );

        ButtonA.ButtonImage.transform.parent.gameObject.SetActive( val );
        ButtonB.ButtonImage.transform.parent.gameObject.SetActive( val );
        ButtonC.ButtonImage.transform.parent.gameObject.SetActive( val );
    }
    
    public void SetOpac( float i )
    {
        ButtonA.SetOpac( i );
        ButtonB.SetOpac( i );
        ButtonC.SetOpac( i );
    }
}

public class ErrorGUI : MonoBehaviour
{
    /// <summary>
    /// Single shared instance; a later ErrorGUI destroys its own GameObject in Start.
    /// </summary>
    public static ErrorGUI instance = null;
    public void Start()
    {
        if ( instance == null )
            instance = this;
        else
            GameObject.Destroy( gameObject );

        DontDestroyOnLoad( gameObject );
        // Starts fully transparent and disabled, so the first Show fades in from zero.
        errorCanvasGroup.alpha = 0;
        SetEnableErrors( false );
        visible = false;
    }

    #region Public Functions

    public void SetText( string title, string text )
    {
        error.title.text = title;
        error.text.text = text;
    }
    
    public string ButtonActionToString( ErrorButtonAction action )
    {
        switch(action)
        {
            case ErrorButtonAction.None:
                return string.Empty;
            case ErrorButtonAction.OK:
                return "OK";
            case ErrorButtonAction.Reset:
                return "Reset";
            case ErrorButtonAction.BackToMenu:
                return "Back\nTo\nMenu";
			case ErrorButtonAction.WifiOnlyOffAreYouSureNo:
				return "Wi-Fi \nOnly";
			case ErrorButtonAction.WifiOnlyOffAreYouSureYes:
				return "Mobile \nEnable";
			case ErrorButtonAction.DownloadAreYouSureNo:
                return "No";
            case ErrorButtonAction.DownloadAreYouSureYes:
                return "Yes";
            default:
                return string.Empty;
        }
    }

    public void SetButtons( ErrorButtonAction ButtonA, ErrorButtonAction ButtonB , ErrorButtonAction ButtonC)
    {
        error.ButtonA.ButtonText.text = ButtonActionToString( ButtonA );
        // Any action other than None makes the button active; its label comes from
        // ButtonActionToString above.
        error.ButtonA.active = (ButtonA == ErrorButtonAction.None) ? false : true;
        error.ButtonA.action = ButtonA; 

        error.ButtonB.ButtonText.text = ButtonActionToString( ButtonB );
        error.ButtonB.active = (ButtonB == ErrorButtonAction.None) ? false : true;
        error.ButtonB.action = ButtonB;

        error.ButtonC.ButtonText.text = ButtonActionToString( ButtonC );
        error.ButtonC.active = (ButtonC == ErrorButtonAction.None) ? false : true;
        error.ButtonC.action = ButtonC;

        // Layout depends on which buttons are active: all three sit at -0.4, 0 and 0.4; A and B
        // alone sit at -0.2 and 0.2; A alone is centred at 0. Any other mix, such as B without A,
        // leaves the positions as they were.
        if ( error.ButtonA.active && error.ButtonB.active && error.ButtonC.active )
        {
            error.ButtonA.SetPos(-0.4f);
            error.ButtonB.SetPos(0);
            error.ButtonC.SetPos(0.4f);
        }
        else if ( error.ButtonA.active && error.ButtonB.active )
        {
            error.ButtonA.SetPos(-0.2f);
            error.ButtonB.SetPos(0.2f);
        }
        else if (error.ButtonA.active)
        {
            error.ButtonA.SetPos(0f);
        }
    }
    /// <summary>
    /// Fades the panel from 0 to 1 over about 0.35 s, and only when it is neither visible nor
    /// mid-fade. fadeInAlphaValue caps how far the backdrop sphere fades in.
    /// </summary>
    public IEnumerator Show( float fadeInAlphaValue = 1 )
    {
        if ( !visible && !transitioning )
        {
            transitioning = true;
            float i = 0;
            float dur = 0.35f;
            SetEnableErrors( true );
            // Values outside 0..1 fall back to 1, so the sphere's cap never goes past full.
            if ( fadeInAlphaValue > 1 || fadeInAlphaValue < 0 )
            {
                fadeInAlphaValue = 1;
            }
            while ( i < 1f)
            {
                SetOpacErrors( i );
                // The sphere follows i until it reaches fadeInAlphaValue and then holds there.
                // With 0.5, the panel reaches 1 while the sphere stops at 0.5.
                Sphere.material.SetFloat( "_FadeoutHack", ( i >= fadeInAlphaValue ? fadeInAlphaValue : i ) );
                // i grows by the share of 0.35 s that has passed. At 60 fps that is about 0.048
                // per frame, so roughly 21 frames in all.
                i += Time.deltaTime / dur;
                yield return new WaitForEndOfFrame();
            }
            // The loop can end just short of 1 or past it, so the exact end values are set
            // afterwards.
            SetOpacErrors( 1 );
            Sphere.material.SetFloat( "_FadeoutHack", fadeInAlphaValue );
            transitioning = false;
            visible = true;
        }
    }

    public IEnumerator Hide()
    {
        if ( visible && !transitioning )
        {
            transitioning = true;
            // Starting at 1 minus the last opacity makes the fade resume from the current level.
            // At opacity 0.6, i starts at 0.4 and the fade lasts about 0.21 s.
            float i = 1-currentOpacityLevel;
            float dur = 0.35f;
            // The sphere's current level is read so it only begins to fade once the panel's
            // opacity drops below it.
            float fadeInAlphaValue = Sphere.material.GetFloat( "_FadeoutHack" );
            while ( i < 1f )
            {
                SetOpacErrors( 1.0f - i );
                Sphere.material.SetFloat( "_FadeoutHack", ( ( 1.0f - i ) >= fadeInAlphaValue ? fadeInAlphaValue : 1.0f - i ) );
                i += Time.deltaTime / dur;
                yield return new WaitForEndOfFrame();
            }
            SetOpacErrors( 0 );
            Sphere.material.SetFloat( "_FadeoutHack", 0 );
            // Objects and cameras are switched off only after the panel has reached zero.
            SetEnableErrors( false );
            visible = false;
            transitioning = false;
        }
    }
    #endregion
    float opac = 0f;

    public AnimationCurve opacCurv;

    public Camera cam2D;
    public Camera camVR;

    public Renderer Sphere;

    public ErrorMenuItem error;
    public CanvasGroup errorCanvasGroup;

    private bool visible = false;
    private bool transitioning = false;

    /// <summary>
    /// Last value passed to SetOpacErrors; Hide uses it as its starting point.
    /// </summary>
    private float currentOpacityLevel = 0;
    
    #region Private Functions
    

    /// <summary>
    /// Also toggles the backdrop sphere and both cameras, together with the panel's elements.
    /// </summary>
    public void SetEnableErrors( bool val )
    {
        error.SetActive( val );
        Sphere.gameObject.SetActive( val );
        cam2D.enabled = val;
        camVR.enabled = val;

    }

    public void SetOpacErrors( float amt )
    { 
        currentOpacityLevel = amt;
        error.SetOpac( amt );
        errorCanvasGroup.alpha = amt;
    }

    #endregion

    public void Update()
    {
        // A select press closes a visible panel; Hide itself ignores the press while a fade is
        // running.
        if ( BridavikInput.SelectButton && visible )
        {
            StartCoroutine( Hide() );
        }
    }
}
