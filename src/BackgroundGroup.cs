/*
 * Holds one background made of two NGUI sprites and two Unity UI images, and lets callers tint
 * them all as one color through ColorBackground.
 */
using UnityEngine;

public class BackgroundGroup : BaseObject
{
    [SerializeField]
    private UISprite back;
    [SerializeField]
    private UISprite light;
    [SerializeField]
    private UnityEngine.UI.Image backi;
    [SerializeField]
    private UnityEngine.UI.Image lighti;

    /// <summary>
    /// Reads from the first assigned target, preferring the NGUI back sprite, while the setter skips
    /// any unset target.
    /// </summary>
    public Color ColorBackground {
        // Fallback order is back, backi, light, then lighti. With none assigned the result is
        // default(Color), whose channels are all zero.
        get{
            if(back != null)
            {
                return back.color;
            }
            if(backi != null)
            {
                return backi.color;
            }
            if(light != null)
            {
                return light.color;
            }
            return lighti != null ? lighti.color : default(Color);
        }
        // Writes the same color to every assigned target, so they stay in sync. A later read
        // returns it from whichever target comes first.
        set{
            if(back != null)
            {
                back.color = value;
            }
            if(light != null)
            {
                light.color = value;
            }
            if(backi != null)
            {
                backi.color = value;
            }
            if(lighti != null)
            {
                lighti.color = value;
            }
        }
    } 
}
