/*
 * Colours and labels a canvas button by its toggled flag, using image, text and depth fields from
 * CanvasBasedButtonHandler. The label text follows toggled every frame in Update, while colour and
 * depth change only when TweenColorUpdate runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasToggleButtonHandler : CanvasBasedButtonHandler
{
	public Color toggleOnColor;
	public Color toggleOffColor;
	public string toggleOnTxt1 = "On";
	public string toggleOffTxt1 = "Off";
	public string toggleOnTxt2 = "On";
	public string toggleOffTxt2 = "Off";

	public bool toggled = true;
	
	void Start()
	{
		TweenColorFrom(1f, 0f);
	}

	public override void TweenColorUpdate(float val)
	{
		Color baseColor = toggled ? toggleOnColor : toggleOffColor;

		// val 0 gives the plain on or off colour, val 1 the hover tint, and 0.5 an even mix of the
		// two.
		Color lerp = Color.Lerp(baseColor, hoverTintColor, val);
		
		if(circleWhiteImg != null)
			circleWhiteImg.color = lerp;
		
		if(txt != null)
			txt.color = lerp;
		
		if(txt2 != null)
			txt2.color = lerp;

		if(selectImage != null)
			selectImage.color = lerp;

		if(slider && sliderImg != null)
			sliderImg.material.SetColor("_Play", lerp);
		
		if(!isProxyElement){
			// Non-proxy buttons move toward the viewer by up to 0.05 from cachedZ as val reaches
			// 1.
			thisRectTransform.anchoredPosition3D = new Vector3(thisRectTransform.anchoredPosition3D.x, thisRectTransform.anchoredPosition3D.y, cachedZ - val*0.05f);
		}
	}

	void Update(){
		if(txt != null)
			txt.text = toggled ? toggleOnTxt1 : toggleOffTxt1;

		if(txt2 != null)
			txt2.text = toggled ? toggleOnTxt2 : toggleOffTxt2;

	}
	public void RefreshButtonState(){
		TweenColorFrom (1, 0);
	}
}
