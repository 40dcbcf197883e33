/*
 * A base MonoBehaviour that plays a video on two renderers, one per eye, while the playback state
 * lives in static fields that subclasses and other scenes share. InitVideo picks a downloaded file
 * or a stream for an id and stores the path, the data and the format. ResetVideoAlignment turns
 * that format into a texture offset and scale for each eye. The Start coroutine registers the
 * instance, pushes those values into the eye materials and subscribes to the playback UI events,
 * so InitVideo has to run first for its alignment to show. Subclasses override Play, Pause,
 * JumpToTime and Stop, while the exit path fades out, stops, and then loads the Home level.
 */
#pragma warning disable 108
using UnityEngine;
using System.Collections;
using UnityEngine.VR;

public class VideoPlayerController : MonoBehaviour
{
    [SerializeField]
    private static Texture2D _nullTexture;
    [SerializeField]
    private static Texture2D _nullTextureUV;
    /// <summary>
    /// Builds the texture on first use: 4x4 ARGB32 with no mipmaps, every pixel transparent black.
    /// Apply uploads the pixels. The static cache is reused until Unity reports the object as null,
    /// for example after it is destroyed.
    /// </summary>
    public static Texture2D nullTexture
    {
        get
        {
            if( _nullTexture == null )
            {
                 _nullTexture = new Texture2D( 4, 4, TextureFormat.ARGB32, false );
                var pix = new Color[ _nullTexture.width * _nullTexture.height ];
         
                for ( int i = 0; i < pix.Length; ++i ) {
                   pix[i] = new Color( 0, 0, 0, 0 );
                }
         
                _nullTexture.SetPixels( pix );
                _nullTexture.Apply();
            } 
      
            return _nullTexture;
        }
    }

    /// <summary>
    /// Built the same way as nullTexture, but every channel, alpha included, is 0.5.
    /// </summary>
    public static Texture2D nullTextureUV
    {
        get
        {
            if( _nullTextureUV == null )
            {
                _nullTextureUV = new Texture2D( 4, 4, TextureFormat.ARGB32, false );
                var pix = new Color[ _nullTextureUV.width * _nullTextureUV.height ];
         
                for ( int i = 0; i < pix.Length; ++i ) {
                   pix[i] = new Color( 0.5f, 0.5f, 0.5f, 0.5f );
                }
         
                _nullTextureUV.SetPixels( pix );
                _nullTextureUV.Apply();
            } 
      
            return _nullTextureUV;
        }
    }

    #region static access
    /// <summary>
    /// Start writes this with the most recently started controller; Instance only reads it.
    /// </summary>
    public static VideoPlayerController _instance = null;

    public static VideoPlayerController Instance {
        get { return VideoPlayerController._instance; }
    }

    public static VideoAlignment videoAlignment;
    /// <summary>
    /// Texture-space offset and scale per eye. ResetVideoAlignment writes them and
    /// ApplyTextureScaleAndOffset copies them to the materials.
    /// </summary>
    public static Vector2 leftEyeOffset = new Vector2(0, 0);
    public static Vector2 leftEyeScale = new Vector2(1, 1);

    public static Vector2 rightEyeOffset = new Vector2(0, 0);
    public static Vector2 rightEyeScale = new Vector2(1, 1);

    /// <summary>
    /// Seconds. It stays 0 until SetDurationInSeconds runs, and the time setters and Pause check it
    /// for that.
    /// </summary>
    protected static float _Duration = 0;
    public static float Duration {
        get {
            return VideoPlayerController._Duration;
        }
    }

    /// <summary>
    /// Seconds. It only changes through SetTimeInSeconds, which skips the update while _Duration is
    /// 0.
    /// </summary>
    protected static float _LastRenderTime = 0;
    public static float LastRenderTime
    {
        get {
            return VideoPlayerController._LastRenderTime;
        }
    }

    /// <summary>
    /// InitVideo overwrites this with a local path or the streamed value from the video data.
    /// </summary>
    public static string video = "/output4k.mp4";
    public static string contentID = string.Empty;
    public static string category = string.Empty;
    protected static AUDIOPLAYERFORMAT AudioFormat;
    protected static bool jumpingToTime = false;
    protected static bool buffering = false;
    protected static bool mounted = true;
    protected static bool scrubbing = false;
    public static bool updateVideoStart = false;
    public static bool playing = false;
    public static bool active = false;
    public static bool stereo = true;

