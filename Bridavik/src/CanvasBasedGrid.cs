using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Class to control the layout of the recent video selection. 
/// It will create as many tiles as needed, and they will each auto hide if they are not needed.  IE.  two hides all but two. 
/// 
/// Also manages scrolling to a location, pause when the last selected object is bumped.
/// </summary>
public class CanvasBasedGrid : ButtonSelectionMutex {

    /// <summary>
    /// Delegate for the State Change
    /// </summary>
    /// <param name="newGridState"></param>
    public delegate void ChangedGridState(GridState newGridState);
    /// <summary>
    /// In the event of State CHanging
    /// </summary>
    public static event ChangedGridState OnChangedGridState;

    public delegate void ChangingGridState(GridState newGridState, float val);
    public static event ChangingGridState OnChangingGridState;

    public enum GridState
    {
        /// <summary>
        /// No State
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// Grid is Active
        /// </summary>
        Grid,
        /// <summary>
        /// Grid is active and Changing
        /// </summary>
        isTweeningToDetail,
        /// <summary>
        /// Detail is Active
        /// </summary>
        Detail,
        /// <summary>
        /// Detail is Active and Changing
        /// </summary>
        isTweeningToGrid
    }
    /// <summary>
    /// The current state of the grid
    /// </summary>
    public static GridState gridState = GridState.Grid;

    /// <summary>
    /// The Instance of this controller
    /// </summary>
    public static CanvasBasedGrid Instance;
    /// <summary>
    /// Cached video list data
    /// </summary>
    private static BRIDAVIK_JSONDATA data;
    /// <summary>
    /// Contains a delegate reply when a Tile in the grid is clicked
    /// </summary>
    public static VideoData lastSelectedVideoData;

    /// <summary>
    /// The tile prefab
    /// </summary>
    public GameObject tile;
    /// <summary>
    /// The Detail prefab to be created (only one is created and then moved around).
    /// </summary>
    public Detail detail;

    /// <summary>
    /// Normalized vectors for storing at begin of lerping.
    /// </summary>
    private Vector2 lastNormalizedPos, newNormPos;
    
    /// <summary>
    /// Is the scrollbar currently tweening?
    /// </summary>
    private bool isScrollerTweening = false;

    private int curRow;
    private int curCol;
    private int scroll;
    private int minScroll;
    private int maxScroll;

    public Vector3[] worldCornersOfCanvas;
    public float canvasDetailDistance = 4.7f;
    public float tileRadius = 1f;
    public int numberOfElementsVisible = 4;
    public float tileSpacingX;
    public float lerpFromCircleToCylinder = 1.0f;
    public bool disableCurve = false;
    public float zOffset = 0;

    public float rotateCenter = 225;
    public GameObject lastSelectedTile;
    public EventSystem eventSystem;
    public float minGridBrightness = 0.2f;

    private ScrollRectSensitive _scrollRect;
    private RectTransform viewportTransform;
    private RectTransform rootTransform;

    private float cachedCanvasZPos;

    /// <summary>
    /// -1 means no removal is pending.
    /// </summary>
    private int IDToRemove = -1;
    public ScrollRectSensitive scrollRect { get { return _scrollRect; } }

    private Dictionary<int, GameObject> idTileLookup;

    private List<int> DownloadedInSeperateThread;

    public void ContentIsDownloadedForID(int id)
    {
        // Ids without a tile are ignored.
        if(idTileLookup.ContainsKey(id))
        {
            CanvasTile canvasTile = idTileLookup[id].GetComponentInChildren<CanvasTile>();
            if (canvasTile)
            {
                canvasTile.SetDownloadedIconVisible(true);
            }
        }

    }

    public void ContentIsDeletedForID(int id)
    {
        if(idTileLookup.ContainsKey(id))
        {
            CanvasTile canvasTile = idTileLookup[id].GetComponentInChildren<CanvasTile>();
            if (canvasTile)
            {
                canvasTile.SetDownloadedIconVisible(false);
            }
        }
    }
        
