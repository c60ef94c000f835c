/*
 * Navigator letter label: it shows a character entry, greyed when its count is zero, and scrolls
 * the friends list to that letter on a click or on hover.
 */
using UnityEngine;

public class FBNavigateLabel : BaseObject 
{
	[SerializeField]
	private TextMesh _label;
	
	public FBCharacterInfo _charInfo;
	
	public static GameObject lastLetter = null;

	public void SetData(FBCharacterInfo ci)
	{
		_charInfo = ci;
		_label.text = (_charInfo.Value == null) ? string.Empty : _charInfo.Value;

		if(_charInfo.Count == 0)
		{
			_label.color = Color.grey;
		}
		else
		{
			_label.color = Color.black;
		}
	}

	public void UIOnClick()
	{
		FBFriendsReciever.Instance.FBFriendsScrollTo(_charInfo.Value);
	}
	
	void Update()
	{
		if(UICamera.lastHit.transform != null)
		{
			if(UICamera.lastHit.transform.gameObject == gameObject)
			{
				// The shared static stops a repeat scroll call every frame while the pointer stays
				// on the same letter.
				if(lastLetter != gameObject)
				{
					lastLetter = gameObject;
					FBFriendsReciever.Instance.FBFriendsScrollTo(_charInfo.Value);
				}
			}
		}
	}
}
