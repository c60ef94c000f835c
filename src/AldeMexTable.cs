/*
 * Drives the 3D table for one card game: it deals the local player's cards, mirrors other players'
 * moves and shows end-of-round results. Update polls the current game from HandlerGames each
 * frame. When CurrentGameState differs from LastState it dispatches through LoadState, either to
 * GetCardToSet for dealing or to EndRound. Cards are drawn from a pool (Cards) that
 * SetCardsFromDeck fills from the current deck. Dealing moves cards from that pool into
 * TableAce.SendToServer. IsFullSet, attached as each dealt card's onCardSet, arms the done button,
 * and the button's callback sends the arrangement to the AI or room manager and returns passed
 * cards to the pool. Coordination with the rest of the game runs through TableAce flags such as
 * NewRound, FirstSet, CardsOpened and FirstEndRound.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Engine.Wrapper;
using static T2D;
using UnityEngine;

public class AldeMexTable : BaseObject
{
	/// <summary>
	/// Created in Awake when not assigned; plays the deal and shift clips chosen by card count.
	/// </summary>
	private AudioSource aso;

	public GameObject ZoneSetCards;

	public GameObject ZonePassCards;

	public List<CardsZoneLayout> Zones;

	[HideInInspector]
	public PlayingCardSetup Deck;

	public Transform CardsPlaces;

	public List<PokerCard> Cards;

	public List<PokerCard> Backs;

	public List<PokerChip> Chips;

	public Collider TableMainColliders;

	/// <summary>
	/// Advanced in Update only while its enabled flag is set.
	/// </summary>
	private CTimer _timer;

	/// <summary>
	/// While false, Update does nothing beyond running act once.
	/// </summary>
	public bool _currentTable;

	/// <summary>
	/// Set by EndRound after it resets an empty table, so that EndRound runs again on the next
	/// frame.
	/// </summary>
	private bool end;

	/// <summary>
	/// Last game state handled. Any mismatch with the game's state makes Update call LoadState, so
	/// assigning TableReset here forces a reload on the next frame.
	/// </summary>
	public PokerGame.EState LastState = PokerGame.EState.TableReset;

	public BoxCollider SetBoxCollider;

	/// <summary>
	/// Makes act fire once per inactive period; ResetTableAce sets it back to true.
	/// </summary>
	private bool first = true;

	public SetZoneAsSet szas;

	private Action act;

	/// <summary>
	/// Number of dealt cards whose deal tween is still running; ClickOnSettedCards is ignored while
	/// this is above zero.
	/// </summary>
	private int cardsCountToSet;

	/// <summary>
	/// Delay handed to the next CardsToSet coroutine, growing by one per-card step for each matched
	/// card.
	/// </summary>
	private float time;

	/// <summary>
	/// Size of the last first-time deal, used to pick animation timings and clips; zero means the
	/// server sent no cards.
	/// </summary>
	private int innerCount;

	/// <summary>
	/// Counts consecutive empty deal attempts; once it passes 25, one rejoin is requested and
	/// sendReJon blocks repeats.
	/// </summary>
	private int DontFindCards;

	private bool sendReJon;

	/// <summary>
	/// When set, LoadState stores TableReset instead of the real state, so the next frame calls
	/// LoadState again and retries the deal.
	/// </summary>
	private bool resetState;

	/// <summary>
	/// When deactivated, resets the table, and Update later runs _act once because ResetTableAce
	/// set first. When activated, rebinds the deck cards and redraws all participants unless the
	/// round has ended.
	/// </summary>
	public void CurrentTable(bool vlaue, Action _act)
	{
		this.act = _act;
		this._currentTable = vlaue;
		if (!vlaue)
		{
			this.ResetTableAce();
		}
		else
		{
			this.SetCardsFromDeck();
			PokerGame pokerGame = HandlerGames.GetGame();
			if (pokerGame != null && pokerGame.CurrentGameState != PokerGame.EState.EndRound)
			{
				this.LoadCards(true);
			}
		}
	}

	/// <summary>
	/// FirstSet makes the next SetCards deal animate from scratch, and TableReset forces LoadState
	/// on the next frame.
	/// </summary>
	public void RefreshAfterCHangeDeck()
	{
		this.SetCardsFromDeck();
		this.LoadCards(true);
		HandlerGames.GetGame().TableAce.FirstSet = true;
		this.LastState = PokerGame.EState.TableReset;
	}

	/// <summary>
	/// Re-evaluates the done button. Recording SetCards keeps Update from dealing again while the
	/// game is still in that state.
	/// </summary>
	public void StateAfterSleep1()
	{
		this.IsFullSet();
		this.LastState = PokerGame.EState.SetCards;
	}

	/// <summary>
	/// Redraws the cards other players gained while away and flags TableAce to reset.
	/// </summary>
	public void StateAfterSleep2()
	{
		this.LoadCardsAfterSleep();
		this.UpdatePlayerMessages();
		this.LastState = PokerGame.EState.SetCards;
		HandlerGames.GetGame().TableAce.MustReset = true;
	}

	/// <summary>
	/// Resets both the game and this table, redraws, then records TableReset so the current state
	/// is reloaded.
	/// </summary>
	public void StateAfterSleep3()
	{
		HandlerGames.GetGame().ResetGame();
		this.ResetTableAce();
		this.LoadCardsAfterSleep();
		this.UpdatePlayerMessages();
		this.LastState = PokerGame.EState.TableReset;
	}

	public void RefreshAfterSleep()
	{
		this.ResetTableAce();
	}

	/// <summary>
	/// Binds the pool to the current deck. The lists are copied, so removing from Cards leaves
	/// Deck.cards intact. Each card and the back at the same index is parked hidden under
	/// CardsPlaces at local z = 1. The loop uses the card count for temporaryBacks as well, so that
	/// list needs at least as many entries.
	/// </summary>
	public void SetCardsFromDeck()
	{
		this.Deck = HandlerDeckControl.Instance.GetCurrentDeck();
		this.Backs = new List<PokerCard>(this.Deck.temporaryBacks);
		this.Cards = new List<PokerCard>(this.Deck.cards);
		for (int i = 0; i < this.Deck.cards.Count; i++)
		{
			this.Deck.cards[i].gameObject.transform.parent = this.CardsPlaces;
			this.Deck.cards[i].gameObject.transform.localPosition = new Vector3(0f, 0f, 1f);
			this.Deck.cards[i].Reset();
			this.Deck.cards[i].gameObject.SetActive(false);
			this.Deck.temporaryBacks[i].gameObject.transform.parent = this.CardsPlaces;
			this.Deck.temporaryBacks[i].gameObject.transform.localPosition = new Vector3(0f, 0f, 1f);
			this.Deck.temporaryBacks[i].Reset();
			this.Deck.temporaryBacks[i].gameObject.SetActive(false);
		}
	}

	private void Awake()
	{
		this._timer = new CTimer();
		if (this.aso == null)
		{
			this.aso = base.gameObject.AddComponent<AudioSource>();
			this.aso.loop = false;
			this.aso.playOnAwake = false;
		}
	}

	/// <summary>
	/// Order per frame: timer, inactive handling, drop the table if there is no game, clear retry
	/// counters and skip while auto-joining, pending NewRound reset, pending end, state dispatch,
	/// then other players' updates and labels.
	/// </summary>
	private void Update()
	{
		if (this._timer.enabled)
		{
			this._timer.Update(Time.deltaTime);
		}
		if (!this._currentTable)
		{
			if (this.first)
			{
				this.first = false;
				if (this.act != null)
				{
					this.act();
				}
			}
			return;
		}
		PokerGame game = HandlerGames.GetGame();
		if (game == null)
		{
			this._currentTable = false;
			return;
		}
		if (game.JoinnigAuto)
		{
			this.DontFindCards = 0;
			this.sendReJon = false;
			this.resetState = false;
			return;
		}
		if (game.TableAce.NewRound)
		{
			game.TableAce.NewRound = false;
			this.ResetTableAce();
		}
		if (this.end)
		{
			this.end = false;
			this.EndRound();
		}
		if (game.CurrentGameState != this.LastState)
		{
			Debug.Log(string.Concat(new object[]
			{
				"AldeMexTable ",
				game.RoomName,
				" curr: ",
				game.CurrentGameState,
				" - last: ",
				this.LastState
			}));
			this.LoadState();
		}
		// These notification flags are consumed even during EndRound, so updates that arrive then
		// are discarded rather than queued.
		if (game.TableAce.AnyRecieveCards)
		{
			game.TableAce.AnyRecieveCards = false;
			if (game.CurrentGameState != PokerGame.EState.EndRound)
			{
				this.LoadSetCardsOther();
			}
		}
		if (game.TableAce.AnySettedCards)
		{
			game.TableAce.AnySettedCards = false;
			if (game.CurrentGameState != PokerGame.EState.EndRound)
			{
				this.LoadCardsOther();
			}
		}
		this.UpdatePlayerMessages();
	}

	/// <summary>
	/// Zones are indexed by IdPlayer, not by position in Participants; a player with ShowMessage
	/// gets a big label, the others have their label hidden.
	/// </summary>
	private void UpdatePlayerMessages()
	{
		for (int i = 0; i < HandlerGames.GetGamePlayerCount(); i++)
		{
			if (HandlerGames.GetGame().Participants[i].ShowMessage)
			{
				this.Zones[HandlerGames.GetGame().Participants[i].IdPlayer].ShowBigLabel(HandlerGames.GetGame().Participants[i].Message);
			}
			else
			{
				this.Zones[HandlerGames.GetGame().Participants[i].IdPlayer].InfoLabel(false);
			}
		}
	}

	/// <summary>
	/// Copies editor layouts into every zone. p4 must have an entry for each zone, while the three-
	/// and two-player layouts are set only for indices those editors contain.
	/// </summary>
	public void SetupZones(CardZoneLayoutEditor p4, CardZoneLayoutEditor p3, CardZoneLayoutEditor p2)
	{
		for (int i = 0; i < this.Zones.Count; i++)
		{
			this.Zones[i].fourPlayersLayout.SetupFrom(p4.zones[i]);
			this.Zones[i].fourPlayersSetOther.SetupFrom(p4.zones[i]);
			this.Zones[i].fourPlayersSetCenter.SetupFrom(p4.center);
			if (p3.zones.Length > i)
			{
				this.Zones[i].threePlayersLayout.SetupFrom(p3.zones[i]);
			}
			if (p2.zones.Length > i)
			{
				this.Zones[i].twoPlayersLayout.SetupFrom(p2.zones[i]);
			}
		}
	}

	/// <summary>
	/// Applies the layout for the current player count to the first N zones; counts other than 2, 3
	/// or 4 change nothing.
	/// </summary>
	private void AnimateZonesRestore()
	{
		int gamePlayerCount = HandlerGames.GetGamePlayerCount();
		for (int i = 0; i < gamePlayerCount; i++)
		{
			switch (gamePlayerCount)
			{
			case 2:
				this.Zones[i].ApplyZonePlayerCount(2);
				break;
			case 3:
				this.Zones[i].ApplyZonePlayerCount(3);
				break;
			case 4:
				this.Zones[i].ApplyZonePlayerCount(4);
				break;
			}
		}
	}

	/// <summary>
	/// With swap, zone 0 takes zone 1's two-player layout and zone 1 takes zone 0's, and the labels
	/// are swapped to match; without swap, each zone returns to its own layout.
	/// </summary>
	private void SwapZones(bool swap)
	{
		if (swap)
		{
			this.Zones[0].Swap(this.Zones[1].twoPlayersLayout);
			this.Zones[1].Swap(this.Zones[0].twoPlayersLayout);
			Data.AnimateSwapPlayersLabel(1, 0);
		}
		else
		{
			this.Zones[0].Swap(this.Zones[0].twoPlayersLayout);
			this.Zones[1].Swap(this.Zones[1].twoPlayersLayout);
			Data.AnimateSwapPlayersLabel(0, 1);
		}
	}

	/// <summary>
	/// Offline against a human, the two zones are swapped when the local seat is zone 0; offline
	/// against a bot, nothing changes. Online, only a four-player table moves, with the zone at
	/// PosFor4 flagged.
	/// </summary>
	private void AnimateZones()
	{
		int gamePlayerCount = HandlerGames.GetGamePlayerCount();
		if (AISelectGameMode.Instance.IsOffline)
		{
			if (!AISelectGameMode.Instance.IsBot)
			{
				this.SwapZones(Table3D.ZonePosition() == 0);
			}
			return;
		}
		else if (gamePlayerCount != 4)
		{
			return;
		}
		for (int i = 0; i < gamePlayerCount; i++)
		{
			this.Zones[i].SetAnimatePositionZone(i == Table3D.Instance.PosFor4, null);
		}
	}

	/// <summary>
	/// States not listed are only recorded. NewRound shows results only when EndRound was not
	/// already the last handled state.
	/// </summary>
	private void LoadState()
	{
		PokerGame.EState currentGameState = HandlerGames.GetGame().CurrentGameState;
		switch (currentGameState)
		{
		case PokerGame.EState.SetCards:
			this.GetCardToSet();
			break;
		case PokerGame.EState.EndRound:
			this.EndRound();
			break;
		case PokerGame.EState.NewRound:
			if (this.LastState != PokerGame.EState.EndRound)
			{
				this.EndRound();
			}
			break;
		case PokerGame.EState.EndRounds:
			this.EndRound();
			break;
		case PokerGame.EState.GameOver:
			this.EndRound();
			break;
		}
		if (this.resetState)
		{
			this.resetState = false;
			this.LastState = PokerGame.EState.TableReset;
		}
		else
		{
			this.LastState = HandlerGames.GetGame().CurrentGameState;
		}
	}

	/// <summary>
	/// Destroys all chips, hides each zone's scoring box, label and foul and fant textures, returns
	/// the cards to the pool and clears the retry counters.
	/// </summary>
	private void ResetTableAce()
	{
		this.first = true;
		Data.ResetPlayersLabel(true, true);
		this.SetCardsFromDeck();
		// All is used as a foreach here; returning true keeps it visiting every element.
		this.Chips.All(delegate(PokerChip c)
		{
			UnityEngine.Object.Destroy(c.gameObject);
			return true;
		});
		this.Chips = new List<PokerChip>();
		this.Zones.All(delegate(CardsZoneLayout z)
		{
			z.BoxScoring.gameObject.SetActive(false);
			z.InfoLabel(false);
			z.FoulTexture.SetActive(false);
			z.FantTexture.SetActive(false);
            return true;
		});
		this.LastState = PokerGame.EState.TableReset;
		this.SetBoxCollider.enabled = false;
		this.DontFindCards = 0;
		this.sendReJon = false;
		this.resetState = false;
	}

	/// <summary>
	/// Splits the dealt cards into placed ones (inzone) and unplaced ones (inset). Each is matched
	/// to its server Card by rank and suit, and the card's hand and position indices are copied
	/// onto it. GetCardToSet reads these lists to rebuild the layout; a card with no server match
	/// is left out of both.
	/// </summary>
	public void OutWithOutSetCards()
	{
		List<PokerCard> list = HandlerGames.GetGame().TableAce.SendToServer.FindAll((PokerCard c) => c.CardIsSetNow);
		HandlerGames.GetGame().TableAce.inset = new List<Card>();
		HandlerGames.GetGame().TableAce.inzone = new List<Card>();
		list.All(delegate(PokerCard c)
		{
			Card card = HandlerGames.GetGame().CardsToSet.Find((Card cc) => cc.Rank == PokerCard.GetRankForServer(c.rank) && cc.Suit == PokerCard.GetSuitForServer(c.suit));
			if (card != null)
			{
				card.Index = c.posIndex;
				card.Hand = c.handIndex;
				HandlerGames.GetGame().TableAce.inzone.Add(card);
			}
            return true;
		});
		list = HandlerGames.GetGame().TableAce.SendToServer.FindAll((PokerCard c) => !c.CardIsSetNow);
		list.All(delegate(PokerCard c)
		{
			Card card = HandlerGames.GetGame().CardsToSet.Find((Card cc) => cc.Rank == PokerCard.GetRankForServer(c.rank) && cc.Suit == PokerCard.GetSuitForServer(c.suit));
			if (card != null)
			{
				card.Index = c.posIndex;
				card.Hand = c.handIndex;
				HandlerGames.GetGame().TableAce.inset.Add(card);
			}
            return true;
		});
	}

	/// <summary>
	/// Opens the dealt stack: flips each card face up and spreads the cards across the set-zone
	/// placeholders in SendToServer order. Setting CardsOpened sends later GetCardToSet calls to
	/// the opened-layout branch.
	/// </summary>
	public void ClickOnSettedCards()
	{
		if (this.cardsCountToSet > 0)
		{
			return;
		}
		this.SetBoxCollider.enabled = false;
		HandlerGames.GetGame().TableAce.CardsOpened = true;
		CardsZoneLayout component = this.ZoneSetCards.GetComponent<CardsZoneLayout>();
		this.szas.EvaluteDistance(HandlerGames.GetGame().TableAce.SendToServer.Count);
		for (int i = 0; i < HandlerGames.GetGame().TableAce.SendToServer.Count; i++)
		{
			PokerCard pokerCard = HandlerGames.GetGame().TableAce.SendToServer[i];
			pokerCard.collider.enabled = true;
			pokerCard.cardFlip.Flip(0f);
			pokerCard.onCardSet = new Action(this.IsFullSet);
			HelpFunc.SetCardInPlaceholder(component.Zones[0].Placeholders[i], pokerCard, null);
			pokerCard.cardDrag.startPos = new Vector3(0f, 0f, 1f);
			// innerCount still holds the size of the last first-time deal, so the shift timing and
			// sound match that deal.
			TweenPosition.Begin(pokerCard.gameObject, AAGP.Instance.CardsAnimation.GetTimeShift(this.innerCount), new Vector3(0f, 0f, -1f));
			this.aso.clip = AAGP.Instance.CardsAnimation.GetAudioShift(this.innerCount);
			this.aso.Play();
		}
	}

	/// <summary>
	/// Deals one card onto the first set-zone placeholder with its collider off until the stack is
	/// opened. this.time is read before the first yield, which StartCoroutine runs at once, so the
	/// delay is the value from before the caller adds the next step. For example, three matched
	/// cards with per-card time t wait 0, t and 2t.
	/// </summary>
	private IEnumerator CardsToSet(PokerCard pc)
	{
		yield return new WaitForSeconds(this.time);
		pc.gameObject.SetActive(true);
		CardsZoneLayout zone = this.ZoneSetCards.GetComponent<CardsZoneLayout>();
		HelpFunc.SetCardInPlaceholder(zone.Zones[0].Placeholders[0], pc, null);
		pc.collider.enabled = false;
		TweenScale.Begin(pc.gameObject, AAGP.Instance.CardsAnimation.GetTimeDeal(this.innerCount), Vector3.one);
		pc.cardDrag.startPos = new Vector3(0f, 0f, 1f);
		TweenPosition tp = TweenPosition.Begin(pc.gameObject, AAGP.Instance.CardsAnimation.GetTimeDeal(this.innerCount), new Vector3(0f, 0f, -1f));
		// Decrementing here lets ClickOnSettedCards proceed only after the last tween finishes.
		tp.onFinished.Add(new EventDelegate(delegate()
		{
			this.cardsCountToSet--;
			pc.gameObject.transform.localPosition = new Vector3(0f, 0f, -1f);
		}));
		yield break;
	}

	/// <summary>
	/// Has three branches. A first-time deal animates the server's cards out of the pool. A stack
	/// that was dealt but not opened is restored face down without animation. An opened stack is
	/// restored with unplaced cards in the set zone and placed cards in their hands.
	/// </summary>
	public void GetCardToSet()
	{
		this.cardsCountToSet = 0;
		if (HandlerGames.GetGame().TableAce.NewRound)
		{
			HandlerGames.GetGame().TableAce.NewRound = false;
			this.ResetTableAce();
		}
		HandlerGames.GetGame().TableAce.CommingCardsToSet = true;
		HandlerGames.GetGame().TableAceSorting.SortingReset();
		HandlerGames.GetGame().TableAce.DoneButton(false);
		if (HandlerGames.GetGame().CurrentCardsState == PokerGame.EGame.ThisIsPassStep)
		{
			this.ZonePassCards.SetActive(true);
			this.Zones[Table3D.ZonePosition()].ZoneCollidersDeactive();
		}
		int num = 0;
		if (HandlerGames.GetGame().TableAce.FirstSet)
		{
			this.time = 0f;
			this.innerCount = HandlerGames.GetGame().CardsToSet.Count;
			HandlerGames.GetGame().TableAce.SendToServer = new List<PokerCard>();
			this.SetBoxCollider.enabled = true;
			this.cardsCountToSet = HandlerGames.GetGame().CardsToSet.Count;
			// Server cards are walked from last to first and looked up in the pool with Compare. A
			// matched card moves from the pool into SendToServer and gets the server CardId.
			for (int i = HandlerGames.GetGame().CardsToSet.Count - 1; i >= 0; i--)
			{
				for (int j = 0; j < this.Cards.Count; j++)
				{
					if (this.Cards[j].Compare(HandlerGames.GetGame().CardsToSet[i]))
					{
						num++;
						this.DontFindCards = 0;
						PokerCard pokerCard = this.Cards[j];
						pokerCard.CardID = HandlerGames.GetGame().CardsToSet[i].CardId;
						HandlerGames.GetGame().TableAce.SendToServer.Add(pokerCard);
						this.Cards.Remove(pokerCard);
						pokerCard.collider.enabled = true;
						pokerCard.onCardSet = new Action(this.IsFullSet);
						base.StartCoroutine(this.CardsToSet(pokerCard));
						this.time += AAGP.Instance.CardsAnimation.GetTimePerOneCard(this.innerCount);
						if (num == HandlerGames.GetGame().CardsToSet.Count - 1)
						{
							break;
						}
						j = 0;
					}
				}
			}
			// FirstSet stays true only when nothing matched, which, together with resetState
			// below, makes the deal retry on the next frame.
			this.cardsCountToSet = num;
			HandlerGames.GetGame().TableAce.FirstSet = (num == 0);
			HandlerGames.GetGame().TableAce.CardsOpened = false;
			this.aso.clip = AAGP.Instance.CardsAnimation.GetAudioDeal(this.innerCount);
			this.aso.Play();
		}
		else if (!HandlerGames.GetGame().TableAce.CardsOpened)
		{
			// The box collider stays on so that clicking the stack calls ClickOnSettedCards.
			this.SetBoxCollider.enabled = true;
			for (int k = HandlerGames.GetGame().TableAce.inset.Count - 1; k >= 0; k--)
			{
				for (int l = 0; l < this.Cards.Count; l++)
				{
					if (this.Cards[l].Compare(HandlerGames.GetGame().TableAce.inset[k]))
					{
						num++;
						PokerCard pokerCard2 = this.Cards[l];
						pokerCard2.CardID = HandlerGames.GetGame().TableAce.inset[k].CardId;
						this.Cards.Remove(pokerCard2);
						pokerCard2.gameObject.SetActive(true);
						pokerCard2.collider.enabled = true;
						pokerCard2.onCardSet = new Action(this.IsFullSet);
						CardsZoneLayout component = this.ZoneSetCards.GetComponent<CardsZoneLayout>();
						HelpFunc.SetCardInPlaceholder(component.Zones[0].Placeholders[0], pokerCard2, null);
						pokerCard2.trans.localScale = Vector3.one;
						pokerCard2.cardDrag.startPos = new Vector3(0f, 0f, 1f);
						pokerCard2.gameObject.transform.localPosition = new Vector3(0f, 0f, -1f);
						if (num == HandlerGames.GetGame().TableAce.inset.Count - 1)
						{
							break;
						}
						l = 0;
					}
				}
			}
		}
		else
		{
			this.SetBoxCollider.enabled = false;
			for (int m = HandlerGames.GetGame().TableAce.inset.Count - 1; m >= 0; m--)
			{
				for (int n = 0; n < this.Cards.Count; n++)
				{
					if (this.Cards[n].Compare(HandlerGames.GetGame().TableAce.inset[m]))
					{
						num++;
						PokerCard pokerCard3 = this.Cards[n];
						pokerCard3.CardID = HandlerGames.GetGame().TableAce.inset[m].CardId;
						this.Cards.Remove(pokerCard3);
						pokerCard3.gameObject.SetActive(true);
						pokerCard3.collider.enabled = true;
						pokerCard3.cardFlip.Flip(0f);
						pokerCard3.onCardSet = new Action(this.IsFullSet);
						CardsZoneLayout component2 = this.ZoneSetCards.GetComponent<CardsZoneLayout>();
						component2.SetCardInZoneFixed(pokerCard3, component2.Zones[0]);
						if (num == HandlerGames.GetGame().TableAce.inset.Count - 1)
						{
							break;
						}
						n = 0;
					}
				}
			}
			// Placed cards go back into the local player's zone: hand h maps to Zones[2 - h], so
			// hand 0 lands in zone 2 and hand 2 in zone 0, with Index choosing the placeholder.
			for (int num2 = HandlerGames.GetGame().TableAce.inzone.Count - 1; num2 >= 0; num2--)
			{
				for (int num3 = 0; num3 < this.Cards.Count; num3++)
				{
					if (this.Cards[num3].Compare(HandlerGames.GetGame().TableAce.inzone[num2]))
					{
						num++;
						PokerCard pokerCard4 = this.Cards[num3];
						pokerCard4.CardID = HandlerGames.GetGame().TableAce.inzone[num2].CardId;
						this.Cards.Remove(pokerCard4);
						pokerCard4.gameObject.SetActive(true);
						pokerCard4.collider.enabled = true;
						pokerCard4.cardFlip.Flip(0f);
						pokerCard4.onCardSet = new Action(this.IsFullSet);
						CCardsZonePlaceholder ccardsZonePlaceholder = this.Zones[Table3D.ZonePosition()].Zones[2 - HandlerGames.GetGame().TableAce.inzone[num2].Hand].Placeholders[HandlerGames.GetGame().TableAce.inzone[num2].Index];
						HelpFunc.SetCardInPlaceholder(ccardsZonePlaceholder, pokerCard4, null);
						pokerCard4.SetCard(HandlerGames.GetGame().TableAce.inzone[num2]);
						pokerCard4.transform.localEulerAngles = Vector3.zero;
						pokerCard4.cardRender.ResetRenderState();
						pokerCard4.cardDrag.startPos = new Vector3(0f, 0f, -1f);
						pokerCard4.transform.localPosition = new Vector3(0f, 0f, -1f);
						pokerCard4.transform.localScale = Vector3.one;
						if (num == HandlerGames.GetGame().TableAce.inzone.Count - 1)
						{
							break;
						}
						num3 = 0;
					}
				}
			}
			this.Zones[HandlerGames.GetGame().Participants.FirstOrDefault((PokerPlayer p) => p.ItIsMe).IdPlayer].CardColorChange();
		}
		// The counter only grows while the server sends no cards at all. It reaches 26 after 26
		// empty attempts, so the rejoin goes out on the 27th.
		if (HandlerGames.GetGame().TableAce.FirstSet)
		{
			this.resetState = true;
			if (this.innerCount == 0)
			{
				if (this.DontFindCards > 25 && !this.sendReJon)
				{
					HandlerJoinGame.Instance.ReJoinInRoom(HandlerGames.GetGame().RoomName);
					this.sendReJon = true;
				}
				this.DontFindCards++;
			}
		}
		// Zones move only when cards were actually shown outside the pass step.
		if (num != 0 && HandlerGames.GetGame().CurrentCardsState != PokerGame.EGame.ThisIsPassStep)
		{
			this.AnimateZones();
		}
	}

	/// <summary>
	/// Shows round results. Opponents' hands animate in only on the first end-of-round call, and
	/// only when HANDS_SET_FACEUP is off; the local player's hand is animated only on that call
	/// too. Later calls, from NewRound, EndRounds, GameOver or sleep recovery, draw everything
	/// fixed because FirstEndRound is cleared below.
	/// </summary>
	private void EndRound()
	{
		PokerGame game = HandlerGames.GetGame();
		if (game == null)
		{
			return;
		}
		this.AnimateZonesRestore();
		for (int i = 0; i < game.Participants.Count; i++)
		{
			if (!game.Participants[i].Leave && this.Zones[i].gameObject.activeSelf)
			{
				this.Zones[i].InfoLabel(false);
			}
			// The scoring box is shown for each participant index, including players who left.
			this.Zones[i].BoxScoring.gameObject.SetActive(true);
		}
		for (int j = 0; j < HandlerGames.GetGamePlayerCount(); j++)
		{
			if (game.Participants[j].LastScoring != null)
			{
				if (game.GameSett.HANDS_SET_FACEUP || (game.Participants[j].ItIsMe && !game.TableAce.FirstEndRound))
				{
					this.Zones[j].SetFixed(game.Participants[j].Cards.Cards(), false, true);
				}
				else if (game.TableAce.FirstEndRound)
				{
					this.Zones[j].SetAnimated(game.Participants[j].Cards.Cards(), false, true);
				}
				else
				{
					this.Zones[j].SetFixed(game.Participants[j].Cards.Cards(), false, true);
				}
			}
		}
		PokerPlayer pokerPlayer = game.Participants.FirstOrDefault((PokerPlayer p) => p.ItIsMe);
		if (pokerPlayer != null)
		{
			this.Zones[0].SetPassCards(this, pokerPlayer.Passes, true);
		}
		List<CardsZoneLayout> list = new List<CardsZoneLayout>();
		foreach (CardsZoneLayout cardsZoneLayout in this.Zones)
		{
			if (cardsZoneLayout.gameObject.activeSelf)
			{
				list.Add(cardsZoneLayout);
			}
		}
		if (game.TableAce.FirstEndRound)
		{
			// A failure while animating chips is logged so the flag reset and label reset below
			// still run.
			try
			{
				InstallerChips.Instance.InstalChipAnimate(list, game.Participants);
			}
			catch (Exception ex)
			{
				Debug.LogError(ex.Message);
				Debug.LogError(ex.StackTrace);
			}
		}
		else
		{
			InstallerChips.Instance.InstalChipFixed(list, game.Participants);
		}
		game.TableAce.FirstEndRound = false;
		// If no chips were installed and the game is not completed, the table is reset and
		// EndRound is queued again through end.
		if (this.Chips.Count == 0 && !game.COMPLETED)
		{
			this.ResetTableAce();
			this.end = true;
		}
		Data.ResetPlayersLabel(true, true);
	}

	/// <summary>
	/// Shows the staged cards of the first non-local participant whose name matches the sender; the
	/// zone is picked by list index, not IdPlayer.
	/// </summary>
	private void LoadSetCardsOther()
	{
		for (int i = 0; i < HandlerGames.GetGamePlayerCount(); i++)
		{
			if (HandlerGames.GetGame().TableAce.SetRecieveCardsName == HandlerGames.GetGame().Participants[i].Name && !HandlerGames.GetGame().Participants[i].ItIsMe)
			{
				this.Zones[i].SetFixed(HandlerGames.GetGame().Participants[i].ToSet, true, true);
				break;
			}
		}
	}

	/// <summary>
	/// Redraws the named player's cards, including the local seat when offline. Pending animated
	/// cards are played and then merged through AnimToCards; with none pending, the full hand is
	/// drawn fixed.
	/// </summary>
	private void LoadCardsOther()
	{
		for (int i = 0; i < HandlerGames.GetGamePlayerCount(); i++)
		{
			bool flag = !HandlerGames.GetGame().Participants[i].ItIsMe;
			if (AISelectGameMode.Instance.IsOffline)
			{
				flag = true;
			}
			if (HandlerGames.GetGame().TableAce.SetCardsName == HandlerGames.GetGame().Participants[i].Name && flag)
			{
				if (HandlerGames.GetGame().Participants[i].Cards.ACards().Count != 0)
				{
					this.Zones[i].ClearToSetCards();
					this.Zones[i].SetAnimated(HandlerGames.GetGame().Participants[i].Cards.ACards(), false, true);
					HandlerGames.GetGame().Participants[i].Cards.AnimToCards();
				}
				else
				{
					this.Zones[i].SetFixed(HandlerGames.GetGame().Participants[i].Cards.Cards(), false, true);
				}
				break;
			}
		}
	}

	/// <summary>
	/// Does nothing during EndRound or NewRound. The local player gets their hand plus passes, and
	/// the others get their hand plus staged cards.
	/// </summary>
	private void LoadCards(bool passflip = true)
	{
		PokerGame game = HandlerGames.GetGame();
		if (game != null)
		{
			if (game.CurrentGameState != PokerGame.EState.EndRound && game.CurrentGameState != PokerGame.EState.NewRound)
			{
				for (int i = 0; i < HandlerGames.GetGamePlayerCount(); i++)
				{
					if (game.Participants[i].ItIsMe)
					{
						this.Zones[game.Participants[i].IdPlayer].SetFixed(game.Participants[i].Cards.Cards(), false, true);
						this.Zones[game.Participants[i].IdPlayer].SetPassCards(this, game.Participants[i].Passes, passflip);
					}
					else
					{
						this.Zones[game.Participants[i].IdPlayer].SetFixed(game.Participants[i].Cards.Cards(), false, true);
						this.Zones[game.Participants[i].IdPlayer].SetAnimated(game.Participants[i].ToSet, true, false);
					}
				}
			}
		}
		else
		{
			Debug.LogError("HandlerGames.GetGame == null");
		}
	}

	/// <summary>
	/// ListMinus keeps only the cards in a player's hand that are missing from their zone, so only
	/// newly gained cards animate in.
	/// </summary>
	private void LoadCardsAfterSleep()
	{
		PokerGame game = HandlerGames.GetGame();
		if (game != null)
		{
			for (int i = 0; i < HandlerGames.GetGamePlayerCount(); i++)
			{
				if (!game.Participants[i].ItIsMe)
				{
					List<PokerCard> list = this.Zones[game.Participants[i].IdPlayer].GetCards();
					List<Card> toSet = HelpFunc.ListMinus(game.Participants[i].Cards.Cards(), list);
					this.Zones[game.Participants[i].IdPlayer].SetAnimated(toSet, false, true);
				}
			}
			this.LoadCardsOther();
		}
		else
		{
			Debug.LogError("HandlerGames.GetGame == null");
		}
	}

	/// <summary>
	/// Places a card into the set zone's first area with that zone's animation; it finishes on its
	/// first step.
	/// </summary>
	private IEnumerator GiveCardToSet(PokerCard pc)
	{
		CardsZoneLayout zone = this.ZoneSetCards.GetComponent<CardsZoneLayout>();
		zone.SetCardInZoneAnim(pc, zone.Zones[0]);
		yield break;
	}

	/// <summary>
	/// Arms or disarms the done button after each card move. In the pass step, the button is armed
	/// when the first free pass placeholder's Index equals NUMBER_OF_STARTING_PASSED_CARDS.
	/// Otherwise the number of placed dealt cards must equal the count required by the card state.
	/// </summary>
	public void IsFullSet()
	{
		if (HandlerGames.GetGame() == null)
		{
			return;
		}
		if (HandlerGames.GetGame().CurrentCardsState == PokerGame.EGame.ThisIsPassStep)
		{
			CardsZoneLayout component = this.ZonePassCards.GetComponent<CardsZoneLayout>();
			CCardsZonePlaceholder freePlaceholder = component.Zones[0].GetFreePlaceholder();
			if (freePlaceholder.Index == HandlerGames.GetGame().GameSett.NUMBER_OF_STARTING_PASSED_CARDS)
			{
				HandlerGames.GetGame().TableAce.DoneButton(true);
				HandlerGames.GetGame().TableAce.SetCallBack = delegate()
				{
					this.CardsWhenSendOnServer();
					HandlerGames.GetGame().TableAce.DoneButton(false);
				};
			}
			else
			{
				HandlerGames.GetGame().TableAce.DoneButton(false);
			}
			return;
		}
		int num = HandlerGames.GetGame().TableAce.SendToServer.Count((PokerCard c) => c.CardIsSetNow);
		bool flag = num > 0;
		// For example, with NUMBER_OF_STARTING_CARDS 5 and NUMBER_OF_PASSED_CARDS 2, exactly 3
		// placed cards arm the button; any other count disarms it.
		if (HandlerGames.GetGame().CurrentCardsState == PokerGame.EGame.RoundAfterPass)
		{
			if (num != HandlerGames.GetGame().GameSett.NUMBER_OF_STARTING_CARDS - HandlerGames.GetGame().GameSett.NUMBER_OF_PASSED_CARDS)
			{
				flag = false;
			}
		}
		else if (HandlerGames.GetGame().CurrentCardsState == PokerGame.EGame.IsLand)
		{
			flag = (num == 13);
		}
		else if (HandlerGames.GetGame().CurrentCardsState == PokerGame.EGame.IsSetState)
		{
			flag = (num == HandlerGames.GetGame().GameSett.NUMBER_OF_STARTING_CARDS);
		}
		else
		{
			flag = (num == HandlerGames.GetGame().GameSett.NUMBER_OF_CARDS - HandlerGames.GetGame().GameSett.NUMBER_OF_PASSED_CARDS);
		}
		if (flag)
		{
			HandlerGames.GetGame().TableAce.DoneButton(true);
			HandlerGames.GetGame().TableAce.SetCallBack = delegate()
			{
				this.CardsWhenSendOnServer();
				// Setting None makes Update see a state change, so LoadState records None and the
				// next server state is handled fresh.
				HandlerGames.GetGame().CurrentGameState = PokerGame.EState.None;
				HandlerGames.GetGame().TableAce.DoneButton(false);
			};
		}
		else
		{
			HandlerGames.GetGame().TableAce.DoneButton(false);
		}
	}

	/// <summary>
	/// Sends the arrangement through the step-specific method, then refreshes every zone's card
	/// colours.
	/// </summary>
	private void CardsWhenSendOnServer()
	{
		if (HandlerGames.GetGame().CurrentCardsState == PokerGame.EGame.ThisIsPassStep)
		{
			this.SendOnServerPassStep();
		}
		else
		{
			this.SendOnServerStep();
		}
		this.Zones.All(delegate(CardsZoneLayout z)
		{
			z.CardColorChange();
            return true;
		});
	}

	/// <summary>
	/// Placed cards are marked CardPassed, and unplaced ones get hand and index -1. All dealt cards
	/// are then hidden, reset and returned to the pool before the list goes to the AI offline or
	/// the room manager online.
	/// </summary>
	private void SendOnServerPassStep()
	{
		PokerGame game = HandlerGames.GetGame();
		List<Card> list = new List<Card>();
		for (int i = 0; i < game.TableAce.SendToServer.Count; i++)
		{
			Card card = new Card(PokerCard.GetSuitForServer(game.TableAce.SendToServer[i].suit), PokerCard.GetRankForServer(game.TableAce.SendToServer[i].rank), game.TableAce.SendToServer[i].handIndex, game.TableAce.SendToServer[i].posIndex, 0);
			if (game.TableAce.SendToServer[i].CardIsSetNow)
			{
				card.CardPassed = true;
			}
			else
			{
				card.Hand = -1;
				card.Index = -1;
			}
			list.Add(card);
			game.TableAce.SendToServer[i].gameObject.SetActive(false);
			this.Cards.Add(game.TableAce.SendToServer[i]);
			game.TableAce.SendToServer[i].gameObject.transform.parent = this.CardsPlaces.transform;
			game.TableAce.SendToServer[i].Reset();
		}
		if (AISelectGameMode.Instance.IsOffline)
		{
			HandlerAI.Instance.AI.CardsInstalled(list);
		}
		else
		{
			WrapperManager.Instance.ROOM_MANAGER.CardInstalled(game.RoomName, list);
		}
		HandlerGames.GetGame().TableAce.LatSendToServer = list;
		game.TableAce.ButtonSet = false;
		game.TableAce.SendToServer.Clear();
		this.ZonePassCards.SetActive(false);
		this.Zones[Table3D.ZonePosition()].ZoneCollidersActive();
		game.TableAce.CommingCardsToSet = false;
	}

	/// <summary>
	/// Placed cards join the sending player's hand. Unplaced cards become passes: against a human
	/// offline they are only hidden. Otherwise they are added to the player's Passes, returned to
	/// the pool list and animated into the set layout's second area while still visible.
	/// </summary>
	private void SendOnServerStep()
	{
		PokerGame _pg = HandlerGames.GetGame();
		List<Card> list = new List<Card>();
		PokerPlayer pokerPlayer = _pg.Participants.FirstOrDefault((PokerPlayer pl) => pl.ItIsMe);
		if (AISelectGameMode.Instance.IsOffline && !AISelectGameMode.Instance.IsBot)
		{
			// Offline against a human, the arrangement belongs to the player named in
			// PAPPlayername rather than the local flag.
			pokerPlayer = _pg.Participants.FirstOrDefault((PokerPlayer pl) => pl.Name == _pg.TableAce.PAPPlayername);
		}
		for (int i = 0; i < _pg.TableAce.SendToServer.Count; i++)
		{
			Card card = new Card(PokerCard.GetSuitForServer(_pg.TableAce.SendToServer[i].suit), PokerCard.GetRankForServer(_pg.TableAce.SendToServer[i].rank), _pg.TableAce.SendToServer[i].handIndex, _pg.TableAce.SendToServer[i].posIndex, 0);
			_pg.TableAce.SendToServer[i].SendOnServerNow = true;
			if (!_pg.TableAce.SendToServer[i].CardIsSetNow)
			{
				bool flag = false;
				if (AISelectGameMode.Instance.IsOffline && !AISelectGameMode.Instance.IsBot)
				{
					flag = true;
					card.CardPassed = true;
					_pg.TableAce.SendToServer[i].gameObject.SetActive(false);
				}
				if (!flag)
				{
					card.CardPassed = true;
					pokerPlayer.Passes.Add(card);
					this.Cards.Add(_pg.TableAce.SendToServer[i]);
					_pg.TableAce.SendToServer[i].gameObject.transform.parent = this.CardsPlaces.transform;
					_pg.TableAce.SendToServer[i].Passed = true;
					this.Zones[Table3D.ZonePosition()].SetCardInZoneAnim(_pg.TableAce.SendToServer[i], this.ZoneSetCards.gameObject.GetComponent<CardsZoneLayout>().Zones[1]);
				}
			}
			else
			{
				pokerPlayer.Cards.AddCards(card);
			}
			list.Add(card);
			_pg.TableAce.SendToServer[i].collider.enabled = false;
		}
		// Clearing CardsToSet and SendToServer means a later deal needs fresh server cards.
		_pg.CardsToSet = new List<Card>();
		_pg.TableAce.ButtonSet = false;
		_pg.TableAce.SendToServer.Clear();
		if (AISelectGameMode.Instance.IsOffline)
		{
			HandlerAI.Instance.AI.CardsInstalled(list);
		}
		else
		{
			WrapperManager.Instance.ROOM_MANAGER.CardInstalled(_pg.RoomName, list);
		}
		HandlerGames.GetGame().TableAce.LatSendToServer = list;
		this.AnimateZonesRestore();
		_pg.TableAce.CommingCardsToSet = false;
	}
}
