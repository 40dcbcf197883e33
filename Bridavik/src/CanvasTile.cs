/*
 * Drives one video thumbnail in a horizontally scrolling, optionally curved grid. SetupTile binds
 * the tile to its VideoData, its parent CanvasBasedGrid and an index. After that, each LateUpdate
 * sorts the tile's x position into a visibility band, picks a shader, switches input on or off,
 * and places and rotates the tile on an arc. Pointer, select, submit and drag events arrive from
 * the EventSystem: drags go to the parent scroll rect, and submit asks the grid to switch between
 * grid and detail. Colour, gradient and brightness are cached so the material is written only on
 * change, and are re-raised as events for child renderers.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class CanvasTile : RaycastableSelectableElement, ISelectHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IInitializePotentialDragHandler, ISubmitHandler, IDeselectHandler, IPointerExitHandler, IPointerEnterHandler
{
	public float tileHeight;
	public float tileWidth;
    private GridLayoutGroup gridLayoutGroup;
    private ScrollRectSensitive scrollRect;
	public VideoData data;
	private RectTransform rectTrans;
    private RectTransform localRectTrans;
    private string url;
	private int index;
    private RawImage rawImg;
	/// <summary>
	/// The caches start at -1 so the first SetAlphaAndGradient, SetBrightness or
	/// SetTintSelectedOutline call in SetupTile never matches the cache and always writes the
	/// material.
	/// </summary>
	private float lastAlpha = -1f;
	private float lastBrightness = -1f;
	private float lastTintSelectedOutline = -1f;
	private float lastVisible;
	private float lastGradient;
    private CanvasBasedGrid parentCanvasBasedGrid;
	/// <summary>
	/// Position of this tile in the grid; OnGridItemRemovedHandler keeps it in order, so removing
	/// index 2 turns tiles 3 and 4 into 2 and 3.
	/// </summary>
	public int tileIdx;
    public GameObject downloadedIcon;
    public CanvasCountdown countdownScript;
    public Material defaultMaterial;

    /// <summary>
    /// Assigned every LateUpdate from the tile's x position, from outside the rendered band
    /// (FullyInvisible) to fully inside the canvas (FullyVisible).
    /// </summary>
    public enum CellVisibilityState
    {
        FullyVisible,
        PartiallyVisible,
        FullyInvisibleButSelectable,
        FullyInvisible
    }

    public event ColorAndGradientUpdated OnColorAndGradientUpdated;
    public delegate void ColorAndGradientUpdated(Color col, float gradient, float visible);

    public event BrightnessUpdated OnBrightnessUpdated;
    public delegate void BrightnessUpdated(float brightness);

    public CellVisibilityState cellVisibility = CellVisibilityState.FullyInvisible;

    public enum ShaderStates
    {
        Transparent,
        OpaqueNotSelected,
        OpaqueSelected
    }

    public ShaderStates currentShaderState = ShaderStates.OpaqueNotSelected;

    /// <summary>
    /// Smoothed cursor offset over the tile, each axis in -1..1, turned into a small tilt in
    /// LateUpdate.
    /// </summary>
    private Vector2 mRot = new Vector2();

    private static float doublePI = (float)Math.PI * 2.0f;
    private static float halfPI = (float)Math.PI / 2.0f;

    /// <summary>
    /// Static and shared by every tile, and each tile's Awake replaces it with a new empty list.
    /// </summary>
    static List<CanvasTile> listOfSelectedTiles = new List<CanvasTile>();
    private float maxTilt = 0.2f;

    /// <summary>
    /// Static, so a drag started on any tile suppresses the selection side effects and the
    /// navigation recovery in Update on every tile until a drag ends.
    /// </summary>
    static bool isDragging = false;

    private Navigation autoNav, noNav;

    private int siblingIndex;

    public GameObject childRaycastableObject;
    public RawImage childRaycastableObjectImg;
    public Shader mobileShader;
    public Shader mobileShaderSelected;
    public Shader transparentShader;
    private bool usingMobileShader = false;
    private float lastPosX;

    /// <summary>
    /// Set by OnSubmit in Grid state; SetAlphaAndGradient hides this tile while it is the submitted
    /// one, and OnChangedGridScene clears it when the grid is back in Grid state.
    /// </summary>
    public static CanvasTile gridItemSubmitted = null;

    /// <summary>
    /// Prepares the two Navigation values that OnChangedGridScene swaps in during state tweens, and
    /// subscribes to the grid's static events. OnDestroy removes these handlers so the static
    /// events hold no destroyed tiles.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        listOfSelectedTiles = new List<CanvasTile>();

        noNav = new Navigation();
        noNav.mode = Navigation.Mode.None;

        autoNav = new Navigation();
        autoNav.mode = Navigation.Mode.Automatic;


        CanvasBasedGrid.OnChangedGridState += OnChangedGridScene;
        CanvasBasedGrid.OnChangingGridState += OnChangingGridScene;
        CanvasBasedGrid.OnGridItemRemoved += OnGridItemRemovedHandler;
    }


    void OnDestroy() {
        CanvasBasedGrid.OnChangedGridState -= OnChangedGridScene;
        CanvasBasedGrid.OnChangingGridState -= OnChangingGridScene;
        CanvasBasedGrid.OnGridItemRemoved -= OnGridItemRemovedHandler;
        if (countdownScript != null)
            countdownScript.EndCountdown();
        // The per-tile material is created in SetupTile only when data is non-null, so it is
        // destroyed under the same condition.
        if (data != null)
            Destroy(rawImg.material);
    }

    public void OnGridItemRemovedHandler(int removedTileIdx) {
        if (tileIdx > removedTileIdx) {
            tileIdx--;
        }
    }

    /// <summary>
    /// While tweening to detail the tile leaves keyboard or controller navigation and stops being
    /// interactable; tweening back to the grid restores automatic navigation.
    /// </summary>
    public void OnChangedGridScene(CanvasBasedGrid.GridState newGridState)
    {
        if (newGridState == CanvasBasedGrid.GridState.Grid) {
            gridItemSubmitted = null;
        }
        if (newGridState == CanvasBasedGrid.GridState.isTweeningToDetail) {
            button.navigation = noNav;
            interactable = false;
        }
        if (newGridState == CanvasBasedGrid.GridState.isTweeningToGrid) {
            button.navigation = autoNav;
            interactable = true;
        }
    }

    public void OnChangingGridScene(CanvasBasedGrid.GridState newGridState, float val)
    {
        // The tween progress val, from 0 to 1, is remapped onto minGridBrightness..1, and is
        // applied only during the two tweening states.
        float newBrightness = Global.RemapValue(val, 0.0f, 1.0f, parentCanvasBasedGrid.minGridBrightness, 1.0f);
       if (newGridState == CanvasBasedGrid.GridState.isTweeningToDetail || newGridState == CanvasBasedGrid.GridState.isTweeningToGrid)
        {
            SetBrightness(newBrightness);
        }
    }

    /// <summary>
    /// Must run before LateUpdate can do any work, since LateUpdate reads parentCanvasBasedGrid,
    /// rectTrans, localRectTrans and rawImg, all of which are assigned here.
    /// </summary>
    public void SetupTile(VideoData myData, CanvasBasedGrid canvasGrid, int idx)
    {
        data = myData;
        tileIdx = idx;
        parentCanvasBasedGrid = canvasGrid;

        scrollRect = GetComponentInParent<ScrollRectSensitive>();

        gridLayoutGroup = GetComponentInParent<GridLayoutGroup>();
        rectTrans = transform.parent.GetComponent<RectTransform>(); // we need the parent's rect transform while our local rect transform shouldn't have all the ui component like RawImage, so that it doesn't have an empty area
        localRectTrans = GetComponent<RectTransform>();
         
        // Sizes come from the layout, so they are read after the frame ends; until then tileWidth
        // and tileHeight stay 0 and the first LateUpdate bands ignore tile size.
        StartCoroutine(WaitForEndOfFrameThenCalculateInitialStuff());
        if (data != null) {
            // A copy of defaultMaterial per tile, so the shader swaps and SetFloat/SetColor calls
            // below affect only this tile.
            GetComponent<RawImage>().material = new Material(defaultMaterial);
        }

        rawImg = GetComponent<RawImage>();
        rawImg.texture = BridavikCaching2.GetVideoThumbIcon(data.data.id);

        // Starts at full brightness, full alpha with gradient 1, and no outline; afterwards equal
        // values are skipped by the caches.
        SetBrightness(1.0f);
        SetAlphaAndGradient(1.0f, 1.0f);
        SetTintSelectedOutline(0.0f);

        siblingIndex = transform.parent.GetSiblingIndex();

        // Passing true also finds the buffer child while it is inactive.
        childRaycastableObject = GetComponentInChildren<CanvasTileBufferDeselect>(true).gameObject;
        if (childRaycastableObject != null) {
            childRaycastableObjectImg = childRaycastableObject.GetComponent<RawImage>();
        }

        // The downloaded icon shows only when the video is downloaded and JSONMode is not
        // DOWNLOADED.
        if (Downloader.GetDownloaded(data.data.id) &&
            BridavikCaching2.instance.JSONMode != BridavikJsonURLModes.DOWNLOADED) {
            downloadedIcon.SetActive(true);
        } else {
            downloadedIcon.SetActive(false);
        }

        // The flag passed as true is part of the countdown's own call contract.
        if (countdownScript != null)
            countdownScript.StartCountdown(data.data, true);
    }

    public void SetDownloadedIconVisible(bool visible) {
        downloadedIcon.SetActive(visible);
    }


    IEnumerator WaitForEndOfFrameThenCalculateInitialStuff()
    {
        yield return new WaitForEndOfFrame();
        // Optional: Sets the local rectTransform to the same size as the rectTransform of the item
        localRectTrans.anchorMin = new Vector2(0.5f, 0.5f); // prevent bugs in rotating camera
        localRectTrans.anchorMax = new Vector2(0.5f, 0.5f); // prevent bugs in rotating camera
        // Copies the layout cell's pivot and size so the curved child rect covers the same area as
        // its cell.
        localRectTrans.pivot = rectTrans.pivot;
        localRectTrans.sizeDelta = rectTrans.sizeDelta;

        tileWidth = rectTrans.rect.width;
        tileHeight = rectTrans.rect.height;
    }

	/// <summary>
	/// Raises the shared drag flag as soon as a press might become a drag, so a selection caused by
	/// press-and-move plays no sound and starts no auto-scroll.
	/// </summary>
	public void OnInitializePotentialDrag(PointerEventData eventData)
	{
		isDragging = true;
	}

	/// <summary>
	/// Trigger when dragging starts
	/// It passes the scroll handling drag event into the main scroll rect
	/// </summary>
	public void OnBeginDrag(PointerEventData eventData)
	{
		// Drags are dropped in Detail and while tweening toward it, so the grid cannot scroll
		// behind the detail view.
		if (CanvasBasedGrid.gridState == CanvasBasedGrid.GridState.Detail || CanvasBasedGrid.gridState == CanvasBasedGrid.GridState.isTweeningToDetail)
		{
			return;
		}

		isDragging = true;
		scrollRect.OnBeginDrag(eventData);
	}

	/// <summary>
	/// Trigger when a dragging gesture occurs
	/// It passes the scroll handling drag over gesture into the main scroll rect
	/// </summary>
	public void OnDrag(PointerEventData eventData)
	{
		if (CanvasBasedGrid.gridState == CanvasBasedGrid.GridState.Detail || CanvasBasedGrid.gridState == CanvasBasedGrid.GridState.isTweeningToDetail)
		{
			return;
		}
	
		isDragging = true;
		scrollRect.OnDrag(eventData);
	}

	/// <summary>
	/// Trigger when dragging ends
	/// It passes the scroll handling drag end event into the main scroll rect
	/// </summary>
	public void OnEndDrag(PointerEventData eventData)
	{
		// Unlike begin and drag, end is never filtered by grid state, so the scroll rect always
		// gets an end after it got a begin.
		isDragging = false;
		scrollRect.OnEndDrag(eventData);
	}

	public void OnPointerExit(PointerEventData eventData)
	{
	}

	/// <summary>
	/// Hovering counts as selection, so mouse and controller focus share the same highlight path.
	/// </summary>
	public void OnPointerEnter(PointerEventData eventData)
	{
		HandleCellSelected();
	}

	 public void OnSelect(BaseEventData eventData)
	{
		HandleCellSelected();
    }

    public override void HandleCellDeselected() {
        base.HandleCellDeselected();

        // SetTintTween starts from the current outline value, so a deselect halfway through a
        // select fades out from where it is.
        SetTintTween(1.0f, 0.0f);
    }

    /// <summary>
    /// Ignored in detail states. While dragging, only the base selection runs; otherwise the tile
    /// becomes the grid's last selected item, fades its outline in, plays a sound and takes the
    /// selected shader. A tile in the off-screen selectable band is also scrolled into view, but
    /// only when the scroll speed is below 0.1 (squared magnitude under 0.01), so a fling in
    /// progress is not cut short.
    /// </summary>
    public override void HandleCellSelected() {
        if (CanvasBasedGrid.gridState == CanvasBasedGrid.GridState.Detail || CanvasBasedGrid.gridState == CanvasBasedGrid.GridState.isTweeningToDetail)
        {
            return;
        }

        base.HandleCellSelected();

        if (!isDragging) { 
            parentCanvasBasedGrid.SetLastSelectedGridItem(this.gameObject);

            SetTintTween(0.0f, 1.0f);
            SFXController.instance.PlayOneShot(SFXController.instance.FlipHorizontal, false);
            SetShader(ShaderStates.OpaqueSelected);

			if (cellVisibility == CellVisibilityState.FullyInvisibleButSelectable)
			{
				if (scrollRect.velocity.sqrMagnitude < 0.01f)
				{
					parentCanvasBasedGrid.ScrollToItem(rectTrans);
				}
			}
        }
    }

	public void OnDeselect(BaseEventData eventData)
	{
	}



	 /// <summary>
	 /// The tile is recorded as submitted only from Grid state; the grid itself decides the
	 /// transition direction from its current state.
	 /// </summary>
	 public void OnSubmit(BaseEventData eventData)
	{
        SFXController.instance.PlayOneShot(SFXController.instance.Select, false);

        if (CanvasBasedGrid.gridState == CanvasBasedGrid.GridState.Grid) {
            gridItemSubmitted = this;
        }

        parentCanvasBasedGrid.MoveToDetailOrGridState(data);
    }

    /// <summary>
    /// Looks for a tile in the FullyInvisibleButSelectable band on the swipe's side of this tile
    /// and scrolls to it. Left scans the grid's children from the first forward and Right from the
    /// last backward; if the scan reaches this tile first, nothing scrolls. The loop bound is the
    /// number of CanvasTile components under the grid.
    /// </summary>
    public void OnPointerScroll(BridavikInput.SwipeDirection dir)
    {
        int childCount = parentCanvasBasedGrid.GetComponentsInChildren<CanvasTile>().Length;
        if (dir == BridavikInput.SwipeDirection.Left) {
            for (int i = 0; i < childCount; i++)
		    {
                Transform trans = parentCanvasBasedGrid.transform.GetChild(i);
                CanvasTile ct = trans ? trans.GetComponentInChildren<CanvasTile>() : null;
                if (ct == this) {
                    return;
                }
                if (ct != null && ct.cellVisibility == CellVisibilityState.FullyInvisibleButSelectable) {
                    if (ct) {
                        parentCanvasBasedGrid.ScrollToItem(ct.rectTrans);
                    }
                    return;
                }
            }
        } else if (dir == BridavikInput.SwipeDirection.Right) {
            for(int i = childCount-1; i > 0; i--) {
                Transform trans = parentCanvasBasedGrid.transform.GetChild(i);
                CanvasTile ct = trans ? trans.GetComponentInChildren<CanvasTile>() : null;
                if (ct == this) {
                    return;
                }
                if (ct != null && ct.cellVisibility == CellVisibilityState.FullyInvisibleButSelectable) {
                    parentCanvasBasedGrid.ScrollToItem(ct.rectTrans);
                    return;
                }
            }
        }
    }


    /// <summary>
    /// Angle 0 gives origin plus (radius, 0), and 90 degrees gives about origin plus (0, radius).
    /// </summary>
    public static Vector2 PointOnCircle(float radius, float angleInDegrees, Vector2 origin)
    {
        // Convert from degrees to radians via multiplication by PI/180        
        float x = (float)(radius * Math.Cos(angleInDegrees * Mathf.Deg2Rad)) + origin.x;
        float y = (float)(radius * Math.Sin(angleInDegrees * Mathf.Deg2Rad)) + origin.y;

        return new Vector2(x, y);
    }

    /// <summary>
    /// Does nothing when the state is unchanged. While this tile is selected and holds
    /// OpaqueSelected, any other state is refused, so the visibility pass in LateUpdate cannot
    /// strip the highlight from the focused tile. Because currentShaderState starts as
    /// OpaqueNotSelected, a first request for that state changes nothing.
    /// </summary>
    private void SetShader(ShaderStates state)
    {
        if (state == currentShaderState) {
            return;
        }
        if (currentShaderState == CanvasTile.ShaderStates.OpaqueSelected) {
            if (isSelected) {
                return;
            }
        }
        switch (state) {
            case ShaderStates.Transparent:
                rawImg.material.shader = transparentShader;
                break;
            case ShaderStates.OpaqueNotSelected:
                rawImg.material.shader = mobileShader;
                break;
            case ShaderStates.OpaqueSelected:
                rawImg.material.shader = mobileShaderSelected;
                break;
        }
        currentShaderState = state;
    }
    /// <summary>
    /// Tests the tile's left edge, half a tile left of the parent's position, against bands built
    /// from the canvas's left corner [1] and right corner [3]. Example with canvas x 0..10,
    /// tileWidth 2 and spacing 1: rendering runs from -5 to 13 and the selectable edges are -2.5
    /// and 10.5. A left edge at -3 or 11 is FullyInvisibleButSelectable, -1 or 9 is
    /// PartiallyVisible, 4 is FullyVisible, and 14 is FullyInvisible.
    /// </summary>
    public void LateUpdate()
    {
        float x = rectTrans.position.x;
        bool posChanged = true;

        float tileRealXPos = rectTrans.position.x - tileWidth / 2.0f;

        float leftOfSelectableRegion = parentCanvasBasedGrid.worldCornersOfCanvas[1].x - tileWidth - parentCanvasBasedGrid.tileSpacingX * 0.5f;
        float rightOfSelectableRegion = parentCanvasBasedGrid.worldCornersOfCanvas[3].x + parentCanvasBasedGrid.tileSpacingX * 0.5f;

        if (posChanged) {
            float leftEdgeOfRendering = parentCanvasBasedGrid.worldCornersOfCanvas[1].x - tileWidth * 2.0f - parentCanvasBasedGrid.tileSpacingX;
            float rightEdgeOfRendering = parentCanvasBasedGrid.worldCornersOfCanvas[3].x + parentCanvasBasedGrid.tileSpacingX + tileWidth;


            CellVisibilityState state = CellVisibilityState.FullyVisible;
            bool isInteractableValue = true;
            if (tileRealXPos < leftEdgeOfRendering || tileRealXPos > rightEdgeOfRendering) {
                state = CellVisibilityState.FullyInvisible;
                SetShader(ShaderStates.Transparent);
                rawImg.enabled = false;
                isInteractableValue = false;
            }
            // if the item is fully visible to the left/right, but still some distance from the area that should be selectable/selected
            else if ((tileRealXPos >= leftEdgeOfRendering && tileRealXPos <= leftOfSelectableRegion) ||
            (tileRealXPos >= rightOfSelectableRegion && tileRealXPos < rightEdgeOfRendering)) {
                state = CellVisibilityState.FullyInvisibleButSelectable;
                rawImg.enabled = true;
                SetShader(ShaderStates.Transparent);
                isInteractableValue = true;
            }
            // if the item is selectable and mostly visible
            else if ((tileRealXPos >= leftOfSelectableRegion && tileRealXPos < parentCanvasBasedGrid.worldCornersOfCanvas[1].x) ||
            (tileRealXPos >= parentCanvasBasedGrid.worldCornersOfCanvas[3].x - tileWidth && tileRealXPos < rightEdgeOfRendering)) {
                state = CellVisibilityState.PartiallyVisible;

                SetShader(ShaderStates.Transparent);
                isInteractableValue = true;
                rawImg.enabled = true;
            }
            // tile is fully visible within the canvas
            else {
                state = CellVisibilityState.FullyVisible;
                SetShader(ShaderStates.OpaqueNotSelected);
                isInteractableValue = true;
                rawImg.enabled = true;
            }

            // Error mode always blocks input. Otherwise input is allowed only in Grid or while
            // tweening to it, and Enable/Disable run only on a change, so raycast flags are not
            // rewritten every frame.
            if (BridavikInput.ErrorMode) {
                DisableButtonInput();
            } else {

                if (!(CanvasBasedGrid.gridState == CanvasBasedGrid.GridState.Grid || CanvasBasedGrid.gridState == CanvasBasedGrid.GridState.isTweeningToGrid)) {
                    isInteractableValue = false;
                }

                if (isInteractableValue && buttonInputDisabled) {
                    EnableButtonInput();
                } else if (!isInteractableValue && !buttonInputDisabled) {
                    DisableButtonInput();
                }
            }
           cellVisibility = state;
        }

        // xNormalized is 0 when the tile's left edge sits on the canvas's left edge and 1 when the
        // tile sits flush with the right edge. Outside that range the fade amount comes from dLeft
        // or dRight across the partially visible band, and gradientDir records the side: 0 for
        // left, 1 for right.
        float xNormalized = Global.RemapValue(tileRealXPos, parentCanvasBasedGrid.worldCornersOfCanvas[1].x, parentCanvasBasedGrid.worldCornersOfCanvas[3].x - tileWidth, 0.0f, 1.0f);

        float dLeft = Global.RemapValue(tileRealXPos, leftOfSelectableRegion, parentCanvasBasedGrid.worldCornersOfCanvas[1].x, 0.0f, 1.0f);
        float dRight = Global.RemapValue(tileRealXPos, parentCanvasBasedGrid.worldCornersOfCanvas[3].x - tileWidth, rightOfSelectableRegion, 1.0f, 0.0f);

        float gradient = 1.0f;
        float gradientDir = 0.0f;
        if (xNormalized < 0.0f) {
            gradient = dLeft;
            gradientDir = 0.0f;
        }
        if (xNormalized > 1.0f) {
            gradient = dRight;
            gradientDir = 1.0f;
        }

        // A fully tinted, selected tile moves 0.3 units inward on the arc.
        float curveRadius = Mathf.Lerp(parentCanvasBasedGrid.tileRadius, parentCanvasBasedGrid.tileRadius - 0.3f, lastTintSelectedOutline);
        // Tiles span a quarter circle: with rotateCenter at 90, xNormalized 0 gives an angle of
        // pi/2 and 1 gives 0. The z offset and x_pos sample that arc, whose centre x is the
        // canvas's right corner.
        float curveAngle = -(xNormalized * halfPI) + (parentCanvasBasedGrid.rotateCenter * Mathf.Deg2Rad);
        float z = ((-parentCanvasBasedGrid.zOffset) + Mathf.Sin(curveAngle) * curveRadius);
        float x_pos = parentCanvasBasedGrid.worldCornersOfCanvas[3].x + Mathf.Cos(curveAngle) * curveRadius; 

        if (parentCanvasBasedGrid.disableCurve) {
            localRectTrans.anchoredPosition3D = new Vector3(0.0f, 0.0f, 0.0f);
            localRectTrans.localRotation = Quaternion.identity;
        } else {
            // lerpFromCircleToCylinder blends from the flat layout spot (0) to the arc (1).
            // Subtracting the parent's and the grid's local x turns the arc x into this rect's
            // anchored space, and y is kept.
            localRectTrans.anchoredPosition3D =
                Vector3.Lerp(Vector3.zero, 
                new Vector3(x_pos - rectTrans.localPosition.x - parentCanvasBasedGrid.transform.localPosition.x, localRectTrans.anchoredPosition3D.y, z),
                 parentCanvasBasedGrid.lerpFromCircleToCylinder);

            // With a cursor over the buffer child, a local offset of ±0.5 in x (x negated) and
            // ±0.25 in y maps to ±1. It is eased at 5 × deltaTime per frame.
            RectTransform cursor = PlatformControllerManager.instance.CursorThatIsHoveringOverThisGameObject(childRaycastableObject);
            if (cursor != null) {
                Vector3 localSpace = this.localRectTrans.InverseTransformPoint(cursor.transform.position);
                float xval = Mathf.Clamp(Global.RemapValue(-localSpace.x, -0.5f, 0.5f, -1.0f, 1.0f), -1.0f, 1.0f);
                float yval = Mathf.Clamp(Global.RemapValue(localSpace.y, -0.25f, 0.25f, -1.0f, 1.0f), -1.0f, 1.0f);
                mRot = Vector2.Lerp(mRot, new Vector2(xval, yval), Time.deltaTime * 5.0f);
            }
            // Scaling by the outline tint makes the tilt fade with the highlight. The tilt adds up
            // to 20 degrees about x and 10 degrees about y on top of the yaw.
            mRot = Vector2.Lerp(Vector2.zero, mRot, lastTintSelectedOutline);

            // The yaw is 90 degrees minus the curve angle, so in the rotateCenter 90 example the
            // tile at xNormalized 0 has yaw 0 and the one at 1 has yaw 90.
            localRectTrans.localRotation = 
                Quaternion.Slerp(Quaternion.identity,
                Quaternion.Euler(0.0f, Mathf.Rad2Deg * (-curveAngle + halfPI), 0.0f) * Quaternion.Euler(-mRot.y * -20.0f, mRot.x * 10.0f, 0.0f), // vertical/horizontal tilting on each cell
                parentCanvasBasedGrid.lerpFromCircleToCylinder);

        };

        if (posChanged) {
            // Passes the fade amount and the fade side, which SetAlphaAndGradient turns into alpha
            // and _Gradient.
            SetAlphaAndGradient(gradient, gradientDir);
        }

        lastPosX = x;
    }

    /// <summary>
    /// Raycast targets on both the tile image and the buffer child follow the input state, so
    /// neither catches pointer events while input is off.
    /// </summary>
    public override void EnableButtonInput()
    {
        base.EnableButtonInput();
        rawImg.raycastTarget = true;
        if (childRaycastableObjectImg != null && !childRaycastableObjectImg.raycastTarget) {
            childRaycastableObjectImg.raycastTarget = true;
        }
    }

    public override void DisableButtonInput()
    {
        base.DisableButtonInput();
        rawImg.raycastTarget = false;
        if (childRaycastableObjectImg != null && childRaycastableObjectImg.raycastTarget) {
            childRaycastableObjectImg.raycastTarget = false;
        }
    }

	/// <summary>
	/// In Grid state, if directional input arrives while this tile holds EventSystem selection with
	/// a non-interactable button and no drag, selection moves to the grid's last selected tile so
	/// navigation does not stall on a disabled tile.
	/// </summary>
	public void Update()
	{
        if (CanvasBasedGrid.gridState == CanvasBasedGrid.GridState.Grid) {
            if (BridavikInput.HorizontalButton || BridavikInput.VerticalButton) {
                if (EventSystem.current.currentSelectedGameObject == this.gameObject && !button.interactable && !isDragging) {
                    MotionControllerInputFancyInControl.instance.SetSelectedGameObjectTo(parentCanvasBasedGrid.lastSelectedTile);
                    Debug.Log(BridavikInput.HorizontalButton + " or + " + BridavikInput.VerticalButton + " is the value? nothing was selected, so uh, choosing the last selected gameobject, which is :" + parentCanvasBasedGrid.lastSelectedTile.transform.parent.name);
                }
            }
        }
	}

    /// <summary>
    /// The first argument becomes alpha and the second becomes _Gradient. The submitted tile is
    /// forced to alpha 0, gradient 0 and _Visible 0. Unchanged triples return early, and the event
    /// fires before the material write, so child renderers update together with the tile.
    /// </summary>
    public void SetAlphaAndGradient(float val, float gradient)
    {   
        float newAlpha = val * ((gridItemSubmitted==this) ? 0.0f : 1.0f);
        float newGradient = (gridItemSubmitted == this) ? 0.0f : gradient;
        float newVisible = (gridItemSubmitted == this) ? 0.0f : 1.0f;
        if (newAlpha == lastAlpha && newGradient == lastGradient && newVisible == lastVisible) {
            return;
        }

        lastVisible = newVisible;
        lastAlpha = newAlpha;
        lastGradient = newGradient;
        Color colorValue = new Color(1.0f, 1.0f, 1.0f, newAlpha);
        if (OnColorAndGradientUpdated != null) {
            OnColorAndGradientUpdated(colorValue, newGradient, newVisible);
        }
        rawImg.material.SetColor("_Color", colorValue);
        rawImg.material.SetFloat("_Gradient", newGradient);
        rawImg.material.SetFloat("_Visible", newVisible);
    }

    public void SetBrightnessTween(float from, float to)
    {
        // Half-second ease-out-cubic tween that sends each intermediate value through
        // SetBrightness.
        LeanTween.value(this.gameObject, SetBrightness, from, to, 0.5f).setEase(LeanTweenType.easeOutCubic);
    } 


    /// <summary>
    /// Id of the running tint tween. SetTintTween cancels it first so two tweens never fight over
    /// the outline.
    /// </summary>
    int tintTweenID;
    public bool isTintTweening;
    public void SetTintTween(float from, float to)
    {
        if (LeanTween.isTweening(tintTweenID)) {
            LeanTween.cancel(tintTweenID);
        }

        isTintTweening = true;
        // Starts from lastTintSelectedOutline, the value now shown, and runs 0.25 s after a 0.01 s
        // delay.
        tintTweenID = LeanTween.value(this.gameObject, SetTintSelectedOutline, lastTintSelectedOutline, to, 0.25f).setEase(LeanTweenType.easeOutCubic).setDelay(0.01f).setOnComplete(CompletedTintTween).id;
    }

    public void CompletedTintTween()
    {
        isTintTweening = false;
    }

    /// <summary>
    /// Marks that this method has assigned the selected shader, so the assignment happens once
    /// while the outline stays above 0.
    /// </summary>
    private bool selectedShader = false;
    public void SetTintSelectedOutline(float val)
    {
        // Calls with an approximately equal value are skipped, which also lets repeated tween
        // frames at the same value cost nothing.
        if (Mathf.Approximately(lastTintSelectedOutline, val)) {
            return;
        }
        lastTintSelectedOutline = val;

        if (lastTintSelectedOutline > 0.0f) {
            if (!selectedShader) {
                rawImg.material.shader = mobileShaderSelected;
                selectedShader = true;
            }
        } else if (lastTintSelectedOutline < 0.0f) {
            selectedShader = false;
            rawImg.material.shader = mobileShader;
        }


        rawImg.material.SetFloat("_OutlineMix", lastTintSelectedOutline);
    }

    public void SetBrightness(float val)
    {
        // Same caching as the outline; listeners are told before the tile's own material is set.
        if (Mathf.Approximately(lastBrightness, val)) {
            return;
        }
        lastBrightness = val;
        if (OnBrightnessUpdated != null) {
            OnBrightnessUpdated(lastBrightness);
        }
        rawImg.material.SetFloat("_Brightness", lastBrightness);
    }
}
