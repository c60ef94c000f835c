/*
 * Makes this object follow offsetTransform's local position plus offset on the enabled axes, and
 * only when the target has moved. For example, offset (2,0,0) with the target at (5,1,0) and only
 * useX set gives x = 7.
 */
using UnityEngine;

public class OffsetPosition : BaseObject {

	public Transform offsetTransform;
	public Vector3 offset;
	private Vector3 prevPos;
	private Vector3 curPos;

	public bool useX = true;
	public bool useY = false;
	public bool useZ = false;
	
	void Start ()
	{
		prevPos = Vector3.zero;
		curPos = offsetTransform.localPosition;
	}
	
	void LateUpdate ()
	{
		curPos = offsetTransform.localPosition;
		if (curPos != prevPos)
		{
			prevPos = curPos;
			
			Vector3 calc = curPos + offset;

			if (!useX) calc.x = trans.localPosition.x;
			if (!useY) calc.y = trans.localPosition.y;
			if (!useZ) calc.z = trans.localPosition.z;
			
			transform.localPosition = calc;
		}	
	}
}
