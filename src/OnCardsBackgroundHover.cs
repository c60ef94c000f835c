/*
 * Handles a PokerCard dropped on this object. On a card, it animates the dropped card into that
 * card's zone. On a layout whose first zone is a set zone, it sends the card back to its start
 * place.
 */
using UnityEngine;

public class OnCardsBackgroundHover: BaseObject {

	void OnDrop(GameObject drop){
		PokerCard pokerCard = drop.GetComponent<PokerCard> ();

		if (pokerCard == null)
			return;
			
		PokerCard pk1 = base.gameObject.GetComponent<PokerCard> ();
		if (pk1 == null)
		{
			Debug.Log ("CALL ReturnOnStartPlace "+base.gameObject.name);
			CardsZoneLayout zrt = base.gameObject.GetComponent<CardsZoneLayout> ();
			if (zrt != null && zrt.Zones [0].TypeZone == CCardsZone.ZoneType.SetZone)
					pokerCard.cardDrag.ReturnOnStartPlace ();
			return;
		}
		// Every other drop target does nothing.
		Debug.Log ("CALL SetCardInZone");
		pk1.CurrentPlaceholder.ParentZone.ZoneManager.SetCardInZoneAnim (pokerCard, pk1.CurrentPlaceholder.ParentZone);
	}



	void OnHover(bool isOver){
	}


}
