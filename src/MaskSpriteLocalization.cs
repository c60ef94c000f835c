/*
 * Picks a sprite for the current language. The localized value of a mask names a block and an
 * index inside it.
 */
using UnityEngine;


[System.Serializable]
public class MaskSpriteLocalization : MonoBehaviour 
{
	public string[] masks;
	public BlockSprite[] blockSprites;
	public MaskSpriteLocalization instance;

	void Awake () 
	{
		instance = this;
	}
	
	public Sprite getSpriteByMask (string mask)
	{
		string index = Localization.instance.Get (mask);
		// The value is read as block:index. For example, "1:0" returns
		// blockSprites[1].arraySprites[0]. A value without a colon returns null, and non-numeric
		// parts make int.Parse throw.
		string[] test = index.Split(':');
		
		if (test.Length > 1)
			return blockSprites [int.Parse (test[0])].arraySprites [int.Parse (test[1])];
		return null;
	}
}

[System.Serializable]
public class BlockSprite
{
	public Sprite[] arraySprites;
}
