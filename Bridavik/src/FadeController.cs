/*
 * Keeps one persistent controller that fades the view through a sphere shown by fade cameras:
 * FadeIn animates the sphere from opaque black to transparent, and FadeOut does the reverse. The
 * Fading flag blocks overlapping fades. Each step raises FadeStepEvent with the fade amount, and
 * FadeComplete clears the input block, turns the cameras off after a fade in and raises
 * FadeCompleteEvent.
 */
using UnityEngine;
using System.Collections;

public class FadeController : MonoBehaviour {

    private static FadeController _instance;
	public Camera _FadeCam;
    public Camera _FadeCamMono;
    public Renderer FadeSphere;

    private Color black = Color.black;
    /// <summary>
    /// Starts as opaque black; the first instance's Awake sets its alpha to 0, making it
    /// transparent black.
    /// </summary>
    private Color clear = Color.black;

    static private FadeState _fadeState = FadeState.FadedOut;
	public static bool Fading = false;

    public static FadeController instance
    {
        get { return _instance; }
    }

    public delegate void FadeCompleteEventHandler();
    public static event FadeCompleteEventHandler FadeCompleteEvent;

    public delegate void FadeStepEventHandler(float fadeAmt);
    public static event FadeStepEventHandler FadeStepEvent;

    

    // Use this for initialization
    void Awake () {
        if (_instance == null)
        {
            DontDestroyOnLoad(gameObject); //Makes sure this object does not unload between scenes.
            _instance = this;
            _fadeState = FadeState.FadedOut;

            Fading = false;
            clear.a = 0.0f;
        }
        else
        {
            Destroy(gameObject);
        }
    }

	public void FadeComplete() {

		Fading = false;
        BridavikInput.Fading = false;

		if (_fadeState == FadeState.FadedIn) {
			_FadeCam.gameObject.SetActive (false);

			if(_FadeCamMono != null)
				_FadeCamMono.gameObject.SetActive (false);
		}

        if (FadeCompleteEvent != null)
        {
            FadeCompleteEvent();
        }
	}

	public void FadeIn(float timeSpan = 3) {

		if (Fading) {
			return;
		}

        // When the view is already faded in, nothing is animated, but FadeComplete still runs, so
        // FadeCompleteEvent fires at once.
        if (_fadeState == FadeState.FadedIn) {
			FadeComplete ();
			return;
		}

        FadeSphere.material.color = (black);

        _FadeCam.gameObject.SetActive (true);
		
		if (_FadeCamMono != null)
			_FadeCamMono.gameObject.SetActive (true);

		Fading = true;
		_fadeState = FadeState.FadedIn;

		StartCoroutine(Fade(true, timeSpan));
	}

	public void FadeOut(float timeSpan = 3) {

		if (Fading) {
			return;
		}

        if (_fadeState == FadeState.FadedOut) {
			FadeComplete ();
			return;
		}

		_fadeState = FadeState.FadedOut;

        FadeSphere.material.color = (clear);
        _FadeCam.gameObject.SetActive (true);

		if (_FadeCamMono != null)
			_FadeCamMono.gameObject.SetActive (true);

		Fading = true;
		StartCoroutine(Fade(false, timeSpan));
	}

	IEnumerator Fade(bool fadeUp, float timeSpan = 3) {

        BridavikInput.Fading = true;

		//make sure nothing is transitioning when we are asking to make the cam fade
		yield return new WaitForSeconds (.25f); //sometimes this co-routine gets called right after the menu transition, try adding a delay in to avoid that

		// Each frame, i rises by that frame's share of timeSpan, so 3 seconds at 60 fps takes
		// about 180 steps; a timeSpan of 0 makes the step infinite, so the loop runs only once.
		for (float i = 0f; i < 1; i += Time.deltaTime / timeSpan) {

			if(FadeStepEvent != null)
				FadeStepEvent(fadeUp ? i : 1 - i);

			FadeSphere.material.color = (Color.Lerp (black, clear, Mathf.SmoothStep (0, 1, fadeUp ? i : 1 - i)));
			yield return new WaitForEndOfFrame();
		}

		// The final step reports exactly 1 after a fade in or 0 after a fade out, because the loop
		// stops before i reaches 1.
		if(FadeStepEvent != null)
			FadeStepEvent(fadeUp ? 1 : 0);

		FadeSphere.material.color = (fadeUp ? clear : black);

		FadeComplete ();
	}
}
