/*
 * Drives a player profile screen: name, avatar, statistic labels and the player's best hand drawn
 * as cards in three rows of slots. SetProfile has to run first, because it stores the user name
 * that QueryProfile later uses for the statistics request. QueryProfile checks the versus feature
 * flag and the bought features, then requests either normal or versus statistics;
 * DelPlayerstatisticcollector gets the result, fills the labels and hides every value but hands
 * played and hands won unless the opponent statistics feature was bought or the profile is the
 * viewer's own. Show, ShowStatistic, Hide and HideStatistic switch between the game type screen
 * and the statistics view, and Hide resets labels to "-" and hides the cards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Engine.Wrapper;
using UnityEngine;
using Dialog_Delegat = Engine.Wrapper.CallbackWrapper.DelUserProfileshort;
using DelStrDialog = Engine.Wrapper.CallbackWrapper.DelStr;
using DelBoughtFeatures = Engine.Wrapper.CallbackWrapper.DelBoughtFeatures;

public class UserProfileController:BaseObject
{
	public const int STATISTIC_VERSUS = 3;
	
	public GameObject gameTypeScreen;

	public UserProfileGameType[] threeButton;
		
	public GameObject normalStatistic;
	
	public GameObject versusStatistic;
		
	public GameObject avatarGroup;
	
	public SpriteRenderer avatar;
	
	public SpriteRenderer templateAvatar;
	
	public TextMesh PlayerNameLabel;
	
	public DragPanelResetScroll dragPanelResetScroll;
	
	public TextMesh HandsPlayed;
	
	public TextMesh HandsWon;

	public TextMesh HandsWonPercent;

	public TextMesh TotalPoints;
	
	public TextMesh AveragePointsPerHand;
	
	public TextMesh FouledHands;

	public TextMesh FouledHandsPercent;
	
	public TextMesh Scoops;

	public TextMesh ScoopsPercent;
	
	public TextMesh Scooped;

	public TextMesh ScoopedPercent;
	
	public TextMesh FantasyLand;

	public TextMesh FantasyLandPercent;
		
	public TextMesh BonusTotal;
	
	public TextMesh BonusTop;
	
	public TextMesh BonusMid;
	
	public TextMesh BonusBot;
	
	/// <summary>
	/// One row of best-hand slots. zone is indexed by a card's Hand and places by its Index;
	/// viewHolder expects 3 slots in row 0 and 5 in rows 1 and 2.
	/// </summary>
	[Serializable()]
	public class place
	{
		public List<GameObject> places;
	}
		
	public List<place> zone;
	
	/// <summary>
	/// Replaced by a copy of the deck's cards on each statistics result; UnLockLabel and Hide then
	/// show or hide those same cards.
	/// </summary>
	public List<PokerCard> Cards;
	public List<Card> listCards;

	public TextMesh BestTop;
	
	public TextMesh BestMid;

	public TextMesh BestBot;
	
	public List<TextMesh> BestRoyalty;
	
	public List<GameObject> BestChip;
	
	public List<GameObject> lockList;
	
	public GameObject bottomElements;
	
	Collider[] _collider;
	UIWidget[] _widget;
	
	public float TimeToShowDelayWindow;
	public float TimeToShowWindow = .1f;

	public static UserProfileController Instance;
	
	/// <summary>
	/// Taken from the bought features' oppstat flag on each query, and forced true when the profile
	/// is the viewer's own.
	/// </summary>
	bool featureStatUnlocked = false;
	
	bool mySelf = false;
	
	string currentUserName = String.Empty;
	
	string currentName = String.Empty;
	
	public bool EnableVersus = false;
	
	float nativeSize;

	void Start()
	{
		nativeSize = PlayerNameLabel.fontSize;
	}
	
	/// <summary>
	/// The profile and avatar requests report back through callbacks; the name is kept for
	/// QueryProfile and settleScore.
	/// </summary>
	public void SetProfile(string _name)
	{		
		WrapperManager.Instance.BUDDY_MANAGER.GetProfileShort (_name, Short);
 
		BuddyItem.UpdateFBAvatar(_name, avatar, templateAvatar.gameObject);
		
		currentUserName = _name;
	}
	
	/// <summary>
	/// EnableVersus is updated inside the callback, so work that depends on it has to be passed in
	/// as act rather than run after this call returns.
	/// </summary>
	public void VersusStatisticIsset(Action act=null)
	{
		ManagerFeatures.CheckIfFeatureEnabled(
			"SW_FEATURE_V1_07", 
			result => 
			{
				EnableVersus = result;
				
				if (act!=null)
				{
					act();	
				}
			});		
	}
	
	/// <summary>
	/// With state false every game type button moves up by its indent; with true it goes back to
	/// the position saved in its Awake.
	/// </summary>
	void LittleDownThreeButton(bool state)
	{
		for (int i=0; i<threeButton.Length; i++)
		{
			threeButton[i].SecondDisplay(state);
		}		
	}

	/// <summary>
	/// The feature flag check and the statistics request run side by side, so the visibility of the
	/// two statistic groups may be set before or after the values arrive. When
	/// Wrapper.Instance.BOUGHT is null no statistics are requested and the labels keep what they
	/// showed before.
	/// </summary>
	public void QueryProfile(int gameType,bool versus)
	{	
		VersusStatisticIsset(()=>
		{
			LittleDownThreeButton(EnableVersus);
			if (versus)
			{
				normalStatistic.SetActive(EnableVersus);
				versusStatistic.SetActive(EnableVersus);	
			}
		});
		
		if (versus)
		{
			// Frame 1 on the best-hand chips is used for versus statistics and frame 0 for normal
			// ones.
			BestChip[0].GetComponent<SpriteSwitch>().setFrame(1);
			BestChip[1].GetComponent<SpriteSwitch>().setFrame(1);
			BestChip[2].GetComponent<SpriteSwitch>().setFrame(1);
			
			if (Wrapper.Instance.BOUGHT!=null)
			{
				WrapperManager.Instance.STORE_MANAGER.GetBoughtFeatures(
					(ErrorWrapper errors, BoughtFeatures bf) =>
					{
						featureStatUnlocked = bf.oppstat;
						
						WrapperManager.Instance.GetPlayerStatistic_Exactly_Versus (
							currentUserName,
							gameType,
							DelPlayerstatisticcollector);	
					});	
			}
		}
		else
		{		
			BestChip[0].GetComponent<SpriteSwitch>().setFrame(0);
			BestChip[1].GetComponent<SpriteSwitch>().setFrame(0);
			BestChip[2].GetComponent<SpriteSwitch>().setFrame(0);
		
			// Outside versus mode the versus group's labels lose their prefix and its buttons go
			// back to non-versus queries.
			versusStatistic.GetComponent<UserProfileGameType>().ChangeTypeStatistic(false);
				
			if (Wrapper.Instance.BOUGHT!=null)
			{
				WrapperManager.Instance.STORE_MANAGER.GetBoughtFeatures(
					(ErrorWrapper errors, BoughtFeatures bf) =>
					{
						featureStatUnlocked = bf.oppstat;
						
						WrapperManager.Instance.GetPlayerStatistic_Exactly (
							currentUserName,
							gameType,
							DelPlayerstatisticcollector);	
					});
			}
		}
		
		
	}
	
	/// <summary>
	/// Shows every statistic label and card whatever featureStatUnlocked is, and turns on a chip
	/// only where its royalty text parses to a positive number, e.g. "3" shows it while "-1" hides
	/// it.
	/// </summary>
	public void UnLockLabel()
	{
			HandsPlayed.gameObject.GetComponent<MeshRenderer>().enabled = true;
		
			HandsWon.gameObject.GetComponent<MeshRenderer>().enabled = true;
	
			HandsWonPercent.gameObject.GetComponent<MeshRenderer>().enabled = true;

			TotalPoints.gameObject.GetComponent<MeshRenderer>().enabled = true;
	
			AveragePointsPerHand.gameObject.GetComponent<MeshRenderer>().enabled = true;
	 
			FouledHands.gameObject.GetComponent<MeshRenderer>().enabled = true;

			FouledHandsPercent.gameObject.GetComponent<MeshRenderer>().enabled = true;

			Scoops.gameObject.GetComponent<MeshRenderer>().enabled = true;

			ScoopsPercent.gameObject.GetComponent<MeshRenderer>().enabled = true;

			Scooped.gameObject.GetComponent<MeshRenderer>().enabled = true;

			ScoopedPercent.gameObject.GetComponent<MeshRenderer>().enabled = true;

			BonusTotal.gameObject.GetComponent<MeshRenderer>().enabled = true;
		
			BonusTop.gameObject.GetComponent<MeshRenderer>().enabled = true;
		
			BonusMid.gameObject.GetComponent<MeshRenderer>().enabled = true;
		
			BonusBot.gameObject.GetComponent<MeshRenderer>().enabled = true;

			FantasyLand.gameObject.GetComponent<MeshRenderer>().enabled = true;

			FantasyLandPercent.gameObject.GetComponent<MeshRenderer>().enabled = true;
		
		
		Cards.All((c)=>
		{
			c.gameObject.SetActive(true);
			return true;
		});
		
		// The BestRoyalty texts may hold "-" after clearValueTextMesh; such a value counts as 0.
		int numBonus1;
		int numBonus2;
		int numBonus3;
		int.TryParse(BestRoyalty[0].text, out numBonus1);
		int.TryParse(BestRoyalty[1].text, out numBonus2);
		int.TryParse(BestRoyalty[2].text, out numBonus3);

		BestChip[0].SetActive(!(numBonus1 <= 0));
		BestChip[1].SetActive(!(numBonus2 <= 0));
		BestChip[2].SetActive(!(numBonus3 <= 0));
		
		for (int i=0; i<lockList.Count; i++)
		{
			lockList[i].SetActive(false);
		}
	}	
	
	public string getCurrentUserName()
	{
		return currentUserName;
	}
	
	/// <summary>
	/// On an error or a null result it logs and returns, so the labels keep their previous
	/// contents.
	/// </summary>
	void DelPlayerstatisticcollector(
		ErrorWrapper error, 
		PlayerStatisticCollector psc)
	{	
		if (!error.IsSuccess)
		{
			Debug.LogError("error.IsSuccess "+error.ErrorMessage);
			return;	
		}
		
		if (psc==null)
		{		
			Debug.LogError("psc == null");
			return;		
		}
		
		if (mySelf)
		{
			featureStatUnlocked = true;	
		}

		for (int i=0; i<lockList.Count; i++)
		{
			lockList[i].SetActive(!featureStatUnlocked);
		}
		
		SetValue(HandsPlayed,psc.hands,true);
		
		// Percentages are share of hands played, e.g. 50 won of 200 hands gives 25.0; with zero
		// hands every ratio is 0 so nothing divides by zero.
		SetValuePercent(HandsWon, psc.handswon, HandsWonPercent, psc.hands!=0?((float)psc.handswon/(float)psc.hands)*100f:0f, true);
		
		SetValue(TotalPoints,psc.points,featureStatUnlocked);
		
		SetValue(AveragePointsPerHand,psc.hands!=0?(float)psc.points/(float)psc.hands:0f, featureStatUnlocked);
		
		SetValuePercent(FouledHands, psc.fouled, FouledHandsPercent, psc.hands!=0?((float)psc.fouled/(float)psc.hands)*100f:0f, featureStatUnlocked);

		SetValuePercent(Scoops, psc.scoops, ScoopsPercent, psc.hands!=0?((float)psc.scoops/(float)psc.hands)*100f:0f, featureStatUnlocked);

		SetValuePercent(Scooped, psc.scooped, ScoopedPercent, psc.hands!=0?((float)psc.scooped/(float)psc.hands)*100f:0f, featureStatUnlocked);
	
		// -1 counts as 0 so it does not lower the total, e.g. top -1, mid 4, bot 6 gives
		// BonusTotal 10.
		int bonusTop = psc.proyaltytop==-1?0:psc.proyaltytop;
		int bonusMid = psc.proyaltymid==-1?0:psc.proyaltymid;
		int bonusBot = psc.proyaltybot==-1?0:psc.proyaltybot;

		SetValue(BonusTotal,bonusTop+bonusMid+bonusBot,featureStatUnlocked);
		SetValue(BonusTop,bonusTop,featureStatUnlocked);
		SetValue(BonusMid,bonusMid,featureStatUnlocked);
		SetValue(BonusBot,bonusBot,featureStatUnlocked);

		SetValuePercent(FantasyLand, psc.fantasylands, FantasyLandPercent, psc.hands!=0?((float)psc.fantasylands/(float)psc.hands)*100f:0f, featureStatUnlocked);

		
		// These cards get reparented into the slots below, so the list has to match the cards on
		// screen for Hide and UnLockLabel.
		Cards = new List<PokerCard>(WindowMaster.Instance.Deck.cards);
		
		BestTop.text = String.Empty;
		BestMid.text = String.Empty;
		BestBot.text = String.Empty;
				
		if (psc.besthand.Cards!=null && psc.besthand.Cards.Cards!=null && psc.besthand.points!=null)
		{
			#region Ranks Render

			int royaltyTop = psc.besthand.points.TOP_ROYALTIES;	
			int royaltyMid = psc.besthand.points.MIDDLE_ROYALTIES;	
			int royaltyBot = psc.besthand.points.BOTTOM_ROYALTIES;	
			
			// When tr is not -2, each royalty figure becomes 1 or -1 by the sign of tr, mr and br,
			// e.g. tr 5 gives 1 and tr 0 gives -1; otherwise the raw royalty points from the best
			// hand are shown.
			if (psc.tr!=-2)
			{
				royaltyTop = psc.tr > 0 ? 1 : -1;
				royaltyMid = psc.mr > 0 ? 1 : -1;
				royaltyBot = psc.br > 0 ? 1 : -1;				
			}
						
			BestRoyalty[0].text = royaltyTop + String.Empty;
			BestRoyalty[1].text = royaltyMid + String.Empty;
			BestRoyalty[2].text = royaltyBot + String.Empty;
						
			// A single space blanks the line when unlocked; when locked it holds the lock message.
			BestTop.text = featureStatUnlocked?" ":getString("USER_PROFILE_LOCK_BEST_HAND");
			
			BestChip[0].SetActive(featureStatUnlocked);
			BestChip[1].SetActive(featureStatUnlocked);
			BestChip[2].SetActive(featureStatUnlocked);
			
			// While locked all three chips end up hidden. While unlocked, with tr not -2 the
			// values are always ±1 and never 0, so all three chips show; with tr -2 only a
			// positive royalty shows its chip.
			if (royaltyTop>0 && !featureStatUnlocked)
			{
				BestChip[0].SetActive(false);
				BestChip[1].SetActive(false);
				BestChip[2].SetActive(false);	
			}
			else if (featureStatUnlocked)
			{
				if (psc.tr!=-2)
				{
					BestChip[0].SetActive(!(royaltyTop == 0));
					BestChip[1].SetActive(!(royaltyMid == 0));
					BestChip[2].SetActive(!(royaltyBot == 0));
				}	
				else	
				{
					BestChip[0].SetActive(!(royaltyTop <= 0));
					BestChip[1].SetActive(!(royaltyMid <= 0));
					BestChip[2].SetActive(!(royaltyBot <= 0));
				}
			}
			
			if (psc.besthand.Cards.Cards.Count==0)
			{
				BestChip[0].SetActive(false);
				BestChip[1].SetActive(false);
				BestChip[2].SetActive(false);		
			}
			
			#endregion
			

			// Every slot placeholder is switched on first; a slot that then gets a card hides its
			// placeholder only when unlocked.
			this.viewHolder();
			   
			if (psc.besthand.Cards.Cards.Count>0)
			{
				for (int i=0; i<psc.besthand.Cards.Cards.Count; i++)
				{
					// Hand picks the row (0 to 2) and Index the slot in it; an index beyond that
					// row's places would throw.
					var containerCard = zone[psc.besthand.Cards.Cards[i].Hand].places[psc.besthand.Cards.Cards[i].Index];
			        var Holder = containerCard.GetComponent<SpriteRenderer>();
		
					// Finds the deck card with the same suit and rank; when none matches, the slot
					// keeps only its placeholder and an error is logged.
					var card = Cards.FirstOrDefault(card1=> card1.Compare(new Card(psc.besthand.Cards.Cards[i].Suit, psc.besthand.Cards.Cards[i].Rank,0)));

			        if (card!=null)
					{
						// When locked the card stays inactive and the placeholder stays visible,
						// so a locked profile shows empty slots.
						card.gameObject.SetActive(this.featureStatUnlocked);
				        card.transform.parent = containerCard.transform;
				        // The card moved into a slot no longer takes collider hits.
				        card.collider.enabled = false;
						
				        if (Holder!=null)
							Holder.enabled = !this.featureStatUnlocked;
						
				        card.trans.localScale = new Vector3(1,1,1);
						
			        	card.gameObject.transform.localPosition = new Vector3(0,0,5);
				    	card.gameObject.transform.localEulerAngles = new Vector3(0,0,0);
					}
					else
					{
						Debug.LogError ("CARD IS NULL\nsuit "+psc.besthand.Cards.Cards[i].Suit+"val "+psc.besthand.Cards.Cards[i].Rank);
					}
				}
			}
		}
		else
		{
			BestTop.text = featureStatUnlocked?getString("USER_PROFILE_NON_BEST_HAND"):getString("USER_PROFILE_LOCK_BEST_HAND");
			BestChip[0].SetActive(false);
			BestChip[1].SetActive(false);
			BestChip[2].SetActive(false);
		}	
	}
	
	/// <summary>
	/// Goes over 13 slots: 3 in row 0, because i &gt; 2 is skipped there, and 5 in each of rows 1
	/// and 2.
	/// </summary>
	void viewHolder()
	{
		for (int j = 0; j < 3; j++)
		{
			for (int i = 0;i < 5; i++)
			{
				if (j==0 && i>2)
					continue;				                
				var Holder = zone[j].places[i].GetComponent<SpriteRenderer>();
				if (Holder!=null)
				Holder.enabled = true;
			}
		}
	}
	
	/// <summary>
	/// On success it asks for the buddy name of the returned profile and shows it via SetName; a
	/// failure at the first step raises an error popup, at the second it is only logged.
	/// </summary>
	void Short (ErrorWrapper error, UserProfileShort profile)
	{
		if (error.IsSuccess)
		{
			WrapperManager.Instance.BUDDY_MANAGER.GetBuddyName (profile.name,	
			(
				ErrorWrapper callback_error, 
				string short_name
			) =>
			{
				if (callback_error.IsSuccess)
				{
				    SetName (short_name);
				}
				else
				{
					Debug.LogError ("Short: "+profile.name + " - " + callback_error.ErrorMessage);
				}
			});                        			                                           
		}
		else
		{		
            NGUI_CreatePopup.instance.CreatePopup(
				getString("POP_UP_TITLE_ERR_GET_PROFILE"),
				error.ErrorMessage,
				getString("POP_UP_BUTTON_OK"));	
		}
	}	 
	
	string getString(string mask)
	{
        return Localization.instance.Get(mask);
	}	
	
	/// <summary>
	/// The text is always written; unLock only decides whether it is rendered.
	/// </summary>
	void SetValue(TextMesh l, float val, bool unLock)
	{
		l.text = val.ToString();		
		l.gameObject.GetComponent<MeshRenderer>().enabled = unLock;	
	}
	
	void SetValuePercent(TextMesh l, float val, TextMesh per, float valPer, bool unLock)
	{
		l.text = val.ToString();		
		l.gameObject.GetComponent<MeshRenderer>().enabled = unLock;
		
		// One decimal place, e.g. 25f gives "25.0%"; ToString uses the current culture, so the
		// decimal mark may differ.
		string valPerT = valPer.ToString("0.0")+"%";
		per.text = valPerT;
		per.gameObject.GetComponent<MeshRenderer>().enabled = unLock;
	}
	
	/// <summary>
	/// A null name is logged and ignored, leaving currentName and the label as they were;
	/// currentName feeds the settle score popup.
	/// </summary>
	void SetName(string n)
	{
		if (n==null)
		{
			Debug.LogError("n == null");
			return;
		}
		
		currentName = n;

		int lengthErrText = n.Length;
		string[] words = n.Split(' ');

		if (words.Length > 1)
		{
			lengthErrText = 0;
			for (int i = 0; i < words.Length; i++)
			{
				if (lengthErrText < words[i].Length)
					lengthErrText = words[i].Length;
			}
		}

        PlayerNameLabel.text = HelpFunc.NameOnlyTreeWords(n);
	}
	
	/// <summary>
	/// For the viewer's own profile both statistic groups and the bottom elements are hidden and
	/// the buttons shift up; for others the groups follow EnableVersus once the feature check
	/// answers.
	/// </summary>
	public void Show(bool myself)
	{
		mySelf = myself;
		
		if (avatarGroup!=null)
		{
			avatarGroup.SetActive(true);	
		}
		
		gameTypeScreen.SetActive(true);
		
		VersusStatisticIsset(
		()=>
		{
			if (!myself)
			{
				normalStatistic.SetActive(EnableVersus);
				versusStatistic.SetActive(EnableVersus);
				LittleDownThreeButton(EnableVersus);	
			}
		});
				
		if (myself)
		{
			normalStatistic.SetActive(false);
			versusStatistic.SetActive(false);
			
			versusStatistic.GetComponent<UserProfileGameType>().ChangeTypeStatistic(false);
		
			LittleDownThreeButton(false);
		}
		
		if (null!=bottomElements)
		{
			bottomElements.SetActive(!mySelf);
		}
	}

	/// <summary>
	/// Collider and widget arrays are looked up from uiPanel only on the first call and then
	/// reused.
	/// </summary>
	public void ShowStatistic()
	{
		if (_collider==null)
		{
			_collider = uiPanel.GetComponentsInChildren<Collider>();
		}
		
		if (_widget==null)
		{
			_widget = uiPanel.GetComponentsInChildren<UIWidget>();	
		}

		VersusStatisticIsset(null);

		gameObject.SetActive(true);
		
		gameTypeScreen.SetActive(false);
		
		// The SpringPanel, if any, is switched off before resetY is set on the scroll panel.
		SpringPanel sp = dragPanelResetScroll.gameObject.GetComponent<SpringPanel> ();
		if (sp != null)
			sp.enabled = false;

		dragPanelResetScroll.resetY = true;
	}
	
	/// <summary>
	/// The "-" texts written by clearValueTextMesh are what UnLockLabel later reads as 0 for the
	/// chips.
	/// </summary>
	public void Hide()
	{
		gameTypeScreen.SetActive(true);
		
		gameObject.SetActive(false);
		
		Cards.All((c)=>
		{
			c.gameObject.transform.localEulerAngles = new Vector3(0,0,0);
			c.gameObject.SetActive(false);
			return true;
		});
		
		clearValueTextMesh();
	}
	
	public void HideStatistic()
	{
		if (avatarGroup!=null)
		{
			avatarGroup.SetActive(false);
		}
 
		gameTypeScreen.SetActive(false);
		
		PlayerNameLabel.text = String.Empty;
	}
	
	void clearValueTextMesh()
	{
		HandsPlayed.text = "-";
		HandsWon.text = "-";
		HandsWonPercent.text = "-";
		TotalPoints.text = "-";
		AveragePointsPerHand.text = "-";
		FouledHands.text = "-";
		FouledHandsPercent.text = "-";
		Scoops.text = "-";
        ScoopsPercent.text = "-";
        Scooped.text = "-";
        ScoopedPercent.text = "-";
        FantasyLand.text = "-";
        FantasyLandPercent.text = "-";
		BonusTotal.text = "-";
		BonusTop.text = "-";
		BonusMid.text = "-";
		BonusBot.text = "-";
		BestTop.text = "-";
		BestMid.text = "-";
		BestBot.text = "-";
		BestRoyalty[0].text = "-";
		BestRoyalty[1].text = "-";
		BestRoyalty[2].text = "-";
	}

	public void settleScore()
	{
		// The popup names the player by currentName, but the settle request is sent with
		// currentUserName; only the first button does anything.
		NGUI_CreatePopup.instance.CreatePopup(
            getString("POP_UP_TITLE_SETTLE_SCORE"),
            String.Format(getString("POP_UP_TEXT_SETTLE_SCORE"), currentName),
            new string[]
            {
                getString("POP_UP_BUTTON_YES"),
                getString("POP_UP_BUTTON_NO"),
            },
            new float[] {},
            new Action[]
            {
                () =>
                {				
            	    SettleScoreController.instance.settleScore(currentUserName);    
                },
                () =>
                {
                    // Nope.
                }
            }
        );
	}
}
