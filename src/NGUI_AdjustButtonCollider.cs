/*
 * Resizes a BoxCollider to the sprite's size times sizeProportions and shifts its center to match
 * the sprite's pivot. It turns itself off if either component is missing, and removes itself two
 * seconds after Start.
 */
using UnityEngine;

public class NGUI_AdjustButtonCollider : MonoBehaviour 
{
	public UISprite sprite = null;
	public Vector2 sizeProportions = new Vector2(1,1);

	private BoxCollider boxCollider = null;

	// Use this for initialization
	void Start () 
	{
		if(sprite == null)
		{
			sprite = this.GetComponent<UISprite>();
		}
		boxCollider = this.GetComponent<BoxCollider>();

		if(sprite == null)
		{
			Debug.LogWarning("No sprite found!");
			this.enabled = false;
		}
		if(boxCollider == null)
		{
			Debug.LogWarning("No collider found!");
			this.enabled = false;
		}

		// Removes only this component after 2 seconds; the collider keeps the last size and center
		// it was given.
		Destroy(this, 2f);
	}
	
	// Update is called once per frame
	void Update () 
	{
		Vector3 localScale = new Vector3(0,0,0);
		localScale.x = sprite.localSize.x * sizeProportions.x;
		localScale.y = sprite.localSize.y * sizeProportions.y;
		boxCollider.size = localScale;

		Vector3 offsetCenter = new Vector3(0,0,0);

		// The box must extend away from the pivot edge. For a 200x80 sprite with proportions (1,1)
		// and a TopLeft pivot, the size is (200,80,0) and the center is (100,-40,0).
		if(sprite.pivot.ToString().Contains("Top"))
		{
			offsetCenter.y = -localScale.y/2.0f;
		}
		else if (sprite.pivot.ToString().Contains("Bottom"))
		{
			offsetCenter.y = localScale.y/2.0f;
		}
		else
		{
			// A pivot with neither Left nor Right keeps the x center at its initial 0.
			offsetCenter.y = 0;
		}

		if(sprite.pivot.ToString().Contains("Left"))
		{
			offsetCenter.x = localScale.x/2.0f;
		}
		else if (sprite.pivot.ToString().Contains("Right"))
		{
			offsetCenter.x = -localScale.x/2.0f;
		}

		boxCollider.center = offsetCenter;
	}
}
