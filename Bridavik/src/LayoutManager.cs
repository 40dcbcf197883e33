/*
 * Places focusable UI items on a grid of rows and columns and moves input focus between them. Each
 * Tab records the row and column ranges its item covers, and it animates its displayed row and
 * column after a shift. Move finds the tab under the target cell, focuses it and blurs the others.
 * When that cell falls outside the grid, Move shifts every tab back by the step so the content
 * scrolls under the cursor. Start should run after all AddFocusable calls.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Tab {
	public string name;
	public IFocusable focusable;
	public Range row;
	public Range col;
	/// <summary>
	/// Move skips inactive tabs when it looks for a tab under the target cell.
	/// </summary>
	public bool isActive { get { return active; } set { active = value; } }

	/// <summary>
	/// Row value shown on screen; it begins at row.min and is eased toward the new row.min after
	/// each Shift.
	/// </summary>
	private float rowAnim;
	public float AnimRow { get { return rowAnim; } }
	private float colAnim;
	public float AnimCol { get { return colAnim; } }

	private float rowAnimStart;
	private float colAnimStart;
	private bool active = true;

	public Tab( IFocusable focusable, Range row, Range col ) {
		this.focusable = focusable;
		this.row = row;
		this.col = col;
		rowAnim = row.min;
		colAnim = col.min;
		name = "[" + row.ToString() + "]x[" + col.ToString() + "]";
	}

	public void Shift( int r, int c ) {
		row.Shift( r );
		col.Shift( c );
	}

	public bool IsOut( int nr, int nc ) {
		return row.IsOut( nr ) || col.IsOut( nc );
	}

	/// <summary>
	/// Linear blend driven by the eased tween value t from 0 to 1; for example start 2, row.min 1,
	/// t 0.5 gives 1.5.
	/// </summary>
	private void onUpdate( float t ) {
		rowAnim = rowAnimStart + ( row.min - rowAnimStart ) * t;
		colAnim = colAnimStart + ( col.min - colAnimStart ) * t;
	}

	/// <summary>
	/// Starts from the current animated values, so a new tween that begins mid-way continues from
	/// where the display is now.
	/// </summary>
	public void Animate( float delay = 0 ) {
		rowAnimStart = rowAnim;
		colAnimStart = colAnim;

		// The cast throws InvalidCastException unless the focusable is a MonoBehaviour; the tween
		// is tied to its GameObject.
		GameObject o = ( (MonoBehaviour)focusable ).gameObject;
		LeanTween.value( o, onUpdate, 0, 1, 0.5f )
			.setEase( LeanTweenType.easeInOutQuad ).setDelay( delay );
	}

	public bool equals( Tab t ) {
		return row.Equals( t.row ) && col.Equals( t.col );
	}
}

class TabbedLayout {
	private List<Tab> tabs;
	private int totalRows;
	private int totalCols;
	private int curRow;
	private int curCol;
	private bool vertWrap;
	private bool horWrap;

	private Tab current;

	/// <summary>
	/// When rows or cols is zero, Move treats that axis as unbounded in its range check.
	/// </summary>
	public TabbedLayout( int rows, int cols, int curRow = 0, int curCol = 0 ) {
		tabs = new List<Tab>();
		totalRows = rows;
		totalCols = cols;
		this.curRow = curRow;
		this.curCol = curCol;
	}

	public TabbedLayout SetWrap( bool v, bool h ) {
		vertWrap = v;
		horWrap = h;
		return this;
	}

	public Tab AddFocusable( IFocusable focusable, int row, int col ) {
		Tab t = new Tab( focusable, new Range( row, row ), new Range( col, col ) );
		tabs.Add( t );
		return t;
	}

	public Tab AddFocusable( IFocusable focusable, Range row, int col ) {
		Tab t = new Tab( focusable, row, new Range( col, col ) );
		tabs.Add( t );
		return t;
	}

	public Tab AddFocusable( IFocusable focusable, int row, Range col ) {
		Tab t = new Tab( focusable, new Range( row, row ), col );
		tabs.Add( t );
		return t;
	}

	public Tab AddFocusable( IFocusable focusable, Range row, Range col ) {
		Tab t = new Tab( focusable, row, col );
		tabs.Add( t );
		return t;
	}

	public IFocusable Focused { 
		get { 
			if( current != null ) return current.focusable;
			return null;
		}
	}

	// put this in Start
	public void Start() {
		// first place in layout
		for( int i = 0; i < tabs.Count; i++ ) {
			// Tabs outside the grid get DestroyTab and tabs inside get CreateTab, so every tab's
			// visible state matches the grid at start.
			Tab t = tabs[i];
			if( t.IsOut( totalRows, totalCols ) ) {
				t.focusable.DestroyTab();
				continue;
			}
			t.focusable.CreateTab();
		}
	}

	public void Shift( int dr, int dc ) {
		for( int i = 0; i < tabs.Count; i++ ) {
			Tab t = tabs[i];
			t.Shift( dr, dc );
			// Staggers each tab by its position; for example a tab at row 2, column 3 waits 0.05
			// s.
			float delay = t.col.min * 0.01f + t.row.min * 0.01f;

			if( t.IsOut( totalRows, totalCols ) ) {
				t.focusable.DestroyTab( delay );
			}
			else {
				t.focusable.CreateTab( delay );
			}
			t.Animate( delay );
		}
	}

	public bool Move( int dr, int dc ) {
		bool moved = false;
		bool changed = false;
		bool outOfRangeFlag = false;
		Tab goMoveTab = null;

		int nRow = curRow + dr;
		int nCol = curCol + dc;

		// Wraps only with more than one row; for example totalRows 3 and nRow -1 gives -1 % 3 =
		// -1, then +3 = 2.
		if( vertWrap && totalRows > 1 ) {
			nRow %= totalRows;
			if( nRow < 0 ) nRow += totalRows;
		}

		if( horWrap && totalCols > 1 ) {
			nCol %= totalCols;
			if( nCol < 0 ) nCol += totalCols;
		}

		for( int i = 0; i < tabs.Count; i++ ) {
			Tab t = tabs[i];
			// A matching active tab is focused, and every other tab except the current one is
			// blurred; the current tab is blurred later, only if focus moves off it.
			if( t.row.Contains( nRow ) && t.col.Contains( nCol ) && t.isActive ) {
				// Example: a layout of 3 rows by 0 columns with nRow 3 sets this flag, because 3
				// is not below 3.
				outOfRangeFlag = !( ( totalRows == 0 || ( nRow >= 0 && nRow < totalRows ) ) && ( ( totalCols == 0 || ( nCol >= 0 && nCol < totalCols ) ) ) );
				if( !outOfRangeFlag ) {
					t.focusable.Focus();
					goMoveTab = t;
					moved = true;
				}
			}
			else {
				if( !t.Equals( current ) ) t.focusable.Blur();
			}
		}

		// Scrolls every tab back by the step and refocuses the unchanged cursor cell; the result
		// of this inner call is not returned.
		if( outOfRangeFlag ) {
			Shift( -dr, -dc );
			Move( 0, 0 );
		}

		// The cursor cell changes only when a different tab takes focus, so a step onto an empty
		// cell leaves the cursor where it was.
		if( moved && !goMoveTab.Equals( current ) ) {
			curRow = nRow;
			curCol = nCol;
			if( current != null ) current.focusable.Blur();
			current = goMoveTab;
			changed = true;
		}


		return changed;
	}
}
