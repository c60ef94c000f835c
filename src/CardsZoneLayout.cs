/*
 * Keeps the card zones of one player area on a table: it builds the zone list from the child
 * objects, places cards into zone placeholders, and animates the whole layout between
 * arrangements. Incoming Card data picks its placeholder by hand and index, and the matching
 * PokerCard object comes from the current table's Cards or Backs pool; a card already in that slot
 * goes back to its pool. Placement is either instant (SetFixed) or animated (SetAnimated), and
 * drag-drop and hover fall back across the bottom, middle and top zones when a zone is full. Awake
 * loads the named animations and builds zones, and Start creates the shared layout animation that
 * Update advances. Every placement path ends by recolouring cards through CardColorChange.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// ExecuteInEditMode makes Update run in the editor too, which is what lets the inspector flags
/// below (autoCreateZones, applyZone_*) act as one-shot buttons outside play mode.
/// </summary>
[ExecuteInEditMode]
public class CardsZoneLayout : BaseObject 
{
	public bool AutoCreateZoneInStart = true;
	public bool NotLoadAnimation;
	/// <summary>
	/// Filled either in the inspector or by AutoCreateZones. Placement code indexes it as Zones[2 -
	/// Hand], so it needs at least three zones for hands 0 to 2.
	/// </summary>
	public List<CCardsZone> Zones;
	public bool autoCreateZones = false;
	
	/// <summary>
	/// Name looked up in LayoutAnimationList in Awake; the found animation's time also sets the
	/// duration of every scale tween on a received card.
	/// </summary>
	public string animPlaceholderRecieveCard = "placeholder.recievecard";
	public CLayoutAnimation aPlaceholderRecieveCard;
	
	public string animPlaceholderShow = "placeholder.show";
	private CLayoutAnimation aPlaceholderShow;
	
	public string animPlaceholderHide = "placeholder.hide";
	private CLayoutAnimation aPlaceholderHide;

	/// <summary>
	/// Zone under the pointer, set by OnZoneHoverStart; it stays set after OnZoneHoverEnd, which
	/// clears only the placeholder.
	/// </summary>
	private CCardsZone lastHoverZone;
	/// <summary>
	/// Placeholder that the hovered zone would fill next; Update calls MaintainHover on it each
	/// frame while it is not null.
	/// </summary>
	private CCardsZonePlaceholder lastHoverPlaceholder;
	
	public Action OnZoneHoverEndCallback;
	/// <summary>
	/// Receives the number of cards about to be placed: the whole list count for SetFixed and
	/// SetAnimated, and 1 for a single drop or zone placement.
	/// </summary>
	public  Action<int> OnCardCountChange = null;
	
	public CLayoutAdvanced fourPlayersLayout;
	public CLayoutAdvanced threePlayersLayout;
	public CLayoutAdvanced twoPlayersLayout;
	public bool applyZone_four;
	public bool applyZone_three;
	public bool applyZone_two;
	
	public CLayoutAdvanced fourPlayersSetCenter;
	public CLayoutAdvanced fourPlayersSetOther;
	
	public int NumberOfZone;
	
	void Awake () 
	{
		// Nothing here runs in edit mode, so the animations stay unloaded and zones keep their
		// serialized setup there.
		if (Application.isPlaying)
		{
			if (!NotLoadAnimation)
			{
				// A failed lookup is caught and only its stack trace logged; because
				// ApplyInitialState sits inside the same try, it is skipped too in that case.
				try { 
					aPlaceholderShow     = LayoutAnimationList.instance.Find(animPlaceholderShow);
					aPlaceholderHide     = LayoutAnimationList.instance.Find(animPlaceholderHide);	
					aPlaceholderRecieveCard = LayoutAnimationList.instance.Find(animPlaceholderRecieveCard);
					ApplyInitialState();
				}
				catch (Exception e) {
					Debug.LogError(e.StackTrace);
				}
			}
			
			// This runs after ApplyInitialState, so when both run, the zone list and zone indices
			// end up as AutoCreateZones builds them.
			if (AutoCreateZoneInStart)
			{
				AutoCreateZones();
			}
		}
	}
	
	
	private CLayoutAnimation _anim;
	/// <summary>
	/// Set once the first layout animation starts; Update advances _anim only while it is true.
	/// </summary>
	private bool _animateNow = false;
	
	void Start () 
	{
		// The shared animation used by every layout change; animationInstatce fails if called
		// before Start has created it.
		_anim = new CLayoutAnimation()
		{
			time = .5f,
			curve = new AnimationCurve(
						
						new Keyframe(0.0f, 0.0f),
						new Keyframe(0.5f, 1.0f),
						new Keyframe(0.0f, 0.0f)
					),
			name="Animation" + NumberOfZone	
		};
	}
	
	public GameObject BoxScoring;
	public GameObject LabelInfo;
	
	public GameObject FoulTexture;
	public GameObject FantTexture;
	
	public void ShowBigLabel(string showedText)
	{
		InfoLabel(true);
		LabelInfo.GetComponent<TextMesh>().text = showedText;
	}
	
	public string GetBigLabelText()
	{
		// An inactive label reads as empty text even if its TextMesh still holds an older string.
		return LabelInfo.activeSelf ? LabelInfo.GetComponent<TextMesh>().text : string.Empty;
	}
	
	public void InfoLabel(bool state) 
	{
		LabelInfo.SetActive(state);
	}
	
	/// <summary>
	/// Numbers zones in list order from 0 and restarts placeholder numbering at 0 in each zone,
	/// then sets every placeholder background to fully transparent white. The lambdas return true
	/// so that All visits every element; it stops at the first false.
	/// </summary>
	void ApplyInitialState()
	{
		int zi = 0;
		int pi = 0;
		Zones.All(z => {
			pi = 0;
			
			
			z.Index = zi++;
			z.Placeholders.All(p => {
				
				p.Index = pi++;
				if (p.Background != null && p.Background.spriteRenderer != null)
				{	
					p.Background.spriteRenderer.color = new Color(1f, 1f, 1f, 0f);
				}
				return true;
			});
			return true;
		});
	}
	
	public List<Collider> ColliderCZone;
	
	/// <summary>
	/// Применяет зону для игроков в зависимости от их количества
	/// </summary>
	
	public void ApplyZonePlayerCount(int count)
	{
		// Only counts 2, 3 and 4 have a layout; any other count logs an error and leaves the
		// layout unchanged.
		switch(count)
		{
			case 2: animationInstatce(twoPlayersLayout);break;
			case 3: animationInstatce(threePlayersLayout);break;
			case 4: animationInstatce(fourPlayersLayout);break;
			default:
			Debug.LogError("No Layout for " + count + " players found.");return;
		}
	}
	
	/// <summary>
	/// Применяет зону для игроков без анимации
	/// </summary>
	
	public void ApplyZonePlayerCountInstantly(int count)
	{
		switch(count)
		{
		// Apply takes effect at once, without touching _anim, so this works before Start has run.
		case 2: twoPlayersLayout.Apply(this);break;
		case 3: threePlayersLayout.Apply(this);break;
		case 4: fourPlayersLayout.Apply(this);break;
		default:
			Debug.LogError("No Layout for " + count + " players found.");return;
		}
	}
	
	
	/// <summary>
	/// анимация расположения зоны
	/// </summary>
	/// <param name="l"> параметры расположения зоны</param>
	/// <param name="callback"> колбэк после анимации</param>	
	private void animationInstatce(CLayoutAdvanced l, Action callback = null)
	{
		// Snapshot of the current arrangement, taken so the animation runs from where the zones
		// are now to the target layout l.
		CLayoutAdvanced la = new CLayoutAdvanced();
		la.Init(this);
			
		la.overridePosition = true;
		la.overrideScale = true;
		// _anim is shared, so a new call retargets it from the current state even if an earlier
		// animation is still running.
		_anim.Init(this);
		_anim.a = la;
		_anim.b = l;
			
		_anim.loop = false;
		_anim.Anim();
		
		// Update only calls _anim.Update while this flag is set.
		_animateNow = true; // for animation in update
		
		_anim.AddCallback(delegate(GameObject obj) 
		{
			if (callback != null) 
			{
				callback();
			}	
		});
	}
	public void Swap(CLayoutAdvanced cla)
	{
		animationInstatce(cla);
		
	}
	
	public void SetAnimatePositionZone(bool val, Action callback = null)
	{
		if (val)
		{
			animationInstatce(fourPlayersSetCenter, callback);
		}
		else
		{
			animationInstatce(fourPlayersSetOther, callback);
		}
	}
	
	/// <summary>
	/// активирует коллайдеры
	/// </summary>
	public void ZoneCollidersActive()
	{
		// Turns on every Collider and UIWidget found under this object, including those on cards
		// parented into placeholders.
		HelpFunc.SetActiveCollider(true, gameObject.GetComponentsInChildren<Collider>(),
			gameObject.GetComponentsInChildren<UIWidget>());
	}
	/// <summary>
	/// деактивирует коллайдеры
	/// </summary>
	public void ZoneCollidersDeactive()
	{
		HelpFunc.SetActiveCollider(false, gameObject.GetComponentsInChildren<Collider>(),
			gameObject.GetComponentsInChildren<UIWidget>());
	}
	
	/// <summary>
	/// объединет placeholders для оптимизации
	/// </summary>
	private void OptimizeBorders()
	{
		// Gathers every placeholder's border and background, merges the border meshes into one
		// mesh on this object, hides the backgrounds and destroys the separate borders. Border
		// references on the placeholders are cleared first, so they no longer point at objects
		// destroyed below.
		CreateBase();
		InitBase();
		
		List<BaseObject> borders = new List<BaseObject>();
		List<BaseObject> backgrounds = new List<BaseObject>();
		
		for (int i = 0, n=Zones.Count; i < n; i++)
		{
			for (int j = 0, k=Zones[i].Placeholders.Count; j < k; j++)
			{
				borders.Add(Zones[i].Placeholders[j].Border);
				backgrounds.Add(Zones[i].Placeholders[j].Background);
				Zones[i].Placeholders[j].Border = null;
			}
		}
		
		if (borders.Count > 0)
		{
			CombineInstance[] combine = new CombineInstance[borders.Count + backgrounds.Count];
	
			// This object's position and scale are reset while the border matrices are read, and
			// restored afterwards. For borders under this transform, the combined mesh then is not
			// offset and scaled a second time when drawn through it.
			Vector3 lastPos = trans.position;
	
			Vector3 lastScale = trans.localScale;
	
			trans.position = Vector3.zero;
			trans.localScale = Vector3.one;
	
			for (int i = 0, n=borders.Count; i < n; i++)
			{
				combine[i].mesh = borders[i].mf.sharedMesh;
				
				combine[i].transform = borders[i].trans.localToWorldMatrix;
			}
		
			mf.mesh = new Mesh();
			mf.mesh.CombineMeshes(combine);
			// The merged mesh takes the first border's material, so all borders are assumed to
			// share it.
			render.sharedMaterial = borders[0].render.sharedMaterial;
			trans.position = lastPos;
			trans.localScale = lastScale;
			
			for (int i = 0, n=backgrounds.Count; i < n; i++)
			{
				backgrounds[i].gameObject.SetActive(false);
				// Each background is moved one unit along z with Translate in its own local space.
				backgrounds[i].trans.Translate(0, 0, -1);
			}
			
			for (int i = 0, n=borders.Count; i < n; i++)
			{
				Destroy(borders[i].gameObject);
			}
			borders.Clear();
			backgrounds.Clear();
			
		}
	}
	
	public void OnZoneHoverStart(GameObject zone, GameObject hover)
	{
		// The zone is looked up before the old placeholder is cleared; OnZoneHoverEnd ignores its
		// argument and only resets lastHoverPlaceholder.
		lastHoverZone = GetZone(zone);
		
		if (lastHoverPlaceholder != null)
		{
			OnZoneHoverEnd(zone);
		}
		
		if (lastHoverZone != null)
		{
			lastHoverPlaceholder = lastHoverZone.GetFreePlaceholder();
			// A full zone falls back to the first free placeholder in bottom, middle, top order,
			// skipping this zone; the value may still be null when every zone is full.
			if (lastHoverPlaceholder == null)
			{
				bool operation;
				lastHoverPlaceholder = NextZoneIfCurrentFull(lastHoverZone, out operation);
			}
		}
	}
	
	public void OnZoneHoverEnd(GameObject zone)
	{
		if (lastHoverPlaceholder != null)
		{
			lastHoverPlaceholder = null;
		}
	}	
	
	/// <summary>
	/// меняет цвет карт в областях после изменения количества карт в них
	/// </summary>
	public void CardColorChange()
	{
		// A set zone is never recoloured.
		if (Zones[0].TypeZone == CCardsZone.ZoneType.SetZone)
		{
			return;
		}
		List<PokerCard> ListCards = new List<PokerCard>();
		PokerPlayer Player = HandlerGames.GetGame().Participants.FirstOrDefault(p => p.ItIsMe);
		bool IsFantasy = Player.Fantasy;
		int id = Player.IdPlayer;
		// Big deals (13 or more starting cards) and fantasy both give every card its plain colour.
		bool IsBig = HandlerGames.GetGame().GameSett.NUMBER_OF_STARTING_CARDS >= 13;
		for (int i = 0; i < Zones.Count; i++)
		{
			for (int n = 0; n < Zones[i].Placeholders.Count; n++)
			{
				PokerCard currentCard = Zones[i].Placeholders[n].GetCard();
				if (currentCard)
				{
					ListCards.Add(currentCard);
				}
			}
		}
		
		if (IsFantasy || IsBig)
		{
			ListCards.All(c => { c.SetCARDColor(); return true; });
		}
		else
		{
			// Finds the highest CardID among placed cards. Example: IDs 3, 5, 5 give car 5; both
			// cards with ID 5 get the max colour unless they are set and not yet being sent, which
			// gives the min colour. When car is 0, or the local player's id equals NumberOfZone -
			// 1, no card gets the max colour.
			int car = -1;
			if (ListCards.Count != 0)
			{
				ListCards.All(c => { if (c.CardID > car) car = c.CardID;   return true; });
			}
			if (car != -1)
			{
				ListCards.All(c => 
				{ 
					if (c.CardID == car && car != 0 && id != NumberOfZone - 1) 
					{ 
						if (c._set && !c.SendOnServerNow) 
						{ 
							c.SetMinColor(); 
						} 
						else { 
							c.SetMaxColor(); 
						} return true; 
					} 
					
					if (c._set && !c.SendOnServerNow) 
					{ 
						c.SetMinColor(); return true;
					} 
						else { c.SetCARDColor(); return true; }
				});
			}
		}
	}
	
	/// <summary>
	/// Searches bottom, then middle, then top for a free placeholder, skipping the starting zone.
	/// currentStep holds one flag per zone and is shared through the recursion, so each zone is
	/// tried at most once. Example: top is full, giving {true, true, false}; if bottom is full, the
	/// call recurses with bottom and the array {false, true, false}; if middle is full too, every
	/// flag is false and the result is null with operation true.
	/// </summary>
	private CCardsZonePlaceholder NextZoneIfCurrentFull(CCardsZone zone, out bool operation, bool[] currentStep = null)
	{
		if (currentStep == null) {
			currentStep = new bool[]
			                      {true, true, true};
			
			// A zone whose name is none of the three leaves every flag true, so all three zones
			// are tried.
			switch (zone.ZoneName)
			                      {
			                      case "bottom":
				currentStep[0] = false;
				break;
				case "middle":
				currentStep[1] = false;
				break;
				case "top":
				currentStep[2] = false;
				break;
				                      }
			
			
		}
		
		// operation ends true only when every flag was already cleared on entry; callers read true
		// as "no room anywhere" and send the card back.
		operation = true;
		if (currentStep.All(val => !val))
		{
			return null;
		}
		
		
		CCardsZone Next = null;
		CCardsZonePlaceholder NextPlaceholder = null;
		operation = false;
		
		if (currentStep[0])
		{
			currentStep[0] = false;
			Next = zone.ZoneManager.Zones.FirstOrDefault(z => z.ZoneName == "bottom");
			if (Next != null)
			{
				NextPlaceholder = Next.GetFreePlaceholder();
				if (NextPlaceholder == null)
				{
					return NextZoneIfCurrentFull(Next, out operation, currentStep);
				}
				else
				{
					return NextPlaceholder;
				}
			}
			else
			{
				// A missing zone is logged and the search moves on to the next name; if nothing is
				// found, null is returned with operation false.
				Debug.LogError("Zone BOTTOM not find");
			}
		}


		if (currentStep[1])
		{
			currentStep[1] = false;
			Next = zone.ZoneManager.Zones.FirstOrDefault(z => z.ZoneName == "middle");
			if (Next != null)
			{
				NextPlaceholder = Next.GetFreePlaceholder();
				if (NextPlaceholder == null)
				{
					return NextZoneIfCurrentFull(Next, out operation, currentStep);
				}
				else
				{
					return NextPlaceholder;
				}
			}
			else
			{
				Debug.LogError("Zone MIDDLE not find");
			}
		}

		if (currentStep[2])
		{
			currentStep[2] = false;
			Next = zone.ZoneManager.Zones.FirstOrDefault(z => z.ZoneName == "top");
			if (Next != null)
			{
				NextPlaceholder = Next.GetFreePlaceholder();
				if (NextPlaceholder == null)
				{
					return NextZoneIfCurrentFull(Next, out operation, currentStep);
				}
				else
				{
					return NextPlaceholder;
				}
			}
			else
			{
				Debug.LogError("Zone TOP not find");
			}
		}

		return null;

	}
	
	/// <summary>
	/// Sends every card marked isToSetOnly back to the table pool that matches its kind, back-only
	/// or face, deactivated and unparented, and clears the mark.
	/// </summary>
	public void  ClearToSetCards()
	{
		AldeMexTable PT = Table3D.GetCUrrentTable();
		for (int i = 0; i < Zones.Count; i++)
		{
			for (int n = 0; n < Zones[i].Placeholders.Count; n++)
			{
				PokerCard currentCard = Zones[i].Placeholders[n].GetCard();
				if (currentCard != null && currentCard.isToSetOnly)
				{
					currentCard.isToSetOnly = false;
					if (currentCard.isBackOnly) 
					{
						PT.Backs.Add(currentCard);
						currentCard.gameObject.SetActive(false);
						currentCard.trans.parent = null;
					}
					else
					{
						PT.Cards.Add(currentCard);
						currentCard.gameObject.SetActive(false);
						currentCard.trans.parent = null;
					}
				}
			}
		
		}
	}
	
	/// <summary>
	/// Collects cards in zone order, then placeholder order, skipping empty slots.
	/// </summary>
	public List<PokerCard> GetCards()
	{
		List<PokerCard> Cards = new List<PokerCard>();
		for (int i = 0; i < Zones.Count; i++)
		{
			for (int n = 0; n < Zones[i].Placeholders.Count; n++)
			{
				PokerCard currentCard = Zones[i].Placeholders[n].GetCard();
				if (currentCard != null)
				{
					Cards.Add(currentCard);
				}
			}
		}
		return Cards;
	}
	
	
	/// <summary>
	/// Places server cards without animation. CardState 0 goes through cardFix and 2 through
	/// backFix, and any other state is ignored. When toSet is true, every card is skipped and only
	/// the count callback and recolouring run.
	/// </summary>
	public void SetFixed(List < Card > listCards, bool toSet = false, bool send = false)
	{
		if (listCards == null)
		{
			Debug.Log("<color=red>List Cards == null</color>");
			return;
		}
		AldeMexTable PT = Table3D.GetCUrrentTable();
		
		if (OnCardCountChange != null)
		{
			OnCardCountChange(listCards.Count);
		}
		
		for (int i = 0; i < listCards.Count; i++)
		{
			if (toSet)
			{
				continue;
			}else
			{
				if (listCards[i].CardState == 0)
				{
					cardFix(listCards[i], ref PT, send);
				}
				if (listCards[i].CardState == 2)
				{
					backFix(listCards[i], ref PT, send);
				}
			}
		}
		
		CardColorChange();
	}
	
	private void backFix(Card SCard, ref AldeMexTable table, bool send = false)
	{
		// Hand counts in reverse list order: Hand 0 maps to Zones[2] and Hand 2 to Zones[0]. When
		// the list came from AutoCreateZones, the first accepted child holds Index 2, so Hand
		// matches the zone's Index.
		CCardsZonePlaceholder Hand = Zones[2 - SCard.Hand].Placeholders[SCard.Index];
		if (!Hand.IsFree())
		{
			PokerCard cardInHand = Hand.GetCard();
			// A null card in the slot is skipped; a displaced card goes back to its own pool.
			if (cardInHand != null)
			{
				
				cardInHand.gameObject.SetActive(false);
				cardInHand.trans.parent = null;
				
				if (cardInHand.isBackOnly) table.Backs.Add(cardInHand);
				else table.Cards.Add(cardInHand);
			}
		}
		
		// Always takes the first pooled back, so the Backs pool must not be empty.
		PokerCard card = table.Backs[0];
		
		card.transform.localEulerAngles = new Vector3(0, 0, 0);
		card.gameObject.SetActive(true);		
		HelpFunc.SetCardInPlaceholder(Hand, card);
		card.collider.enabled = false;
		card.SendOnServerNow = true;
		// The drag start position is set to the same local spot the card is placed at, so a
		// returned drag lands back in this slot.
		card.cardDrag.startPos = new Vector3(0, 0, -1f);
		card.transform.localPosition = new Vector3(0, 0, -1f);
		card.transform.localScale = Vector3.one;
		table.Backs.RemoveAt(0);
	}
	
	/// <summary>
	/// Back-side cards are redirected to backFix. A face card is taken from the Cards pool by
	/// Compare, and the slot's current card is evicted only once a match is found, so an unknown
	/// card leaves the slot as it was.
	/// </summary>
	private void cardFix(Card SCard, ref AldeMexTable table, bool send = false)
	{			
		CCardsZonePlaceholder Hand = Zones[2 - SCard.Hand].Placeholders[SCard.Index];
		if (SCard.IsBack)
		{
			backFix(SCard, ref table, send);
			return;
		}
		
		// An eviction is added back to the pool after this search, so the displaced card cannot be
		// picked in its own place.
		PokerCard card = table.Cards.FirstOrDefault(card1 => card1.Compare(SCard));
		if (card != null)
		{
			if (!Hand.IsFree())
			{
				PokerCard cardInHand = Hand.GetCard();
				if (cardInHand != null)
				{
					cardInHand.gameObject.SetActive(false);
					cardInHand.trans.parent = null;
					if (cardInHand.isBackOnly) table.Backs.Add(cardInHand);
					else table.Cards.Add(cardInHand);
				}		
			}
			if (send)
			{
				card.SendOnServerNow = true;
			}
			HelpFunc.SetCardInPlaceholder(Hand, card);
			card.SetCard(SCard);
			card.transform.localEulerAngles = Vector3.zero;
			card.cardRender.ResetRenderState();
			card.collider.enabled = false;
			card.cardDrag.startPos = new Vector3(0, 0, -1f);
			card.transform.localPosition = new Vector3(0, 0, -1f);
			card.transform.localScale = Vector3.one;
			table.Cards.Remove(card);
			card.gameObject.SetActive(true);
		}
		else
		{
			Debug.Log(SCard.debug("Card not find:"));
		}
		
	}
	
	
	/// <summary>
	/// Puts the matching card into the first free placeholder across zones, marks it isToSetOnly
	/// for ClearToSetCards, and tilts it randomly by -10 to 9 degrees (the integer Range excludes
	/// its upper bound). If no placeholder is free, the card stays in the pool.
	/// </summary>
	private void cardToSet(Card SCard, ref AldeMexTable table)
	{			
		
		PokerCard card = table.Cards.FirstOrDefault(card1 => card1.Compare(SCard));
		if (card != null)
		{
			CCardsZonePlaceholder freeHand = null;
			for (int i = 0; i < Zones.Count; i++)
			{
				freeHand = Zones[i].GetFreePlaceholder();
				if (freeHand != null) break;
			}
			if (freeHand == null) return;
			card.gameObject.SetActive(true);
			
			HelpFunc.SetCardInPlaceholder(freeHand, card);
			card.isToSetOnly = true;
			card.collider.enabled = false;
			card.SendOnServerNow = true;
			card.cardDrag.startPos = new Vector3(0, 0, -1f);
			card.transform.localPosition = new Vector3(0, 0, -1f);
			card.transform.localScale = Vector3.one;
			card.transform.localEulerAngles = new Vector3(card.transform.localEulerAngles.x, card.transform.localEulerAngles.y, card.transform.localEulerAngles.z + UnityEngine.Random.Range(-10, 10));
			card.cardRender.ResetRenderState();
			card.SetCard(SCard);
			card.CardID = -1;
			table.Cards.Remove(card);
		}
		else
		{
			Debug.Log(SCard.debug("Card not find:"));
		}
		
	}
	
	/// <summary>
	/// Same as cardToSet but with the first pooled back; nothing is taken from the pool when every
	/// zone is full.
	/// </summary>
	private void backToSet(Card SCard, ref AldeMexTable table)
	{			
		CCardsZonePlaceholder freeHand = null;
		for (int i = 0; i < Zones.Count; i++)
		{
			freeHand = Zones[i].GetFreePlaceholder();
			if (freeHand != null) break;
		}
		if (freeHand == null) return;
		
		PokerCard card = table.Backs[0];
		card.gameObject.SetActive(true);
		HelpFunc.SetCardInPlaceholder(freeHand, card);
		card.isToSetOnly = true;
		card.collider.enabled = false;
		card.SendOnServerNow = true;
		card.cardDrag.startPos = new Vector3(0, 0, -1f);
		card.transform.localPosition = new Vector3(0, 0, -1f);
		card.transform.localScale = Vector3.one;
		card.transform.localEulerAngles = new Vector3(card.transform.localEulerAngles.x, card.transform.localEulerAngles.y, card.transform.localEulerAngles.z + UnityEngine.Random.Range(-10, 10));
		table.Backs.RemoveAt(0);
	}
	
	/// <summary>
	/// Animated twin of SetFixed with the same state rules: 0 goes through cardAni, 2 through
	/// backAni, other states and toSet skip the card.
	/// </summary>
	public void SetAnimated(List < Card > listCards, bool toSet = false, bool send = false)
	{
		if (listCards == null)
		{
			Debug.Log("<color=red>List Cards == null</color>");
			return;
		}
		
		AldeMexTable PT = Table3D.GetCUrrentTable();
		if (OnCardCountChange != null)
		{
			OnCardCountChange(listCards.Count);
		}
		for (int i = 0; i < listCards.Count; i++)
		{
			if (toSet)
			{
				continue;
			}
			else 
			{
				if (listCards[i].CardState == 0)
				{
					cardAni(listCards[i], ref PT, send);
				}
				if (listCards[i].CardState == 2)
				{
					backAni(listCards[i], ref PT, send);
				}
			}
		}
		
		CardColorChange();
	}
	
	private void backAni(Card SCard, ref AldeMexTable table, bool send = false)
	{
		CCardsZonePlaceholder Hand = Zones[2 - SCard.Hand].Placeholders[SCard.Index];
		if (!Hand.IsFree())
		{
			PokerCard cardInHand = Hand.GetCard();
			if (cardInHand != null)
			{
				cardInHand.gameObject.SetActive(false);
				cardInHand.trans.parent = null;
				if (cardInHand.isBackOnly) table.Backs.Add(cardInHand);
				else table.Cards.Add(cardInHand);
			}
		}
		
		PokerCard card = table.Backs[0];
		card.gameObject.SetActive(true);		
		HelpFunc.SetCardInPlaceholder(Hand, card);	
		
		
		
		card.transform.localEulerAngles = new Vector3(0, 0, 0);
		card.collider.enabled = false;
		card.SendOnServerNow = true;
		// Tween length comes from the receive-card animation loaded in Awake, so this needs that
		// lookup to have succeeded.
		TweenScale.Begin(card.gameObject, aPlaceholderRecieveCard.time, Vector3.one);
		card.cardDrag.startPos = new Vector3(0, 0, -1f);
		card.transform.localPosition = new Vector3(0, 0, -1f);
		card.transform.localScale = Vector3.one;
		table.Backs.RemoveAt(0);
	}
	private void cardAni(Card SCard, ref AldeMexTable table, bool send = false)
	{	
		CCardsZonePlaceholder Hand = Zones[2 - SCard.Hand].Placeholders[SCard.Index];
		if (SCard.IsBack)
		{
			backAni(SCard, ref table, send);
			return;
		}
		
		PokerCard card = table.Cards.FirstOrDefault(card1 => card1.Compare(SCard));
		if (card != null)
		{
			if (!Hand.IsFree())
			{
				PokerCard cardInHand = Hand.GetCard();
				if (cardInHand != null)
				{
					cardInHand.gameObject.SetActive(false);
					cardInHand.trans.parent = null;
					if (cardInHand.isBackOnly) table.Backs.Add(cardInHand);
					else table.Cards.Add(cardInHand);
				}
			}
			card.SetCard(SCard);
			
			card.gameObject.SetActive(true);
			HelpFunc.SetCardInPlaceholder(Hand, card);
			// The card is placed turned 180 degrees about Y and Flip then turns it face up over
			// 0.5, so it appears to be dealt face down.
			card.transform.localEulerAngles = new Vector3(0, 180, 0);
			card.collider.enabled = false;
			card.cardFlip.Flip(0.5f);
			
			if (send)
			{
				card.SendOnServerNow = true;
			}
			
			TweenScale.Begin(card.gameObject, aPlaceholderRecieveCard.time, Vector3.one);
			card.cardDrag.startPos = new Vector3(0, 0, -1f);
			card.transform.localPosition = new Vector3(0, 0, -1f);
			card.transform.localScale = Vector3.one;
			table.Cards.Remove(card);
		}
		else
		{
			Debug.Log(SCard.debug("Card not find:"));
		}  
	}
	
	
	/// <summary>
	/// Puts passed cards into the second zone of the table's set-cards layout, where list position
	/// i selects placeholder i. A null entry is skipped but its index still advances, so its slot
	/// stays empty.
	/// </summary>
	public void SetPassCards(AldeMexTable table, List < Card > listCards, bool flip = true)
	{
		if (listCards == null)
		{
			Debug.Log("<color=red>hand == null</color>");
			return;
		}
		CCardsZone setZ = table.ZoneSetCards.gameObject.GetComponent<CardsZoneLayout>().Zones[1];
		
		for (int i = 0; i < listCards.Count; i++)
		{

			if (listCards[i] == null) continue;
			PokerCard card = table.Cards.FirstOrDefault(card1 => card1.Compare(listCards[i]));
			if (card != null)
			{
				card.SetCard(listCards[i]);
				card.gameObject.SetActive(true);	
				HelpFunc.SetCardInPlaceholder(setZ.Placeholders[i], card);
				table.Cards.Remove(card);
				
				card.Passed = true;
				
				TweenScale.Begin(card.gameObject, aPlaceholderRecieveCard.time, Vector3.one);
				
				card.cardDrag.startPos = new Vector3(0, 0, -1f);
				card.transform.localPosition = new Vector3(0, 0, -1f);
				card.transform.localScale = Vector3.one;				
				card.collider.enabled = false;
				
				// With flip, the card animates its turn with zero delay; without, it is simply set
				// face up with zero rotation.
				if (flip)
				{
					card.cardFlip.Flip(0.0f);
				}
				else
				{
					card.trans.localEulerAngles = Vector3.zero;
				}
				
				card.SendOnServerNow = true;
				
			}
			else
			{
				Debug.Log(listCards[i].debug("Card not find:"));
			}
		}
		
	}
	
	/// <summary>
	/// Places a card in z, or in the fallback zone when z is full. When every zone is full, the
	/// card is sent back to where its drag started, unless it is already returning, and nothing is
	/// counted or placed.
	/// </summary>
	public void SetCardInZoneFixed(PokerCard card, CCardsZone z)
	{
		CCardsZonePlaceholder Hand = z.GetFreePlaceholder();
		
		if (Hand == null)
		{
			bool operation;
			Hand = NextZoneIfCurrentFull(z, out operation);
			if (operation)
			{
				if (!card.cardDrag.StartReturn)
				{
					Debug.Log("CALL ReturnOnStartPlace");
					card.cardDrag.ReturnOnStartPlace();	
				}
				return;
			}
		}
		
		
		if (OnCardCountChange != null)
		{
			OnCardCountChange(1);
		}
		
		HelpFunc.SetCardInPlaceholder(Hand, card);
		
		card.transform.localScale = Vector3.one;
		card.cardDrag.startPos = new Vector3(0, 0, 1f);
		card.transform.localPosition = new Vector3(0, 0, -1f);
		CardColorChange();
	}
	/// <summary>
	/// Animated version of SetCardInZoneFixed: the card scales to one and moves along the receive
	/// animation to the placeholder background, and the callback pins it at local z -1 when the
	/// move ends.
	/// </summary>
	public void SetCardInZoneAnim(PokerCard card, CCardsZone z)
	{
		CCardsZonePlaceholder Hand = z.GetFreePlaceholder();
		
		if (Hand == null)
		{
			bool operation;
			Hand = NextZoneIfCurrentFull(z, out operation);
			if (operation)
			{
				if (!card.cardDrag.StartReturn)
				{
					card.cardDrag.ReturnOnStartPlace();	
				}
				return;
			}
		}
		
		
		if (OnCardCountChange != null)
		{
			OnCardCountChange(1);
		}
		HelpFunc.SetCardInPlaceholder(Hand, card);
		
		TweenScale.Begin(card.gameObject, aPlaceholderRecieveCard.time, Vector3.one);
		card.cardDrag.startPos = new Vector3(0, 0, 1f);
		LayoutAnimation la = EditorExtensions.SetupLayoutAnimation(card, Hand.Background, aPlaceholderRecieveCard);
		la.AddCallback(delegate(GameObject g) { 
			
			g.transform.localPosition = new Vector3(0, 0, -1f); 
		
		});
		CardColorChange();
	}

	/// <summary>
	/// Moves each occupied slot's card one place to the left from index on, tweening it to local
	/// zero over 0.15 s. Free slots are passed over rather than closed up: with [A, free, B] and
	/// index 0, slot 1 is free and skipped, then B moves into slot 1. The loop stops at the first
	/// occupied slot whose holder has no PokerCard.
	/// </summary>
	public static void LeftShift(CCardsZone zone, int index)
	{
		for (int i = index; i < zone.Placeholders.Count - 1; i++)
		{
			if (zone.Placeholders[i + 1].IsFree())
			{
				continue;
			}
			PokerCard currentCard = zone.Placeholders[i + 1].Background.gameObject.transform.parent.GetComponentInChildren<PokerCard>();
			if (currentCard == null) break;
			
			currentCard.transform.parent = zone.Placeholders[i].Background.gameObject.transform.parent;
			currentCard.posIndex = zone.Placeholders[i].Index;
			currentCard.CurrentPlaceholder = zone.Placeholders[i];
			
			TweenPosition tp = TweenPosition.Begin(currentCard.gameObject, 0.15f, Vector3.zero);
			tp.onFinished.Add(new EventDelegate(delegate() {
				
				currentCard.trans.localPosition = new Vector3(0, 0, 0); 
			}));
		}
	}
	
	/// <summary>
	/// Returns true when the card was placed or was dropped outside an active zone and sent back,
	/// and false when the drop has no PokerCard or every zone is full.
	/// </summary>
	public bool RecieveDrop(GameObject zone, GameObject drop, OnCardsZoneHover zoneHover)
	{
	
		PokerCard card = drop.GetComponent<PokerCard>();
		
		if (zone == null || !zone.activeInHierarchy)
		{
			if (card == null)
			{
				return false;
			}
			else
			{
				if (!card.cardDrag.StartReturn)
				{
					card.cardDrag.ReturnOnStartPlace();	
				}
				return true;
			}
		}
		
		if (card != null)
		{
			if (zoneHover == null)
			{
				zoneHover = zone.GetComponent<OnCardsZoneHover>();
			}
			
			CCardsZone z = GetZone(zone);
			CCardsZonePlaceholder hand = z.GetFreePlaceholder();
			
			if (hand == null)
			{
				// Hover is turned off for a full zone even when a fallback placeholder is found.
				zoneHover.enabled = false;
				bool operation;
				
				hand = NextZoneIfCurrentFull(z, out operation);
				
				if (operation)
				{
					
					if (!card.cardDrag.StartReturn)
					{
						card.cardDrag.ReturnOnStartPlace();	
					}
					return false;
				}
			}
			if (OnCardCountChange != null)
			{
				// Only without a count listener: a card that came from a set zone makes the
				// current table re-evaluate its distance with -1.
				OnCardCountChange(1);
			} else if (card.LastCardsZoneLayout.Zones[0].TypeZone == CCardsZone.ZoneType.SetZone)
			{
				if (Table3D.GetCUrrentTable()._currentTable)
				{
					Table3D.GetCUrrentTable().szas.EvaluteDistance(-1);
				}
			}
			
			HelpFunc.SetCardInPlaceholder(hand, card);
			TweenScale.Begin(card.gameObject, aPlaceholderRecieveCard.time, Vector3.one);
			
			card.cardDrag.startPos = new Vector3(0, 0, -1f);
			EditorExtensions.SetupLayoutAnimation(card, hand.Background, aPlaceholderRecieveCard);
			CardColorChange();
			return true;
		}
		
		CardColorChange();
		return false;
	}
	
	private CCardsZone GetZone(GameObject zoneParent)
	{
		// Matches on the zone's Parent object and yields null when no zone matches.
		return Zones.FirstOrDefault(z=>z.Parent == zoneParent);	
	}
	
	void Update () 
	{
		if (lastHoverPlaceholder != null)
		{
			lastHoverPlaceholder.MaintainHover();
		}
		
		// Every zone gets the frame time for its hover update, whether or not it is hovered.
		Zones.All(z => {
			z.UpdateHover(Time.deltaTime);
			return true;
		});
		
		if (_animateNow == true) _anim.Update(Time.deltaTime);
		
		if (autoCreateZones)
		{
			// Cleared before use, so the rebuild runs once per tick of the flag.
			autoCreateZones = false;
			AutoCreateZones();
		}
		
		if (applyZone_four)
		{
			applyZone_four = false;
			// In edit mode the layout is initialised on first use and applied at once; in play
			// mode it animates through the shared _anim.
			if (!Application.isPlaying)
			{
				if (!fourPlayersLayout.hasBeenInitialized)
				{
					fourPlayersLayout.Init(this);
				}
				
				fourPlayersLayout.Apply(this);
			}
			else
			{
				animationInstatce(fourPlayersLayout);
			}
		}

		
		if (applyZone_three)
		{
			applyZone_three = false;
			if (!Application.isPlaying)
			{
				if (!threePlayersLayout.hasBeenInitialized)
				{	
					threePlayersLayout.Init(this);
				}
				
				threePlayersLayout.Apply(this);
			}
			else
			{
				animationInstatce(threePlayersLayout);
			}
		}
		
		if (applyZone_two)
		{
			applyZone_two = false;
			if (!Application.isPlaying)
			{
				if (!twoPlayersLayout.hasBeenInitialized)
				{
					twoPlayersLayout.Init(this);
				}
				
				twoPlayersLayout.Apply(this);
			}
			else
			{
				animationInstatce(twoPlayersLayout);
			}
		}
	}
	
	/// <summary>
	/// Rebuilds Zones from the direct children, keeping only those that CreateFrom accepts. Indices
	/// count down from 2 in child order: with three accepted children they get 2, 1, 0, and a
	/// fourth would get -1. Each zone's object gets an OnCardsZoneHover, added if missing, that
	/// points back to this layout.
	/// </summary>
	void AutoCreateZones()
	{
		if (Zones != null)
		{
			Zones.Clear();
		}
		Zones = null;
		Zones = new List<CCardsZone>();
		
		int i,k = 2;
		for (i=0; i<transform.childCount; ++i)
		{
			Transform t = transform.GetChild(i);
			CCardsZone z = new CCardsZone();
			if (z.CreateFrom(t.gameObject, this, i))
			{
				z.Index = k--;
				z.Parent = t.gameObject;
				OnCardsZoneHover oh = t.gameObject.GetComponent<OnCardsZoneHover>();
				if (oh == null)
				{
					oh = t.gameObject.AddComponent<OnCardsZoneHover>();	
				}
				oh.zoneManager = this;
				z.ZoneManager = this;
				Zones.Add(z);
			}	
		}
	}
}
