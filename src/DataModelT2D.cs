/*
 * Models card zones built from the scene hierarchy. Each child of a zone object becomes a
 * placeholder when that child has both a border and a background object. A placeholder reports
 * whether a card sits on it by counting the children of the background's parent. It also fades the
 * background's alpha in and out in response to hover calls. The zone offers lookups over its
 * placeholders and forwards per-frame hover updates to every one of them.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[System.Serializable]

public class CCardsZonePlaceholder
{

    public int Index;

    public BaseObject Border;
    public BaseObject Background;

    public CardsZoneLayout ParentZoneCard;
    public int ParentZoneIndex;
    public CCardsZone ParentZone;

    /// <summary>
    /// The hover highlight ranges from fully transparent up to an alpha of 0.2.
    /// </summary>
    private float maxAlpha = 0.2f;
    private float minAlpha = 0;
    /// <summary>
    /// Blend weight between minAlpha and maxAlpha, clamped to 0..1 on each update.
    /// </summary>
    private float curAlphaW = 0f;
    /// <summary>
    /// The hovering flag only lasts one frame, while the maintain flag stays set until the fade-out
    /// has finished.
    /// </summary>
    private bool cardIsHovering = false;
    private bool cardIsOnMantain = false;

    /// <summary>
    /// Scans the direct children of the given object, matching them by name as border or
    /// background, and adds a BaseObject to a match that has none. Zone and index are stored even
    /// when the scan fails. Returns true only if both parts were found.
    /// </summary>
    public bool CreateFrom(GameObject parent_with_two_objects, CardsZoneLayout set_new_zone, int index)
    {


        ParentZoneCard = set_new_zone;
        ParentZoneIndex = index;


        for (int i = 0; i < parent_with_two_objects.transform.childCount;i++){

            Transform t = parent_with_two_objects.transform.GetChild(i);

            if (t.name.IndexOf("border") > 0) {

                Border = t.gameObject.GetComponent<BaseObject>();

                if (Border == null) { Border = t.gameObject.AddComponent<BaseObject>(); }

            }

            if (t.name.IndexOf("background") > 0)
            {
                Background = t.gameObject.GetComponent<BaseObject>();
                if (Background == null) { Background = t.gameObject.AddComponent<BaseObject>(); }

            }

        }

        return (Border != null && Background != null);
    }

    /// <summary>
    /// Searches under the background's parent, which is the placeholder object itself, so a card
    /// placed as its child is found. Returns null when no card is there.
    /// </summary>
    public PokerCard GetCard(){

       return Background.trans.parent.gameObject.GetComponentInChildren<PokerCard>();

    }

    public bool IsFree(){

        // The border and background are the placeholder's two children, so any extra child, such
        // as a placed card, marks it as taken.
        return Background.trans.parent.gameObject.transform.childCount == 2;

    }

    /// <summary>
    /// Call this on every frame the card hovers, because UpdateHover clears the hovering flag at
    /// its end.
    /// </summary>
    public void MaintainHover()
    {
        cardIsHovering = true;
        cardIsOnMantain = true;
    }

    public void UpdateHover (float dt){

        if (cardIsHovering) {
            // The weight moves by 10 per second, so a full fade takes 0.1 s. For example, at dt
            // 0.02 five frames take it from 0 to 1, which gives an alpha of 0.2.
            curAlphaW += 10 * dt;
        }
        else
            curAlphaW -= 10 * dt;

        curAlphaW=Mathf.Clamp (curAlphaW, 0, 1);
        

        if (cardIsOnMantain){

            float curAlpha = Mathf.Lerp(minAlpha, maxAlpha, curAlphaW);
            if (Background != null && Background.spriteRenderer != null)
            {
                Color col = Background.spriteRenderer.color;
                col.a = curAlpha;
                Background.spriteRenderer.color = col;
            }

            // Once the highlight has faded to zero with no hover, alpha writes stop until the next
            // MaintainHover.
            if (cardIsHovering == false && curAlphaW <= 0)
            {
                cardIsOnMantain = false;
            }
        }

        cardIsHovering = false;
    }
}

[System.Serializable]
public class CCardsZone {

    public string ZoneName;
    public int Index;

    public List<CCardsZonePlaceholder> Placeholders;

    public enum ZoneType { PlayZone, SetZone };

    public GameObject Parent;
    public ZoneType TypeZone;

    public CardsZoneLayout ZoneManager;

    /// <summary>
    /// The placeholder Index is the child's position, so indices skip any child that failed to
    /// build. An existing list is kept, so repeated calls append to it. Returns false if the zone
    /// has no children or no placeholder was built.
    /// </summary>
    public bool CreateFrom(GameObject zone, CardsZoneLayout set_new_zone, int index)
    {

        if (zone.transform.childCount > 0)
        {

            if (Placeholders == null)
            {
                Placeholders = new List<CCardsZonePlaceholder>();
            }

            ZoneName = zone.name;

            for (int i = 0; i < zone.transform.childCount; i++)
            {

                Transform p = zone.transform.GetChild(i);

                CCardsZonePlaceholder cz = new CCardsZonePlaceholder();

                if (cz.CreateFrom(p.gameObject, set_new_zone, index))
                {
                    cz.Index = i;
                    cz.ParentZone = this;
                    Placeholders.Add(cz);
                }




            }

            return Placeholders.Count > 0;
        }

        return false;
    }

    /// <summary>
    /// Returns the first free placeholder in list order, or null when all are taken.
    /// </summary>
    public CCardsZonePlaceholder GetFreePlaceholder(){

        for (int i = 0; i < Placeholders.Count; i ++){

            if (Placeholders [i].IsFree ())
                return Placeholders [i];     
        }

        return null;
    }

    public int GetTakenPlaceholder()
    {
        return Placeholders.Count(p => !p.IsFree());

        
    }

    bool savedCollider = false;

    public void UpdateHover(float dt)
    {
        // All serves as a loop here: the lambda always returns true, so nothing short-circuits and
        // every placeholder is updated.
        Placeholders.All(p => { p.UpdateHover(dt); return true; });
    }

}
