using System;
using IVR;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Hands a GameObject's gaze events to the delegates a script sets: hover, click, drag and key.
/// Pointer events come from the EventSystem, touchpad gestures from IVRAnchorHandler.
/// </summary>
public class VREventListener : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler, IDragHandler
{
    public Action<GameObject, bool> onHover;
    /// <summary>A null sender means a click on nothing while this listener's panel is locked.</summary>
    public Action<GameObject> OnClickEvent;
    public Action<GameObject, Vector2> onDrag;
    public Action<GameObject, KeyCode> onKey;

    /// <summary>Where the gaze last met this object.</summary>
    public Vector3 hitPoint;
    /// <summary>The panel this object belongs to: the nearest IVRPanel up the hierarchy, else one added here.</summary>
    public IVRPanel m_panel;

    /// <summary>
    /// The object's listener, added on first use.
    /// </summary>
    public static VREventListener Get(GameObject go)
    {
        VREventListener listener = go.GetComponent<VREventListener>();
        if (listener == null)
        {
            listener = go.AddComponent<VREventListener>();
            listener.m_panel = go.GetComponentInParent<IVRPanel>();
            if (listener.m_panel == null)
            {
                listener.m_panel = go.AddComponent<IVRPanel>();
            }
        }
        return listener;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        hitPoint = eventData.pointerCurrentRaycast.worldPosition;
        IVRAnchorHandler.Instance.Hover(this, true);
        if (onHover != null)
        {
            onHover(gameObject, true);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        IVRAnchorHandler.Instance.Hover(this, false);
        if (onHover != null)
        {
            onHover(gameObject, false);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (OnClickEvent != null)
        {
            OnClickEvent(gameObject);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        hitPoint = eventData.pointerCurrentRaycast.worldPosition;
        if (onDrag != null)
        {
            onDrag(gameObject, eventData.delta);
        }
    }
}
