/*
 * Holds a chip's displayed state: a sign label, a number label, and a back sprite picked by color
 * from one of two sprite sets chosen by graphics quality. EmulateLocation moves and resizes the
 * two labels from a per-location table with separate HD and SD entries.
 */
using System;
using System.Runtime.CompilerServices;
using System.Linq;
using UnityEngine;


[Serializable]
public class CPokerChipStrite
{
	public string name;
	public EChipColor color;

	public Sprite sprite;
}

[Serializable]
public class CTextLocation
{
	[Serializable]
	public class CData
	{
		public int		TextSize;
		public Vector3	SignPos;
		public Vector3	NumberPos;
	}

	public string	Name;
	public CData	SDQ;
	public CData	HDQ;
}

[ExecuteInEditMode]
public class PokerChip : BaseObject
{
	public EChipType		chipType;
	public EChipColor		chipColor;

	public TextMesh			chipLabel_non_ngui;
	public TextMesh			signLabel_non_ngui;
	public SpriteRenderer	backSprite_non_ngui;

	public CPokerChipStrite[]		SpritesIPAD;
	public CPokerChipStrite[]		SpritesIPhone;

	/// <summary>
	/// In play mode the set follows ScinControl's graphics type, with HD using SpritesIPAD. In edit
	/// mode SpritesIPAD is always used, since the component also runs there.
	/// </summary>
	public CPokerChipStrite[]		sprites
	{
		get{
			if (Application.isPlaying == true)
			{
				if (ScinControl.Instance.TypeOfGraphics == ETypeOfGraphics.HD)
				{
					return SpritesIPAD;
				}
				else
				{
					return SpritesIPhone;
				}
			}
			else
			{
				return SpritesIPAD;
			}
		}
	}

	public CTextLocation[]	LocationOfElements;

	public void SetChip(EChipType set_type, EChipColor set_color)
	{
		chipType = set_type;
		chipColor = set_color;

		// Any type other than earn shows a minus sign.
		if (signLabel_non_ngui != null)
			signLabel_non_ngui.text = (set_type == EChipType.earn) ? "+" : "-";

		// The first sprite entry with the chip's color wins; with no match, the back sprite keeps
		// its current image.
		var sprite = sprites.FirstOrDefault((sp) => {
			return sp.color == set_color;
		});
		
		if (sprite != null && backSprite_non_ngui != null) {
			backSprite_non_ngui.sprite = sprite.sprite;
		}
	}
	
	public void SetScore(int score)
	{
		// Only the magnitude is shown because the sign has its own label; for example, -42 shows
		// 42.
		if (chipLabel_non_ngui != null)
			chipLabel_non_ngui.text = Mathf.Abs(score).ToString();
	}

	/// <summary>
	/// loc is 1-based: loc 1 reads LocationOfElements[0], and loc 0 or a value past the table
	/// length throws. Both labels must be set, or only an error is logged.
	/// </summary>
	public void EmulateLocation( int loc )
	{
		if (ScinControl.Instance != null)
		{
			if (ScinControl.Instance.TypeOfGraphics == ETypeOfGraphics.HD)
			{
				if ( (chipLabel_non_ngui != null) && (signLabel_non_ngui != null) )
				{
					CTextLocation.CData	tBbData = LocationOfElements[loc-1].HDQ;

					chipLabel_non_ngui.fontSize = tBbData.TextSize;
					signLabel_non_ngui.fontSize = tBbData.TextSize;

					chipLabel_non_ngui.gameObject.transform.localPosition = tBbData.NumberPos;
					signLabel_non_ngui.gameObject.transform.localPosition = tBbData.SignPos;
				}
				else
				{
					Debug.LogError("Labels is NULL");
				}

			}
			else
			{
				if ( (chipLabel_non_ngui != null) && (signLabel_non_ngui != null) )
				{
					CTextLocation.CData	tBbData = LocationOfElements[loc-1].SDQ;
					
					chipLabel_non_ngui.fontSize = tBbData.TextSize;
					signLabel_non_ngui.fontSize = tBbData.TextSize;
					
					chipLabel_non_ngui.gameObject.transform.localPosition = tBbData.NumberPos;
					signLabel_non_ngui.gameObject.transform.localPosition = tBbData.SignPos;
				}
				else
				{
					Debug.LogError("Labels is NULL");
				}
			}

		}
		else
		{
			Debug.LogError("ScinControl is NULL");
		}
	}
}
