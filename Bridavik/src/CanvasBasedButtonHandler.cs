/*
 * Buttons that highlight while the pointer is over them or while they hold focus. Pointer enter
 * and select both go to HandleCellSelected, and pointer exit and deselect go to
 * HandleCellDeselected. Each of these returns early while blockSelections is set or when
 * isSelected already matches the request. Otherwise, selecting plays a sound and tweens a value
 * from 0 to 1, and deselecting tweens it from 1 to 0. TweenColorUpdate maps that value onto the
 * tint colors and the z offset.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public class CanvasBasedButtonHandler : RaycastableSelectableElement, ISelectHandler, IDeselectHandler, IPointerExitHandler, IPointerEnterHandler, IEventSystemHandler
{

    [HideInInspector]
    public bool blockSelections = false;

    /// <summary>
    /// This is the resting depth, read once in Awake, that the tween offsets from.
    /// </summary>
    protected float cachedZ;
    protected RectTransform thisRectTransform;
    public TextMeshProUGUI txt;
    public TextMeshProUGUI txt2;
    public Image selectImage;
    protected Image circleWhiteImg;
    protected Slider slider;
    protected Image sliderImg;
    public Color hoverTintColor = Global.bridavikColor;
    public Color nonHoverTintColor = Color.white;
    public bool isProxyElement = false;

	private int lastTweenID;

	public override void Awake () {
		base.Awake ();
        thisRectTransform = GetComponent<RectTransform>();
        cachedZ = thisRectTransform.anchoredPosition3D.z;
        // This replaces any txt set in the inspector with the first TextMeshProUGUI found among
        // the children.
        txt = GetComponentInChildren<TextMeshProUGUI>();
        Transform selectImg = transform.FindChild("select-image");
        if (selectImg != null)
        {
            selectImage = selectImg.GetComponent<Image>();
        }
        Transform circleWhiteImgTr = transform.FindChild("circle-white");
        if (circleWhiteImgTr != null)
        {
            circleWhiteImg = circleWhiteImgTr.GetComponent<Image>();
        }
        slider = GetComponent<Slider>();
        sliderImg = GetComponent<Image>();
    }
        
	public void OnPointerExit(PointerEventData eventData)
	{
        HandleCellDeselected();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        HandleCellSelected();
    }

    public void OnSelect(BaseEventData eventData)
    {
        HandleCellSelected();
    }

    public override void HandleCellDeselected()
    {
        if (!isSelected)
        {
            return;
        }
        if (blockSelections)
        {
            return;
        }
        base.HandleCellDeselected();
        TweenColorFrom(1, 0);
    }

    public override void HandleCellSelected()
    {
        if (isSelected)
        {
            return;
		}
		if (blockSelections)
		{
			return;
		}
		SFXController.instance.PlayOneShot (SFXController.instance.FlipHorizontal, false);
		base.HandleCellSelected();
        TweenColorFrom(0, 1);
    }

	public void TweenColorFrom(float from, float to) {
		// The running tween is cancelled first so that two tweens never write colors in turn; the
		// new one jumps to its start value rather than continuing from the current color.
		if (LeanTween.isTweening (lastTweenID)) {
			LeanTween.cancel(lastTweenID);
		}
		LTDescr tween = LeanTween.value (gameObject, TweenColorUpdate, from, to, 0.25f).setEase(LeanTweenType.easeOutCubic);
		lastTweenID = tween.id;
	}

    public virtual void TweenColorUpdate(float val)
    {
        Color colorLerp = Color.Lerp(nonHoverTintColor, hoverTintColor, val);
        if (circleWhiteImg != null)
        {
            circleWhiteImg.color = colorLerp;
        }
        if (txt != null) {
			txt.color = colorLerp;
		}
        if (txt2 != null)
        {
            txt2.color = colorLerp;
        }
        if (selectImage != null)
        {
            selectImage.color = colorLerp;
        }
        if (slider && sliderImg != null)
        {
            // The slider's tint goes through its material's "_Play" property instead of the Image
            // color.
            sliderImg.material.SetColor("_Play", colorLerp);
        }
        if (!isProxyElement) {
            // The value runs from 0 to 1, so z moves from cachedZ to cachedZ - 0.05; for example,
            // with cachedZ 0 and val 0.5 it gives -0.025. Proxy elements stay in place.
            thisRectTransform.anchoredPosition3D = new Vector3(thisRectTransform.anchoredPosition3D.x, thisRectTransform.anchoredPosition3D.y, cachedZ - val *.05f);
        }
	}

    public void OnDeselect(BaseEventData eventData)
	{
        HandleCellDeselected();
    }
}
