/*
 * Wraps Application.Quit in an instance method that a component reference can call.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ApplicationManager : MonoBehaviour
{
    public void Quit()
    {
        Application.Quit();
    }
}
