/*
 * Keeps a list row's box collider height in step with its selfHeight field, opens or closes
 * side-menu layers through the linked menu, and can copy its whole layout from another row.
 * CopyFrom copies collider, position, label size and line count, and the pivot, size and position
 * of the background, chat and profile sprites. It expects all of these widgets to be assigned on
 * both rows.
 */
using UnityEngine;

public class BuddyListItem : MonoBehaviour 
{
	public int selfHeight = 36;

	public OpenSideMenu sideMenu;
	public int openLayerNum = 0;
	public UILabel label;
	public UISprite background;
	public UISprite chat;
	public UISprite profile;

	void Start()
	{
		// The exact-type comparison means a subclass of BoxCollider is left unchanged. Only the Y
		// size is overwritten, so a height of 36 keeps the existing width and depth.
		if(this.collider != null && this.collider.GetType() == typeof(BoxCollider))
		{
			Vector3 updatedSize = ((BoxCollider)this.collider).size;
			updatedSize.y = selfHeight;

			((BoxCollider)this.collider).size = updatedSize;
		}
	}

	public void OpenLayer ()
	{
		sideMenu.OpenLayer(openLayerNum);
	}

	public void CloseLayer ()
	{
		sideMenu.CloseLayers ();
	}

	public void SetLabel (string set_label)
	{
		if (label != null)
		{
			label.text = set_label;
		}
	}

	public void CopyFrom (BuddyListItem item)
	{
		selfHeight = item.selfHeight;

		this.collider.Box().CopyBoxToBox(item.collider.Box());
		this.transform.localPosition = item.transform.localPosition;

		label.width = item.label.width;
		label.height = item.label.height;
		label.maxLineCount = item.label.maxLineCount;
		label.transform.localPosition = item.label.transform.localPosition;

		background.pivot = item.background.pivot;
		background.width = item.background.width;
		background.height = item.background.height;
		background.transform.localPosition = item.background.transform.localPosition;

		chat.pivot = item.chat.pivot;
		chat.width = item.chat.width;
		chat.height = item.chat.height;
		chat.transform.localPosition = item.chat.transform.localPosition;

		profile.pivot = item.profile.pivot;
		profile.width = item.profile.width;
		profile.height = item.profile.height;
		profile.transform.localPosition = item.profile.transform.localPosition;
	}
}
