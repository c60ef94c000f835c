/*
 * Resizes one axis of the assigned BoxCollider from an integer and keeps the other two axes.
 */
using UnityEngine;

public class SetColliderHeight : MonoBehaviour
{

	public BoxCollider collider;
	public void SetHeinght( int h )
	{
		collider.size = new Vector3( collider.size.x, h, collider.size.z );
	}
	public void SetWidth( int w )
	{
		collider.size = new Vector3( w, collider.size.y, collider.size.z );
	}
}
