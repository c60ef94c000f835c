/*
 * Keeps three rows of cards: a top row of three and middle and bottom rows of five, selected by
 * TOP_HAND, AVERAGE_HAND and BOTTOM_HAND. Cards placed through the add methods are copied into new
 * Card objects that record their row and their index in it. setCardHand instead stores the given
 * card as it is, in the row named by its own Hand. The placement methods differ in row order and
 * in whether a full row makes them fall back to another row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Tricipital
{
	/// <summary>
	/// Capacity of the top row; LARGE_NUMBER is the capacity of the middle and bottom rows.
	/// </summary>
	private const int SMALL_NUMBER = 3;
	
	private const int LARGE_NUMBER = 5;
	
	public const int TOP_HAND = 0;
	
	public const int AVERAGE_HAND = 1;
	
	public const int BOTTOM_HAND = 2;
	
	private List<Card> topHand;
	
	private List<Card> averageHand;
	
	private List<Card> bottomHand;
	
	private List<Card> currentSetAICard;
	
	public Tricipital()
	{
		this.topHand = new List<Card>();
		this.averageHand = new List<Card>();
		this.bottomHand = new List<Card>();
	}
	
	private void addAICard(Card card)
	{
		this.currentSetAICard.Add(card);
	}
	
	public List<Card> getAICard()
	{
		return this.currentSetAICard;
	}
	
	
	/// <summary>
	/// Unknown row numbers count as not full.
	/// </summary>
	public bool isFull(int num)
	{
		switch (num)
		{
			case TOP_HAND:
				return this.isFullTop();
			case AVERAGE_HAND:
				return this.isFullAvarage();
			case BOTTOM_HAND:
				return this.isFullBottom();
			default:
				return false;
		}
	}
	
	public bool isFullTop()
	{
		return this.topHand.Count == SMALL_NUMBER;
	}
	
	public bool isFullAvarage()
	{
		return this.averageHand.Count == LARGE_NUMBER;
	}
	
	public bool isFullBottom()
	{
		return this.bottomHand.Count == LARGE_NUMBER;
	}

	
	/// <summary>
	/// Returns the live row list, not a copy; an unknown row gives null.
	/// </summary>
	public List<Card> getCard(int num)
	{
		switch(num)
		{
			
			case TOP_HAND :
				return this.getTopHand();
			case AVERAGE_HAND :
				return this.getAverageHand();
			case BOTTOM_HAND :
				return this.getBottomHand();
			default:
				return null;
		}
	}
	
	/**
   * Проверка возможности добавления карты.
   * @param count Колличество карт, попытка добавления которых.
   * @param num Тип руки: Топ, средняя, нижняя.
   */
	public bool isCanSet(int count, int num)
	{
		// A top row holding 2 accepts a count of 1 (2 + 1 <= 3) but not 2; unknown rows give
		// false.
		switch (num)
		{
			case TOP_HAND :
			return this.topHand.Count + count <= SMALL_NUMBER;
			case AVERAGE_HAND :
			return this.averageHand.Count + count <= LARGE_NUMBER;
			case BOTTOM_HAND :
			return this.bottomHand.Count + count <= LARGE_NUMBER;
			default:
				return false;
		}
	}
	
	/**
	* Добавление карт в нужную руку(Топ, средняя, нижняя)
	* 
	* если число карт, которое мы пытаемся забить то типа ок, тогда цикл кидает карту с числом и типом руки
	*/
	public bool add(Card[] cards, int num)
	{
		// The whole batch is checked against the row's room first. Either every card is offered to
		// that row and true is returned, or none is and false is returned.
		if (this.isCanSet(cards.Length, num))
		{
			foreach (Card card in cards)
				{
				this.add(card, num);
				}
			return true;
		}
		return false;
	}
	
	/**
	* 
	* Полностью заполняет снизу-вверх.
	*/
	public void add(Card[] cards)
	{
		// Tries bottom, middle, then top for a row with room for the whole batch, and the first
		// that fits takes every card. With 4 cards at the bottom and none in the middle, a batch
		// of three fails the bottom (4 + 3 > 5) and goes wholly to the middle. If no row fits,
		// each card is placed separately, bottom first.
		bool flag = false;
		for (int i = 2; i >= 0; i--)
		{
			if (this.isCanSet(cards.Length, i))
			{
				flag = true;
				foreach(Card card1 in cards)
				{
					this.add(card1, i);
				}
				break;
			}
		}
		if (!flag)
		{
			foreach (Card carfd in cards)
			{
				this.add(carfd);
			}
		}

		
	}
	
	/// <summary>
	/// Places the card in the requested row when it has room and then returns false. When that row
	/// is full, the card goes through add(Card), bottom first, and true is returned. An unknown row
	/// places nothing and returns false.
	/// </summary>
	public bool add(Card card, int num)
	{
		switch (num)
		{
			case TOP_HAND :
				if (!addTop(card)){this.add(card);return true;}
				break;
			case AVERAGE_HAND :
				if (!addMid(card)){this.add(card);return true;}
				break;
			case BOTTOM_HAND :
				if (!addBot(card)){this.add(card);return true;}
				break;
		}
		return false;
	}
	
	/// <summary>
	/// Variant without fallback: false when the row is full or unknown.
	/// </summary>
	public bool addFix(Card card, int num)
	{
		switch (num)
		{
			case TOP_HAND :
				return addTop(card);
			case AVERAGE_HAND :
				return addMid(card);
			case BOTTOM_HAND :
				return addBot(card);
			default:
				return false;
		}
	}
	
	/**
   * Добавляет в самый нижний ряд, если не получилось, то в средний, затем в самый верхний.
   * 
   */
	public bool add(Card card)
	{
		//ДОБАВЛЯЕМ КАРТУ СНИЗУ
		if (!this.addBot(card))
		{
			// With the bottom row full, the middle and then the top are tried; false comes only
			// when all thirteen places are taken.
			return this.addMid(card) || this.addTop(card);
		}
		return true;
	}
	
	/// <summary>
	/// Reverse order of add(Card): top, then middle, then bottom, with no result returned.
	/// </summary>
	public void addUp(Card card)
	{
		if (!this.addTop(card) && !this.addMid(card))
		{
			this.addBot(card);
		}
	}
	
	/**
   * Добавление в нижнюю руку.
   * 
   */
	private bool addBot(Card card)
	{
		if (this.bottomHand.Count < LARGE_NUMBER)
		{
			this.add(this.bottomHand, card, Tricipital.BOTTOM_HAND, this.bottomHand.Count);
			return true;
		}
		return false;
	}
	
	/**
   * Добавление в среднюю руку.
   * 
   */
	
	private bool addMid(Card card)
	{
		if (this.averageHand.Count < 5)
		{
			this.add(this.averageHand, card, Tricipital.AVERAGE_HAND, this.averageHand.Count);
			return true;
		}
		return false;
	}
	
	/**
   * Добавление в верхнюю руку.
   * 
   */
	private bool addTop(Card card)
	{
		if (this.topHand.Count < SMALL_NUMBER)
		{
			this.add(this.topHand, card, Tricipital.TOP_HAND, this.topHand.Count);
			return true;
		}
		return false;
	}
	
	private void add(List<Card> arr, Card card, int hand, int index)
	{
		// The copy records its row and, as index, the row's count before adding, so the first card
		// in a row gets index 0. The CardId is carried over, and the last constructor argument is
		// 0.
		Card card1 = new Card(card.Suit, card.Rank, hand, index, 0);
		card1.CardId = card.CardId;
		arr.Add(card1);
	}
	
	
	/**
   * Установка уже класса карты.
   * 
   */
	public bool setCardHand(Card card)
	{
		// Uses the card's own Hand to choose the row and stores that same instance, without
		// copying it or changing its index. An unknown Hand returns false.
		bool flag;
		switch (card.Hand)
		{
			case Tricipital.TOP_HAND :
			{
				flag = this.setCardHand(this.topHand, card);
				break;
			}
			case Tricipital.AVERAGE_HAND :
			{
				flag = this.setCardHand(this.averageHand, card);
				break;
			}
			case Tricipital.BOTTOM_HAND :
			{
				flag = this.setCardHand(this.bottomHand, card);
				break;
			}
			default:
			{
				return false;
			}
		}
		return flag;
	}
	/// <summary>
	/// Picks the capacity by list identity: 3 for the current top list, 5 for any other.
	/// </summary>
	private bool setCardHand(List<Card> anyList, Card card)
	{
		if (anyList == this.topHand)
		{
			return this.setCardHandBox(anyList, card, 3);
		}
		return this.setCardHandBox(anyList, card, 5);
	}
	
	private bool setCardHandBox(List<Card> anyList, Card card, int size)
	{
		if (anyList.Count < size)
		{
			anyList.Add(card);
			return true;
		}
		return false;
	}
	
	/*ГЕТТЕРЫ МОДЕЛИ*/
	public List<Card> getTopHand()
	{
		return this.topHand;
	}
	
	public List<Card> getAverageHand()
	{
		return this.averageHand;
	}
	
	public List<Card> getBottomHand()
	{
		return this.bottomHand;
	}

	/// <summary>
	/// Replaces the row with the caller's list itself, so later changes through either reference
	/// are shared.
	/// </summary>
	public void setTopHand(List<Card> topHand)
	{
		this.topHand = topHand;
	}

	public void setAverageHand(List<Card> averageHand)
	{
		this.averageHand = averageHand;
	}

	public void setBottomHand(List<Card> bottomHand)
	{
		this.bottomHand = bottomHand;
	}
	
	/// <summary>
	/// Builds a new list in top, middle, bottom order on each call.
	/// </summary>
	public List<Card> getAllHands()
	{
		List<Card> arr = new List<Card>();
		
		arr.AddRange(this.getTopHand());
		arr.AddRange(this.getAverageHand());
		arr.AddRange(this.getBottomHand());

		return arr;
	}
	
	public int getSizeHand()
	{
		// Total number of cards across the three rows.
		int count = this.getAllHands().Count;
		return count;
	}
	
	/// <summary>
	/// Collects the cards whose CardId equals step, in top, middle, bottom order; when none match,
	/// the list is empty.
	/// </summary>
	public List<Card> getCardForState(int step)
	{
		List<Card> arr = new List<Card>();
		foreach (Card card in this.getAllHands())
			{
				if (card.CardId == step)
				{
					arr.Add(card);
				}
			}
		return arr;
	}
}
