/*
 * A game type button that, when used, sends its gameType and versus flag to the profile controller
 * and opens the statistics view. SecondDisplay restores the position saved in Awake and moves the
 * button up by indent when the flag is false. ChangeTypeStatistic and updateInfo relabel sibling
 * buttons, adding a localized prefix for versus, and the first also sets each sibling's versus
 * flag.
 */
using UnityEngine;
using Engine.Wrapper;

public class UserProfileGameType:MonoBehaviour
{
	const int NORMAL_STATISTIC = 0;
	const int VERSUS_STATISTIC = 1;
	
	public int gameType = 0;
	
	public bool versus;
	
	public string prefix;
	
	public string[] stringsList;
	
	public TextMesh[] textMeshList;
	
	public UserProfileGameType[] userProfileList;
	
	Vector3 positionV3;
	
	Transform positionTr;
	
	public float indent = 40;

	void Awake()
	{
		positionTr = transform;
		
		positionV3 = positionTr.localPosition;
	}
	
	/// <summary>
	/// Starting again from the saved position keeps repeated calls from shifting the button further
	/// each time.
	/// </summary>
	public void SecondDisplay(bool state)
	{
		positionTr.localPosition = positionV3;
		
		if (!state)
		{
			Vector3 temp = positionTr.localPosition;
			temp.y += indent;
			positionTr.localPosition = temp;	
		}
	}
	
	public void QueryPlayerStatistic()
	{	
		UserProfileController.Instance.QueryProfile(gameType, versus);
		UserProfileController.Instance.ShowStatistic();
	}
	
	/// <summary>
	/// Only gameType 0 and 1 are handled; any other value changes nothing.
	/// </summary>
	public void ChangeTypePlayerStatistic()
	{
		switch(gameType)
		{
			case NORMAL_STATISTIC:				
			    ChangeTypeStatistic(false);
			break;
			
			case VERSUS_STATISTIC:
			    ChangeTypeStatistic(true);
			break;
		}
	}
	

	/// <summary>
	/// stringsList, textMeshList and userProfileList are parallel: entry i of each belongs to the
	/// same button, so the last two need at least as many entries as stringsList.
	/// </summary>
	public void ChangeTypeStatistic(bool state)
	{
		string s = state ? getString(prefix) + " " : string.Empty;
		
		for (int i=0; i<stringsList.Length; i++)
		{
			textMeshList[i].text = s + stringsList[i];
			
			userProfileList[i].versus = state;
		}
	}
	
	public void updateInfo()
	{
		for (int i=0; i<stringsList.Length; i++)
		{
			string s = userProfileList[i].versus ? getString(prefix) + " " : string.Empty;
			
			textMeshList[i].text = s + stringsList[i];
		}
	}	

	string getString(string mask)
	{
        return Localization.instance.Get(mask);
	}
}
