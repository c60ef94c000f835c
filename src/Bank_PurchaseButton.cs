/*
 * Animates and drives one shop button. init stores the product ID, price and owning
 * Bank_ItemToPurchase, sets the button's alpha to 0, and picks a money or diamond price label from
 * the ID. Each frame Update polls the diamond price once a second until it is known, then runs a
 * phase machine. In that machine, appear ramps alpha up after a delay, run holds it at 1,
 * disappear ramps it down over 0.2 s and sleep holds it at 0. buttonPressed and buttonReleased
 * forward state to the owning item. The registered purchase callback asks BankPanelManager to buy
 * the product, then marks the item sold if the manager reports it sold.
 */
using UnityEngine;
using System;
using System.Linq;

public class Bank_PurchaseButton : NGUI_BaseButton
{
    /// <summary>
    /// Values held in phase; the field starts at PHASE_APPEAR, so a button fades in even if
    /// appear() is never called.
    /// </summary>
    private const int PHASE_SLEEP = 0;
    private const int PHASE_APPEAR = 10;
    private const int PHASE_RUN = 20;
    private const int PHASE_DISAPPEAR = 30;

    private const int ShowBestShopa_Default = -1;
    private const int ShowBestShopa_None = 0;
    private const int ShowBestShopa_Blue = 1;
    private const int ShowBestShopa_Red = 2;

    /// <summary>
    /// Seconds between diamond-price lookups, and fade-out speed in alpha per second.
    /// </summary>
    private const float DP_UPDTIME = 1.0f;
    private const float DISAPPEAR_SPEED = 5.0f;

    public GameObject diamondPriceGObject;//use GObject not Prefab
    public GameObject moneyPriceGObject;//use GObject not Prefab

    public float price;

    public Bank_ItemToPurchase button;

    public string pID = string.Empty;
    /// <summary>
    /// -1 means the diamond price has not been fetched yet.
    /// </summary>
    public int diamondPrice = -1;
    public int phase = PHASE_APPEAR;

    public TextMesh extraTextA;
    public TextMesh extraTextB;

    public GameObject ADGO;
    public TextMesh ADText;
    public SpriteRenderer ADSprite;

    private float timeCounter;
    private float appearDelay;
    private float appearSpeed;

    private bool priceInDiamonds;
    private float dpCounter;

    void Start()
    {
        // Registers purchaseMe with the base button's callbacks.
        AddCallback(purchaseMe);
    }

    public void init(string id, float _price, int diamonds, float _appearDelay,
                     float _appearSpeed, Bank_ItemToPurchase _btn)
    {
        pID = id;
        price = _price;
        // Reset to -1 so polling starts again; the label shows "-1" until a price arrives.
        diamondPrice = -1;
        button = _btn;
        appearDelay = _appearDelay;
        appearSpeed = _appearSpeed;

        diamondPriceGObject.GetComponent<TextMesh>().text = diamondPrice.ToString();

        gameObject.GetComponent<AlphaFaderNG>().setAlpha(0);

        // IDs containing DIAMONDS, and the premium pack, show a money price and never poll; every
        // other ID shows a diamond price.
        if (id.Contains("DIAMONDS") || id == "INAPP_UPGRADE_PREMIUMPACK")
        {
            priceInDiamonds = false;
            diamondPriceGObject.SetActive(false);
            moneyPriceGObject.SetActive(true);
        }
        else
        {
            priceInDiamonds = true;
            moneyPriceGObject.SetActive(false);
            diamondPriceGObject.SetActive(true);
        }

        setUpExtraText();

        setUpColorLabels();
        // The counter starts full, so the first Update looks up the price immediately.
        dpCounter = DP_UPDTIME;
    }

    private void setUpColorLabels()
    {
        switch (pID)
        {
            // Only these two IDs get a badge, red for the first and blue for the second; for other
            // IDs ADGO is left as the prefab set it.
            case "OFC_INAPP_BUNDLE_DIAMONDS_10000":
                SetADLabel(true, "Best\nValue");
                break;
            case "OFC_INAPP_BUNDLE_DIAMONDS_500":
                SetADLabel(false, "Best\nSeller");
                break;
        }
    }

    private void SetADLabel(bool isRed, string txt)
    {
        ADGO.SetActive(true);
        ADText.text = txt;
        ADSprite.color = isRed ? ScinControl.Instance.ColorRed : ScinControl.Instance.ColorBlue;
    }

