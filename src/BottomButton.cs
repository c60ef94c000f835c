/*
 * Switches a button between an active and an inactive state. SetActiveState tints whichever of the
 * NGUI sprite and the native SpriteRenderer are assigned with the matching colour, and sets
 * isEnabled on the UIButton and UIButtonEvent to the same value. Each reference is optional, and
 * any that are unassigned are skipped.
 */
using UnityEngine;

public class BottomButton : MonoBehaviour 
{
    public  UIButton button;
    public  UIButtonEvent buttonEvent;
    public  UISprite sprite;
    public  SpriteRenderer nativeSprite;
    /// <summary>
    /// Both colours are set only from the Inspector; if left unset they stay at the struct default,
    /// transparent black.
    /// </summary>
    public  Color activated;
    public  Color deactivated;

    public void SetActiveState(bool b)
    {
        if (b == true)
        {
            if (sprite != null)
            {
                sprite.color = activated;
            }

            if (nativeSprite != null)
            {
                nativeSprite.color = activated;
            }

            if (button != null)
            {
                button.isEnabled = true;
            }

            if (buttonEvent != null)
            {
                buttonEvent.isEnabled = true;
            }
        }
        else
        {
            if (sprite != null)
            {
                sprite.color = deactivated;
            }
            if (nativeSprite != null)
            {
                nativeSprite.color = deactivated;
            }
            if (button != null)
            {
                button.isEnabled = false;
            }

            if (buttonEvent != null) 
            {
                buttonEvent.isEnabled = false;
            }
        }
    }
}
