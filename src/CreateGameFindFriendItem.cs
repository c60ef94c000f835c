/*
 * A selectable entry in the invite list: a label, a background tinted by selection state and a
 * check-mark object shown while isChosen. Every selection change goes through Toggle, which only
 * turns an item on while CreateGame allows more invitees. A chosen buddy becomes the challenged
 * player in FindFriends.
 */
using UnityEngine;

public class CreateGameFindFriendItem : BaseObject {

	public TextMesh nativeLabel;
	public SpriteRenderer nativeBackground;
	public GameObject toggle;

	public bool isChosen = false;
	public Color activeColor;
	public Color notActiveColor;
	public FindFriends friendsList;

	[HideInInspector]
	public Sfs2X.Entities.Buddy buddy;
	public bool IsAI = false;
	
	private AISelectGameMode.AItype _aitype;
	public bool debugMe = false;
	public string purchaseText = string.Empty;

	private string _textItem = string.Empty;
	public string TextOfItem {
		get { return _textItem; }
		set{
			_textItem = value;
			if (nativeLabel != null) {
				nativeLabel.text = _textItem + purchaseText;
			}
		}
	}

	public AISelectGameMode.AItype typeAI {
		get{ return _aitype; }
		set {
			// Normal and Hard AI types get a paid suffix and cannot be toggled. Set this before
			// TextOfItem, because the suffix is only added to the label when the text is assigned.
			if (value == AISelectGameMode.AItype.Normal || value == AISelectGameMode.AItype.Hard) {
				purchaseText = "<size=22><i> Paid item</i></size>";
			} else {
				purchaseText = string.Empty;
			}
			_aitype = value;
		}
	}

	private void Start() {
		if (toggle != null) {
			toggle.SetActive(isChosen);
		}
		UpdateColors();
	}

	public void ChangeToggle() {
		if (_aitype == AISelectGameMode.AItype.Normal || _aitype == AISelectGameMode.AItype.Hard) {
			return;
		}

		if (friendsList != null && CreateGame.Instance.EnableMultiplayer == false) {
			friendsList.Deselect();
		}

		Toggle();

		if (isChosen && buddy != null) {
			FindFriends.challengeFriend(buddy.Name);
		}
	}

	/// <summary>
	/// Forces isChosen to true so that Toggle flips it to false; the item always ends unselected.
	/// </summary>
	public void ToggleOff() {
		isChosen = true;
		Toggle();
	}

	private void Toggle() {
		if (isChosen || CreateGame.Instance.CheckIfCanSelectMoreToInvite()) {
			isChosen = !isChosen;
			if (toggle != null) {
				toggle.SetActive(isChosen);
			}
			UpdateColors();
		}
	}

	private void UpdateColors() {
		if (isChosen) {
			if (nativeBackground != null) {
				nativeBackground.color = activeColor;
			}
		}
		else {
			if (nativeBackground != null) {
				nativeBackground.color = notActiveColor;
			}
		}
	}

}
