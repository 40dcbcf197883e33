/*
 * Copies its nearest CanvasTile's colour, gradient, visibility and brightness onto a TextMeshPro
 * text, writing to materialForRendering. Every frame it also pushes offsetandscale into
 * _OffsetAndScale.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;


public class CanvasTileRenderingChildTMPro : MonoBehaviour {
    CanvasTile parentTile;
    TextMeshProUGUI textComponent;

    public Vector4 offsetandscale;

    /// <summary>
    /// True once Start has subscribed and copied the material; OnDestroy unsubscribes and destroys
    /// the copy only in that case.
    /// </summary>
    bool setup = false;

	// Use this for initialization
	void Start () {
        // GetComponentsInParent begins at this object and walks up, so index 0 is the nearest
        // tile.
        parentTile = transform.GetComponentsInParent<CanvasTile>()[0];
        parentTile.OnColorAndGradientUpdated += SetAlphaAndGradient;
        parentTile.OnBrightnessUpdated += SetBrightness;
        setup = true;

        textComponent = GetComponent<TextMeshProUGUI>();

        // A material copy is made once so that each text instance keeps its own _OffsetAndScale.
        textComponent.material = new Material(textComponent.material);
	}

    public void OnDestroy() {
        if (setup) {
            parentTile.OnColorAndGradientUpdated -= SetAlphaAndGradient;
            parentTile.OnBrightnessUpdated -= SetBrightness;
            Destroy(textComponent.material);
        }
    }
	
	void Update () {

        textComponent.materialForRendering.SetVector("_OffsetAndScale", offsetandscale);
    }

    public void SetBrightness(float brightness)
    {
        textComponent.materialForRendering.SetFloat("_Brightness", brightness);
    }

    public void SetAlphaAndGradient(Color col, float gradientVal, float visible){
        textComponent.materialForRendering.SetColor("_FaceColor", col);
        textComponent.materialForRendering.SetFloat("_Gradient", gradientVal);
        textComponent.materialForRendering.SetFloat("_Visible", visible);
    }
}
