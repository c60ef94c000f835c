/*
 * Base for skinned multi-part objects. It holds the type key used for ScinControl lookups, the
 * UseSelf flags and the two update steps subclasses implement.
 */
using UnityEngine;


public abstract class CombinedObject : BaseObject
{
	public ETypeOfObject ObjectType;
	
	public bool UseSelfColor;
	public bool UseSelfSprite;
	public bool UseSelfScale;
	
	public Color ItemColor = Color.white;
	
	public float ItemOffsetBySides = 0.1f;
	public float ItemOffsetBySidesSD = 0.1f;
	
	public Vector3 ItemScale;
	
	public abstract void UpdateParams();	
	public abstract void UpdateScale();
}
