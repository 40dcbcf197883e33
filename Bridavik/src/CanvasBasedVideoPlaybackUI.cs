/*
 * Runs the in-video pause panel, buffering spinners and time bar. A select press while playing
 * fades the panel in and dims the video materials; a later press, cancel or resume fades it out.
 * The state moves Playing, TransitioningPlayingToPaused, Paused, TransitioningPausedToPlaying and
 * back, with tween completion callbacks making each settled step, so pause and resume start only
 * from a settled state. Which spinner is used follows that state: big while playing, small while
 * paused. Scrub positions become 0–1 fractions, and ScrubberReleasedEvent fires once a quarter
 * second passes with no new scrub.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityStandardAssets.ImageEffects;

public class CanvasBasedVideoPlaybackUI : ButtonSelectionMutex
{
    /// <summary>
    /// Set in Awake, so the instance property returns null until an instance has woken, and the
    /// most recently woken one after that.
    /// </summary>
    private static CanvasBasedVideoPlaybackUI _instance;

    [SerializeField]
    private float scrollBarSteps = 30.0f;
    public TMPro.TextMeshProUGUI durationTxt;
    public TMPro.TextMeshProUGUI currentTimeTxt;

    public Image miniBufferingImage;
    public TextMeshProUGUI bufferingText;
    public Image bigBufferingImage;
    public TextMeshProUGUI titleText;

    public TextMeshProUGUI authorTxt;

    public Camera mainCam;
    [SerializeField]
    private float uiDistance = 1.85f;
    private Slider scrollBar;

    public VideoUIPausedState pausedState;

    public GameObject pausedObject;
    public CanvasGroup pausedCanvasGroup;

    public Button playButton;

    /// <summary>
    /// Captured by ShowPausedUI; TweenPauseCanvasGroupAlpha writes their colour on every step, so a
    /// pause must have begun before any pause-canvas tween runs.
    /// </summary>
    Material leftMaterial;
    Material rightMaterial;

    VideoAlignment cachedVideoAlignment;

    /// <summary>
    /// Each scrub callback sets this and scrubTime; Update clears it once 0.25 s of unscaled time
    /// pass with no further scrub, then reports lastNormalizedScrubTime.
    /// </summary>
    bool scrubbed;
    float scrubTime;

    float lastNormalizedScrubTime;

    public BlurOptimized leftBlur;
    public BlurOptimized rightBlur;

    /// <summary>
    /// Id of the current pause-panel fade; ShowPausedUI and HidePausedUI cancel it before starting
    /// a new one.
    /// </summary>
    public int pauseTweenID;

    /// <summary>
    /// Only the big spinner's fade-out is recorded here; fade-ins and small-spinner fades are not
    /// tracked.
    /// </summary>
    int bufferingTweenID;

    public static CanvasBasedVideoPlaybackUI instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// Registers the singleton first, and loads the shared input prefab from Resources when no
    /// AntiMovementMonitorDisablerController instance exists yet, before the base Awake runs.
    /// </summary>
    public override void Awake()
    {
        _instance = this;
        
        if(AntiMovementMonitorDisablerController.instance == null)
        {
            Instantiate(Resources.Load("Input_EventSystem_Controllers-DoNotDestroy"));
        }

        base.Awake();
        if (mainCam == null)
        {
            mainCam = Camera.main;
        }

        // Takes the first Slider under this object; all the scrubber methods work on it.
        scrollBar = transform.GetComponentInChildren<Slider>();

        LeanTween.init();

        pausedObject.SetActive(false);
        // Starts hidden and in Playing, so the first select press opens the pause panel.
        pausedState = VideoUIPausedState.Playing;
    }

    /// <summary>
    /// When false, Update ignores every input; the panel can still be shown or hidden through
    /// direct calls.
    /// </summary>
    bool controlsEnabled = true;

    #region State

    public event UserPressedPauseHandler UserPressedPauseEvent;
    public delegate void UserPressedPauseHandler();

    public event BackMenuEventHandler BackMenuEvent;
    public delegate void BackMenuEventHandler();


    public event ScrubberReleasedEventHandler ScrubberReleasedEvent;
    public delegate void ScrubberReleasedEventHandler(float normalized);

    public event ResumeEventHandler UserPressedResumeEvent;
    public delegate void ResumeEventHandler();

    public void EnableDisableControls(bool val)
    {
        controlsEnabled = val;
    }

    #region Buffering

    /// <summary>
    /// showText only matters when showing in a playing state; hiding always turns the text off.
    /// </summary>
    public void EnableDisableBuffering(bool showBuffering, bool showText = false)
    {
        if (showBuffering)
        {
            // Show it
            if (pausedState == VideoUIPausedState.Playing || pausedState == VideoUIPausedState.TransitioningPausedToPlaying)
            {
                // Only in the settled Playing state is the panel recentred in front of the user;
                // during a resume fade it stays where it is.
                if (pausedState == VideoUIPausedState.Playing)
                    Global.CenterObjectWhereUserIsFacingWithCamAtDistance(mainCam, uiDistance, transform);

                miniBufferingImage.gameObject.SetActive(false);
                bigBufferingImage.gameObject.SetActive(true);
                bufferingText.gameObject.SetActive(showText);

                // Both images start transparent, and the big one then fades to opaque over 0.25 s
                // through LerpBigBuffering.
                bigBufferingImage.color = Color.clear;
                miniBufferingImage.color = Color.clear;

                // A fade-out still running is cancelled, so its completion cannot hide the
                // spinner shown again.
                if (LeanTween.isTweening(bufferingTweenID))
                {
                    LeanTween.cancel(bufferingTweenID);
                }
                LeanTween.value(gameObject, LerpBigBuffering, 0.0f, 1.0f, 0.25f);
            }
            else if (pausedState == VideoUIPausedState.Paused || pausedState == VideoUIPausedState.TransitioningPlayingToPaused)
            {
                // Skipped when the small spinner is already active, so repeated calls while paused
                // don't restart its fade.
                if (!miniBufferingImage.gameObject.activeSelf)
                {
                    miniBufferingImage.gameObject.SetActive(true);
                    bigBufferingImage.gameObject.SetActive(false);
                    bufferingText.gameObject.SetActive(false);

                    bigBufferingImage.color = Color.clear;
                    miniBufferingImage.color = Color.clear;
                    LeanTween.value(gameObject, LerpSmallBuffering, 0.0f, 1.0f, 0.25f);
                }
            }
        }
        else
        {
            // Hide it
            bufferingText.gameObject.SetActive(false);
            // The spinner faded out is chosen by the current pause state, so in either playing
            // state it is the big one.
            if (pausedState == VideoUIPausedState.Playing || pausedState == VideoUIPausedState.TransitioningPausedToPlaying)
            {

                // The id is kept so a later show can cancel this fade; on completion the big image
                // is deactivated.
                bufferingTweenID = LeanTween.value(gameObject, LerpBigBuffering, 1.0f, 0.0f, 0.25f).setOnComplete(LerpedOutBigImage).id;
            }
            else if (pausedState == VideoUIPausedState.Paused || pausedState == VideoUIPausedState.TransitioningPlayingToPaused)
            {
                // On completion the small image is deactivated, which lets the next paused show
                // fade it in again.
                LeanTween.value(gameObject, LerpSmallBuffering, 1.0f, 0.0f, 0.25f).setOnComplete(LerpedOutSmallImage);
            }
        }
    }

    public void LerpBigBuffering(float val)
    {
        // The colour stays white; only alpha follows the tween value.
        bigBufferingImage.color = new Color(1.0f, 1.0f, 1.0f, val);
    }

    public void LerpSmallBuffering(float val)
    {
        miniBufferingImage.color = new Color(1.0f, 1.0f, 1.0f, val);
    }

    public void LerpedOutBigImage()
    {
        bigBufferingImage.gameObject.SetActive(false);
    }

    public void LerpedOutSmallImage()
    {
        miniBufferingImage.gameObject.SetActive(false);
    }

    #endregion

    #region Scrubber : TimeBar

    public void HandleScrubberScrubbed(float val)
    {
        scrubTime = Time.unscaledTime;
        scrubbed = true;

        // Example: with scrollBarSteps 30, a slider value of 15 gives 0.5, shown as half of
        // Duration.
        lastNormalizedScrubTime = val / scrollBarSteps;

        // Only the time labels change while scrubbing; playback hears nothing until Update raises
        // ScrubberReleasedEvent.
        UpdateCurrentTime(lastNormalizedScrubTime * VideoPlayerController.Duration, VideoPlayerController.Duration);
    }
    
    
    /// <summary>
    /// Turns off the first persistent onValueChanged listener while writing the value, so setting
    /// it doesn't invoke that listener, then restores it for runtime only. Example: 0.25 with 30
    /// steps writes 7.5.
    /// </summary>
    public void HandleScrubberSetValueWithoutChangingValueNormalized(float newValue)
    {
        scrollBar.onValueChanged.SetPersistentListenerState(0, UnityEngine.Events.UnityEventCallState.Off);
        scrollBar.value = (newValue * scrollBarSteps);
        scrollBar.onValueChanged.SetPersistentListenerState(0, UnityEngine.Events.UnityEventCallState.RuntimeOnly);
    }
    
    public void UpdateCurrentTime(float time, float duration)
    {
        // This check only logs; the labels below are written regardless.
        if (duration == 0.0f || durationTxt == null || currentTimeTxt == null || scrollBar == null)
        {
            Debug.Log("Exiting before your time");
        }

        // Both arguments are in seconds.
        durationTxt.text = formatTimeString(System.TimeSpan.FromSeconds(duration));
        currentTimeTxt.text = formatTimeString(System.TimeSpan.FromSeconds(time));
    }

    /// <summary>
    /// Shows hours, minutes and seconds only, so days are dropped; for example 3725 s prints
    /// 01:02:05.
    /// </summary>
    public string formatTimeString(System.TimeSpan timeSpan)
    {
        return string.Format("{0:D2}:{1:D2}:{2:D2}",
        timeSpan.Hours,
        timeSpan.Minutes,
        timeSpan.Seconds);
    }

    #endregion

    #region Paused : Resume : Pause

    // Pause Screen : Transition
    public void ShowPausedUI()
    {
        // Only the settled Playing state may start a pause; presses during either transition are
        // ignored.
        if (pausedState != VideoUIPausedState.Playing)
        {
            return;
        }

        if (LeanTween.isTweening(pauseTweenID))
        {
            LeanTween.cancel(pauseTweenID);
        }

        // Title and author keep their previous text when no video data is set.
        if (VideoPlayerController.data != null)
        {
            titleText.text = VideoPlayerController.data.title;
            authorTxt.text = VideoPlayerController.data.author;
        }

        if (UserPressedPauseEvent != null)
            UserPressedPauseEvent();

        MotionControllerInputFancyInControl.instance.ToggleMasterCursorEnableDisable(
            true);

        // Labels show the last rendered time, not a scrub position.
        UpdateCurrentTime(VideoPlayerController.LastRenderTime, VideoPlayerController.Duration);

        Global.CenterObjectWhereUserIsFacingWithCamAtDistance(mainCam, uiDistance, transform);
        pausedObject.SetActive(true);

        // Alpha is reset to 0 before the fade-in so the panel appears from transparent when
        // activated.
        pausedCanvasGroup.alpha = 0.0f;

        // Captured here because TweenPauseCanvasGroupAlpha writes to these materials on every
        // tween step.
        leftMaterial = VideoPlayerController.Instance.VideoLeft.material;
        rightMaterial = VideoPlayerController.Instance.VideoRight.material;

        cachedVideoAlignment = VideoPlayerController.videoAlignment;

        // Set before the tween starts; OnTweenedInPauseScreen moves it to Paused when the 0.35 s
        // fade ends.
        pausedState = VideoUIPausedState.TransitioningPlayingToPaused;
        TweenPauseCanvas(0.0f, 1.0f, true);

        MotionControllerInputFancyInControl.instance.SetSelectedGameObjectTo(playButton.gameObject);

        // Because the state is already TransitioningPlayingToPaused, a spinner shown here uses the
        // small image.
        if (VideoPlayerController.Instance.IsVideoPlayerSeekingOrBuffering())
        {
            EnableDisableBuffering(true);
        }
    }

    public void BackToMenu()
    {
        if (BackMenuEvent != null)
        {
            BackMenuEvent();
        }
    }

    // Resume
    public void HidePausedUI()
    {
        // Resume only from the settled Paused state; a press during the fade-in does nothing.
        if (pausedState != VideoUIPausedState.Paused)
        {
            return;
        }

        if (LeanTween.isTweening(pauseTweenID))
        {
            LeanTween.cancel(pauseTweenID);
        }

        // Kept active through the fade-out; OnTweenedOutPauseScreen deactivates it.
        pausedObject.SetActive(true);

        MotionControllerInputFancyInControl.instance.ToggleMasterCursorEnableDisable(false);

        pausedState = VideoUIPausedState.TransitioningPausedToPlaying;

        if (UserPressedResumeEvent != null)
        {
            UserPressedResumeEvent();
        }

        SFXController.instance.PlayOneShot(SFXController.instance.Select);

        TweenPauseCanvas(1.0f, 0.0f, false);

        // The state is now TransitioningPausedToPlaying, so a spinner shown here is the big one.
        if (VideoPlayerController.Instance.IsVideoPlayerSeekingOrBuffering())
        {
            EnableDisableBuffering(true);
        }
    }

    /// <summary>
    /// The two transitioning values cover the 0.35 s panel fades; buffering code treats each one
    /// like the state it is heading toward.
    /// </summary>
    public enum VideoUIPausedState
    {
        Playing,
        TransitioningPausedToPlaying,
        Paused,
        TransitioningPlayingToPaused
    }

    #region Transition & Tweening

    /// <summary>
    /// The tween id is kept so a later pause or resume can cancel this fade. tweenIn picks the
    /// callback that sets the final state.
    /// </summary>
    public void TweenPauseCanvas(float from, float to, bool tweenIn)
    {
        // The cast gives both branches of the conditional a common System.Action type.
        pauseTweenID = LeanTween.value(gameObject, TweenPauseCanvasGroupAlpha, from, to, 0.35f).setEase(LeanTweenType.easeOutCubic).setOnComplete(
           tweenIn ? OnTweenedInPauseScreen : (System.Action)OnTweenedOutPauseScreen
        ).id;
    }

    public void TweenEyeState(float val)
    {
    }

    public void OnTweenedInEyeState()
    {

    }

    public void OnTweenedOutEyeState()
    {

    }

    public void TweenPauseCanvasGroupAlpha(float val)
    {
        pausedCanvasGroup.alpha = val;

        // Remaps the panel alpha from the 0–1 range onto 1 down to 0.2, and the same value is used
        // for every colour channel including alpha.
        float remappedVal = Global.RemapValue(val, 0, 1, 1, 0.2f);

        Color col = new Color(remappedVal, remappedVal, remappedVal, remappedVal);

        leftMaterial.SetColor("_Color", col);
        rightMaterial.SetColor("_Color", col);
    }

    public void OnTweenedInPauseScreen()
    {
        // Only after the fade-in finishes does HidePausedUI accept a resume.
        pausedState = VideoUIPausedState.Paused;
    }

    public void OnTweenedOutPauseScreen()
    {
        pausedObject.SetActive(false);
        pausedState = VideoUIPausedState.Playing;

        // Both blur effects end disabled once the panel is gone.
        leftBlur.enabled = false;
        rightBlur.enabled = false;
    }

    #endregion

    #endregion

    #endregion

    #region Input Management


    /// <summary>
    /// Checks run in sequence each frame, so one press can reach several branches; opening the
    /// pause screen sets TransitioningPlayingToPaused, which keeps the final Paused branch from
    /// closing it in the same frame.
    /// </summary>
    private void Update()
    {
        if(!controlsEnabled)
        {
            return;
        }

        if (pausedState == VideoUIPausedState.Playing)
        {
            // Show UI
            if (ViveControllerInput.GotAViveButtonDownPressThisFrame() || BridavikInput.AnySelectButtonDown)
            {
                ShowPausedUI();
            }
        }

        if (scrubbed)
        {
            // Uses unscaled time so the 0.25 s settle delay still runs when timeScale is 0.
            if (Time.unscaledTime > scrubTime + 0.25f)
            {
                scrubbed = false;
                if (ScrubberReleasedEvent != null)
                {
                    ScrubberReleasedEvent(lastNormalizedScrubTime);
                }
            }
        }

        // With nothing selected, a vertical press calls ToggleNavOffOn(0.1f) and then puts focus
        // on the play button.
        if (EventSystem.current.currentSelectedGameObject == null)
        {
            if (BridavikInput.VerticalButton)
            {
                ToggleNavOffOn(0.1f);
                MotionControllerInputFancyInControl.instance.SetSelectedGameObjectTo(playButton.gameObject);
            }
        }

        if (BridavikInput.HorizontalButton)
        {
            MotionControllerInputFancyInControl.instance.SetSelectedGameObjectTo(scrollBar.gameObject);
        }

        // Cancel while paused resumes, while playing raises BackMenuEvent, and during a transition
        // only plays the sound.
        if (BridavikInput.CancelButton)
        {
            SFXController.instance.PlayOneShot(SFXController.instance.Cancel, true);

            if (pausedState == VideoUIPausedState.Paused)
            {
                HidePausedUI();
            }
            else if (pausedState == VideoUIPausedState.Playing)
            {
                BackToMenu();
            }
        }

        if (pausedState == VideoUIPausedState.Paused)
        {
            // Hide UI
            if (ViveControllerInput.GotAViveButtonDownPressThisFrame() || BridavikInput.AnySelectButtonDown)
            {
                // A select press resumes only when nothing is selected; otherwise the press is
                // only logged here.
                if (EventSystem.current.currentSelectedGameObject == null)
                {
                    HidePausedUI();
                }
                else
                {
                    Debug.Log("should be playing, but cant cuz current selected is : " + EventSystem.current.currentSelectedGameObject.gameObject.name);
                }
            }
        }
    }

    #endregion
}
