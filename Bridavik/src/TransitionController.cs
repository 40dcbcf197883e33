using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Changes level through the transition scene: TransitionSceneLoader loads that scene, and the
/// TransitionController in it then loads the scene of NextLevel.
/// </summary>
public class TransitionController : MonoBehaviour
{
    /// <summary>
    /// The scene names, in Levels order.
    /// </summary>
    public static string[] ActiveLevels = { "HMDStartup", "HomeAndroid", "VideoPlayerWithNewUI_v3", "TransitionScene", "Error" };

    /// <summary>
    /// The level the transition scene goes on to.
    /// </summary>
    public static Levels NextLevel;

    public static void TransitionSceneLoader()
    {
        SceneManager.LoadScene(ActiveLevels[(int)Levels.TransitionScene]);
    }

    void Start()
    {
        SceneManager.LoadSceneAsync(ActiveLevels[(int)NextLevel]);
    }
}
