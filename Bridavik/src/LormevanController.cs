/*
 * Holds per-scene camera handling. OnSceneLoads picks a case by the loaded scene's name and
 * deactivates that scene's camera object, turns the loading circle on for "Startup 1" and off for
 * "HomeAndroid", and for "TransitionScene" also creates a TransitionController object. Awake calls
 * DestroyImmediate on this component as soon as it wakes.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using System.Collections.Generic;

public class LormevanController : MonoBehaviour
{
    public GameObject loadingCircle;
    public GameObject Anchor;
    public GameObject RightEye;
    public GameObject LeftEye;
    public GameObject IVRTouchpad;

    static private Dictionary<string, int> lb;

    void Awake()
    {
        DestroyImmediate(this);

    }

    void OnSceneLoads(Scene newScene, LoadSceneMode sceneMode)
    {
        Debug.Log("Scene loading: " + newScene.name);

        switch (newScene.name)
        {
            case "HMDStartup":
                GameObject old = GameObject.Find("Main Camera");
                old.SetActive(false);
                break;
            case "Startup 1":
                old = GameObject.Find("CameraParent");
                old.SetActive(false);
                loadingCircle.SetActive(true);
                break;
            case "TransitionScene":
                old = GameObject.Find("Main Camera");
                // Instantiate clones the new GameObject, and the TransitionController component is
                // added to the clone.
                GameObject TC = Instantiate(new GameObject("TransitionController"));
                TC.AddComponent<TransitionController>();
                old.SetActive(false);

                break;
            case "HomeAndroid":
                old = GameObject.Find("CameraRig");
                loadingCircle.SetActive(false);
                old.SetActive(false);
                break;
            case "VideoPlayerWithNewUI_v3":
                old = GameObject.Find("CameraRig");
                old.SetActive(false);

                break;
            default:
                // Scene names not listed above are only logged.
                Debug.Log("???");
                break;


        }
    }

    void OnSceneChanges(Scene previousScene, Scene newScene)
    {
        Debug.Log("Scene changed: " + previousScene.name + " -> " + newScene.name);
    }
}