    public static bool exiting = false;	//pertains to whether we're quitting to home
    /// <summary>
    /// InitVideo resets this to false. Update only exits at end of stream while it is true.
    /// </summary>
    public static bool videoShouldStopped = false;
    public static bool initialized = false;
    /// <summary>
    /// A one-frame signal: Update clears it every frame whether or not it caused an exit.
    /// </summary>
    public static bool endOfStream = false;
    public static BRIDAVIK_VIDEODATA data;
    public static VideoPlayerState videoState;

    /// <summary>
    /// Update clamps this to between 0 and just under VideoLength.
    /// </summary>
    public int CurrentTime;
    public int VideoLength;    
    public AnimationCurve ScaleCurve;

    public static bool videoIsStreaming = false; 

    public Renderer VideoLeft;
    public Renderer VideoRight;
    public MirrorPosition VideoLeftMacro;
    public MirrorPosition VideoRightMacro;

    /// <summary>
    /// Written by xzGain from the mirrored transform's yaw.
    /// </summary>
    protected float _zGain;
    protected float _xGain;

    /// <summary>
    /// Stops a second WaitForExit from loading the Home level twice.
    /// </summary>
    private bool alreadyWaiting = false;

    /// <summary>
    /// The base version only logs a warning and returns false, so real seek or buffer state comes
    /// from an override.
    /// </summary>
    virtual public bool IsVideoPlayerSeekingOrBuffering() {
        Debug.LogWarning("fired from somewhere it shouldn't be! implement this method, don't call it directly on the parent class!");
        return false;
    }

    /// <summary>
    /// Unknown strings, null included, match no comparison and fall back to MONO.
    /// </summary>
    public static void ResetVideoAlignment(string videoAlignmentString)
    {
        Debug.Log(videoAlignmentString);

        if (videoAlignmentString == "mono")
        {
            VideoPlayerController.videoAlignment = VideoAlignment.MONO;
        }
        else if (videoAlignmentString == "mono_left_only")
        {
            VideoPlayerController.videoAlignment = VideoAlignment.MONO_LEFT_ONLY;
        }
        else if (videoAlignmentString == "mono_right_only")
        {
            VideoPlayerController.videoAlignment = VideoAlignment.MONO_RIGHT_ONLY;
        }
        else if (videoAlignmentString == "mono_top_only") {
            VideoPlayerController.videoAlignment = VideoAlignment.MONO_TOP_ONLY;
        }
        else if (videoAlignmentString == "mono_bottom_only") {
            VideoPlayerController.videoAlignment = VideoAlignment.MONO_BOTTOM_ONLY;
        }
        else if (videoAlignmentString == "stereo_left_right")
        {
            VideoPlayerController.videoAlignment = VideoAlignment.STEREO_LR;
        }
        else if (videoAlignmentString == "stereo_top_bottom")
        {
            VideoPlayerController.videoAlignment = VideoAlignment.STEREO_TB;
        }
        else {
            VideoPlayerController.videoAlignment = VideoAlignment.MONO;
        }

        // Every format starts from the full frame, so MONO and any alignment without its own
        // branch below map both eyes to the whole texture.
        VideoPlayerController.leftEyeOffset = new Vector2(0, 0);
        // Resetting here means a stereo format never leaks its half-frame values into a later mono
        // call.
        VideoPlayerController.leftEyeScale = new Vector2(1, 1);
        VideoPlayerController.rightEyeOffset = new Vector2(0, 0);
        VideoPlayerController.rightEyeScale = new Vector2(1, 1);

        // STEREO_LR samples the left half of the frame for the left eye and the right half for the
        // right eye.
        if (VideoPlayerController.videoAlignment == VideoAlignment.STEREO_LR)
        {
            VideoPlayerController.leftEyeOffset = new Vector2(0, 0);
            VideoPlayerController.leftEyeScale = new Vector2(0.5f, 1f);

            VideoPlayerController.rightEyeOffset = new Vector2(0.5f, 0f);
            VideoPlayerController.rightEyeScale = new Vector2(0.5f, 1f);

        }
        else if (VideoPlayerController.videoAlignment == VideoAlignment.STEREO_TB)
        {
            // Top-bottom: the left eye samples v 0 to 0.5 and the right eye v 0.5 to 1, each at
            // half height.
            VideoPlayerController.leftEyeOffset = new Vector2(0, 0);
            VideoPlayerController.leftEyeScale = new Vector2(1, 0.5f);

            VideoPlayerController.rightEyeOffset = new Vector2(0, 0.5f);
            VideoPlayerController.rightEyeScale = new Vector2(1, 0.5f);
        }
        else if (VideoPlayerController.videoAlignment == VideoAlignment.MONO_RIGHT_ONLY)
        {
            // Both eyes sample the same right half, u 0.5 to 1, so both see one image.
            VideoPlayerController.leftEyeOffset = new Vector2(0.5f, 0);
            VideoPlayerController.leftEyeScale = new Vector2(0.5f, 1f);

            VideoPlayerController.rightEyeOffset = new Vector2(0.5f, 0);
            VideoPlayerController.rightEyeScale = new Vector2(0.5f, 1f);
        }
        else if (VideoPlayerController.videoAlignment == VideoAlignment.MONO_LEFT_ONLY)
        {
            // Both eyes sample the left half, u 0 to 0.5.
            VideoPlayerController.leftEyeOffset = new Vector2(0f, 0f);
            VideoPlayerController.leftEyeScale = new Vector2(0.5f, 1f);

            VideoPlayerController.rightEyeOffset = new Vector2(0f, 0f);
            VideoPlayerController.rightEyeScale = new Vector2(0.5f, 1f);
        }
        else if (VideoPlayerController.videoAlignment == VideoAlignment.MONO_TOP_ONLY) {
            // Both eyes sample v 0 to 0.5. MONO_BOTTOM_ONLY below uses v 0.5 to 1.
            VideoPlayerController.leftEyeOffset = new Vector2(0, 0);
            VideoPlayerController.leftEyeScale = new Vector2(1, 0.5f);

            VideoPlayerController.rightEyeOffset = new Vector2(0, 0);
            VideoPlayerController.rightEyeScale = new Vector2(1, 0.5f);
        }
        else if (VideoPlayerController.videoAlignment == VideoAlignment.MONO_BOTTOM_ONLY) {
            VideoPlayerController.leftEyeOffset = new Vector2(0, 0.5f);
            VideoPlayerController.leftEyeScale = new Vector2(1, 0.5f);

            VideoPlayerController.rightEyeOffset = new Vector2(0, 0.5f);
            VideoPlayerController.rightEyeScale = new Vector2(1, 0.5f);
        }
    }

