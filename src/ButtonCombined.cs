/*
 * Builds a stretchable button from three sprites: left cap, center and right cap. Sprites, scale
 * and color come from ScinControl unless the UseSelf flags say to keep the object's own.
 * UpdateParams picks sprites, scale and font size for SD or HD graphics, then recolors.
 * UpdateScale reads the ItemScale that UpdateParams set, so it has to run after it. It stretches
 * the center, places the caps at its edges and sizes the collider from the resulting width.
 * Direction mirrors the caps by flipping their X scale.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ButtonCombined : CombinedObject
{
	[SerializeField]
	private BoxCollider ItemCollider;
	
	[SerializeField]
	private SpriteRenderer PartLeft;
	
	[SerializeField]
	private SpriteRenderer PartCenter;
	
	[SerializeField]
	private SpriteRenderer PartRigth;
	
	[SerializeField]
	private TextMesh Label;
	
	public EButtonType TypeOfButton;
	public int FontSizeSD;
	public int FontSizeHD;
	
	public Vector3 ItemScaleSD;
	public Vector3 ItemScaleSD_WidthLess1000;
	public Vector3 ItemScaleHD;
	
	private SpriteDirection _spriteDirection;
	
	public SpriteDirection Direction
	{
		get
		{
			return _spriteDirection;
		}
		set
		{
			_spriteDirection = value;
			
			// If either cap is missing, the new direction is only stored and nothing is mirrored.
			if(PartLeft != null && PartRigth != null)
			{
				// From Right to Left
				if(value == SpriteDirection.ToLeft)
				{
					// ToLeft leaves the left cap unmirrored (x = 1) and mirrors the right one (x =
					// -1). Only X is written here, so the Y scale set by UpdateScale is kept.
					Vector3 lScale = PartLeft.gameObject.transform.localScale;
					lScale.x = 1f;
					PartLeft.gameObject.transform.localScale = lScale;
			           
					lScale = PartRigth.gameObject.transform.localScale;
					lScale.x = -1f;
					PartRigth.gameObject.transform.localScale = lScale;
				}
				
				// From Left to Right
				if(value == SpriteDirection.ToRight)
				{
					Vector3 lScale = PartLeft.gameObject.transform.localScale;
					lScale.x = -1f;
					PartLeft.gameObject.transform.localScale = lScale;
			           
					lScale = PartRigth.gameObject.transform.localScale;
					lScale.x = 1f;
					PartRigth.gameObject.transform.localScale = lScale;
				}
			}
		}
	}
	
	public override void UpdateParams()
	{
		// Returns early only when none of the three parts is assigned.
		if(PartLeft == null && PartCenter == null && PartRigth == null)
		{
			return;
		}
		
		PartLeft.gameObject.transform.SetY(0.5f);
		PartCenter.gameObject.transform.SetY(0.5f);
		PartRigth.gameObject.transform.SetY(0.5f);
		
		if(UseSelfSprite == false)
		{
			var sprites = ScinControl.Instance.GetSpritesForObject(ObjectType);
			
			if(sprites != null)
			{
				// With two sprites both caps share sprites[0] and rely on Direction to mirror one
				// of them, while the center gets sprites[1]. Three sprites give each part its own.
				// Any other count leaves the current sprites in place.
				if(sprites.Length == 2)
				{
					PartLeft.sprite = sprites [0];
					PartRigth.sprite = sprites [0];
					PartCenter.sprite = sprites [1];
				}
				
				if(sprites.Length == 3)
				{
					PartLeft.sprite = sprites [0];
					PartCenter.sprite = sprites [1];
					PartRigth.sprite = sprites [2];
				}
			}
		}
		
		if(UseSelfScale == false)
		{
			ItemScale = ScinControl.Instance.GetScaleForObject(ObjectType);
		}
		else
		{
			if(ScinControl.Instance.TypeOfGraphics == ETypeOfGraphics.HD)
			{
				ItemScale = ItemScaleHD;
			}
			else
			{
				// SD graphics on a screen narrower than 1000 pixels use a separate scale. For
				// example, a width of 960 selects ItemScaleSD_WidthLess1000 and a width of 1280
				// selects ItemScaleSD.
				if(Screen.width < 1000)
				{
					ItemScale = ItemScaleSD_WidthLess1000;
				}
				else
				{
					ItemScale = ItemScaleSD;
				}
			}
		}
		
		if(ScinControl.Instance.TypeOfGraphics == ETypeOfGraphics.HD)
		{
			if(Label != null)
			{
				Label.fontSize = FontSizeHD;
				Label.gameObject.transform.SetY(0.5f);
			}
		}
		else
		{
			if(Label != null)
			{
				Label.fontSize = FontSizeSD;
				Label.gameObject.transform.SetY(0.5f);
			}
		}
		
		// Recoloring last makes the color follow the current TypeOfButton and skin colors.
		UpdateColor();
	}
	
	public void SetEnableCollider(bool value)
	{
		if(ItemCollider != null)
		{
			ItemCollider.enabled = value;
		}
	}
	
	/// <summary>
	/// Pins a custom color by setting UseSelfColor, so later UpdateParams calls keep it instead of
	/// switching back to the skin's positive or negative color.
	/// </summary>
	public void UpdateColor(Color col)
	{
		UseSelfColor = true;
		ItemColor = col;
		
		UpdateColor();
	}
	//------------------------------------  Method --------------------------------------

	private void UpdateColor()
	{
		if(PartLeft == null && PartCenter == null && PartRigth == null)
		{
			return;
		}
		
		// Without its own color, a Negative button takes ColorNegative and every other type takes
		// ColorPositive.
		if(UseSelfColor == false)
		{
			if(TypeOfButton == EButtonType.Negative)
			{
				ItemColor = ScinControl.Instance.ColorNegative;
			}
			else
			{
				ItemColor = ScinControl.Instance.ColorPositive;
			}
		}
		
		PartLeft.color = ItemColor;
		PartRigth.color = ItemColor;
		PartCenter.color = ItemColor;
	}
	
	public override void UpdateScale()
	{
		// The caps take only ItemScale.y, so their X stays at the ±1 set by Direction. The center
		// takes the full ItemScale.
		Vector3 lScale1 = PartLeft.gameObject.transform.localScale;
		lScale1.y = ItemScale.y;
		PartLeft.gameObject.transform.localScale = lScale1;
		
		Vector3 lScale2 = PartRigth.gameObject.transform.localScale;
		lScale2.y = ItemScale.y;
		PartRigth.gameObject.transform.localScale = lScale2;
		
		PartCenter.transform.localScale = ItemScale;
		
		// Width
		float offset = ItemOffsetBySides;
		
		if(ScinControl.Instance.TypeOfGraphics == ETypeOfGraphics.SD)
		{
			offset = ItemOffsetBySidesSD;
		}
		
		// Example: a center sprite 2 units wide with ItemScale.x 3 gives 6. With an offset of 0.1
		// the caps sit at x = -2.9 and 2.9, pulled in by the offset.
		float widhtAside = (PartCenter.sprite.bounds.size.x * ItemScale.x);
		
		PartLeft.transform.SetX(-(widhtAside / 2f - offset));
		PartRigth.transform.SetX(widhtAside / 2f - offset);
		
		if(ItemCollider != null)
		{
			// Collider width is the stretched center plus two unscaled cap widths, for example 6 +
			// 2 × 0.5 = 7. Height is the scaled center height plus 2. Depth is kept.
			ItemCollider.size = new Vector3((widhtAside + PartLeft.sprite.bounds.size.x * 2f), PartCenter.sprite.bounds.size.y * ItemScale.y + 2f, ItemCollider.size.z);
		}
	}
}
