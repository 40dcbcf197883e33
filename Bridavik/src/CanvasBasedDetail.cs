/*
 * Runs the detail screen for one video on a world-space canvas. When the grid reports it is
 * tweening to detail, the screen fills its text from the last selected video, places itself in
 * front of the camera, flies the submitted grid thumbnail onto the splash area and fades its panel
 * in. It also wires an optional countdown. Once a video is set, Update polls the Downloader every
 * frame and swaps which action buttons show and where they sit. Click handlers queue, cancel or
 * delete downloads, with delete and Wi-Fi changes behind ErrorSystem yes/no prompts, or start
 * playback by fading out and loading the video player level.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

/// <summary>
/// Awake and OnDestroy override the base class and chain to it first, so the base setup and
/// teardown still run.
/// </summary>
public class CanvasBasedDetail : ButtonSelectionMutex
{
    /// <summary>
    /// Assigned in Awake, so it refers to whichever instance woke last; read through the instance
    /// property.
    /// </summary>
    private static CanvasBasedDetail _instance;
    /// <summary>
    /// Stays null until SetCurrent receives a video. Update returns early while it is null, but
    /// most other methods dereference data.data directly, so they may only run after a video has
    /// been set.
    /// </summary>
    private VideoData data;

    public TextMeshProUGUI title;
    public TextMeshProUGUI author;
    public TextMeshProUGUI description;

    public Transform splash;
    public Button playStream;
    public Button playDownloaded;
    public Button download;
    public Button cancelDownload;
    public Image circleFill;
    public Button deleteDownload;
    public Button back;
    public Button wifiOnly;
    public CanvasToggleButtonHandler wifiToggleButton;
    public TextMeshProUGUI queuedDownloadText;

    TabbedLayout layout;
    RawImage splashImage;
    public Camera mainCam;

    public CanvasGroup detailViewParent;
    public RawImage detailImageForLerping;
    public RawImage childDownloadedIconForLerping;
    /// <summary>
    /// The start and end values are captured by DoTheThumbnailImageLerp and read on each step of
    /// TweenDetailImage, which also recomputes the start values every call.
    /// </summary>
    Vector3 startPos, endPos;
    Vector2 startSize, endSize;
    Quaternion startRot, endRot;
    RectTransform startingRect;
    RectTransform endingRect;
    RectTransform movableTarget;
    /// <summary>
    /// Distance in front of the camera at which SetCurrent places this canvas.
    /// </summary>
    private static float detailGridDistance = 2.0f;

    public Camera testCamera;

    /// <summary>
    /// The three origins are read once in Awake. SetButtonPosition either restores them or derives
    /// shifted positions from them.
    /// </summary>
    public Vector2 PlayStreamOrigin;
    public Vector2 DownloadOrigin;
    public Vector2 BackToMenuOrigin;
    public CanvasCountdown countdownScript;
    GameObject cachedGridCurrentSelectedGameobject;
    /// <summary>
    /// True between a countdown start and its end. It makes SetButtonPosition move the back button
    /// into the download slot.
    /// </summary>
    bool countingDownToStart = false;
    float TimeSinceLastCheck;
    float buttonResetPos = 1.5f;
    RectTransform thisRectTransform;

    /// <summary>
    /// The last state applied to the buttons. SetDownloadStateOfButtons uses it to skip work when
    /// the state has not changed, unless the call forces a refresh.
    /// </summary>
    DownloadState cachedDownloadState = DownloadState.NotDownloaded;

    public static CanvasBasedDetail instance
    {
        get { return _instance; }
    }

    public override void Awake()
    {
        base.Awake();

        queuedDownloadText.gameObject.SetActive(false);
        _instance = this;
        // These must be read before SetButtonPosition ever moves a button, since every later
        // layout is computed from these values.
        PlayStreamOrigin = playStream.transform.GetComponent<RectTransform>().anchoredPosition;
        DownloadOrigin = download.transform.GetComponent<RectTransform>().anchoredPosition;
        BackToMenuOrigin = back.transform.GetComponent<RectTransform>().anchoredPosition;

        thisRectTransform = GetComponent<RectTransform>();

        // The panel starts hidden and fully transparent. TweenEntireCanvas raises its alpha when
        // detail opens.
        detailViewParent.gameObject.SetActive(false);
        detailViewParent.alpha = 0;

        detailImageForLerping.gameObject.SetActive(false);
        childDownloadedIconForLerping.gameObject.SetActive(false);

        if (mainCam == null)
        {
            mainCam = Camera.main;
        }

        splashImage = splash.GetComponent<RawImage>();
        // The splash image itself is made transparent; the moving detailImageForLerping is what
        // shows over its place.
        splashImage.color = Color.clear;

        // These subscriptions are to static events and are removed in OnDestroy, so the two lists
        // must stay matched.
        CanvasBasedGrid.OnChangingGridState += OnChangingGridScene;
        CanvasBasedGrid.OnChangedGridState += OnChangedGridScene;
        Downloader.DownloadCanceledEvent += DownloadCanceled;
        Downloader.DownloadCompleteEvent += DownloadCompleted;
        Downloader.DownloadDeletedEvent += DownloadDeleted;

        if (wifiToggleButton != null)
        {
            // Starts the toggle from the Downloader's stored Wi-Fi-only setting.
            wifiToggleButton.toggled = Downloader.GetWiFiOnly();
        }
    }

    /// <summary>
    /// Acts only while tweening back to the grid. It passes 1 - val so the thumbnail runs from the
    /// splash back to the tile; for example, val 0.25 gives TweenDetailImage(0.75), still three
    /// quarters of the way toward the detail position.
    /// </summary>
    void OnChangingGridScene(CanvasBasedGrid.GridState newGridState, float val)
    {
        if (newGridState == CanvasBasedGrid.GridState.isTweeningToGrid)
        {
            TweenDetailImage(1 - val);
        }
    }

    /// <summary>
    /// If the last selection came from the motion controller, the selection is cleared. Otherwise
    /// the back button gets focus so directional input has a starting point.
    /// </summary>
    public void SetSelectedGameobjectForDetailView()
    {
        if (MotionControllerInputFancyInControl.instance.lastSelectedFromMotionController)
        {
            MotionControllerInputFancyInControl.instance.SetSelectedGameObjectTo(null);
        }
        else
        {
            MotionControllerInputFancyInControl.instance.SetSelectedGameObjectTo(back.gameObject);
        }
    }

    public void SetSelectedGameobjectForGrid()
    {
        StartCoroutine(SetSelectedGameObjectForGridMomentarily());
    }

    /// <summary>
    /// Restores the tile that opened this view after 0.1 seconds. Nothing is selected if no tile
    /// was cached.
    /// </summary>
    IEnumerator SetSelectedGameObjectForGridMomentarily()
    {
        yield return new WaitForSeconds(.1f);
        if (cachedGridCurrentSelectedGameobject != null)
        {
            MotionControllerInputFancyInControl.instance.SetSelectedGameObjectTo(cachedGridCurrentSelectedGameobject);
        }        
    }

    /// <summary>
    /// Hooked to both OnCountdownStarted and OnCountdownEndEnded, so either event hides every
    /// button except back.
    /// </summary>
    private void CountdownStarted()
    {
        countingDownToStart = true;
        SetStateBackToMenuOnly();
    }

    /// <summary>
    /// Passes true so the buttons are rebuilt even when the cached download state has not changed.
    /// </summary>
    private void CountdownEnded()
    {
        countingDownToStart = false;
        SetDownloadStateOfButtons(true);
    }

    void OnChangedGridScene(CanvasBasedGrid.GridState newGridState)
    {
        if (newGridState == CanvasBasedGrid.GridState.isTweeningToDetail)
        {
            // Input stays off for the whole tween and is switched back on only when the state
            // reaches Detail.
            detailViewParent.blocksRaycasts = false;
            circleFill.fillAmount = 0;
            detailViewParent.gameObject.SetActive(true);
            CanvasBasedGrid.Instance.ToggleUINav(false);
            // SetCurrent must run before DoTheThumbnailImageLerp and StartCountdown, because both
            // read data.
            SetCurrent(CanvasBasedGrid.lastSelectedVideoData);
            
            // Kept so that returning to the grid can reselect the tile the user came from.
            cachedGridCurrentSelectedGameobject = CanvasTile.gridItemSubmitted.gameObject;
            DoTheThumbnailImageLerp();
            // Fades the panel from 0 to 1 after a 0.25 second delay, running alongside the
            // thumbnail flight.
            TweenEntireCanvas(0, 1, .25f, true);
            

            // One handler of each kind is added on every entry to detail and removed in the
            // isTweeningToGrid branch, so entries and exits must stay paired.
            if (countdownScript != null)
            {
                countingDownToStart = false;
                countdownScript.OnCountdownStarted += CountdownStarted;
                countdownScript.OnCountdownStartEnded += CountdownEnded;
                countdownScript.OnCountdownEndEnded += CountdownStarted;
                countdownScript.StartCountdown(data.data);
            }

            // Forced because cachedDownloadState may still hold the previous video's state.
            SetDownloadStateOfButtons(true);
            UpdateDownloadStatusQueued();
        }
        else if (newGridState == CanvasBasedGrid.GridState.isTweeningToGrid)
        {
            if (countdownScript != null)
            {
                countdownScript.OnCountdownStarted -= CountdownStarted;
                countdownScript.OnCountdownStartEnded -= CountdownEnded;
                countdownScript.OnCountdownEndEnded -= CountdownStarted;
                countdownScript.EndCountdown();
            }
            // Refreshes the downloaded badge before the thumbnail flies back to its tile.
            SetChildDownloadedIconVisibleState();
            detailViewParent.blocksRaycasts = false;
            SetSelectedGameobjectForGrid();
            detailImageForLerping.gameObject.SetActive(true);
            CanvasBasedGrid.Instance.ToggleUINav(true);
            // Fades out with no delay; the completion callback then deactivates the panel.
            TweenEntireCanvas(1, 0, 0, false);
        }
        else if (newGridState == CanvasBasedGrid.GridState.Grid)
        {
            detailImageForLerping.gameObject.SetActive(false);
            detailViewParent.gameObject.SetActive(false);
        }
        else if (newGridState == CanvasBasedGrid.GridState.Detail)
        {
            // The panel accepts raycasts only once fully in Detail.
            detailViewParent.blocksRaycasts = true;
            SetSelectedGameobjectForDetailView();
        }
    }

    /// <summary>
    /// Records the submitted tile's and the splash's size, canvas-local position and rotation. It
    /// loads the grid and detail thumbnails into the material's two texture slots with the blend at
    /// 0 and snaps the image onto the tile. It then tweens 0 to 1 over 0.5 seconds with
    /// easeOutExpo, so the image moves, resizes, turns and crossfades onto the splash.
    /// </summary>
    public void DoTheThumbnailImageLerp()
    {
        startingRect = CanvasTile.gridItemSubmitted.GetComponent<RectTransform>();
        endingRect = splashImage.GetComponent<RectTransform>();
        movableTarget = detailImageForLerping.GetComponent<RectTransform>();

        startSize = new Vector2(startingRect.GetWidth(), startingRect.GetHeight());
        endSize = new Vector2(endingRect.GetWidth(), endingRect.GetHeight());

        // Both positions are converted into this canvas's local space so TweenDetailImage can
        // assign them as anchoredPosition3D.
        startPos = thisRectTransform.InverseTransformPoint(startingRect.position);
        endPos = thisRectTransform.InverseTransformPoint(endingRect.position);

        startRot = startingRect.rotation;
        endRot = endingRect.rotation;
  
        // The as casts yield null if the cached textures are not Texture2D.
        Texture2D gridThumb = BridavikCaching2.GetVideoThumbIcon(data.data.id) as Texture2D;
        Texture2D detailThumb = BridavikCaching2.GetVideoDetailIcon(data.data.id) as Texture2D;

        detailImageForLerping.texture = gridThumb;
        detailImageForLerping.material.SetTexture("_MainTex", gridThumb);
        detailImageForLerping.material.SetTexture("_MainTex2", detailThumb);
        detailImageForLerping.material.SetFloat("_Brightness", 1);
        detailImageForLerping.material.SetFloat("_OutlineMix", 1);
        detailImageForLerping.material.SetFloat("_TexBlend", 0);
        detailImageForLerping.gameObject.SetActive(true);
        
        SetChildDownloadedIconVisibleState();
        // Snaps the image to the tile before the tween starts, so the first frame does not show a
        // stale position.
        TweenDetailImage(0);

        LeanTween.value(this.gameObject, TweenDetailImage, 0, 1, .5f).setEase(LeanTweenType.easeOutExpo);
    }

    /// <summary>
    /// Does nothing until DoTheThumbnailImageLerp has set movableTarget. At val 0 the image sits on
    /// the tile with the grid thumbnail; at 1 it sits on the splash with the detail thumbnail. At
    /// 0.5 it is halfway in position, size and rotation, the texture blend is 0.5 and the badge
    /// brightness is 0.5.
    /// </summary>
    public void TweenDetailImage(float val)
    {
        if (detailImageForLerping == null || movableTarget == null)
        {
            return;
        }
        detailImageForLerping.material.SetFloat("_TexBlend", val);
        childDownloadedIconForLerping.material.SetFloat("_Brightness", 1 - val);

        // The start values are re-read on every step so the image follows the tile wherever it
        // currently is.
        startPos = thisRectTransform.InverseTransformPoint(startingRect.position);
        startRot = startingRect.rotation;

        movableTarget.anchoredPosition3D = Vector3.Lerp(startPos, endPos, val);
        movableTarget.SetSize(Vector2.Lerp(startSize, endSize, val));
        movableTarget.rotation = Quaternion.Slerp(startRot, endRot, val);
    }

    public void TweenEntireCanvas(float from, float to, float delay, bool tweenedIn)
    {
        // The cast gives the conditional expression a common delegate type. tweenedIn picks the
        // callback that runs when the 0.5 second alpha tween ends.
        Action complete =  tweenedIn ? TweenedTextAndSuchCanvasIn : (Action)TweenedTextAndSuchCanvasOut;
        LeanTween.value(this.gameObject, TweenCanvasAlpha, from, to, .5f).setDelay(delay).setEase(LeanTweenType.easeOutExpo).setOnComplete(complete);
    }

    public void TweenedTextAndSuchCanvasIn()
    {
    }

    /// <summary>
    /// Runs after the fade-out finishes and hides the panel.
    /// </summary>
    public void TweenedTextAndSuchCanvasOut()
    {
        detailViewParent.gameObject.SetActive(false);
    }

    public void TweenCanvasAlpha(float val)
    {
        detailViewParent.alpha = val;
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        CanvasBasedGrid.OnChangingGridState -= OnChangingGridScene;
        CanvasBasedGrid.OnChangedGridState -= OnChangedGridScene;
        Downloader.DownloadCanceledEvent -= DownloadCanceled;
        Downloader.DownloadCompleteEvent -= DownloadCompleted;
        Downloader.DownloadDeletedEvent -= DownloadDeleted;
    }

    public void DownloadDeleted(int id)
    {
    }

    /// <summary>
    /// Only the queue text is refreshed here. The buttons switch to the downloaded layout through
    /// the polling in Update.
    /// </summary>
    public void DownloadCompleted(int id)
    {
        UpdateDownloadStatusQueued();        
    }

    /// <summary>
    /// Runs only while detail is shown or opening. The queue position is the Downloader index plus
    /// one. For example, with 3 active items, index 0 shows "1/3 - Downloading" and index 2 shows
    /// "3/3 - Queued". With fewer than two items the text is hidden.
    /// </summary>
    public void UpdateDownloadStatusQueued()
    {
        if (CanvasBasedGrid.gridState == CanvasBasedGrid.GridState.Detail || CanvasBasedGrid.gridState == CanvasBasedGrid.GridState.isTweeningToDetail)
        {
            int queuedCount = Downloader.GetNumberOfCurrentlyDownloadingItems();
            int queuePosition = Downloader.GetPositionOfDownloaderIndex(data.data.id) + 1;
            
            if (queuedCount > 1)
            {
                if (queuePosition == 1)
                {
                    queuedDownloadText.text = queuePosition + "/" + queuedCount + " - Downloading";
                }
                else
                {
                    queuedDownloadText.text = queuePosition + "/" + queuedCount + " - Queued";
                    
                }
                queuedDownloadText.gameObject.SetActive(true);
            }
            else
            {
                queuedDownloadText.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// The id is not compared with the shown video, so any cancellation resets this view's ring and
    /// buttons.
    /// </summary>
    public void DownloadCanceled(int id)
    {
        UpdateDownloadStatusQueued();
        circleFill.fillAmount = 0;
        SetStateStream();
    }

    /// <summary>
    /// Download and stream buttons each appear only if the video offers that option. Back is never
    /// touched by the state methods.
    /// </summary>
    public void SetStateStream()
    {
        playDownloaded.gameObject.SetActive(false);
        deleteDownload.gameObject.SetActive(false);
        cancelDownload.gameObject.SetActive(false);
        download.gameObject.SetActive(data.DownloadAvailable);
        playStream.gameObject.SetActive(data.StreamingAvailable);
        SetButtonPosition();
    }

    /// <summary>
    /// Leaves only the back button visible.
    /// </summary>
    public void SetStateBackToMenuOnly()
    {
        playDownloaded.gameObject.SetActive(false);
        deleteDownload.gameObject.SetActive(false);
        cancelDownload.gameObject.SetActive(false);
        download.gameObject.SetActive(false);
        playStream.gameObject.SetActive(false);
        SetButtonPosition();
    }

    /// <summary>
    /// Passing true restores every origin. Otherwise the layout depends on the countdown and on
    /// availability. With streaming only and PlayStreamOrigin (-200, -50), stream moves to (-100,
    /// -50) and back to half its x. With downloading only, the download-slot buttons sit at
    /// DownloadOrigin.x - BackToMenuOrigin.x/2. In the countdown branch and the single-option
    /// branches, buttons that are not listed keep their previous positions.
    /// </summary>
    public void SetButtonPosition(bool overridePositionToDefault = false)
    {   
        if (overridePositionToDefault)
        {
            playDownloaded.GetComponent<RectTransform>().anchoredPosition = PlayStreamOrigin;
            playStream.GetComponent<RectTransform>().anchoredPosition = PlayStreamOrigin;
            cancelDownload.GetComponent<RectTransform>().anchoredPosition = DownloadOrigin;
            deleteDownload.GetComponent<RectTransform>().anchoredPosition = DownloadOrigin;
            download.GetComponent<RectTransform>().anchoredPosition = DownloadOrigin;
            back.GetComponent<RectTransform>().anchoredPosition = BackToMenuOrigin;
        }
        else
        {
            if (countingDownToStart == true)
            {
                back.GetComponent<RectTransform>().anchoredPosition = DownloadOrigin;
            }
            else if (data.StreamingAvailable && !data.DownloadAvailable)
            {
                playStream.GetComponent<RectTransform>().anchoredPosition = new Vector2(PlayStreamOrigin.x / 2, PlayStreamOrigin.y);
                back.GetComponent<RectTransform>().anchoredPosition = new Vector2(BackToMenuOrigin.x / 2, BackToMenuOrigin.y);
            }
            else if (data.DownloadAvailable && !data.StreamingAvailable)
            {
                deleteDownload.GetComponent<RectTransform>().anchoredPosition = new Vector2(DownloadOrigin.x - (BackToMenuOrigin.x / 2), DownloadOrigin.y);
                cancelDownload.GetComponent<RectTransform>().anchoredPosition = new Vector2(DownloadOrigin.x - (BackToMenuOrigin.x / 2), DownloadOrigin.y);
                download.GetComponent<RectTransform>().anchoredPosition = new Vector2(DownloadOrigin.x - (BackToMenuOrigin.x / 2), DownloadOrigin.y);
                back.GetComponent<RectTransform>().anchoredPosition = new Vector2(BackToMenuOrigin.x / 2, BackToMenuOrigin.y);
            }
            else
            {
                playDownloaded.GetComponent<RectTransform>().anchoredPosition = PlayStreamOrigin;
                playStream.GetComponent<RectTransform>().anchoredPosition = PlayStreamOrigin;
                cancelDownload.GetComponent<RectTransform>().anchoredPosition = DownloadOrigin;
                deleteDownload.GetComponent<RectTransform>().anchoredPosition = DownloadOrigin;
                download.GetComponent<RectTransform>().anchoredPosition = DownloadOrigin;
                back.GetComponent<RectTransform>().anchoredPosition = BackToMenuOrigin;
            }
        }
     }

    public void SetStateDownloading()
    {
        playDownloaded.gameObject.SetActive(false);
        deleteDownload.gameObject.SetActive(false);
        download.gameObject.SetActive(false);
        cancelDownload.gameObject.SetActive(true);
        playStream.gameObject.SetActive(false);
        SetButtonPosition();
    }

    /// <summary>
    /// Forces the default layout whatever the availability flags say.
    /// </summary>
    public void SetStateDownloaded()
    {
        download.gameObject.SetActive(false);
        playStream.gameObject.SetActive(false);
        cancelDownload.gameObject.SetActive(false);
        deleteDownload.gameObject.SetActive(true);
        playDownloaded.gameObject.SetActive(true);
        SetButtonPosition(true);
    }

    /// <summary>
    /// firstTime skips the cache check; otherwise nothing happens when the state has not changed.
    /// In the downloading states the ring moves toward the reported progress by a Time.deltaTime
    /// fraction of the gap. For example, fill 0.2, status 0.6 and delta 0.016 give 0.2064.
    /// </summary>
    public void SetDownloadStateOfButtons(bool firstTime = false)
    {
        DownloadState downloadState = Downloader.GetDownloadState(data.data.id);

        if (firstTime == true)
        {
        }
        else if (cachedDownloadState == downloadState)
        {
            return;
        }

        cachedDownloadState = downloadState;

        if (downloadState == DownloadState.NotDownloaded)
        {
            SetStateStream();
        }
        else if (downloadState == DownloadState.Downloading || downloadState == DownloadState.SetToDownload)
        {
            circleFill.fillAmount = Mathf.Lerp(circleFill.fillAmount, Downloader.GetDownloadStatus(data.data.id), Time.deltaTime);
            SetStateDownloading();
        }
        else if (downloadState == DownloadState.Downloaded)
        {
            circleFill.fillAmount = 0;
            SetStateDownloaded();
            // Update passes false for Downloaded, and an unchanged state returns early, so this
            // runs only when a download completes. Focus then moves to the play-downloaded button
            // if detail is showing.
            if (firstTime == false)
            {
                if (CanvasBasedGrid.gridState == CanvasBasedGrid.GridState.Detail)
                {
                    Debug.Log("successfully downloaded.");
                    MotionControllerInputFancyInControl.instance.SetSelectedGameObjectTo(playDownloaded.gameObject);
                }
            }
        }
        else if (downloadState == DownloadState.Canceling)
        {
            circleFill.fillAmount = 0;
            SetStateStream();
        }
    }

    /// <summary>
    /// Repositions the canvas in front of the camera even when data is null. A null argument keeps
    /// the previous video and text.
    /// </summary>
    public void SetCurrent(VideoData data)
    {
        Global.CenterObjectWhereUserIsFacingWithCamAtDistance(mainCam, detailGridDistance, transform);
                
        if (data == null)
        {
            return;
        }
                
        this.data = data;
        
        title.text = data.Title;
        author.text = data.Author;
        description.text = data.Description;

        SetChildDownloadedIconVisibleState();
    }

    /// <summary>
    /// Brightness is reset to 1 because TweenDetailImage dims the badge as the image moves toward
    /// the splash.
    /// </summary>
    public void SetChildDownloadedIconVisibleState()
    {
        if (Downloader.GetDownloaded(data.data.id) == true)
        {
            childDownloadedIconForLerping.gameObject.SetActive(true);
            childDownloadedIconForLerping.material.SetFloat("_Brightness", 1);
        }
        else
        {
            childDownloadedIconForLerping.gameObject.SetActive(false);
        }
    }    

    void Update()
    {
        if (data == null)
        {
            return;
        }
        if (CanvasBasedGrid.gridState == CanvasBasedGrid.GridState.Detail && BridavikInput.ErrorMode == false)
        {
            // In Detail and outside error mode, when nothing active is selected, a directional
            // press selects play-stream if it is visible, else play-downloaded.
            if (EventSystem.current.currentSelectedGameObject == null || EventSystem.current.currentSelectedGameObject.activeSelf == false)
            {
                if (BridavikInput.HorizontalButton || BridavikInput.VerticalButton)
                {
                    ToggleNavOffOn(.1f);
                    MotionControllerInputFancyInControl.instance.SetSelectedGameObjectTo(playStream.gameObject.activeSelf ? playStream.gameObject : playDownloaded.gameObject);
                }
            }
        }
        DownloadState downloadState = Downloader.GetDownloadState(data.data.id);
        // True forces a refresh every frame while downloading, queued or canceling, so the ring
        // keeps advancing. Other states refresh only on change.
        SetDownloadStateOfButtons(downloadState == DownloadState.Downloading || downloadState == DownloadState.SetToDownload || downloadState == DownloadState.Canceling);
    }

    void OnFadeComplete()
    {
        // Unsubscribes first so the level load runs once for this fade.
        FadeController.FadeCompleteEvent -= OnFadeComplete;
        TransitionController.NextLevel = global::Levels.VideoPlayer;
        TransitionController.TransitionSceneLoader();        
    }

    public void ClickedStreamButton()
    {
        // If the stream has an audio entry that is not yet downloaded, the audio download starts,
        // and playback begins regardless.
        if(data.data.streaming.audio != null && ContentDownloader.IsAudioDownloaded(data.data.id) == false)
        {
            ContentDownloader.DownloadAudio(data.data.id);
        }
        HandleVideoPlay();
    }

    public void ClickedDownloadButton()
    {
        DownloadState downloadState = Downloader.GetDownloadState(data.data.id);
        // Queuing is allowed only from NotDownloaded or Canceling. Afterwards focus moves to the
        // cancel button, which is now visible.
        if (downloadState == DownloadState.NotDownloaded || downloadState == DownloadState.Canceling)
        {
            Debug.Log("+++++++++++++++++++++++Adding video to downloader queue+++++++++++++++++++++++++");
            Downloader.AddItem(data.data.id);
            SetStateDownloading();        
            MotionControllerInputFancyInControl.instance.SetSelectedGameObjectTo(cancelDownload.gameObject);
            UpdateDownloadStatusQueued();            
        }
    }

    public void ClickedCancelDownloadButton()
    {
        DownloadState downloadState = Downloader.GetDownloadState(data.data.id);
        // Acts only on downloading or queued items, then shows the stream layout and focuses
        // download.
        if (downloadState == DownloadState.Downloading || downloadState == DownloadState.SetToDownload)
        {
            Downloader.CancelDownload(data.data.id);
            SetStateStream();
            MotionControllerInputFancyInControl.instance.SetSelectedGameObjectTo(download.gameObject);
        }
    }

    public void ClickedDeleteDownloadButton()
    {
        DownloadState downloadState = Downloader.GetDownloadState(data.data.id);
        if (downloadState == DownloadState.Downloaded)
        {
            // The yes and no handlers each remove both subscriptions, so every prompt leaves no
            // handler behind whichever answer is picked.
            ErrorSystem.ErrorDownloadYesSelectedHandler += DownloadAreYouSureYesSelected;
            ErrorSystem.ErrorDownloadNoSelectedHandler += DownloadAreYouSureNoSelected;
            ErrorSystem.ReportError(ErrorType.DownloadAreYouSure, null, 1.0f);
        }
    }

    public void DownloadAreYouSureYesSelected()
    {        
        ErrorSystem.ErrorDownloadYesSelectedHandler -= DownloadAreYouSureYesSelected;
        ErrorSystem.ErrorDownloadNoSelectedHandler -= DownloadAreYouSureNoSelected;
        Downloader.DeleteDownload(data.data.id);    
        SetStateStream();
        // After deletion, focus goes to download if offered, otherwise to play-stream.
        if (data.DownloadAvailable)
        {
            MotionControllerInputFancyInControl.instance.SetSelectedGameObjectTo(download.gameObject);
        }
        else if (data.StreamingAvailable)
        {
            MotionControllerInputFancyInControl.instance.SetSelectedGameObjectTo(playStream.gameObject);
        }
    }

    public void DownloadAreYouSureNoSelected()
    {
        ErrorSystem.ErrorDownloadYesSelectedHandler -= DownloadAreYouSureYesSelected;
        ErrorSystem.ErrorDownloadNoSelectedHandler -= DownloadAreYouSureNoSelected;
    }

    public void ClickedPlayDownloadedButton()
    {        
        HandleVideoPlay();
    }

    public void ClickedWifiOnlyButton(CanvasToggleButtonHandler sender)
    {
        // Removing before adding keeps at most one subscription per handler, however often the
        // toggle is pressed.
        ErrorSystem.ErrorWiFiOnlyOffYesSelectedHandler -= WifiOnlyOffAreYouSureYesSelected;
        ErrorSystem.ErrorWiFiOnlyOffYesSelectedHandler += WifiOnlyOffAreYouSureYesSelected;
        ErrorSystem.ErrorWiFiOnlyOffNoSelectedHandler -= WifiOnlyOffAreYouSureNoSelected;
        ErrorSystem.ErrorWiFiOnlyOffNoSelectedHandler += WifiOnlyOffAreYouSureNoSelected;
        ErrorSystem.ReportError(ErrorType.WifiOnlyOffAreYouSure, null, 1.0f);
        // The prompt appears whatever the toggle's state. A yes answer turns Wi-Fi-only off and a
        // no answer turns it back on, each saving the value to the Downloader.
        sender.RefreshButtonState();
    }

    public void WifiOnlyOffAreYouSureYesSelected()
    {
        ErrorSystem.ErrorWiFiOnlyOffYesSelectedHandler -= WifiOnlyOffAreYouSureYesSelected;
        ErrorSystem.ErrorWiFiOnlyOffNoSelectedHandler -= WifiOnlyOffAreYouSureNoSelected;
        wifiToggleButton.toggled = false;
        Downloader.SetWiFiOnly(wifiToggleButton.toggled);
        wifiToggleButton.RefreshButtonState();
    }

    public void WifiOnlyOffAreYouSureNoSelected()
    {
        ErrorSystem.ErrorWiFiOnlyOffYesSelectedHandler -= WifiOnlyOffAreYouSureYesSelected;
        ErrorSystem.ErrorWiFiOnlyOffNoSelectedHandler -= WifiOnlyOffAreYouSureNoSelected;
        wifiToggleButton.toggled = true;
        Downloader.SetWiFiOnly(wifiToggleButton.toggled);
        wifiToggleButton.RefreshButtonState();
    }

    public void HandleVideoPlay()
    {
        // Sets category to the literal text "null", not a null reference. The scene change itself
        // happens in OnFadeComplete once the fade-out ends.
        VideoPlayerController.category = "null";
        VideoPlayerController.InitVideo(data.data.id);
        SFXController.instance.PlayOneShot(SFXController.instance.Select);
        FadeController.FadeCompleteEvent += OnFadeComplete;
        FadeController.instance.FadeOut();  
    }
}