    /// <summary>
    /// Renderer.material gives each renderer its own material instance, which lets the two eyes
    /// take different values. Start calls this once, so a later ResetVideoAlignment only shows once
    /// this runs again.
    /// </summary>
    public void ApplyTextureScaleAndOffset()
    {
        VideoLeft.material.SetTextureScale("_MainTex", VideoPlayerController.leftEyeScale);
        VideoRight.material.SetTextureScale("_MainTex", VideoPlayerController.rightEyeScale);

        VideoLeft.material.SetTextureOffset("_MainTex", VideoPlayerController.leftEyeOffset);
        VideoRight.material.SetTextureOffset("_MainTex", VideoPlayerController.rightEyeOffset);
    }

    public static void InitVideo(int id) {
        // load up the data for this video 
        BRIDAVIK_VIDEODATA vData;

        // A downloaded copy is used before streaming. The local file, a copy of video, sets
        // contentID; a streamed video leaves contentID empty. Both use video_format.
        if (ContentDownloader.IsDownloaded(id)) {
            // start loading the data
            vData = BridavikCaching2.GetVideoData(id);

            VideoPlayerController.videoShouldStopped = false;
            VideoPlayerController.videoIsStreaming = false;

            VideoPlayerController.video = ContentDownloader.GetLocalVideoPath(id);
            Debug.Log(VideoPlayerController.video);

            VideoPlayerController.data = vData;
            Debug.Log(vData.content_descriptor);

            VideoPlayerController.contentID = vData.content_descriptor;

            // For a local file the alignment is set after data and contentID. The streaming branch
            // sets it before data, and nothing between them reads either value.
            VideoPlayerController.ResetVideoAlignment(vData.video_format);
        } else if (BridavikCaching2.GetVideoDataExists(id)) {
            // start loading the data
            vData = BridavikCaching2.GetVideoData(id);

            VideoPlayerController.videoShouldStopped = false;
            VideoPlayerController.videoIsStreaming = true;

            // stream the video 
            VideoPlayerController.video = vData.video;

            VideoPlayerController.ResetVideoAlignment(vData.video_format);
            VideoPlayerController.data = vData;

            VideoPlayerController.contentID = string.Empty;
        } else {
            // When neither a download nor cached data exists, the video, data and alignment from
            // the previous call stay as they were.
            Debug.LogError("HOW THE FUCK DID WE GET HERE?");
        }
    }
    #endregion

