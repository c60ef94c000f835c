/*
 * Row for a settle-score request. setup copies the request's display name and shows it in bold
 * above the localized request text. The accept and decline buttons pass this row to
 * SettleScoreController and then log an analytics event.
 */
using UnityEngine;

public class RMSettleScoreItem : MonoBehaviour	
{
	public GameObject acceptBtn;
	public GameObject declineBtn;
	public TextMesh title;

	public SettleScore data;

	string dname;

	public void setup(SettleScore s)
	{
		data = s;
		dname = data.dname;
		updateInfo();
	}
	
	public void updateInfo()
	{
		string theTxt = "<b>" + dname + "</b>\n";
		
		if (title != null)
		{
			title.text = theTxt + "<size=40><i>" + getString("INVITES_SETTLE_SCORE") + "</i></size>";
		}
	}
	
	private string getString(string mask)
	{
		return Localization.instance.Get(mask);
	}
	
	public void AcceptWasPressed()
	{
		SettleScoreController.instance.acceptSettleScore(this);
		KontagentBinding.customEvent("ACCEPT", string.Empty , new string[] {"RIGHT_MENU", "SETTLE", null});
	}
	
	public void DeclineWasPressed()
	{
		SettleScoreController.instance.declineSettleScore(this);
		KontagentBinding.customEvent("DECLINED", string.Empty , new string[] {"RIGHT_MENU", "SETTLE", null});
	}
}