    /// <summary>
    /// Calculate all of the widths and find the scrollrect component
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        Instance = this;
        //WAIT UNTIL BRIDAVIK CACHING HAS RESPONDED FROM ITS START.  (Which happens at Network scene).  This handles switching to exit scenes
        if(BridavikCaching2.instance == null)
        {
           // Returning skips all setup, so fields such as idTileLookup stay null on this path;
           // disabled, the grid runs no Start or Update before the load.
           UnityEngine.SceneManagement.SceneManager.LoadScene(0);
           enabled = false;
           return;
        }

        GridLayoutGroup grid = GetComponent<GridLayoutGroup>();

        // With cellSize.x 200, spacing 20 and 4 visible, the width is 200*4 + 20*3 = 860.
        float wide = grid.cellSize.x * numberOfElementsVisible + grid.spacing.x * (numberOfElementsVisible-1);
        RectTransform rt = transform.root.GetComponent<RectTransform>();
        rt.sizeDelta = new Vector2(wide, rt.sizeDelta.y);

        _scrollRect = GetComponentInParent<ScrollRectSensitive>();
        worldCornersOfCanvas = new Vector3[4];
        rootTransform = rt;
        rootTransform.GetWorldCorners(worldCornersOfCanvas);
        cachedCanvasZPos = rootTransform.position.z;

        viewportTransform = transform.parent.GetComponent<RectTransform>();
        tileSpacingX = grid.spacing.x;

        // Removing before adding keeps the handler registered only once.
        Downloader.DownloadCompleteEvent -= new Downloader.DownloadEventHandler(ContentIsDownloadedForID);
        Downloader.DownloadCompleteEvent += new Downloader.DownloadEventHandler(ContentIsDownloadedForID);
        DownloadedInSeperateThread = new List<int>();
        Downloader.DownloadDeletedEvent += new Downloader.DownloadEventHandler (ContentIsDeletedForID);

