/*
 * Keeps a grid's cells and child widgets sized to its parent panel. Update notices any change of
 * the panel's width or height, and CheckSize recomputes cell sizes, resizes each child widget,
 * repositions the grid and resets a parent scroll view.
 */
using UnityEngine;

[RequireComponent(typeof(UIGrid))]
public class ResizeGridToMatchParent : MonoBehaviour
{
	private UIPanel _parentPanel;
	private float _previousHeigth;
	private float _previousWidth;
	
	void Start( )
	{
		_parentPanel = transform.parent.GetComponent<UIPanel>();
	}
	
	private void CheckSize()
	{
		if( _parentPanel != null )
		{
			UIGrid grid = this.GetComponent<UIGrid>();
			// Without a positive maxPerLine there is no column count to divide by, so nothing is
			// resized.
			if( grid.maxPerLine > 0 )
			{
				// Stored before resizing so Update stops calling CheckSize until the panel changes
				// again.
				_previousHeigth = _parentPanel.height;
				_previousWidth  = _parentPanel.width;
				
				// Cells start square at panel width over columns; if two rows would be taller than
				// the panel, height is cut to half the panel and children use that smaller size.
				// Example: width 400, height 300, 4 per line gives 100; height 150 gives 75.
				grid.cellWidth  = _parentPanel.width / grid.maxPerLine;
				grid.cellHeight = _parentPanel.width / grid.maxPerLine;
				
				float smallestSize = grid.cellWidth;
				
				if( grid.cellHeight * 2 > _parentPanel.height )
				{
					grid.cellHeight = _parentPanel.height/2;
					smallestSize = grid.cellHeight;
				}
				
				for( int i = 0; i < transform.childCount; i++ )
				{
					UIWidget widget = transform.GetChild(i).GetComponent<UIWidget>();
					
					if( widget != null )
					{
						widget.width  = (int)smallestSize;
						widget.height = (int)smallestSize;
					}
				}
				
				grid.Reposition();
				
				if( transform.parent.GetComponent<UIScrollView>() != null )
				{
					transform.parent.GetComponent<UIScrollView>().ResetPosition();
				}
			}
		}
	}

	void Update ( )
	{
		if( _parentPanel != null )
		{
			if( _parentPanel.width != _previousWidth || _parentPanel.height != _previousHeigth )
			{
				CheckSize();
			}
		}
	}
}
