/*
 * Keeps one persistent controller for menu sounds. Fade steps set the shared effect volume and the
 * level of the home-scene background music, each scene load starts or stops that music, and
 * one-shot clips play unless a blocking clip is still sounding.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SFXController : MonoBehaviour {

    public static SFXController instance;

    public AudioSource FlipHorizontal;
    public AudioSource FlipVertical;
    public AudioSource Select;
    public AudioSource Cancel;
    public AudioSource Pause;

    public AudioSource BackgroundAudioMainMenu;

    private bool BackgroundAudioActive = false;

    public float volume = 1;

    private AudioSource LastSourcePlayed;

    void Start() {
        if (instance == null) {
            instance = this;

            DontDestroyOnLoad(gameObject);    //Makes sure this object does not unload between scenes.
            FadeController.FadeStepEvent += FadeEventHandler;
            SceneManager.sceneLoaded += SceneLoaded;
        }
        else {
            Destroy(gameObject);
        }
    }

    void FadeEventHandler(float fadeAmt) {
        volume = fadeAmt;

        // Background music follows the fade rescaled into the range 0 to 0.75 and stays silent
        // outside the home scene.
        float newVolume = Global.map(0, 1, 0, .75f, fadeAmt);

        BackgroundAudioMainMenu.volume = BackgroundAudioActive ? newVolume : 0;
    }


    private void SceneLoaded(Scene loadedScene, LoadSceneMode mode) {
        if (loadedScene.name == TransitionController.ActiveLevels[(int)Levels.Home]) {
            BackgroundAudioActive = true;
            BackgroundAudioMainMenu.Play();
        }
        else {
            BackgroundAudioActive = false;
            BackgroundAudioMainMenu.volume = 0;
            BackgroundAudioMainMenu.Stop();
        }
    }

    /// <summary>
    /// Drops the call entirely while a blocking clip is still playing; passing true makes this
    /// source the blocker until it stops.
    /// </summary>
    public void PlayOneShot(AudioSource source, bool blockOtherPlaybacks = false) {
        if (LastSourcePlayed == null || !LastSourcePlayed.isPlaying) {
            LastSourcePlayed = null;

            source.PlayOneShot(source.clip, volume);

            if (blockOtherPlaybacks) {
                LastSourcePlayed = source;
            }
        }
    }
}
