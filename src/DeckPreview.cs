/*
 * One tile on the deck selection screen shows a deck's name, icon and one of three ownership
 * badges, and passes clicks on to the deck screen controller. HandlerDeckScreenControl fills it
 * through SetName, SetIcon and SetState. It reads DeckType and SelectNow back to know which tile
 * is chosen.
 */
using Engine.Wrapper;
using UnityEngine;

public class DeckPreview : BaseObject
{
    [SerializeField]
    TextMesh Title;
    [SerializeField]
    TextMesh SmallTitle;
    [SerializeField]
    SpriteRenderer Icon;
    [SerializeField]
    SpriteRenderer Bk;
    [SerializeField]
    GameObject Selected;
    [SerializeField]
    GameObject Purchased;
    [SerializeField]
    GameObject Coast;
    [SerializeField]
    TextMesh CoastText;
    public bool SelectNow;
    public EDeckType DeckType;
    public int CoastDiam;
    public enum EDeckPreview
    {
        Selected,
        Purchased,
        Paid
    }

    public Color SelectDeckColor;
    void OnClick()
    {        
        HandlerDeckScreenControl.Instnce.PreviewClicked(this);
    }

    public void SetName(string s)
    {
        Title.text = s;
    }

    public void SetIcon(Sprite s)
    {
        Icon.sprite = s;
    }

    /// <summary>
    /// Only this method tints Bk. SetState never touches SelectNow or the tint.
    /// </summary>
    public void SetSelected(bool b)
    {
        Bk.color = b ? SelectDeckColor : Color.white;
        SelectNow = b;
    }

    /// <summary>
    /// Exactly one of the three badges stays active. The Paid case also prints CoastDiam, so that
    /// field must be set before this call.
    /// </summary>
    public void SetState(EDeckPreview edp)
    {
        switch (edp)
        {
            case EDeckPreview.Selected:
                Selected.SetActive(true);
                Purchased.SetActive(false);
                Coast.SetActive(false);
                break;
            case EDeckPreview.Purchased:
                Selected.SetActive(false);
                Purchased.SetActive(true);
                Coast.SetActive(false);
                break;
            case EDeckPreview.Paid:
                Selected.SetActive(false);
                Purchased.SetActive(false);
                Coast.SetActive(true);
                CoastText.text = CoastDiam.ToString();
                break;
        }
    }
}
