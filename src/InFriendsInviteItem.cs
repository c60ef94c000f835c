/*
 * Shows either an add button (new invite) or an OK button for one invite row. Presses are
 * forwarded to the owning menu as text prefixed with the row title.
 */
using UnityEngine;

public class InFriendsInviteItem : MonoBehaviour 
{
	public GameObject okBtn;
	public GameObject addBtn;
	
	public UILabel title;
	
	public bool itIsNewInvite;

	public FriendsInvitesMenu friendsInviteInMenu;



	/// <summary>
	/// Exactly one of the two buttons is active after each call.
	/// </summary>
	public void SetState(bool state)
	{
		itIsNewInvite = state;

		CheckState();
	}

	private void CheckState()
	{
		if (itIsNewInvite)
		{
			okBtn.SetActive(false);
			addBtn.SetActive(true);
		}
		else
		{
			addBtn.SetActive(false);
			okBtn.SetActive(true);
		}
	}

	public void OkWasPressed()
	{
		friendsInviteInMenu.OkWasPressed("OkWasPressed - " + this.title.text);
	}

	public void AddWasPressed()
	{
		friendsInviteInMenu.AddWasPressed("AddWasPressed - " + this.title.text);
	}
}
