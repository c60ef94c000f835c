/*
 * Turns a card about its local Y axis from backUpAngle to faceUpAngle along an animation curve,
 * using a coroutine. With loop set, it holds each side for 4 s and flips back and forth without
 * end, and the flip flag stays set so further Flip calls are ignored. Without loop it stops face
 * up, and a later Flip can run again unless flipOnce blocks it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FlipCard : BaseObject
{
    public AnimationCurve flipCurve;
    public float flipTime = 0.25f;
    public float faceUpAngle;
    public float backUpAngle = 180;
    public bool flipOnMouse;
    public bool flipOnce;
    int flipCount;
    float passedTime;
    bool flip;
    public bool loop = true;
    float direction;
    float w;
    Vector3 euler;

    public FlipCard()
    {
    }

    public void OnMouseDown()
    {
        if (flipOnMouse)
        {
            Flip();
        }
    }


    /// <summary>
    /// Puts the card back at backUpAngle and clears the flip count and flag, so a flipOnce card can
    /// flip again.
    /// </summary>
    public void Reset()
    {
        trans.eulerAngles = new Vector3(trans.eulerAngles.x, backUpAngle, trans.eulerAngles.z);

        flipCount = 0;
        flip = false;
    }

    public void Flip(float time = 0)
    {
        if (flip)
        {
            return;
        }
        if (!enabled)
        {
            Debug.LogError("Card is disabled " + this.gameObject.name + ", cannot flip!");
            return;
        }
        if (flipOnce && flipCount > 0)
        {
            return;
        }
        // A nonzero time replaces flipTime for this flip and every later one.
        if (time != 0)
        {
            flipTime = time;
        }
        flipCount++;
        flip = true;
        direction = 1;
        if (!EditorExtensions.Approximately(direction, 0))
        {
            passedTime = 0f;
            euler = trans.localEulerAngles;
            StartCoroutine(CFlip());
        }
        else
        {
            flip = false;
        }
        return;
    }
    IEnumerator CFlip()
    {
        while (true)
        {
            passedTime += Time.deltaTime;
            // The curve input is elapsed time over flipTime: with flipTime 0.25, after 0.1 s it is
            // 0.4. A side finishes only when the curve output reaches 1.
            w = flipCurve.Evaluate(passedTime / flipTime);
            if (direction > 0)
            {
                euler.y = Mathf.Lerp(backUpAngle, faceUpAngle, w);
                if (w >= 1)
                {
                    euler.y = faceUpAngle;
                    trans.localEulerAngles = euler;
                    // flip stays true while looping, which blocks Flip; it is cleared only when a
                    // single, non-looping flip ends.
                    flip = loop;
                    if (!loop)
                    {
                        yield break;
                    }
                    yield return new WaitForSeconds(4f);
                    passedTime = 0f;
                    direction *= -1;
                }
            }
            else
            {
                euler.y = Mathf.Lerp(faceUpAngle, backUpAngle, w);
                if (w >= 1)
                {
                    euler.y = backUpAngle;
                    trans.localEulerAngles = euler;
                    flip = loop;
                    if (!loop)
                    {
                        yield break;
                    }
                    yield return new WaitForSeconds(4f);
                    passedTime = 0f;
                    direction *= -1;
                }
            }
            trans.localEulerAngles = euler;
            yield return null;
        }
    }
}
