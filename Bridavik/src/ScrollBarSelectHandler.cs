/*
 * Ties a scroll-bar control to the pause screen: a click or submit on it resumes playback through
 * HidePausedUI, and while it is dragged both it and the play button have blockSelections set,
 * cleared again when the drag ends.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ScrollBarSelectHandler : MonoBehaviour, IPointerClickHandler, IBeginDragHandler, IEndDragHandler, ISubmitHandler
{
	bool isDragging = false;

	public CanvasBasedButtonHandler playButton;
	public CanvasBasedButtonHandler thisButton;

	CanvasBasedVideoPlaybackUI canvasBasedVideoPlaybackUI;

	public void OnPointerClick(PointerEventData eventData)
	{
		canvasBasedVideoPlaybackUI.HidePausedUI();
	}

	public void OnSubmit(BaseEventData eventData)
	{
		canvasBasedVideoPlaybackUI.HidePausedUI();
	}

	void Start ()
	{
		thisButton = GetComponent<CanvasBasedButtonHandler>();
		// Found by searching everything under the root.
		canvasBasedVideoPlaybackUI = transform.root.GetComponentInChildren<CanvasBasedVideoPlaybackUI>();
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		isDragging = false;

		playButton.blockSelections = false;
		thisButton.blockSelections = false;
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		isDragging = true;
		playButton.blockSelections = true;
		thisButton.blockSelections = true;
	}
}
