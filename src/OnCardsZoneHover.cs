/*
 * Passes NGUI hover and drop events on a zone to its CardsZoneLayout. Hover start is reported only
 * while a PokerCard is being dragged. When there is no layout, hover end returns a card that is no
 * longer being dragged to its start place.
 */
using UnityEngine;

public class OnCardsZoneHover : MonoBehaviour 
{
	public CardsZoneLayout zoneManager;
	
	void OnHover( bool isOver )
	{
		if( zoneManager != null )
		{
			if( isOver )
			{
				if( NGUI_OnHover_Workaround.instance.currentDrag != null && NGUI_OnHover_Workaround.instance.currentDrag.GetComponent<PokerCard>() != null )
				{
					zoneManager.OnZoneHoverStart( gameObject, NGUI_OnHover_Workaround.instance.currentDrag );
				}
			}
			else
			{
				zoneManager.OnZoneHoverEnd( gameObject );
			}
		}
		else
		{
			if( !isOver )
			{
				if( NGUI_OnHover_Workaround.instance.currentDrag != null )
				{
					PokerCard pk = NGUI_OnHover_Workaround.instance.currentDrag.GetComponent<PokerCard>();
					if( pk != null && !pk.cardDrag.beingDragged )
					{
						Debug.Log ("CALL ReturnOnStartPlace");
						pk.cardDrag.ReturnOnStartPlace();
					}
				}
			}
		}
	}

    public void OnDrop(GameObject go)
    {
        if (zoneManager != null )
        {
            zoneManager.RecieveDrop( gameObject, go, this );
        }

        // Follows each drop with a hover end, so the layout clears its hover state, or a loose
        // card returns home.
        this.OnHover(false);
    }

}
