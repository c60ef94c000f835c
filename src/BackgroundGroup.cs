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
    /// Reads from the NGUI back sprite only, which throws if it is unset, while the setter skips
    /// any unset target.
    /// </summary>
    public Color ColorBackground {
        get{
            return back.color;
        }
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
