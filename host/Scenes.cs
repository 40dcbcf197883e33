// The build's scene list: for each scene, the objects, components, inspector values and button
// wiring that its scripts read, as the scene files would hold them.
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Scenes
{
    public static void AddToBuild()
    {
        SceneManager.AddToBuild("Startup", Startup);
    }

    /// <summary>Build index 0: the camera rig and the splash image, which loads level 1 after 3 s.</summary>
    static void Startup()
    {
        var splash = new GameObject("IdealStart", typeof(RectTransform));
        splash.AddComponent<IdealStart>();
    }
}
