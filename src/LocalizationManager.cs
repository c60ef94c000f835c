/*
 * The central refresh after a language change. Awake publishes the static instance, loads the
 * language index and refreshes once. updateLocalization pushes the current strings to the user
 * profile, every MaskLocalization under parentTransform (with a wrap width per language), open
 * game views, layout rules, poker game labels, dotted and input masks, invites and buddies. It can
 * also reload Table2D. The index lives in PlayerPrefs and is forced to 0 while Localization does
 * not allow language changes.
 */
using UnityEngine;

public class LocalizationManager : MonoBehaviour 
{	
	public MaskDotByLable maskDotBy;
	public MaskUIInputStartValue maskUIInput;

	public static LocalizationManager instance;
	public Transform parentTransform; 
	public UIGrid buddiesList;
	public Transform rulesDragg; 
	public Transform invitesList;
	public UserProfileGameType userProfile;

	private int indexLang;
	public int[] rulesWrappingLines;

	void Awake () 
	{
		instance = this;
		updateIndexLang ();
		updateLocalization (false);
	}

	public void updateLocalization(bool updateTable2D)
	{
		userProfile.updateInfo ();
		
		searchMask (parentTransform); 
		
		// Game views are refreshed only when the view manager and its pool exist.
		if(GameViewManager.Instance != null && GameViewManager.Instance.Pull != null)
		{
			GameViewManager.Instance.SetGameCount ();
			
			foreach (var item in GameViewManager.Instance.Pull)
			{
				item.ResetLastNumber ();
				
				// Items whose UpdateNumber is -1 only have their last number reset; their turn and
				// names are not refreshed.
				if (item.UpdateNumber != -1)
				{
					item.SetPlayerTurn ();
					item.SetPlayersNames ();
				}
			}
		}

		updateLayoutRules (rulesDragg);
		updateGameTables ();
		
		if(maskDotBy != null)
		{
			maskDotBy.updateLocalization ();
		}
		
		if(maskUIInput != null)
		{
			maskUIInput.updateLocalization();
		}
		
		updateInvites ();
		
		BuddiesMenuSetup.Instance.updateButtyLastTime();
		
		if(updateTable2D)
			Table2D.Instance.LoadTable ();
	}
	
	private void updateInvites ()
	{
		if(invitesList == null)
			return;
		
		foreach(Transform child in invitesList)
		{
			RMSettleScoreItem lItem = child.GetComponent<RMSettleScoreItem>();
			InRoomInviteItem pItem = child.GetComponent<InRoomInviteItem>();
			
			// An item with an RMSettleScoreItem is updated through it, and any InRoomInviteItem on
			// the same object is ignored.
			if(lItem != null)
			{
				lItem.updateInfo();
			}
			else
			{
				if(pItem != null)
				{
					pItem.updateInfo();
				}
			}
		}
	}

	private void updateLayoutRules(Transform parent)
	{
		foreach(Transform child in parent)
		{
			LayoutRulesUnderLocalization rule = child.GetComponent<LayoutRulesUnderLocalization>();
			if(rule!=null)
			{
				rule.updateLayoutUnderLocal(indexLang);
			}
			updateLayoutRules(child);
		}
	}

	public void updateIndexLang()
	{
		// On the first run the current index, 0 by default, is written so the key exists for later
		// runs.
		if(!PlayerPrefs.HasKey("PokerFace.LocalizationManager.indexLang"))
		{
			PlayerPrefs.SetInt("PokerFace.LocalizationManager.indexLang",indexLang);
		}
		else indexLang=PlayerPrefs.GetInt("PokerFace.LocalizationManager.indexLang");

		// This changes only the in-memory index. The stored value stays for when changes are
		// allowed.
		if(!Localization.instance.actionChangeLocalization)
		{
			indexLang=0;
		}
	}

	public int getIndexLang()
	{
		return indexLang;
	}

	/// <summary>
	/// Only stores the index. The UI changes the next time updateLocalization is called.
	/// </summary>
	public void setIndexLang(int value)
	{
		PlayerPrefs.SetInt("PokerFace.LocalizationManager.indexLang",value);
		indexLang = value;
	}
	private void updateGameTables()
	{
		if(HandlerGames.Instance != null)
		{
			foreach(PokerGame game in HandlerGames.Instance.Games)
			{
				game.testUpdateLabels();
			}
		}
	}
	void searchMask(Transform parent)
	{
		foreach(Transform child in parent)
		{
			MaskLocalization text = child.GetComponent<MaskLocalization>();
			if(text!=null)
			{
				// rulesWrappingLines needs an entry for each language index. For example, index 1
				// passes rulesWrappingLines[1] as the wrap width.
				text.updateLocalization(rulesWrappingLines[indexLang]);
			}
			searchMask(child);
		}
	}
}
