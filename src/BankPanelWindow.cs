/*
 * Runs a shop panel that lists purchasable items as buttons and fades the whole panel in and out.
 * Start closes any open side menus and asks the store for bought features. When that answer
 * arrives, it builds one Bank_ItemToPurchase per item from BankPanelManager, each with a staggered
 * fade-in delay. Each frame Update moves a shared alpha toward 1 or 0, depending on visibleFlag,
 * and refreshes the diamond total label. hide starts the fade-out, and
 * BankPanelManager.instance.close() is called on the frame the alpha first reaches zero, while
 * close() also destroys the buttons at once.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

using Engine.Wrapper;

public class BankPanelWindow : MonoBehaviour
{
    private const float INITIAL_PRE_DELAY = 0.35f;
    /// <summary>
    /// Per-item fade-in delay step: the item at list index i waits (i + 1) * 0.15 seconds, so index
    /// 2 starts after 0.45 s.
    /// </summary>
    private const float PREDELAY_FACTOR = 0.15f;
    /// <summary>
    /// Per-frame alpha steps for the whole panel: fading in climbs by 0.33 a frame, and fading out
    /// from 1 takes about 20 frames at 0.05 a frame.
    /// </summary>
    private const float FADER_STEP_IN = 0.33f;
    private const float FADER_STEP_OUT = 0.05f;

    public float buttonsScaleFactor = 1.0f;

    public GameObject buttonParent;
    public GameObject buttonPrefab;
    public TextMesh totalDiamondsLabel;
    public GameObject loadingLabel;

    public MaskLocalization titleBank;
    public MaskLocalization buttonRestore;

    #region Items

    /// <summary>
    /// Stays null until BFLoadedCallback has built the buttons, which is why the show and hide
    /// helpers check for null.
    /// </summary>
    List<Bank_ItemToPurchase> items;
    #endregion

    #region fader

    private float faderAlpha;

    #endregion

    #region Footers handlers

    private bool m_bIsScreenLocked;
    public bool IS_SCREEN_LOCKED { get { return m_bIsScreenLocked; } }

    #endregion

    void Start()
    {
        //Close Wheel
        var sideMenus = FindObjectsOfType(typeof(OpenSideMenu)) as OpenSideMenu[];
        // All is used as a foreach here; the lambda returns true, so every menu is visited.
        sideMenus.All(menu =>
        {
            if (menu.menuOpened)
                menu.ToggleMenu();

            return true;
        });

        // The item buttons are built only in BFLoadedCallback, so show() below finds no items yet,
        // and the new buttons fade in by their own starting phase.
        WrapperManager.Instance.STORE_MANAGER.GetBoughtFeatures(BFLoadedCallback);

        faderAlpha = 1.0f;
        show();
    }

    void BFLoadedCallback(ErrorWrapper error, BoughtFeatures _bf)
    {
        // Neither argument is read: the loading label is hidden and the buttons are built whatever
        // the result.
        loadingLabel.SetActive(false);
        initFromBankMan();
    }

    #region Init

    private void initFromBankMan()
    {
        List<RawItem> rawItems = BankPanelManager.instance.getItems();
        if (rawItems == null)
            return;

        items = new List<Bank_ItemToPurchase>();
        for (int i = 0; i < rawItems.Count; i++)
        {
            RawItem dat = rawItems[i];

            // Items whose flag is 0xFF are skipped, but i still counts them, so the delays of the
            // later items can have gaps.
            int FLAG = BankPanelManager.getItemFlag(dat.objectID);
            if (FLAG == 0xFF)
                continue;

            Bank_ItemToPurchase newItem = new Bank_ItemToPurchase(dat.itemTitle, dat.itemPrice.ToString(), dat.objectID, dat.outPrice);
            dat.setSold();
            newItem.initialize(buttonParent, buttonPrefab, buttonsScaleFactor, (i + 1) * PREDELAY_FACTOR, dat.getSold());
            items.Add(newItem);
        }
        
        // Asks the grid to lay out the newly added button children.
        buttonParent.GetComponent<UIGrid>().repositionNow = true;
    }

    #endregion

    #region Handlers

    /// <summary>
    /// Marks only the first item whose objectID equals prodID, then calls refreshChildren on the
    /// panel's fader, because makeSold changed which child objects are active.
    /// </summary>
    public void setItemSold(string prodID)
    {
        for (int i = 0; i < items.Count; i++)
        {
            if (prodID == items[i].objectID)
            {
                items[i].makeSold();
                break;
            }
        }

        GetComponent<AlphaFaderNG>().refreshChildren();
    }

    public void refreshClick()
    {
        Debug.Log("refreshing...");
    }

    #endregion

    #region Show/Hide

    private bool visibleFlag;

    public void show()
    {
        // Repeated calls do nothing until hide clears the flag.
        if (visibleFlag) return;
        visibleFlag = true;

        appearButtons();

        if (titleBank != null && buttonRestore != null)
        {
            titleBank.updateLocalization();
            buttonRestore.updateLocalization();
        }
    }

    #endregion

    public void appearButtons()
    {
        if (items != null && items.Count > 0)
        {
            items.All(btn =>
            {
                btn.appear();
                return true;
            });
        }
    }

    public void disappearButtons()
    {
        if (items != null && items.Count > 0)
        {
            items.All(btn =>
            {
                btn.disappear();
                return true;
            });
        }
    }

    public void reloadPurchases()
    {

    }

    public void hide()
    {
        visibleFlag = false;
        disappearButtons();
        // Reports a CLOSE custom event with three tag strings.
        KontagentBinding.customEvent("CLOSE", string.Empty, new string[]{ "LEFT_MENU", "MAIN", "SHOP" });
    }
    #region Update

    void Update()
    {
        processVisiblity();
        processDiamondsLabel();
    }

    /// <summary>
    /// Fade-out trace: 1 → 0.95 → … reaches ≤ 0 after about 20 frames, and close() runs only on
    /// that frame because later frames take the clamp branch. Fade-in may overshoot for one frame,
    /// for example 0.99 → 1.32 → 1.
    /// </summary>
    private void processVisiblity()
    {
        if (visibleFlag)
        {
            if (faderAlpha >= 1)
                faderAlpha = 1;
            else faderAlpha += FADER_STEP_IN;
        }
        else
        {
            if (faderAlpha <= 0)
            {
                faderAlpha = 0;
            }
            else
            {
                faderAlpha -= FADER_STEP_OUT;
                if (faderAlpha <= 0)
                    BankPanelManager.instance.close();
            }
        }
        GetComponent<AlphaFaderNG>().setAlpha(faderAlpha);

    }

    private void processDiamondsLabel()
    {
        totalDiamondsLabel.text = BankPanelManager.GetTotalDiamonds();
    }

    #endregion

    #region CLOSE functions

    public void close()
    {
        // hide starts the panel fade-out, but sweepOutButtons destroys the button objects right
        // away, so their own disappear animation does not play.
        hide();
        sweepOutButtons();
    }

    private void sweepOutButtons()
    {
        if (items != null)
        {
            // sweepOut returns true, so All destroys every item.
            items.All(item => item.sweepOut());
        }
    }

    #endregion
}