    /// <summary>
    /// Waits 0.25 s on each side of the recenter, so a caller that yields on this resumes about
    /// half a second later.
    /// </summary>
    protected IEnumerator Recenter() {
        yield return new WaitForSeconds(0.25f);

        InputTracking.Recenter();

        yield return new WaitForSeconds(0.25f);
    }

    protected float maxDistance = 1f;

    /// <summary>
    /// Every branch works out to x = sin(yaw) and z = cos(yaw), times maxDistance. For example, a
    /// yaw of 120 gives x = cos(30°) ≈ 0.866 and z = −sin(30°) = −0.5. A yaw of exactly 270 matches
    /// no branch, so the gains keep their previous values.
    /// </summary>
    protected void xzGain() {
        float yRotation = VideoLeftMacro.positionToMirror.eulerAngles.y;
        float yRDeg2Rad = yRotation * Mathf.PI / 180f;

        if (yRotation <= 90f) {
            _zGain = Mathf.Cos(yRDeg2Rad) * maxDistance;
            _xGain = Mathf.Sin(yRDeg2Rad) * maxDistance;
        } else if (yRotation > 90f && yRotation <= 180f)
        {
            _xGain = Mathf.Cos(yRDeg2Rad - Mathf.PI * 0.5f) * maxDistance;
            _zGain = Mathf.Sin(yRDeg2Rad - Mathf.PI * 0.5f) * maxDistance * -1f;
        } else if (yRotation > 180f && yRotation < 270f) {
            _zGain = Mathf.Cos(yRDeg2Rad - Mathf.PI) * maxDistance * -1f;
            _xGain = Mathf.Sin(yRDeg2Rad - Mathf.PI) * maxDistance * -1f;
        } else if (yRotation > 270f && yRotation < 360f) {
            _zGain = Mathf.Sin(yRDeg2Rad - Mathf.PI - Mathf.PI * 0.5f) * maxDistance;
            _xGain = Mathf.Cos(yRDeg2Rad - Mathf.PI - Mathf.PI * 0.5f) * maxDistance * -1f;
        }
    }

    /// <summary>
    /// The exit needs end of stream, no exit already under way, and videoShouldStopped all at once.
    /// </summary>
    virtual protected void Update() {
        if (endOfStream && !exiting && videoShouldStopped) {
            StartCoroutine(ExitVideo());            
        }

        VideoPlayerController.endOfStream = false;

        // limit our time renderings to be typical lengths and have padding at the end of the video
        CurrentTime = Mathf.Clamp(CurrentTime, 0, VideoLength - VideoLength / 1000);
    }

    /// <summary>
    /// Changes the texture in place and returns the same object so calls can be chained. Clamp
    /// keeps edge samples from wrapping to the opposite edge, and the negative mip bias picks
    /// sharper mip levels.
    /// </summary>
    protected Texture SetTexture(Texture tex) {
        tex.filterMode = FilterMode.Trilinear;
        tex.wrapMode = TextureWrapMode.Clamp;
        tex.mipMapBias = -0.5f;

        return tex;
    }

    /// <summary>
    /// EnterVideo uses this to ramp _ShowVideo on both eye materials.
    /// </summary>
    protected void SetShowVideo( float i ) {
        VideoLeft.material.SetFloat("_ShowVideo", i);
        VideoRight.material.SetFloat("_ShowVideo", i);
    }

    /// <summary>
    /// Unity runs an IEnumerator Start as a coroutine. The instance is set at once, and the rest
    /// runs after the first frame ends. OnDestroy removes these four subscriptions.
    /// </summary>
    virtual protected IEnumerator Start() {
        VideoPlayerController._instance = this;
        Debug.Log("VideoPlayerController : _instance = this finished");
        yield return new WaitForEndOfFrame();
        
        VideoPlayerController.videoState = VideoPlayerState.VIDEO_INITIALIZING;
        ApplyTextureScaleAndOffset();

        VideoLeft.gameObject.SetActive(true);
        VideoRight.gameObject.SetActive(true);        

        CanvasBasedVideoPlaybackUI.instance.BackMenuEvent += UserPressedBackToMenu;
        CanvasBasedVideoPlaybackUI.instance.ScrubberReleasedEvent += UserScrubbed;

        CanvasBasedVideoPlaybackUI.instance.UserPressedResumeEvent += UserPressedResume;
        CanvasBasedVideoPlaybackUI.instance.UserPressedPauseEvent += GotPauseEvent;
    }

