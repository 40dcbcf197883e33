/*
 * Builds the home-screen grid of video tiles. Awake returns to scene 0 when the cache is missing;
 * otherwise Start fades in and PopulateGrid creates one Tile per cached id and registers each in a
 * TabbedLayout at its row and column. Cursor input then moves focus and hands the focused tile's
 * VideoData to the Detail panel.
 */
using UnityEngine;
using System.Collections.Generic;

public struct GridProperties
{
	public int numCols;
	public int numRows;

	public float sWidth;
	public float sHeight;
	public float sRadius;
	public float sGridDetailDistance;
	public int midRow;
	public int midCol;

	public bool vrMode;

	float spacing;

	public GridProperties(bool isVR){
		vrMode = isVR;

		spacing = 0.04f;
		sWidth = 1 + spacing;
		sHeight = 0.5f + spacing;
		// The VR radius is 2.2 against 16 otherwise; with 5 columns and 3 rows the middle cell is
		// row 1, column 2.
		sRadius = (vrMode) ? 2.2f : 16;
		sGridDetailDistance = 3;
		numCols = 5;
		numRows = 3;
		midRow = (int)Mathf.Floor (numRows * 0.5f);
		midCol = (int)Mathf.Floor (numCols * 0.5f);
	}
}

public class Grid : MonoBehaviour
{
	static BRIDAVIK_JSONDATA data;
	public GameObject tile;
	public Detail detail;
	
	private List<GameObject> tiles;
	
	private Tile currentTile;
	private GridProperties properties;
	
	private TabbedLayout layout;
	
	private int curRow;
	private int curCol;
	
	private int scroll;
	private int minScroll;
	private int maxScroll;
	
	/// <summary>
	/// Without the cache the grid cannot fill, so this goes back to scene 0 and stays disabled.
	/// </summary>
	void Awake(){
		if(BridavikCaching2.instance == null){
			UnityEngine.SceneManagement.SceneManager.LoadScene(0);
			enabled = false;
			return;
		}
		
		tiles = new List<GameObject> ();
		properties = new GridProperties (UnityEngine.VR.VRDevice.isPresent);
	}
	
	void Start()
	{
		FadeController.instance.FadeIn (1);
		PopulateGrid ();
	}

	void PopulateGrid(){
		int size = BridavikCaching2.availableIds.Count;

        int curIndex = -1;
		layout = new TabbedLayout (properties.numRows, properties.numCols, 0, 0).SetWrap (true, false);
		// Tiles fill column by column, three rows each. size / numRows is integer division, so
		// with 7 ids the loop runs i = 0 to 2 and places 3, 3 and 1 tiles, while with 6 ids the
		// third pass places none.
		for(int i = 0; i <= Mathf.Ceil(size/properties.numRows); i++){
			// maxScroll counts outer passes and then has numCols taken off, so 7 ids give 3 - 5 =
			// -2.
			maxScroll ++;
			for(int j = 0; j < properties.numRows; j++){
                curIndex++;

				if(curIndex >= size){
					break;
				}

				GameObject tileObject = Instantiate(tile);
				// curIndex equals i × 3 + j, so id index 4 becomes tile-1x1.
				tileObject.name = "tile-" + j + "x" + i;
				tileObject.transform.SetParent (transform, false);
				Tile newTile = tileObject.GetComponent<Tile>();

				VideoData videoData = null;
				if(curIndex < size)
					videoData = new VideoData(BridavikCaching2.GetVideoData(BridavikCaching2.availableIds[curIndex]) );

				Tab tab = layout.AddFocusable(newTile, j, i);
				newTile.Setup(tab, properties, videoData);
				
				tiles.Add(tileObject);
			}
		}

		maxScroll -= properties.numCols;
		
		layout.Start();
		
		layout.Move(0, 0);
		
		// The first focused tile's data goes to the detail panel before any cursor input arrives.
		// With no videos nothing is focused, and the panel stays without data.
		if (layout.Focused != null)
			detail.SetCurrent(((Tile)(layout.Focused)).Data);

		// Subscribing only after the layout is built keeps cursor events from reaching a null
		// layout.
		InputWrapper.CursorEvent += OnCursor;
		InputWrapper.ActionEvent += OnAction;
		
	}
	
	private void OnCursor(string direction){
		if(Home.State.Position != Home.GRID) return;
		
		int row = 0;
		int col = 0;
		
		if(direction == "left") col = -1;
		if(direction == "right") col = 1;
		if(direction == "up") row = -1;
		if(direction == "down") row = 1;
		
		if (layout.Move (row, col)) {
			detail.SetCurrent (((Tile)(layout.Focused)).Data);
			UISounds.Instance.OnMove(layout.Focused.position, 0, 0);
		}
	}
	
	private void OnAction(InputWrapperActions action){
	}

	void OnDestroy(){
		InputWrapper.CursorEvent -= OnCursor;
		InputWrapper.ActionEvent -= OnAction;
	}
}
