/*
 * Test harness for VideoPause. Start fetches a JSON catalogue, wraps its first video entry and
 * hands it to the pause panel with a fixed 263-second duration and logging handlers. A select
 * while the video is not paused sets progress to 0.24 and shows the panel.
 */
using UnityEngine;

using System.Collections;
using Newtonsoft.Json;

internal class VideoPauseTest : MonoBehaviour {
	public VideoPause vp;

    VideoData sampleVideo;

    IEnumerator Start() {
		// Subscribing before the request lets select work even while the JSON is still loading.
		InputWrapper.ActionEvent += OnAction;

        // A BRIDAVIK_CATALOGUE_URL environment variable replaces the built-in address.
        string jsonRoute = System.Environment.GetEnvironmentVariable("BRIDAVIK_CATALOGUE_URL") ?? "http://media-dev.example/PCMacStandalone/JsonStaging/Carousel1.json";

        WWW jsonReq = new WWW(jsonRoute);
        yield return jsonReq;
        if (jsonReq.error == null)
        {
            BRIDAVIK_JSONDATA data = JsonConvert.DeserializeObject<BRIDAVIK_JSONDATA>(jsonReq.text);
            sampleVideo = new VideoData(data.videoData[0]);
            Setup();
        } else
        {
            // On failure Setup never runs, so the panel gets no data and no handlers.
            Debug.Log("Error loading JSON: " + jsonReq.error);
        }

	}

	private void BackToMenuHandler(){
		Debug.Log ("Go back to main menu screen.");
	}

	private void ScrubberHandler(float normalized, float time){
		Debug.Log ("Scrubber " + normalized);
	}

	private void ResumeHandler(float normalized, float time){
		Debug.Log ("Resuming video @ " + time + "sec (normalized: " + normalized + ")");
	}

	private void OnAction(InputWrapperActions action){
		if(action == InputWrapperActions.select && vp.IsPaused == false){
			float normalizeTime = 0.24f;

			Debug.Log ("Pausing video @ " + normalizeTime + " normalized time");


			vp.SetProgress(normalizeTime );

			vp.Show();
		}

	}

	void OnDestroy(){
		InputWrapper.ActionEvent -= OnAction;
	}

    void Setup()
    {
        vp.SetData(sampleVideo);
        vp.SetVideoDuration(263);
        vp.ResumeEvent += ResumeHandler;
        vp.ScrubberEvent += ScrubberHandler;
        vp.BackMenuEvent += BackToMenuHandler;
    }

	// Update is called once per frame
	void Update () {
	
	}
}