    private void setExtraText(string e1, string e2)
    {
        // Either extra text mesh may be unassigned, so each is checked before use.
        if (null != extraTextA)
            extraTextA.text = e1;
        if (null != extraTextB)
            extraTextB.text = e2;
    }

    private void setUpExtraText()
    {
        switch (pID)
        {
            case "INAPP_UPGRADE_PREMIUMPACK":
                setExtraText("20 Free Tables", "25 Diamonds");
                break;
            default:
                setExtraText(string.Empty, string.Empty);
                break;
        }
    }

    public void buttonPressed()
    {
        // Has no effect once the item is sold, because setState returns early in that state.
        button.setState(Bank_ItemToPurchase.STATE_PRESSED);
    }

    public void buttonReleased()
    {
        button.setState(Bank_ItemToPurchase.STATE_UNPRESSED);
    }

    #region Purcaseable

    private void purchaseMe()
    {
        if (BankPanelManager.instance != null && pID != string.Empty)
        {
            // The diamondPrice passed may still be -1, either before the lookup succeeds or for
            // money-priced items.
            BankPanelManager.instance.purchaseInApp(pID, price, diamondPrice, null);
        }

        // The sold state is checked right after the purchase call returns.
        bool isSoldNow = BankPanelManager.instance.getSold(pID);
        if (isSoldNow)
        {
            button.makeSold();
        }
    }

    #endregion

    #region Visibility by owner

    public void appear()
    {
        phase = PHASE_APPEAR;
        timeCounter = 0;
    }

    public void disappear()
    {
        phase = PHASE_DISAPPEAR;
        timeCounter = 0;
    }

    #endregion


    #region Update stuff

    /// <summary>
    /// Price polling runs in every phase, before the phase step.
    /// </summary>
    void Update()
    {
        processDiamondPrice();
        switch (phase)
        {
            case PHASE_SLEEP:
                gameObject.GetComponent<AlphaFaderNG>().setAlpha(0);
                break;
            case PHASE_RUN:
                gameObject.GetComponent<AlphaFaderNG>().setAlpha(1.0f);
                break;
            case PHASE_APPEAR:
                processAppear();
                break;
            case PHASE_DISAPPEAR:
                processDisappear();
                break;
        }
    }

    private void processDiamondPrice()
    {
        if (!priceInDiamonds)
            return;

        // Looks the price up once per DP_UPDTIME. A positive result updates the label and ends
        // polling; otherwise the counter resets and the lookup retries a second later. A result of
        // exactly 0 also ends polling, because the check is < 0, and leaves the label at "-1".
        if (diamondPrice < 0)
        {
            dpCounter += Time.deltaTime;
            if (dpCounter >= DP_UPDTIME)
            {
                diamondPrice = BankPanelManager.getDiamondPrice(pID);
                if (diamondPrice > 0)
                {
                    diamondPriceGObject.GetComponent<TextMesh>().text = diamondPrice.ToString();
                }
                else
                    dpCounter = 0;
            }
        }
    }

    private void processAppear()
    {
        timeCounter += Time.deltaTime;


        // Example with a delay of 0.45 s and speed 5: at 0.55 s alpha is 0.5, and past 0.65 s it
        // clamps to 1 and the phase becomes run.
        float f1 = timeCounter - appearDelay;
        float alpha = 0;
        if (f1 > 0)
        {
            alpha = f1 * appearSpeed;
            if (alpha > 1)
            {
                alpha = 1;
                phase = PHASE_RUN;
            }
        }
        gameObject.GetComponent<AlphaFaderNG>().setAlpha(alpha);
    }

    private void processDisappear()
    {
        timeCounter += Time.deltaTime;

        float t = timeCounter;
        float alpha = 0;
        if (t > 0)
        {
            // alpha = 1 − 5t, so 0.1 s gives 0.5 and 0.2 s gives 0, then the phase becomes sleep.
            // The ramp starts at 1 whatever the alpha was when disappear was called.
            alpha = 1.0f - (t * DISAPPEAR_SPEED);
            if (alpha <= 0)
            {
                alpha = 0;
                phase = PHASE_SLEEP;
            }
        }
        gameObject.GetComponent<AlphaFaderNG>().setAlpha(alpha);
    }

    #endregion
}
