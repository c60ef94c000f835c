/*
 * Sets the UIGrid's cell width, and in ChangeSizeH also a fixed cell height of 208. It then asks
 * the grid to reposition and stores the object's current local x and y as NormalPosition. A null
 * grid only logs an error.
 */
using System.Collections.Generic;
using UnityEngine;

public class GridChangeSize : BaseObject
{
    public UIGrid grid;
    public List<GameObject> Items;

    public Vector2 NormalPosition = Vector2.zero;

    public void ChangeSize( int i )
    {
        if (grid == null) {
            Debug.LogError( "GRID IS NULL !!!" );
            return;
        }
        grid.cellWidth = i;
        this.grid.repositionNow = true;

        this.NormalPosition = new Vector2( base.gameObject.transform.localPosition.x,
            base.gameObject.transform.localPosition.y );
    }

    public void ChangeSizeH( int i )
    {

        if (grid == null) {
            Debug.LogError( "GRID IS NULL !!!" );
            return;
        }
        grid.cellWidth = i;
        grid.cellHeight = 208;
        this.grid.repositionNow = true;

        this.NormalPosition = new Vector2( base.gameObject.transform.localPosition.x,
            base.gameObject.transform.localPosition.y );
    }
}
