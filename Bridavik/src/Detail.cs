/*
 * Drives the video detail panel. SetCurrent fills the text and splash image, ReachedDetail fades
 * the text in, labels the stream and download buttons from Downloader state and slides the buttons
 * forward, and Reset hides it all again. Input comes through static InputWrapper events and acts
 * only while Home.State is on DETAIL, except that a select on GRID arms the panel. Update keeps
 * the download ring in step with Downloader every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class Detail : MonoBehaviour, IFadeable
{
	float buttonResetPos = 1.5f;
	/// <summary>
	/// The y at which Fade places the panel; -1000 keeps it out of view until a select on the grid
	/// sets it to 0.
	/// </summary>
	float uiY = -1000;

	VideoData data;

	public Text title;
	public Text author ;
	public Text description ;
	public Transform splash;

	public CircleButton stream ;
	public CircleButton download ;
	public CircleButton back ;

	TabbedLayout layout;

	Image splashImage;

	void Awake() {
		Debug.Log ("Debug: Awake");

		splashImage = splash.GetComponent<Image>();
		
		Reset();

		Downloader.DownloadCanceledEvent += DownloadCanceled;

		InputWrapper.CursorEvent += OnCursor;
		InputWrapper.ActionEvent += OnAction;
		CameraControl.RegisterFadeable(this);

		layout = new TabbedLayout(0, 3, 0, 0).SetWrap(true, true);
		layout.AddFocusable(stream, 0, 0);
		layout.AddFocusable(download, 0, 1);
		layout.AddFocusable(back, 0, 2);
		layout.Move(0,0);
	}

	public void OnDestroy(){
		InputWrapper.CursorEvent -= OnCursor;
		InputWrapper.ActionEvent -= OnAction;

		Downloader.DownloadCanceledEvent -= DownloadCanceled;
	}

	public void DownloadCanceled(int id){
		if(id != data.data.id) return;
		download.circle_fill.fillAmount = 0;
		SetStateStream();
	}

	public void SetStateStream(){
		download._label = "Download";
		stream._label = "Stream";

	}

    public void SetStateDownloading(){
		download._label = "Cancel\nDownload";
		stream._label = "Stream";
	}

    public void SetStateDownloaded(){
		download._label = "Delete\nDownload";
		stream._label = "Play";
	}

    public void Fade(float normCameraPosition, float normCameraPath){
		this.transform.position = new Vector3(0, uiY, normCameraPosition * 1.75f );
	}

	public void ReachedDetail(){
		Debug.Log ("Debug: ReachedDetail");

		LeanTween.value(this.gameObject, UpdateAnimation, 0.0f, 1.0f, 3f).setEase(LeanTweenType.easeOutQuad);

		// Canceling has no case here, so the labels keep whatever they last showed.
		switch(Downloader.GetDownloadState(data.data.id)){
			case DownloadState.NotDownloaded:
				SetStateStream();
				break;
			case DownloadState.Downloading:
				SetStateDownloading();
				break;
			case DownloadState.SetToDownload:
				SetStateDownloading();
				break;
			case DownloadState.Downloaded:
				SetStateDownloaded();
				break;
		}

		SlideInButton(stream.transform);
		SlideInButton(download.transform, 0.2f);
		// Delays of 0, 0.2 and 0.4 seconds stagger the three buttons forward from the z that Reset
		// gave them.
		SlideInButton(back.transform, 0.4f);
	}
	
	public void ReachedGrid(){
		uiY = -1000;
		Reset();
	}

	IEnumerator LoadSplash(){
		Debug.Log ("Debug: LoadSplash");

		Renderer renderer = GetComponent<Renderer>();

        Texture2D tex = BridavikCaching2.GetVideoDetailIcon(data.data.id) as Texture2D;

        splashImage.sprite = Sprite.Create(tex, new Rect(new Vector2(0,0), new Vector2(tex.width, tex.height) ), new Vector2(0, 0) );

		yield return new WaitForEndOfFrame();
	}

	public void SetCurrent(VideoData data){
		this.data = data;

		title.text = data.Title;
		author.text = data.Author;
		description.text = data.Description;
		
		StartCoroutine(LoadSplash());
	}

	private void UpdateAnimation(float t){
		// Staggered fades over one 0 to 1 drive: the title is fully shown at t ≈ 0.67, the author
		// fades in from t ≈ 0.13 to 0.8 and the description from t ≈ 0.27 to 0.93, while the
		// splash alpha runs from -1 at t = 0 to 1 at t ≈ 0.67.
		float o = t*1.5f;
		title.color = UIConfig.whiteColor.getFade (Mathf.Clamp01 (o));
		author.color = UIConfig.bridavikColor.getFade (Mathf.Clamp01 (o - .2f));
		description.color = UIConfig.textColor.getFade (Mathf.Clamp01 (o - .4f));


		splashImage.material.SetFloat("_Alpha", Mathf.Clamp(t*3f-1f, -1f, 1f));
	}

	private void ResetButtonPosition(Transform b){
		Vector3 v = b.localPosition;
		// Pushes the button back to z = -1.5 so SlideInButton has a distance to travel.
		v.z = -buttonResetPos;
		b.localPosition = v;
	}

	private void SlideInButton(Transform b, float delay = 0.0f){
		LeanTween.moveZ(b.gameObject, transform.localPosition.z, 0.8f).setDelay(delay).setEase(LeanTweenType.easeOutQuint);
	}

	private void Reset(){
		title.color = UIConfig.whiteColor.getFade (0.0f);
		author.color = UIConfig.bridavikColor.getFade(0.0f);
		description.color = UIConfig.textColor.getFade(0.0f);
		
		ResetButtonPosition(stream.transform);
		ResetButtonPosition(download.transform);
		ResetButtonPosition(back.transform);

		splashImage.material.SetFloat("_Alpha", -1f);

	}

	/// <summary>
	/// Does nothing until SetCurrent has given the panel its data.
	/// </summary>
	void Update(){
		if(data == null)
			return;
		if(Downloader.GetDownloadState(data.data.id) == DownloadState.Downloading || Downloader.GetDownloadState(data.data.id) == DownloadState.SetToDownload)
		{
			// Lerping by Time.deltaTime closes about that fraction of the gap each frame, so jumps
			// in reported progress are smoothed; at 60 fps that is about 1/60 of the gap.
			download.circle_fill.fillAmount = Mathf.Lerp(download.circle_fill.fillAmount, Downloader.GetDownloadStatus(data.data.id), Time.deltaTime);
		} else {
			download.circle_fill.fillAmount = 0;
			if(Downloader.GetDownloaded(data.data.id)){
				SetStateDownloaded();
			}
		}
	}

	private void OnCursor(string direction){
		if(Home.State.Position != Home.DETAIL) return;

		int row = 0;
		int col = 0;

		if(direction == "left") col = -1;
		if(direction == "right") col = 1;

		if(layout.Move(row, col)){
			UISounds.Instance.OnMove(layout.Focused.position, 0, 0);
		}
	}

	private void OnFadeComplete(){
		// Unsubscribing first means this handler runs for one fade-out only, not for later fades.
		FadeController.FadeCompleteEvent -= OnFadeComplete;
		TransitionController.NextLevel = Levels.VideoPlayer;
		TransitionController.TransitionSceneLoader();
	}

	private void OnAction(InputWrapperActions action){
		if (action == InputWrapperActions.select) {
			if (Home.State.Position == Home.GRID) {
				uiY = 0;
				// A select on the grid makes the panel visible at the next Fade, while Reset
				// clears the text and buttons for ReachedDetail to animate in.
				Reset();
			}

			if (Home.State.Position == Home.DETAIL && layout.Focused == back) {
				InputWrapper.TriggerAction (InputWrapperActions.back);
			}

			if (Home.State.Position == Home.DETAIL && layout.Focused == stream) {
				if(!ContentDownloader.IsAudioDownloaded(data.data.id)){
					ContentDownloader.DownloadAudio(data.data.id);
					// Without the audio, this select only starts its download; a later select goes
					// on to play.
					return;
				}

				string[] audioPaths = ContentDownloader.GetLocalAudioPaths(data.data.id);
				if(audioPaths == null)
					return;

				VideoPlayerController.InitVideo(data.data.id);
				FadeController.FadeCompleteEvent += OnFadeComplete;
				FadeController.instance.FadeOut();
			}

			if (Home.State.Position == Home.DETAIL && layout.Focused == download){
				DownloadState state = Downloader.GetDownloadState(data.data.id);
				// The download button cycles: not downloaded or canceling starts a download, an
				// active one is cancelled and a finished one is deleted, and each path sets the
				// matching labels.
				if(state == DownloadState.NotDownloaded || state == DownloadState.Canceling)
				{
					Downloader.AddItem(data.data.id);
					SetStateDownloading();
				} else if(state == DownloadState.Downloading || state == DownloadState.SetToDownload)
				{
					Downloader.CancelDownload(data.data.id);
					SetStateStream();
				} else if(state == DownloadState.Downloaded)
				{
					Downloader.DeleteDownload(data.data.id);
					SetStateStream();
				}
			}

		}
		if (action == InputWrapperActions.back) {
			// Back fades the text out over 0.033 s, about two frames at 60 fps.
			LeanTween.value(this.gameObject, UpdateAnimation, 1.0f, 0.0f, 0.033f).setEase(LeanTweenType.easeInQuad);
		}
	}
}
