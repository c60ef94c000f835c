/*
 * Settle-score notice whose OK button removes it through SettleScoreController, then repositions
 * the invites grid and refreshes the badge counts.
 */
using UnityEngine;

public class SSNotification : MonoBehaviour
{
	public TextMesh label;

	public void setText(string txt)
	{
		if (null != label)
		{
			label.text = txt;
		}
	}
	
	public void onOk()
	{
		SettleScoreController.instance.deleteItem(gameObject);
		RightMenuTabController.instance.repositionInvitesGrid();
		RoomInvitesInMenu.Instance.UpdateNotificatios();
	}
}
