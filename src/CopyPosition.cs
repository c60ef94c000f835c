/*
 * Each frame, or once at start, copies the chosen axes of a target's position onto this object.
 * World position takes precedence over local, and by default only Y is copied.
 */
using UnityEngine;

public class CopyPosition : MonoBehaviour
{
	public GameObject target;

	public bool copyLocalPosition;
	public bool copyWorldPosition = true;

	public bool copyInUpdate = true;

	public bool copyX;
	public bool copyY = true;
	public bool copyZ;

	void Start()
	{
		if (target == null)
		{
			Debug.LogError("No target selected!");
			return;
		}

		// With per-frame copying off, this single copy at start is the only one.
		if (!copyInUpdate)
		{
			Copy();
		}
	}
	
	void Update()
	{
		if (copyInUpdate)
		{
			Copy();
		}
	}

	/// <summary>
	/// Axes that are not flagged keep this object's own value. If both world and local options are
	/// off, nothing moves.
	/// </summary>
	void Copy()
	{
		if (copyWorldPosition)
		{
			Vector3 copy_position = transform.position;

			if (copyX)
			{
				copy_position.x = target.transform.position.x;
			}

			if (copyY)
			{
				copy_position.y = target.transform.position.y;
			}

			if (copyZ)
			{
				copy_position.z = target.transform.position.z;
			}

			transform.position = copy_position;
		}
		else if (copyLocalPosition)
		{
			Vector3 copy_position = transform.localPosition;
			
			if (copyX)
			{
				copy_position.x = target.transform.localPosition.x;
			}
			
			if (copyY)
			{
				copy_position.y = target.transform.localPosition.y;
			}
			
			if (copyZ)
			{
				copy_position.z = target.transform.localPosition.z;
			}
			
			transform.localPosition = copy_position;
		}

	}
}