        transform.root.GetComponent<Canvas>().pixelPerfect = false;

    }

    void Start()
    {
        
        FadeController.instance.FadeIn(1.0f);
        // gridState is static and outlives the scene, so it is reset here; OnDestroy sets it to
        // Unknown.
        gridState = GridState.Grid;
        PopulateGrid();
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        Downloader.DownloadCompleteEvent -= new Downloader.DownloadEventHandler(ContentIsDownloadedForID);

        Downloader.DownloadDeletedEvent -= new Downloader.DownloadEventHandler(ContentIsDeletedForID);

        gridState = GridState.Unknown;
    }


    public void RemoveGridItem (int id)
    {

        MoveToGridOnlyIfInDetail();

        IDToRemove = id;
        // In the grid there is no transition to wait for.
        if (gridState == GridState.Grid)
        {
            RemoveGridItemAfterTransition();
        }
    }

    private void RemoveGridItemAfterTransition()
    {
        //SET SELECTED TO NULL
        MotionControllerInputFancyInControl.instance.SetSelectedGameObjectTo(null);
        // IDToRemove must be a key of idTileLookup here. The selection is cleared first so the
        // tile about to be destroyed is no longer selected.
        CanvasTile canvasTile = idTileLookup[IDToRemove].GetComponentInChildren<CanvasTile>();

        if(OnGridItemRemoved != null)
        {
            // Listeners receive the tile's grid index, not the video id.
            OnGridItemRemoved(canvasTile.tileIdx);
        }
        RemoveSelectableFromAllTilesList(canvasTile);
        RemoveSelectableFromList(canvasTile);
        // The removed tile can no longer take the selection back, so its neighbour does.
        if (lastSelectedTile == canvasTile.gameObject && transform.childCount > 1)
        {
            int cell = idTileLookup[IDToRemove].transform.GetSiblingIndex();
            lastSelectedTile = transform.GetChild(cell > 0 ? cell - 1 : 1).GetComponentInChildren<Button>().gameObject;
        }
        GameObject.Destroy(idTileLookup[IDToRemove]);
        idTileLookup.Remove(IDToRemove);

        IDToRemove = -1;
    }

    public delegate void GridItemRemoved(int removedTileIdx);
    public static event GridItemRemoved OnGridItemRemoved;
    /// <summary>
    /// Create all of the tiles form the BRIDAVIK JSON DAA
    /// </summary>
    private void PopulateGrid()
    {
        idTileLookup = new Dictionary<int, GameObject>();
        Debug.Log("CURRENT IDS FOUND : " + BridavikCaching2.availableIds.Count);
        for (int i = 0; i < BridavikCaching2.availableIds.Count; ++i)
        {

            //Generate the Tile
            GameObject go = GameObject.Instantiate(tile);
            // i is the grid index passed to SetupTile. Remaining tiles keep their indices after a
            // removal.
            go.name = "tile: " + i;
            go.transform.SetParent(transform, false);
            // Keys are the available ids, so a duplicate id throws here.
            idTileLookup.Add(BridavikCaching2.availableIds[i], go);

            //SetupLink to the video
            CanvasTile canvasTile = go.GetComponentInChildren<CanvasTile>();
            VideoData vd = new VideoData(BridavikCaching2.GetVideoData(BridavikCaching2.availableIds[i]));

            canvasTile.SetupTile(vd, this, i);

            //Select the first tile in the grid for motion controller
            if (i == 0)
            {
                // The first tile is the default selection. With no ids, lastSelectedTile keeps its
                // previous value.
                lastSelectedTile = go.GetComponentInChildren<Button>().gameObject;
                eventSystem = EventSystem.current;
                eventSystem.firstSelectedGameObject = lastSelectedTile;
                
                if(eventSystem.currentSelectedGameObject == null && !BridavikInput.ErrorMode && MotionControllerInputFancyInControl.instance != null)
                {
                    MotionControllerInputFancyInControl.instance.SetSelectedGameObjectTo(lastSelectedTile);
                }
            }
        }
        // Waiting for end of frame lets the layout group size the new tiles before the position is
        // set.
        StartCoroutine(ScrollToBeginning());
    }


    /// <summary>
    /// Calculate the scrollrect position for x and y axis and lerp to the Target.  For looping vertically
    /// </summary>
    /// <param name="target"></param>
    public void ScrollToItem(RectTransform target)
    {

        // A motion controller request during a running scroll is dropped. Any other request
        // cancels the running tween and starts a new one.
        if (isScrollerTweening && MotionControllerInputFancyInControl.instance.lastSelectedFromMotionController)
        {
            return;
        }
        else
        {
            if (LeanTween.isTweening(tweenID) && !MotionControllerInputFancyInControl.instance.lastSelectedFromMotionController)
            {
                LeanTween.cancel(tweenID);
            }
        }

        RectTransform sr = _scrollRect.GetComponent<RectTransform>();
        RectTransform container = gameObject.GetComponent<RectTransform>();


        // Both points are in the scroll rect's local space, so delta is the offset from the
        // target's centre to the viewport's centre.
        Vector3 widgetPoint = GetWorldPointInWidget(sr, GetWidgetWorldPoint(target));
        Vector3 viewPointWorld = GetWorldPointInWidget(sr, GetWidgetWorldPoint(viewportTransform));

        var delta = viewPointWorld - widgetPoint;
        delta.z = 0;
        if (!_scrollRect.horizontal)
        {
            delta.x = 0;
        }
        if (!_scrollRect.vertical)
        {
            delta.y = 0;
        }

        // Converts to normalized units by dividing by the scrollable range. With content 2000
        // wide, viewport 860 and delta.x 114, this gives 0.1.
        Vector2 scrollDelta = new Vector2(
            delta.x / (container.rect.size.x - sr.rect.size.x),
            (delta.y / (container.rect.size.y - sr.rect.size.y)));

        
        var newNormalizedPosition = _scrollRect.normalizedPosition - scrollDelta;
        // Unrestricted movement may go beyond the 0..1 range; the other movement types are
        // clamped.
        if (_scrollRect.movementType != ScrollRect.MovementType.Unrestricted)
        {
            newNormalizedPosition.x = Mathf.Clamp01(newNormalizedPosition.x);
            newNormalizedPosition.y = Mathf.Clamp01(newNormalizedPosition.y);
        }
        TweenScrollrectPositionFromTo(_scrollRect.normalizedPosition, newNormalizedPosition);
    }
    
    /// <summary>
    /// The tween method for grid
    /// </summary>
    /// <param name="from"></param>
    /// <param name="to"></param>
    public void TweenScrollrectPositionFromTo(Vector2 from, Vector2 to)
    {
        lastNormalizedPos = from;
        newNormPos = to;
        
        isScrollerTweening = true;
        // The tween drives 0..1 over half a second, and UpdateScroller maps it onto from..to. The
        // id is kept so ScrollToItem can cancel it.
        tweenID = LeanTween.value(gameObject, UpdateScroller, 0, 1, .5f)
            .setEase(LeanTweenType.easeInOutCubic)
            .setOnComplete(CompletedScroll)
            .id;
    }

    public void CompletedScroll()
    {
        isScrollerTweening = false;
    }


    public void UpdateScroller(float val)
    {
        _scrollRect.normalizedPosition = Vector2.Lerp(lastNormalizedPos, newNormPos, val);
    }


    int tweenID;

    /// <summary>
    /// Translate from local space to world space
    /// </summary>
    /// <param name="target"></param>
    /// <returns></returns>
    private Vector3 GetWidgetWorldPoint(RectTransform target)
    {
        //pivot position + item size has to be included
        var pivotOffset = new Vector3(
            (0.5f - target.pivot.x) * target.rect.size.x,
            (0.5f - target.pivot.y) * target.rect.size.y,
            0f);
        var localPosition = target.localPosition + pivotOffset;
        // localPosition is in parent space, so the parent does the transform.
        return target.parent.TransformPoint(localPosition);
    }

    /// <summary>
    /// Get the world point from target with the widget
    /// </summary>
    /// <param name="target"></param>
    /// <param name="worldPoint"></param>
    /// <returns></returns>
    private Vector3 GetWorldPointInWidget(RectTransform target, Vector3 worldPoint)
    {
        return target.InverseTransformPoint(worldPoint);
    }


    /// <summary>
    /// Called to initially snap the scrollrect to the beginning
    /// </summary>
    /// <returns></returns>
    public IEnumerator ScrollToBeginning()
    {
        yield return new WaitForEndOfFrame();
        // (0,0) is the bottom-left of the scrollable area.
        _scrollRect.normalizedPosition = new Vector2(0, 0);
    }


    public void MoveToDetailOrGridState(VideoData data)
    {
        // Only the two resting states react; calls made while a tween runs are ignored. The data
        // is stored only on the way into Detail.
        if (gridState == GridState.Grid)
        {
            lastSelectedVideoData = data;
            // Tween values run from 1 (grid, canvas at its cached z) to 0 (detail, canvas at
            // canvasDetailDistance).
            TweenTheGridFrom(1, 0);
            gridState = GridState.isTweeningToDetail;

            SFXController.instance.PlayOneShot(SFXController.instance.Select, false);
            if(OnChangedGridState != null)
            {
                OnChangedGridState(gridState);
            }
        }
        else if (gridState == GridState.Detail)
        {
            TweenTheGridFrom(0, 1);
            SFXController.instance.PlayOneShot(SFXController.instance.Cancel, true);
            gridState = GridState.isTweeningToGrid;
            if (OnChangedGridState != null)
            {
                OnChangedGridState(gridState);
            }
        }

    }

    public void MoveToGrid()
    {
        MoveToDetailOrGridState(null);
    }

    /// <summary>
    /// Use this when only the way back is wanted: MoveToGrid in Grid state opens Detail.
    /// </summary>
    public void MoveToGridOnlyIfInDetail()
    {
        if (gridState == GridState.Detail)
        {
            MoveToDetailOrGridState(null);
        }
    }

    public void TweenTheGridFrom(float from, float to)
    {
        // The tween id is not kept, so the scroll cancellation in ScrollToItem never stops this
        // tween.
        LeanTween.value(gameObject, UpdateGridCircularity, from, to, .5f)
            .setEase(LeanTweenType.easeInOutCubic)
            .setOnComplete(CompletedTweeningGrid);
    }

    public void CompletedTweeningGrid()
    {
        // The state flips before the removal and before the event, so both see the resting state.
        if (gridState == GridState.isTweeningToDetail)
        {
            gridState = GridState.Detail;
        }
        else if(gridState == GridState.isTweeningToGrid)
        {
            gridState = GridState.Grid;
        }

        if(IDToRemove != -1)
        {

            RemoveGridItemAfterTransition();
        }

        if(OnChangedGridState != null)
        {
            OnChangedGridState(gridState);
        }
        
        
    }

    public void UpdateGridCircularity(float val)
    {

        // Only z moves. With cachedCanvasZPos 10, canvasDetailDistance 4.7 and val 0.5, z becomes
        // 7.35.
        rootTransform.transform.position = new Vector3(rootTransform.transform.position.x, rootTransform.transform.position.y, Mathf.Lerp(canvasDetailDistance, cachedCanvasZPos, val));
        lerpFromCircleToCylinder = val;
        if(OnChangingGridState != null)
        {
            OnChangingGridState(gridState, val);
        }
    }

    public void Update()
    {
    

        // Drained in Update so the tile components are touched on the main thread.
        while(DownloadedInSeperateThread.Count > 0)
        {
            ContentIsDownloadedForID(DownloadedInSeperateThread[0]);
            DownloadedInSeperateThread.RemoveAt(0);
        }

        // Cancel, or select with nothing selected, returns to grid. If both happen in one frame,
        // the second call finds isTweeningToGrid and does nothing.
        if(gridState == GridState.Detail && !BridavikInput.ErrorMode)
        {
            if (BridavikInput.CancelButton)
            {
                MoveToDetailOrGridState(null);
            }

            if (EventSystem.current.currentSelectedGameObject == null)
            {
                if (BridavikInput.AnySelectButtonDown || ViveControllerInput.GotAViveButtonDownPressThisFrame())
                {
                    MoveToDetailOrGridState(null);
                }
            }
        }

        if(gridState == GridState.Grid)
        {
            if(BridavikInput.HorizontalButton || BridavikInput.VerticalButton)
            {
                // Reselects the last tile when the selection is lost, sits on the scroll rect or
                // is inactive.
                if (EventSystem.current.currentSelectedGameObject == null || EventSystem.current.currentSelectedGameObject == scrollRect.gameObject || !EventSystem.current.currentSelectedGameObject.activeInHierarchy)
                {
                    MotionControllerInputFancyInControl.instance.SetSelectedGameObjectTo(lastSelectedTile);
                }
            }
        }
    }

    /// <summary>
    /// Inherits called from ButtonSelectionMutex with each Select ap pressed
    /// </summary>
    /// <param name="button"></param>
    public void SetLastSelectedGridItem(GameObject button)
    {
        //Don't Recalibrate if we are scrolling as it can screw with the tweening
        if (!isScrollerTweening)
        {
            // Kept unchanged during a scroll tween so the tween's target is not disturbed.
            lastSelectedTile = button;
        }
    }
}
