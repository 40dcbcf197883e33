/*
 * Keeps one active RaycastableSelectableElement tile selected at a time and cuts all tile input
 * while an error is shown. Tiles register in two lists. listOfAllTiles receives input toggling,
 * and listOfActiveTiles receives deselection. ErrorSystem's static events disable the canvas
 * GraphicRaycaster and tile input on an error and restore both when it closes. An isErrorSystem
 * instance leaves its raycaster alone but still toggles its tiles.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ButtonSelectionMutex : MonoBehaviour {
	public List<RaycastableSelectableElement> listOfAllTiles;
	public List<RaycastableSelectableElement> listOfActiveTiles;
    public bool isErrorSystem;
	
	private GraphicRaycaster gRaycaster;
	
	public virtual void Awake() {
		listOfActiveTiles = new List<RaycastableSelectableElement>();
		
		// The raycaster comes from the first Canvas under this object's root. If none is found,
		// gRaycaster stays null and only tile input is toggled.
		Canvas mainCanvas = transform.root.GetComponentInChildren<Canvas>();
		if (mainCanvas) {
			gRaycaster = mainCanvas.GetComponent<GraphicRaycaster>();
		}
		
        //Disables the mutex selection if the error is visible
        ErrorSystem.ErrorEvent += GotErrorSoDisableInput;
        ErrorSystem.ErrorClosedEvent += ErrorCompletedSoEnableInput;

        // If an error is already showing when this awakes, input starts disabled, as if the error
        // event had just fired.
        if (BridavikInput.ErrorMode && !isErrorSystem)
        {
            GotErrorSoDisableInput(ErrorType.Custom);
        }
	}

	/// <summary>
	/// The error events are static and outlive the scene, so a subclass that overrides OnDestroy
	/// must call base.OnDestroy.
	/// </summary>
	public virtual void OnDestroy() {
        ErrorSystem.ErrorEvent -= GotErrorSoDisableInput;
        ErrorSystem.ErrorClosedEvent -= ErrorCompletedSoEnableInput;
	}
	
	/// <summary>
	/// The type argument is not used. With isErrorSystem set, canvas raycasting stays on while the
	/// tiles' input is still switched off.
	/// </summary>
	public void GotErrorSoDisableInput(ErrorType type) {
        if (!isErrorSystem)
        {
            if (gRaycaster != null)
            {
                gRaycaster.enabled = false;
            }
        }
        ToggleUINav(false);
	}
	
	public void ErrorCompletedSoEnableInput(ErrorType type) {
        if (!isErrorSystem)
        {
            if (gRaycaster != null)
            {
                gRaycaster.enabled = true;
            }
        }
        ToggleUINav(true);
    }
	
	public void ToggleUINav(bool showNav) {
		// toggle input on or off for all the tiles in the list
		for (int i = 0; i < listOfAllTiles.Count; i++) {
			if(showNav) {
				listOfAllTiles[i].EnableButtonInput();
			} else {
				listOfAllTiles[i].DisableButtonInput();
			}
		}
	}
	
	/// <summary>
	/// Disables tile input now and re-enables it after secondsTilEnabled seconds (0.1 by default)
	/// through ToggleNavOn. The coroutine stops if this object is destroyed or deactivated first.
	/// </summary>
	public void ToggleNavOffOn(float secondsTilEnabled = 0.1f) {
		ToggleUINav (false);
		StartCoroutine(ToggleNavOn(secondsTilEnabled));
	}

	public IEnumerator ToggleNavOn(float seconds) {
		yield return new WaitForSeconds(seconds);
		ToggleUINav (true);
	}

	/// <summary>
	/// The passed tile is skipped by reference and keeps its state. Every other tile whose
	/// GameObject is active and which is currently selected gets HandleCellDeselected.
	/// </summary>
	public void MakeSureOtherButtonsAreDeselected(RaycastableSelectableElement selectable) {
        for (int i = 0; i < listOfActiveTiles.Count; i++)
        {
			if(selectable == listOfActiveTiles[i]) continue;
			if(listOfActiveTiles[i].gameObject.activeSelf) {
				if(listOfActiveTiles[i].isSelected) {
					listOfActiveTiles[i].HandleCellDeselected();
				}
			}
		}
	}
	
	public void AddSelectableToList(RaycastableSelectableElement tileToAdd) {
		// The Contains checks keep each list free of duplicates, so adding twice or removing an
		// absent tile does nothing.
		if(!listOfActiveTiles.Contains(tileToAdd)) {
			listOfActiveTiles.Add(tileToAdd);
		}
	}

	public void RemoveSelectableFromList(RaycastableSelectableElement tileToRemove) {
		if(listOfActiveTiles.Contains(tileToRemove)) {
			listOfActiveTiles.Remove(tileToRemove);
		}
	}
	
	public void AddSelectableToAllTilesList(RaycastableSelectableElement tileToAdd) {
		if(!listOfAllTiles.Contains(tileToAdd)) {
			listOfAllTiles.Add(tileToAdd);
		}
	}
	
	public void RemoveSelectableFromAllTilesList(RaycastableSelectableElement tileToRemove) {
		if(listOfAllTiles.Contains(tileToRemove)) {
			listOfAllTiles.Remove(tileToRemove);
		}
	}
}
