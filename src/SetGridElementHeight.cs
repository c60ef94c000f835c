/*
 * Sets the assigned UIGrid's cell height from an integer value.
 */
using UnityEngine;

public class SetGridElementHeight : MonoBehaviour 
{
    public UIGrid collider;

	public void SetHeinght( int h )
	{
        collider.cellHeight = h;
	}
}
