using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A canvas element that pointers and navigation select: the handler that sits beside a
/// Selectable (its button) on one object. It keeps whether it is selected and whether its input
/// is on, and joins the ButtonSelectionMutex above it, which keeps one element selected at a time.
/// </summary>
public class RaycastableSelectableElement : MonoBehaviour
{
    public RaycastableElementStyle raycastableStyle = RaycastableElementStyle.NORMAL;

    /// <summary>
    /// The control that takes a press on this element when the element is one of its REGIONS.
    /// </summary>
    public GameObject selectableRegionParent;

    /// <summary>
    /// The Selectable on this object; found in Awake when the scene leaves it unset.
    /// </summary>
    public Selectable button;

    public bool isSelected { get; private set; }

    public bool buttonInputDisabled { get; private set; }

    private ButtonSelectionMutex mutex;

    public bool interactable
    {
        get { return button.interactable; }
        set { button.interactable = value; }
    }

    public virtual void Awake()
    {
        if (button == null)
        {
            button = GetComponent<Selectable>();
        }
    }

    void OnEnable()
    {
        JoinMutex();
    }

    public virtual void HandleCellSelected()
    {
        isSelected = true;
        JoinMutex();
        if (mutex != null)
        {
            mutex.MakeSureOtherButtonsAreDeselected(this);
        }
    }

    public virtual void HandleCellDeselected()
    {
        isSelected = false;
    }

    public virtual void EnableButtonInput()
    {
        buttonInputDisabled = false;
        button.interactable = true;
    }

    public virtual void DisableButtonInput()
    {
        buttonInputDisabled = true;
        button.interactable = false;
    }

    /// <summary>
    /// Joins the nearest mutex above, once the element sits under one: a tile is made before it is
    /// put into the grid, so it joins when next enabled or selected.
    /// </summary>
    void JoinMutex()
    {
        if (mutex != null)
        {
            return;
        }
        mutex = GetComponentInParent<ButtonSelectionMutex>();
        if (mutex != null)
        {
            mutex.AddSelectableToAllTilesList(this);
            mutex.AddSelectableToList(this);
        }
    }
}
