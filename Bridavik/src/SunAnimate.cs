/*
 * Runs a sky animation with LeanTween. The light snaps to a source rotation and turns to a
 * destination rotation over tweenTime seconds, while a parallel value tween from 0 to 1 drives
 * both skybox materials and the cloud brightness. It starts in Start and restarts whenever P is
 * pressed.
 */
using UnityEngine;

public class SunAnimate : MonoBehaviour {

    public Light light;
    public Material cloudsMaterial;
    public GameObject lightDestinationRotation;
    public GameObject lightSourceRotation;

    public Color srcColor;
    public Color dstColor;

    int tween;
	public LeanTweenType tweenType;
    public Material proceduralSkybox1;

    public int skyboxTween;
	public LeanTweenType skyboxTweenType;
    public Material proceduralSkybox2;

    public float tweenTime = 10;

    // Use this for initialization
    void Start () {
        AnimateTheSun();
	}

    public void AnimateTheSun()
    {
        // An id of 0 means no tween; any running tween is cancelled first, so a restart never
        // leaves two tweens driving the same properties.
        if (tween != 0 && LeanTween.isTweening(tween))
        {
            LeanTween.cancel(tween);
            tween = 0;
        }
        if (skyboxTween != 0 && LeanTween.isTweening(skyboxTween))
        {
            LeanTween.cancel(skyboxTween);
            skyboxTween = 0;
        }
        light.transform.rotation = lightSourceRotation.transform.rotation;

		tween = LeanTween.rotate(light.gameObject, lightDestinationRotation.transform.rotation.eulerAngles, tweenTime).setEase(tweenType).id;
        
        

		skyboxTween = LeanTween.value(light.gameObject, 0, 1, tweenTime).setEase(skyboxTweenType).setOnUpdate(UpdateTween).id;
    }

    /// <summary>
    /// Global.RemapValue gets the target range 1 to 0.48 for atmosphere thickness and 0.65 to 1 for
    /// cloud brightness, while both sky tints lerp from the source color to the destination color
    /// as val goes from 0 to 1.
    /// </summary>
    void UpdateTween(float val)
    {
        float NewAtmosphereThickness = Global.RemapValue(val, 0, 1, 1, 0.48f);
        proceduralSkybox2.SetFloat("_AtmosphereThickness", NewAtmosphereThickness);

        proceduralSkybox1.SetFloat("_AtmosphereThickness", NewAtmosphereThickness);

        float NewBrightness = Global.RemapValue(val, 0, 1, 0.65f, 1f);
        cloudsMaterial.SetFloat("_Brightness", NewBrightness);

        proceduralSkybox1.SetColor("_SkyTint", Color.Lerp(
           srcColor,
           dstColor,
          val));

        proceduralSkybox2.SetColor("_SkyTint", Color.Lerp(
            srcColor,
            dstColor,
           val));
    }
    // Update is called once per frame
    void Update () {
	    if(Input.GetKeyDown(KeyCode.P))
        {
            AnimateTheSun();
        }
	}
}
