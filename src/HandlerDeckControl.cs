/*
 * Keeps the catalogue of card decks, tracks which deck is in use, and records which decks the
 * player owns. Awake publishes the singleton and hooks deck-creation tracking. Start subscribes to
 * the bank manager: when store items load, CheckAllDecks refreshes ownership and prices, and when
 * bought features load, the user's saved choice is read from PlayerPrefs and applied through
 * SetDeck. Changing CurrentDeck hides and resets the cards of the previously active deck.
 * Purchases go through PurchasedDeck, which on success marks the deck owned in both the shared
 * purchase record and the catalogue entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Engine.Wrapper;

/// <summary>
/// Inspector-edited description of one deck. Paid is true while the deck still has to be bought,
/// because CheckAllDecks sets it to the inverse of the owned flag. Cost then holds the store price.
/// </summary>
[System.Serializable]
public class CDeckInfo
{
    public string Name;
    public bool Paid;
    public int Cost;
    public PlayingCardSetup Deck;
    public EDeckType TypeOfDeck;
    public bool CardsCreated;

    public Sprite IconIPAD;
    public Sprite IconIPhone;

    /// <summary>
    /// Returns the HD icon when the graphics setting is HD, and IconIPhone for every other setting.
    /// </summary>
    public Sprite DeckIcon
    {
        get
        {          
            if (ScinControl.Instance.TypeOfGraphics == ETypeOfGraphics.HD)
                return IconIPAD;
            else 
                return IconIPhone;

        }

    }

    public PlayingCardSetup GetDeck()
    {        
        return Deck;
    }

    /// <summary>
    /// Installs a callback that sets CardsCreated once the deck reports its cards built. If a
    /// callback is already present, it is left in place and this one is not added.
    /// </summary>
    public void TrackCreation()
    {
        if (Deck.CreateDeck == null)
        {
            Deck.CreateDeck = () =>
            {
                CardsCreated = true;
            };

        }
        
    }

}

public class HandlerDeckControl : BaseObject
{
    public static HandlerDeckControl Instance;    

    public List<CDeckInfo> Decks;
    public Action ActionOnChangeDeck;

    #region ChangeDeck
    /// <summary>
    /// Deck whose cards were last laid out. The setter compares against this, not against the
    /// previous _current, to decide what to reset.
    /// </summary>
    private EDeckType LastDeck = EDeckType.AldeMexDeck;
    public EDeckType _current = EDeckType.AldeMexDeck;
    public EDeckType CurrentDeck
    {
        get { return _current; }
        set
        {
            _current = value;
            // Example: the current deck is StandardDeck and SetDeck(AllinDeck) is called for an
            // owned deck. SetDeck stores LastDeck = StandardDeck, then this assignment sets
            // AllinDeck, which differs, so the StandardDeck cards are reset. Assigning the same
            // value as LastDeck resets nothing.
            if (_current != LastDeck)
            {
                ResetDeck(LastDeck);
            }
        }
    }

    #endregion
    /// <summary>
    /// Set while an in-app purchase is pending. PurchasedDeck refuses new purchases until the store
    /// callback clears it.
    /// </summary>
    bool start;
    public EDeckType TestDeck;
    public bool TEST;
    /// <summary>
    /// Prefixed with the user name to form a per-user PlayerPrefs key, so each account keeps its
    /// own deck.
    /// </summary>
    public string SettingsSaveKey = "OFC_Settings_Deck";

    void Start()
    {
        BankPanelManager.instance.OnBankItemsLoaded += () =>
        {
            CheckAllDecks();
        };

        BankPanelManager.instance.OnBankFeaturesLoaded += () =>
        {
            // -1 means no saved choice, which falls back to deck type value 3. SetDeck may still
            // drop to AldeMexDeck if that deck is not owned.
            int i = -1;
            if (PlayerPrefs.HasKey(Wrapper.currentUser.Name + SettingsSaveKey))
            {
                i = PlayerPrefs.GetInt(Wrapper.currentUser.Name + SettingsSaveKey);
            }
            // LastDeck gets the same value as CurrentDeck, so the setter sees no change and resets
            // nothing at start-up.
            CurrentDeck = LastDeck = (EDeckType)(i >= 0 ? i : 3);
            SetDeck(CurrentDeck);
        };
    }

    void Awake()
    {
        Instance = this;
        foreach (var d in Decks)
        {
            d.TrackCreation();
        }
    }

    /// <summary>
    /// Returns every card, and the temporary back at the same index, to the deck object at local
    /// (0,0,1), then resets and deactivates them. temporaryBacks is indexed by card index, so it
    /// needs at least as many entries as cards.
    /// </summary>
    void ResetDeck(EDeckType dt)
    {
        PlayingCardSetup pcs = GetDeckProtected(dt);

        for (int i = 0; i < pcs.cards.Count; i++)
        {
            pcs.cards[i].gameObject.transform.parent = pcs.gameObject.transform;
            pcs.cards[i].gameObject.transform.localPosition = new Vector3(0, 0, 1);
            pcs.cards[i].Reset();
            pcs.cards[i].gameObject.SetActive(false);
            pcs.temporaryBacks[i].gameObject.transform.parent = pcs.gameObject.transform;
            pcs.temporaryBacks[i].gameObject.transform.localPosition = new Vector3(0, 0, 1);
            pcs.temporaryBacks[i].Reset();
            pcs.temporaryBacks[i].gameObject.SetActive(false);
        }
    }

    PlayingCardSetup GetDeckProtected(EDeckType dt)
    {
        var dec = Decks.FirstOrDefault(d => d.TypeOfDeck == dt);

        return dec.GetDeck();
    }

  

    public void CheckAllDecks()
    {
        Debug.Log("CheckAllDecks");




        // The callback runs asynchronously. Paid becomes the inverse of the owned flag, and Cost
        // is read from the store item only while the deck is unowned. A missing store item only
        // logs an error and keeps the inspector Cost.
        WrapperManager.Instance.STORE_MANAGER.GetBoughtFeatures((ErrorWrapper errors, BoughtFeatures bf) =>
        {            
            var fd = Decks.FirstOrDefault(d => d.TypeOfDeck == EDeckType.FourColorDeck);
            if (fd != null)
            {
                fd.Paid = !bf.fourcolordesk;
                if (!bf.fourcolordesk)
                {
                    if (Wrapper.Instance.ITEMS.ContainsKey("INAPP_UPGRADE_FOURCOLORDECK"))
                    {
                        var StoreItem_fd = Wrapper.Instance.ITEMS["INAPP_UPGRADE_FOURCOLORDECK"];
                        fd.Cost = StoreItem_fd.price;
                    }
                    else
                    {
                        Debug.LogError("STORE ITEMS NOT CONTAIN - INAPP_UPGRADE_FOURCOLORDECK");
                    }
                    
                }

                // This entry is updated inside the FourColorDeck block, so it is processed only
                // when a FourColorDeck entry exists.
                var ad = Decks.FirstOrDefault(d => d.TypeOfDeck == EDeckType.AllinDeck);
                ad.Paid = !bf.deckAllin;
                if (!bf.deckAllin)
                {
                    if (Wrapper.Instance.ITEMS.ContainsKey("INAPP_UPGRADE_ALLINDECK"))
                    {
                        var StoreItem_ad =Wrapper.Instance.ITEMS["INAPP_UPGRADE_ALLINDECK"];
                        ad.Cost = StoreItem_ad.price;
                    }
                    else
                    {
                        Debug.LogError("STORE ITEMS NOT CONTAIN - INAPP_UPGRADE_ALLINDECK");
                    }
                    
                }
            }


        });
    }

    public void ResetCurrentDeck()
  {
       ResetDeck(CurrentDeck);
    }

    /// <summary>
    /// Applies a deck only if it is free or bought; anything else, including unknown types, ends on
    /// AldeMexDeck. LastDeck is captured first so the setter resets the deck that was active.
    /// </summary>
    public void SetDeck(EDeckType currentDeck)
    {
        Debug.Log("SetDeck");
        string DebugString = string.Empty;

        LastDeck = CurrentDeck;

        bool ok = false;
        // Without purchase data no deck can be checked, so the request falls through to
        // AldeMexDeck.
        if (Wrapper.Instance != null && Wrapper.Instance.BOUGHT != null)
        {
            {
                switch (currentDeck)
                {
                    case EDeckType.FourColorDeck:
                        Debug.Log("FourColorDeck " + Wrapper.Instance.BOUGHT.fourcolordesk);
                        if (Wrapper.Instance.BOUGHT.fourcolordesk)
                        {
                            CurrentDeck = EDeckType.FourColorDeck;
                            ok = true;
                        }
                        else
                        {
                            DebugString = "FourColorDeck not purchased";
                        }
                            break;

                    case EDeckType.AllinDeck:
                        Debug.Log("AllinDeck " + Wrapper.Instance.BOUGHT.deckAllin);
                        if (Wrapper.Instance.BOUGHT.deckAllin)
                        {
                            CurrentDeck = EDeckType.AllinDeck;
                            ok = true;
                        }
                        else
                        {
                            DebugString = "AllinDeck not purchased";
                        }
                            break;
                    // StandardDeck needs no purchase check. Any type without a case here leaves ok
                    // false.
                    case EDeckType.StandardDeck:
                        Debug.Log("StandardDeck");
                        CurrentDeck = EDeckType.StandardDeck;
                        ok = true;
                        break;
                }
            }
        }

        if (!ok)
        {
            // AldeMexDeck is the fallback itself, so requesting it directly is not logged as an
            // error.
            if (currentDeck != EDeckType.AldeMexDeck)
            {
                Debug.LogError("SOME ERROR ON CHANGE DECK - " + currentDeck + " - " + DebugString);
            }

            Debug.Log("AldeMexDeck");
            CurrentDeck = EDeckType.AldeMexDeck;
            ok = true;
        }

        // The label and the saved choice are updated only for a named user. The value saved is the
        // deck actually applied, which may be the AldeMexDeck fallback.
        if (Wrapper.currentUser != null && Wrapper.currentUser.Name != null)
        {
            HandlerDeckScreenControl.Instnce.SelectedName.text = GetCurrentDeckName();
            PlayerPrefs.SetInt(Wrapper.currentUser.Name + SettingsSaveKey, (int)CurrentDeck);
            PlayerPrefs.Save();
        }
        // If a table is in use, its cards are refreshed for the new deck.
        if (Table3D.GetCUrrentTable()._currentTable)
        {
            Table3D.GetCUrrentTable().RefreshAfterCHangeDeck();
        }
    }


    public PlayingCardSetup GetCurrentDeck()
    {
        // If Decks holds duplicate types, the first matching entry wins.
        var dec = Decks.FirstOrDefault(d => d.TypeOfDeck == CurrentDeck);

        return dec.GetDeck();
    }


    public string GetCurrentDeckName()
    {
        var dec = Decks.FirstOrDefault(d => d.TypeOfDeck == CurrentDeck);

        return dec.Name;
    }

    /// <summary>
    /// Returns true when the deck is already owned, so the caller applies the selection at once.
    /// Otherwise it returns false and, unless a purchase is already pending, starts an in-app
    /// purchase. act then runs later from the store callback, and only on success.
    /// </summary>
    public bool PurchasedDeck(DeckPreview dp,Action act)
    {
        var deck = Decks.FirstOrDefault(d => d.TypeOfDeck == dp.DeckType);
        if (!deck.Paid)
            return true;
        if (start)
            return false;

        if (BankPanelManager.instance != null)
        {
            start = true;
            switch (deck.TypeOfDeck)
            {
                case EDeckType.FourColorDeck:                    
                        BankPanelManager.instance.purchaseInApp("INAPP_UPGRADE_FOURCOLORDECK", deck.Cost, deck.Cost,
                            (error, bol) =>
                            {
                                // Cleared on success and failure alike, so another purchase can be
                                // started afterwards.
                                start = false;
                                if (error.IsSuccess && bol)
                                {
                                    // Updating the shared purchase record lets SetDeck accept this
                                    // deck without reloading bought features.
                                    WrapperManager.Instance.STORE_MANAGER.BOUGHT.fourcolordesk = true;
                                    deck.Paid = false;
                                    dp.SetState(DeckPreview.EDeckPreview.Purchased);
                                    if (act != null)
                                        act();
                                }
                            });                    
                    break;
                case EDeckType.AllinDeck:
                        BankPanelManager.instance.purchaseInApp("INAPP_UPGRADE_ALLINDECK", deck.Cost, deck.Cost, (error, bol) =>
                        {
                            start = false;
                            if (error.IsSuccess && bol)
                            {
                                WrapperManager.Instance.STORE_MANAGER.BOUGHT.deckAllin = true;
                                deck.Paid = false;
                                dp.SetState(DeckPreview.EDeckPreview.Purchased);
                                if (act != null)
                                    act();
                            }
                            });
                    break;
            }
        }
        return false;
    }

    void Update()
    {
        // Inspector switch for trying a deck: SetDeck(TestDeck) runs once and the flag clears
        // itself.
        if (TEST)
        {
            TEST = false;
            SetDeck(TestDeck);
        }
    }
}
