/*
 * Splash step: after three seconds it makes the Image fully opaque, then loads build scene 1
 * asynchronously.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class IdealStart : MonoBehaviour
{
    private Image mImage;
    // Use this for initialization
    void Awake()
    {
        mImage = GetComponent<Image>();
    }

    IEnumerator Start()
    {
        yield return new WaitForSeconds(3);
        Color cc = mImage.color;
        cc.a = 1;
        mImage.color = cc;
        // Runs only after the alpha change, so the opaque image stays up while the scene loads.
        AsyncOperation op = Application.LoadLevelAsync(1);
        yield return op;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
