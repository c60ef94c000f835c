/*
 * Lets a player pick up a card, drag it and drop it, and sends it back to its zone when the drop
 * does not land. A press pulls the card out of its zone and leaves it with no parent. It then
 * starts a scale tween that Update follows to move the drag plane toward pickedZ and keep the card
 * on the pointer ray. Release reverses the tween and treats the gesture as a click, a missed drop
 * or a kept drop. It also arms a 0.25 s check that sends the card back if nothing gave it a
 * parent.
 */
using UnityEngine;

public class CardDrag : BaseObject
{
    #region changeable

    /// <summary>
    /// Debounces presses: the timer clears disallowPick 0.1 s after each press, and until then a
    /// new press is handled as a release.
    /// </summary>
    CTimer pickTimer;
    bool disallowPick;
    public Vector3 normalScale = Vector3.one;
    public Vector3 dragScale = new Vector3(1.2f, 1.2f, 1.2f);
    public float pickedZ = -512f;
    #endregion
    public Vector3 startPos;
    public bool beingDragged;
    CTimer StuckOnNullParent;
    bool startPosSet;

    // For detecting clicks
    int dragCount;

    public float normalZ;
    UITweener tweenZ;
    int tweenDir = 1;

    /// <summary>
    /// The drag component and the plane distance below are cached on the first press only, so later
    /// lifts start from that first plane distance.
    /// </summary>
    UIDragObject drag;
    float dragPlaneDist;
    public bool StartReturn;
    public CardDrag()
    {
    }

    void Awake()
    {
        normalScale = trans.localScale;

        pickTimer = new CTimer(() => { disallowPick = false; });
        StuckOnNullParent = new CTimer(StuckControl);
    }

    public void OnPress(bool pressed)
    {
        PokerCard pokerCard = gameObject.GetComponent<PokerCard>();

        if (pressed)
        {

            if (disallowPick)
            {
                // A press inside the 0.1 s window runs the release path instead of starting a new
                // drag.
                OnPress(false);
                return;
            }

            pickTimer.Start(0.1f);

            disallowPick = true;
            if (!beingDragged)
            {

                dragCount = 0;
                beingDragged = true;

                NGUI_OnHover_Workaround.instance.StartSimulateOnHover(gameObject);

                collider.enabled = false;
                if (pokerCard.CurrentPlaceholder != null)
                {
                    // Closes the gap at the card's placeholder index in its zone before the card
                    // is taken out of its parent.
                    CardsZoneLayout.LeftShift(pokerCard.CurrentPlaceholder.ParentZone, pokerCard.CurrentPlaceholder.Index);
                }
                pokerCard.gameObject.transform.parent = null;


                if (!startPosSet)
                {

                    drag = gameObject.GetComponent<UIDragObject>();
                    dragPlaneDist = drag.mPlane.distance;
                    startPos = trans.localPosition;
                    startPosSet = true;
                }


                // Seeds the ray that Update projects onto the drag plane, so the card follows the
                // current touch from the first frame.
                drag.lastRay = UICamera.currentCamera.ScreenPointToRay(UICamera.currentTouch.pos);

                // Cache starting Z
                normalZ = trans.localPosition.z;

                tweenZ = TweenScale.Begin(gameObject, 0.05f, dragScale);
                tweenDir = 1;
            }

        }
        else
        {

            beingDragged = false;
            gameObject.transform.parent = null;
            tweenZ = TweenScale.Begin(gameObject, 0.05f, normalScale);
            tweenDir = -1;
            // A click maybe

            if (dragCount < 1)
            {
                // No OnDrag event arrived since the press, so the card goes straight back to its
                // placeholder.
                ReturnOnStartPlace();
            }
            else
            {
                // If they stop hovering over the center then cancel
                RaycastHit hit;

                // After a real drag, the card stays put only if the last pointer ray still hits
                // some collider.
                if (!Physics.Raycast(drag.lastRay, out hit))
                {
                    ReturnOnStartPlace();
                }
            }
            collider.enabled = true;
            NGUI_OnHover_Workaround.instance.StopSimulateOnHover();
            // Gives a drop handler 0.25 s to give the card a parent; StuckControl sends it back if
            // it still has none.
            StuckOnNullParent.Start(0.25f);
        }
        Table2D.FillHand(pressed);
    }

    void StuckControl()
    {
        if (gameObject.transform.parent == null)
        {
            ReturnOnStartPlace();
        }
    }
    void OnDrag(Vector2 delta)
    {
        dragCount++;

    }

    /// <summary>
    /// Does nothing unless the card has both a placeholder and a last layout; StartReturn is true
    /// only while SetCardInZoneAnim runs.
    /// </summary>
    public void ReturnOnStartPlace()
    {
        PokerCard pokerCard = gameObject.GetComponent<PokerCard>();

        if (pokerCard.CurrentPlaceholder != null)
        {
            if (pokerCard.LastCardsZoneLayout != null)
            {
                StartReturn = true;
                pokerCard.LastCardsZoneLayout.SetCardInZoneAnim(pokerCard, pokerCard.CurrentPlaceholder.ParentZone);
                StartReturn = false;
            }
        }
    }
    void Update()
    {
        pickTimer.Update(Time.deltaTime);
        if (StuckOnNullParent.enabled)
        {
            StuckOnNullParent.Update(Time.deltaTime);
        }
        if (tweenZ != null)
        {

            // The factor runs from 0 to 1 while lifting and from 1 to 0 while dropping, because
            // the reverse scale tween also counts up.
            var factor = tweenDir < 0 ? 1f - tweenZ.tweenFactor : tweenZ.tweenFactor;
            if (!tweenZ.enabled)
            {
                tweenZ = null;
                factor = tweenDir < 0 ? 0f : 1f;
            }

            // Example: with dragPlaneDist 10, normalZ 0 and pickedZ -512, a factor of 0.5 puts the
            // plane at 10 - 256 = -246.
            drag.mPlane.distance = Mathf.Lerp(dragPlaneDist + normalZ, dragPlaneDist + pickedZ, factor);
            float hit;

            // Only the lift moves the card onto the ray; while dropping, only the plane distance
            // changes.
            if (tweenDir > 0)
            {
                if (drag.mPlane.Raycast(drag.lastRay, out hit))
                {
                    trans.position = drag.lastRay.GetPoint(hit);
                }
            }
        }
    }
}
