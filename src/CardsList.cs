/*
 * Keeps one player's cards in two lists: _cards, the held cards, and _acards, a pending batch that
 * AddAnimCards replaces and AnimToCards moves onto _cards. SetCards and AddCards redraw through
 * HandlerRenderCards with the stored game, but only for the local player's list (_isMe).
 */
using System;
using System.Collections.Generic;

[Serializable]
public class CardsList : object {
	
	private PokerGame _game;
	public  bool 	  _isMe;
	public  List<Card> 	_cards = new List<Card>();
	public  List<Card> 	_acards = new List<Card>();	
	
	public CardsList(PokerGame pg, bool isMe) {
		_game = pg;
		_isMe = isMe;	
	}
	public CardsList () {}
	
	public void GameUpdate (PokerGame pg){
		_game = pg;
		
	}
	
	public PokerGame GetGame () {
		return _game;
	}
	
	public List<Card> Cards (){
		return _cards;
	}
	public void ClearACrads () {
		_acards.Clear();
	}
	
	public List<Card> ACards (){
		return _acards;
	}
	
	public void SetCards (List<Card> c) {
		// Copies the list, so later changes to the caller's list don't reach _cards.
		_cards = new List<Card>(c);
		if (_isMe) {
			UnityEngine.Debug.Log ("renderer cards");
			HandlerRenderCards.RenderCards(_game);
		}
	}
	
	public void AnimToCards () {		
		_cards.AddRange(_acards);
		// A new list instead of Clear, so a list handed out earlier by ACards keeps the moved
		// cards.
		_acards = new List<Card>();
	}
	
	
	public void AddAnimCards (List<Card> c) {
		_acards = new List<Card>(c);
	}
	public void AddCards (List<Card> c) {		
		_cards.AddRange(c);
		
		if (_isMe) {
			UnityEngine.Debug.Log ("renderer cards");
			HandlerRenderCards.RenderCards(_game);
		}
	}
	
	public void AddCards (Card c) {	
		_cards.Add (c);
		if (_isMe) {
			UnityEngine.Debug.Log ("renderer cards");
			HandlerRenderCards.RenderCards(_game);
		}
	}
	
}
