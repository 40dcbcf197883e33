/*
 * A selectable cloud image that registers itself as the static instance, tints its mesh toward
 * Global.bridavikColor while selected, and shows or hides itself together with a proxy button
 * GameObject.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public class CloudSelectableImage : MonoBehaviour
{
	public static CloudSelectableImage instance = null;

	bool isSelected = false;

	MeshRenderer cloudRenderer;

	public GameObject proxyButtonGO;

	void Awake()
	{
		instance = this;

		cloudRenderer = transform.GetComponentInChildren<MeshRenderer>(true);

		cloudRenderer.material.color = Color.white;
	}

	void OnDestroy(){
		instance = null;
	}

	public void OnSelect(){
		isSelected = true;

		TweenColorFrom(0,1);
	}

	public void TweenColorFrom(float from, float to){
		LeanTween.value(this.gameObject, TweenColorUpdate, from, to, 0.25f)
			.setEase(LeanTweenType.easeOutCubic);
	}

	public void TweenColorUpdate(float val){
		cloudRenderer.material.SetColor("_Color", Color.Lerp(Color.white, Global.bridavikColor, val));
	}

	public void OnSubmit(){
		if(isSelected){
			// Submit raises an error report only while the cloud is selected; it starts nothing
			// else.
			ErrorSystem.ReportError(ErrorType.Server404WithDownloadedContent, null, 1f);

		}
	}

	public void OnDeselect(){
		isSelected = false;

		TweenColorFrom(1,0);
	}

	public void Show(){
		proxyButtonGO.SetActive (true);
		transform.GetChild(0).gameObject.SetActive(true);
	}

	public void Hide(){
		proxyButtonGO.SetActive (false);

		if (EventSystem.current != null) {
			// Clearing the selection before the child is disabled keeps input from staying on a
			// proxy button that is no longer active.
			if (EventSystem.current.currentSelectedGameObject == proxyButtonGO) {
				Debug.Log ("you had selected the cloud gameobject that is now going away. setting it to null ");
				MotionControllerInputFancyInControl.instance.SetSelectedGameObjectTo (null);
			}
		}

		transform.GetChild(0).gameObject.SetActive(false);
	}
}
