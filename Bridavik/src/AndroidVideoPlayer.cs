using Bridavik;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class AndroidVideoPlayer : VideoPlayerController
{
	public TexturePlayer PlayerCtrl;

	public GVRSample.AutoPlayVideo AutoPlay;

	public static AndroidVideoPlayer instance = null;

	private string filePath;
	private string fileName = string.Empty;

	public void tweenShowVideo( float v )
	{
		VideoLeft.material.SetFloat( "_ShowVideo", v );
		VideoRight.material.SetFloat( "_ShowVideo", v );
	}

	protected override IEnumerator Start()
	{
		instance = this;

		SetShowVideo( 0.0f );
		FadeController.instance.FadeIn( 0.5f );

		filePath = Application.dataPath + "/";

		yield return StartCoroutine(base.Start());

		CanvasBasedVideoPlaybackUI.instance.EnableDisableBuffering(true, true);

		float startTime = Time.time;

		LeanTween.value( gameObject, tweenShowVideo, 0.0f, 0.0f, 0.01f );

		CanvasBasedVideoPlaybackUI.instance.EnableDisableControls(true);

		#if UNITY_ANDROID
		if(videoIsStreaming)
		{
            PlatformControllerManager.instance.ToggleControllerEnabled(false);

            while (data.streaming.audio != null && !ContentDownloader.IsAudioDownloaded(data.id))
            {
				if(Time.time - startTime > 30.0f)
				{
					ErrorSystem.ReportError(
						ErrorType.VideoPlayerError,
						null,
						1.0f);
					yield break;
				}

				yield return null;
			}

            PlatformControllerManager.instance.ToggleControllerEnabled(true);
		}

		CanvasBasedVideoPlaybackUI.instance.EnableDisableControls(false);

		if(videoIsStreaming)
		{
			AndroidNativePlayback.StartStreamingActivity( data.id );
		}
		else
		{
			AndroidNativePlayback.StartLocalActvity( data.id );
		}

		LeanTween.value( gameObject, tweenShowVideo, 0.0f, 1.0f, 1.0f );

		CanvasBasedVideoPlaybackUI.instance.EnableDisableBuffering(false, false);

		#endif

		TransitionController.NextLevel = Levels.Home;
		TransitionController.TransitionSceneLoader();
	}

	void SetupTexturePlayer()
	{
		PlayerCtrl.SetVideoSource(video);

		if(!videoIsStreaming)
		{
			PlayerCtrl.SetVideoFormat(data.video_format);
		}
		else
		{
			PlayerCtrl.SetVideoFormat(data.streaming.video_format);
		}

		if(data.streaming.audio != null && ContentDownloader.IsAudioDownloaded(data.id))
		{
			PlayerCtrl.SetNativeAudioSource(
				ContentDownloader.GetLocalAudioPaths(data.id),
				44100);
		}

		AutoPlay.Init();
	}


	void onVideoSizeChanged( int width, int height )
	{

	}

	void onFrameAvailable( AndroidJavaObject texture )
	{

	}

	void onStateChange( bool playWhenReady, int exoPlayerState, int playState )
	{
				
	}

	void onError( AndroidJavaObject e )
	{
		string error = e.Call<string>("getMessage");
		
		switch(error)
		{
			default:
				ErrorSystem.ReportError(
					ErrorType.InternalError,
					null,
					1.0f);
				break;
		}
	}

	public override bool IsVideoPlayerSeekingOrBuffering ()
	{
		return false;
	}

	public void OnVideoBuffering()
	{
		CanvasBasedVideoPlaybackUI.instance.EnableDisableBuffering(
			true,
			false);
	}

	public void OnVideoBufferingCompleted()
	{
		CanvasBasedVideoPlaybackUI.instance.EnableDisableBuffering(
			false,
			false);
	}

	public void OnTextureUpdated(Texture2D yTex, Texture2D uvTex)
	{
		
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

	override protected void Update()
	{		
		base.Update();
	}
		
	override protected void Play()
	{
		base.Play();
		PlayerCtrl.Play();
	}

	public void OnVideoError(MEDIAPLAYER_ERROR errorCode, MEDIAPLAYER_ERROR errorCodeExtra, 
		ErrorType type = ErrorType.VideoPlayerError)
	{
		ErrorSystem.ReportError(
			type,
			null,
			1.0f);
		
		StartCoroutine(GoBackHomeMomentarily());
	}
	
	public IEnumerator GoBackHomeMomentarily()
	{
		yield return new WaitForSeconds(0.5f);
		UserPressedBackToMenu();
	}
	
	public void OnVideoCompleted()
	{
		CanvasBasedVideoPlaybackUI.instance.BackToMenu();
	}

	override protected void Pause()
	{
		base.Pause();
		PlayerCtrl.Pause();

		SetDurationInMilliseconds(PlayerCtrl.VideoDuration);
		SetTimeInMilliseconds(PlayerCtrl.CurrentPosition);
	}

	protected override IEnumerator Stop()
	{
		yield return base.Stop();
		videoShouldStopped = true;
		yield return new WaitForSeconds(0.2f);
		OnVideoCompleted();
	}

	override protected void JumpToTime(float time)
	{
		base.JumpToTime(time);
	}

	public void OnVideoTextureLoaded()
	{
		ApplyTextureScaleAndOffset();
	}
}
