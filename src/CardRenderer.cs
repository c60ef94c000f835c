/*
 * Shows the face parts or the back parts of a card according to its world Y rotation, checked when
 * it is enabled and on every physics step.
 */
using UnityEngine;
using System.Collections.Generic;

public class CardRenderer : BaseObject
{
    public List<SpriteRenderer> toHide;
    public List<SpriteRenderer> toShow;
    public float minShowAngle = 120;
    public float maxShowAngle = 240;

    public float minHideAngle = 60;
    public float maxHideAngle = 300;
    float curAngle;

    bool curShowState;
    bool prevShowState;

    bool curHideState;
    bool prevHideState;

    public CardRenderer()
    {
    }

    public void AddPart(SpriteRenderer part, bool hide)
    {
        if (toHide == null)
        {
            toHide = new List<SpriteRenderer>();
        }
        if (toShow == null)
        {
            toShow = new List<SpriteRenderer>();
        }
        if (hide)
        {
            toHide.Add(part);
        }
        else
        {
            toShow.Add(part);
        }
    }



    /// <summary>
    /// Both ranges are open, so a card at exactly 120 or 240 degrees counts as outside the show
    /// range.
    /// </summary>
    bool isInShowRange(float a)
    {
        return a > minShowAngle && a < maxShowAngle;
    }


    bool isInHideRange(float a)
    {
        return a > minHideAngle && a < maxHideAngle;
    }

    public void ResetRenderState()
    {
        prevShowState = !prevShowState;
        prevHideState = !prevHideState;
    }

    void FixedUpdate()
    {
        CheckRender();
    }

    void OnEnable()
    {
        CheckRender();
    }

    void CheckRender()
    {
        // toShow parts are active when the angle is outside (120, 240), and toHide parts when it
        // is inside (60, 300). At 180 only toHide is on, at 0 only toShow is on, and between
        // 60–120 or 240–300 both are on. Both lists must exist, from the inspector or AddPart,
        // before this runs.
        curAngle = trans.eulerAngles.y;
        prevShowState = curShowState;
        prevHideState = curHideState;
        curShowState = isInShowRange(curAngle);
        curHideState = isInHideRange(curAngle);

        for (int i = 0; i < toShow.Count; i++)
        {
            // SetActive is called only when a part's state actually changes.
            if (toShow[i].gameObject.activeSelf != !curShowState)
            {
                toShow[i].gameObject.SetActive(!curShowState);
            }
        }

        for (int i = 0; i < toHide.Count; i++)
        {
            if (toHide[i].gameObject.activeSelf != curHideState)
            {
                toHide[i].gameObject.SetActive(curHideState);
            }
        }
    }
}