    /// <summary>
    /// Fades in over dur seconds. At 60 fps each step adds about 0.0167, so the loop takes about 60
    /// frames. The loop can end with its last value below 1, so the value is then set to exactly 1.
    /// </summary>
    protected IEnumerator EnterVideo() {
        float i = 0f;
        float dur = 1f;

        while (i < 1f) {
            yield return new WaitForEndOfFrame();

            SetShowVideo(i);

            i += Time.deltaTime / dur;
        }

        SetShowVideo(1f);

        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// The flag guard makes repeated calls do nothing while an exit is running. The handler is
    /// subscribed before FadeOut starts, so the completion event cannot be missed.
    /// </summary>
    protected IEnumerator ExitVideo() {
        if (!VideoPlayerController.exiting) {
            VideoPlayerController.exiting = true;

            FadeController.FadeCompleteEvent += OnFadeComplete;
            FadeController.instance.FadeOut( 1f );

            yield return StartCoroutine( Stop() );

            // update if this was a one time view 
            if (VideoPlayerController.data.one_time_view) {
                VideoPlayerController.data.one_time_view_viewed = true;
            }

            // Clearing this after Stop finishes releases the loop in WaitForExit.
            VideoPlayerController.exiting = false;
        }        
    }

    /// <summary>
    /// Unsubscribing first keeps any later fade from starting another wait.
    /// </summary>
    virtual protected void OnFadeComplete() {
        FadeController.FadeCompleteEvent -= OnFadeComplete;
        
        StartCoroutine( WaitForExit() );
    }

    private bool exitVideoHit = false;

    /// <summary>
    /// Even if the fade finishes first, the level change waits until ExitVideo has finished Stop
    /// and cleared exiting.
    /// </summary>
    virtual protected IEnumerator WaitForExit() {
        if( alreadyWaiting ) {
            yield break;
        }
        alreadyWaiting = true;

        while( exiting ) {
            yield return new WaitForEndOfFrame();
        }

        TransitionController.NextLevel = Levels.Home;
        TransitionController.TransitionSceneLoader();
        alreadyWaiting = false;
    }

    /// <summary>
    /// The base version only reports analytics and changes state; subclasses start the actual
    /// playback.
    /// </summary>
    virtual protected void Play() {
        if( data != null )
        {
            GoogleAnalyticsReporter.EventPlay(VideoPlayerController.data.id.ToString(), data.title, CurrentTime);
        }

        VideoPlayerController.videoState = VideoPlayerState.VIDEO_PLAYING;
    }

    private float nextUpdate = 0f;
    /// <summary>
    /// Reports head pose at most once a second while playing. While not playing the deadline keeps
    /// moving forward, so the first report comes at least one second after playback resumes.
    /// </summary>
    protected void UpdateHeadsetTracking() {
        if( Time.time > nextUpdate && VideoPlayerController.videoState == VideoPlayerState.VIDEO_PLAYING) {
            nextUpdate   = Time.time+1f; // will update every second of "real" time not including menu time or anything like that.
            
            if (CameraRenderModeBase.Connected) {
                GoogleAnalyticsReporter.EventHeadsetRotate(VideoPlayerController.data.id, CameraRenderMode.instance.transform.rotation, CurrentTime);
                GoogleAnalyticsReporter.EventHeadsetPosition(VideoPlayerController.data.id, CameraRenderMode.instance.transform.position, CurrentTime);
            }
        } else if (VideoPlayerController.videoState != VideoPlayerState.VIDEO_PLAYING) {
            nextUpdate   = Time.time+1f; // pushes it out further if we're out of this state.
        }
    }

    virtual protected void Pause() {
        if( data != null )
        {
            GoogleAnalyticsReporter.EventPause(VideoPlayerController.data.id.ToString(), data.title, CurrentTime);
        }

        SFXController.instance.PlayOneShot(SFXController.instance.Pause, false);
        // Sets the scrubber to the last rendered time over the duration, for example 30 / 120 =
        // 0.25. _Duration is 1 or more only after a SetDuration call; before that it is 0 and the
        // scrubber goes to the start.
        CanvasBasedVideoPlaybackUI.instance.HandleScrubberSetValueWithoutChangingValueNormalized(_Duration > 0 ? _LastRenderTime / _Duration : 0);

        VideoPlayerController.videoState = VideoPlayerState.VIDEO_PAUSED;
    }

    /// <summary>
    /// Pause already sets the paused state. The scrubbing flag stays on until JumpToTime clears it.
    /// </summary>
    virtual protected void Scrub()
    {
        Pause();
        videoState = VideoPlayerState.VIDEO_PAUSED;
        scrubbing = true;
    }

    /// <summary>
    /// The seek event reports CurrentTime, not the time argument.
    /// </summary>
    virtual protected void JumpToTime(float time)
    {
        scrubbing = false;

        if( data != null )
        {
            GoogleAnalyticsReporter.EventSeek(VideoPlayerController.data.id.ToString(), data.title, CurrentTime);
        }
    }
    
	/// <summary>
	/// Yields for one frame. ExitVideo waits for this before it marks the view and clears exiting.
	/// </summary>
	virtual protected IEnumerator Stop() {
        VideoPlayerController.videoState = VideoPlayerState.VIDEO_STOPPED;
        yield return null;
    }

    /// <summary>
    /// ExitVideo runs right away up to its first yield, so exiting is already true by the time
    /// active is cleared.
    /// </summary>
    public void Exit()
    {
		GoogleAnalyticsReporter.EventForcedExit(VideoPlayerController.data.id.ToString(), data.title, CurrentTime);
        StartCoroutine(ExitVideo());
        VideoPlayerController.active = false;
    }
    
    virtual protected void OnDestroy() {
        CanvasBasedVideoPlaybackUI.instance.ScrubberReleasedEvent -= UserScrubbed;
        CanvasBasedVideoPlaybackUI.instance.UserPressedPauseEvent -= GotPauseEvent;
        CanvasBasedVideoPlaybackUI.instance.UserPressedResumeEvent -= UserPressedResume;

        CanvasBasedVideoPlaybackUI.instance.BackMenuEvent -= UserPressedBackToMenu;
    }

    #region callbacks
    /// <summary>
    /// Presses are ignored for 3 s after a resume. For example, if resume comes at t=10, a press at
    /// 11 is dropped and one at 13.5 exits. Once exitingFromBackButton is set, nothing here resets
    /// it, so later presses skip the delay.
    /// </summary>
    public void UserPressedBackToMenu()
    {
        if (delayOnBackUntil > Time.time && !exitingFromBackButton)
        {
            return;
        }

        exitingFromBackButton = true;
        SFXController.instance.PlayOneShot(SFXController.instance.Select, true);
        ExitToMenu();
    }

    protected bool exitingFromBackButton = false;

    protected float delayOnBackUntil = 0f;

    public void UserPressedResume()
    {
        delayOnBackUntil = Time.time + 3f;
        Play();
    }

    public void GotPauseEvent() {
        Pause();
    }

    /// <summary>
    /// Converts the slider fraction to seconds: 0.25 × 120 s = 30 s. While Duration is 0 every
    /// target is 0.
    /// </summary>
    virtual protected void UserScrubbed(float normalized)
    {
        float time = normalized * Duration;
        JumpToTime(time);
    }

    protected void ExitToMenu()
    {
        StartCoroutine(ExitVideo());
    }
    #endregion

    #region time
    /// <summary>
    /// While the duration is unset, times are dropped so Pause never divides by zero.
    /// </summary>
    protected void SetTimeInSeconds(float time)
    {
        if (_Duration == 0)
            return;

        _LastRenderTime = time;
    }

    /// <summary>
    /// 45000 ms becomes 45 s.
    /// </summary>
    protected void SetTimeInMilliseconds(float time)
    {
        SetTimeInSeconds(time / 1000f);
    }

    /// <summary>
    /// A positive value is kept as given; zero or a negative value becomes 1, which keeps _Duration
    /// non-zero after any call.
    /// </summary>
    protected void SetDurationInSeconds(float time)
    {
        _Duration = time > 0 ? time : 1;
    }

    protected void SetDurationInMilliseconds(float time)
    {
        SetDurationInSeconds(time / 1000f);
    }
    #endregion
}
