/*
 * Runs the deck selection screen. ShowScreen turns on its camera and builds one DeckPreview per
 * entry in HandlerDeckControl.Decks. Clicks arrive in PreviewClicked, which either highlights an
 * owned deck at once or starts a purchase and highlights the deck when it succeeds.
 * ChangeDeckScreen applies the highlighted deck through SetDeck and closes the screen, while
 * HideScreen closes it without applying anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HandlerDeckScreenControl : BaseObject
{
    public static HandlerDeckScreenControl Instnce;

    public GameObject GOCamera;
    public GameObject GOScreen;
    public Sprite2D_Collect ScreenCollectSprites;
    public GameObject Preview;
    public float TimeToShow = 0.25f;
    List<GameObject> listElements;

    public UIGrid Grid;
    public GameObject ToCenterDrag;
    public UIPanel ToCenterPanel;

    public float GragOffset = 344f;

    public BackgroundGroup BK;

    public TextMesh SelectedName;

	

    void Awake()
    {
        Instnce = this;
    }

    /// <summary>
    /// Does nothing while no instance has woken. Otherwise it closes the screen and resets the
    /// player to AldeMexDeck.
    /// </summary>
    public static void Logout()
    {
        if (Instnce != null)
        {
            Instnce.HideScreen();
            HandlerDeckControl.Instance.SetDeck(EDeckType.AldeMexDeck);
        }
    }

    void InitElement(CDeckInfo d, DeckPreview dp,string currentDeck)
    {
        dp.SetName(d.Name);
        dp.SetIcon(d.DeckIcon);
        dp.DeckType = d.TypeOfDeck;
        // The current deck is matched by name, not by type, so decks sharing a name would all show
        // as selected.
        if (d.Name == currentDeck)
        {
            dp.SetState(DeckPreview.EDeckPreview.Selected);
        }
        else
        {
            if (d.Paid)
            {
                // CoastDiam is set before SetState because the Paid state prints it.
                dp.CoastDiam = d.Cost;
                dp.SetState(DeckPreview.EDeckPreview.Paid);
            }
            else
            {
                dp.SetState(DeckPreview.EDeckPreview.Purchased);
            }
        }
    }

    public void SetDragOffset(int offs)
    {
        GragOffset = offs;
    }

    void CreateDeckPreviews()
    {
        DestroyDeckPreviews();

        listElements = new List<GameObject>();

        // The spring is stopped so it cannot pull the drag object away from the reset start
        // position.
        SpringPanel s = ToCenterDrag.GetComponent<SpringPanel>();
        if (s != null)
            s.enabled = false;
        ToCenterDrag.transform.localPosition = new Vector3(-GragOffset, 0, 0);


        // Clip x gets the same offset the drag object was shifted by, which keeps the two aligned.
        ToCenterPanel.clipRange = new Vector4(GragOffset, ToCenterPanel.clipRange.y, ToCenterPanel.clipRange.z, ToCenterPanel.clipRange.w);

        var curLocDeck = HandlerDeckControl.Instance.GetCurrentDeckName();

        int i = 0;
        foreach (var d in HandlerDeckControl.Instance.Decks)
        {
            var n = NGUITools.AddChild(Grid.gameObject, Preview);
            listElements.Add(n);
            n.transform.localScale = Vector3.one;
            n.name = HelpFunc.IdFormat((i++).ToString()) + "-" + d.Name;

            var dp = n.GetComponent<DeckPreview>();
            if (dp != null)
            {
                InitElement(d, dp, curLocDeck);
            }
            else
            {
                Debug.LogError("PREFAB DECK PREVIEW BROKEN");
            }
        }
        Grid.Reposition();
    }

    void DestroyDeckPreviews()
    {

        // The list is null before the first build. It is not cleared here; CreateDeckPreviews
        // replaces it with a new list.
        if (listElements == null)
            return;

        foreach (var ld in listElements)
        {
            if (ld != null)
                Destroy(ld);
        }

    }

    /// <summary>
    /// Falls back to the current deck when no tile was clicked, so leaving the screen unchanged
    /// reapplies the same deck.
    /// </summary>
    EDeckType GetSelectedDeck()
    {
        foreach (var d in listElements)
        {
            var dp = d.GetComponent<DeckPreview>();
            if (dp.SelectNow)
            {
                return dp.DeckType;
            }
        }

        return HandlerDeckControl.Instance.CurrentDeck;
    }

    public void PreviewClicked(DeckPreview dp)
    {
        // Highlights the clicked type and restores every other tile to its Paid or Purchased
        // badge. SelectNow is set directly, without the tint that SetSelected applies.
        Action act = new Action(() =>
        {
            foreach (var d in listElements)
            {
                
                var _d = d.GetComponent<DeckPreview>();
                if (_d.DeckType == dp.DeckType)
                {
                    _d.SelectNow = true;
                    _d.SetState(DeckPreview.EDeckPreview.Selected);
                }
                else
                {
                    var deck = HandlerDeckControl.Instance.Decks.First(dd => dd.TypeOfDeck == _d.DeckType);
                    if (deck != null)
                    {
                        _d.SelectNow = false;
                        if (deck.Paid)
                        {
                            _d.SetState(DeckPreview.EDeckPreview.Paid);
                        }
                        else
                        {
                            _d.SetState(DeckPreview.EDeckPreview.Purchased);
                        }
                    }
                }

            }
        });

        // Owned decks are highlighted right away. For unowned ones, PurchasedDeck runs act only
        // after a successful purchase.
        if (HandlerDeckControl.Instance.PurchasedDeck(dp, act))
        {
            act();
        }
    }

    public void ShowScreen()
    {
        Debug.Log("Show Screen");
        GOCamera.SetActive(true);

        CreateDeckPreviews();
    }

    public void HideScreen()
    {
        Debug.Log("Hide Screen");

        GOCamera.SetActive(false);

        DestroyDeckPreviews();
    }

    public void ChangeDeckScreen()
    {
        Debug.Log("Change Deck Screen");
        // SetDeck still checks ownership, so an unowned selection ends on AldeMexDeck.
        HandlerDeckControl.Instance.SetDeck(GetSelectedDeck());
        HideScreen();
    }

}
