/*
 * Sits as a child of a tile and sends that tile's pointer-exit and deselect to
 * HandleCellDeselected. It relays all four drag callbacks to the tile's GameObject through
 * ExecuteEvents, so a drag that starts on this child still reaches the tile, which passes it on to
 * the grid's scroll rect.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CanvasTileBufferDeselect : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IInitializePotentialDragHandler, IDeselectHandler, IPointerExitHandler
{
    private RaycastableSelectableElement parentTile;
    RectTransform thistransform;
    RectTransform parentRectTransform;

    public void OnDeselect(BaseEventData eventData)
    {
        parentTile.HandleCellDeselected();
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        parentTile.HandleCellDeselected();
    }

    // Use this for initialization
    void Start ()
    {
        // Searches the parent and its children, inactive ones included, and takes the first
        // selectable element it finds.
        parentTile = transform.parent.GetComponentInChildren<RaycastableSelectableElement>(true);
        Debug.Assert(parentTile != null);

        thistransform = GetComponent<RectTransform>();

        parentRectTransform = parentTile.GetComponent<RectTransform>();
    }

    public void OnInitializePotentialDrag(PointerEventData eventData)
    {
        ExecuteEvents.Execute(parentTile.gameObject, eventData, ExecuteEvents.initializePotentialDrag);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        ExecuteEvents.Execute(parentTile.gameObject, eventData, ExecuteEvents.beginDragHandler);
    }

    public void OnDrag(PointerEventData eventData)
    {
        ExecuteEvents.Execute(parentTile.gameObject, eventData, ExecuteEvents.dragHandler);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        ExecuteEvents.Execute(parentTile.gameObject, eventData, ExecuteEvents.endDragHandler);
    }
}
