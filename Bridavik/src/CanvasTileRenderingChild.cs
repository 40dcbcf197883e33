/*
 * Copies its parent tile's colour, gradient, visibility and brightness onto this child's RawImage.
 * It does this by subscribing to the tile's events in Awake and unsubscribing in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasTileRenderingChild : MonoBehaviour {
    CanvasTile parentTile;
    RawImage img;

	// Use this for initialization
	void Awake () {
        // Only the direct parent is checked, so the object must sit right under the CanvasTile.
        parentTile = transform.parent.GetComponent<CanvasTile>();
        img = GetComponent<RawImage>();

        // A private material copy, so these shader parameters reach only this image; OnDestroy
        // destroys it.
        img.material = new Material(img.material);


        Debug.Assert(parentTile != null, "hey! this CanvasTileRenderingChild must be a direct child of a CanvasTile");

        parentTile.OnColorAndGradientUpdated += SetAlphaAndGradient;
        parentTile.OnBrightnessUpdated += SetBrightness;
	}

    public void OnDestroy() {
        parentTile.OnColorAndGradientUpdated -= SetAlphaAndGradient;
        parentTile.OnBrightnessUpdated -= SetBrightness;
        Destroy(img.material);
    }
	
	void Update () {
		
	}

    public void SetBrightness(float brightness)
    {
            img.material.SetFloat("_Brightness", brightness);
    }

    public void SetAlphaAndGradient(Color col, float gradientVal, float visible){
        img.material.SetColor("_Color", col);
        img.material.SetFloat("_Gradient", gradientVal);
            img.material.SetFloat("_Visible", visible);
    }
}
