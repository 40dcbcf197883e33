/*
 * Relays drag, submit, select and pointer enter and exit events received by this object to a
 * Slider found above it in the hierarchy, so interacting with this object acts on that slider.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ScrollBarDragForwarder : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IInitializePotentialDragHandler, ISelectHandler, ISubmitHandler, IDeselectHandler, IPointerExitHandler, IPointerEnterHandler
{
	UnityEngine.UI.Slider slider;
	// Use this for initialization
	void Start ()
	{
		// GetComponentInParent starts its search at the parent itself, so the slider may sit on
		// the parent or any ancestor.
		slider = transform.parent.GetComponentInParent<UnityEngine.UI.Slider>();
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		ExecuteEvents.Execute(slider.gameObject, eventData, ExecuteEvents.beginDragHandler);
	}


	public void OnDrag(PointerEventData eventData)
	{
		// Drag and potential-drag call the static handler straight on the Slider component instead
		// of through Execute on its GameObject, so only that slider receives them.
		ExecuteEvents.dragHandler(slider, eventData);
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		ExecuteEvents.Execute(slider.gameObject, eventData, ExecuteEvents.endDragHandler);
	}


	public void OnInitializePotentialDrag(PointerEventData eventData)
	{
		ExecuteEvents.initializePotentialDrag(slider, eventData);
	}

	public void OnSubmit(BaseEventData eventData)
	{
		ExecuteEvents.Execute(slider.gameObject, eventData, ExecuteEvents.submitHandler);
	}


	public void OnPointerEnter(PointerEventData eventData)
	{
		ExecuteEvents.Execute(slider.gameObject, eventData, ExecuteEvents.pointerEnterHandler);
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		ExecuteEvents.Execute(slider.gameObject, eventData, ExecuteEvents.pointerExitHandler);
	}

	public void OnSelect(BaseEventData eventData)
	{
		ExecuteEvents.Execute(slider.gameObject, eventData, ExecuteEvents.selectHandler);
	}

	public void OnDeselect(BaseEventData eventData)
	{
		ExecuteEvents.Execute(slider.gameObject, eventData, ExecuteEvents.deselectHandler);
	}

}
