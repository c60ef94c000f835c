/*
 * Wraps one shop item. It holds the item's title, price and product ID, creates its button from a
 * prefab under a parent, and attaches an optional product icon and a hidden sold badge. initialize
 * must run before setState, makeSold, appear or disappear, because those use the created objects.
 * sweepOut destroys the button and clears the reference. Sold is final: once setState records it,
 * later state changes are ignored. Labels are filled from child TextMesh objects matched by
 * GameObject name.
 */
using UnityEngine;
using System;
using System.Linq;

[System.Serializable]
public class Bank_ItemToPurchase
{
    /// <summary>
    /// Stored in buttonState; each state selects a frame of the icon's SpriteSwitch: unpressed 0,
    /// pressed 1, sold 2.
    /// </summary>
    public const int STATE_UNPRESSED = 0;
    public const int STATE_PRESSED = 10;
    public const int STATE_SOLD = 100;
    private const float PREDELAY_FACTOR = 0.15f;
    private const float APPEAR_SPEED = 5.0f;

    public string itemTitle;
    public float itemPrice;
    public int itemDiamonds;
    public string objectID;

    public string _outPrice;

    private GameObject _go;
    private GameObject _icon;
    private GameObject _soldIcon;

    private int buttonState;

    /// <summary>
    /// The price arrives as a string and is parsed with float.Parse, which throws on text it cannot
    /// read. itemDiamonds is fixed at 250 for every item.
    /// </summary>
    public Bank_ItemToPurchase(string _title, string _price, string _id, string outPrice)
    {
        _outPrice = outPrice;
        itemTitle = _title;
        itemPrice = float.Parse(_price);
        objectID = _id;
        itemDiamonds = 250;
    }

    /// <summary>
    /// Local positions inside the button: the icon sits 15 units up and the sold badge 172 units
    /// down, both at z -2, while the button itself sits at z -1.
    /// </summary>
    private static Vector3 START_POS = new Vector3(0, 0, -1);
    private static Vector3 START_ICONPOS = new Vector3(0, 15f, -2f);
    private static Vector3 START_SOLDPOS = new Vector3(0, -172f, -2f);

    /// <summary>
    /// Returns true early when the button already exists, so a second call keeps the first button
    /// and ignores the new arguments.
    /// </summary>
    public bool initialize(GameObject parent, GameObject prefab, float scale, float preDelay, bool sold)
    {
        if (_go)
            return true;

        _go = NGUITools.AddChild(parent, prefab);
        _go.name = itemTitle;

        Bank_PurchaseButton bpb = _go.GetComponent<Bank_PurchaseButton>() as Bank_PurchaseButton;
        // Hands over the delay and the fade speed of 5.0, so the button object reaches full alpha
        // 0.2 s after its delay.
        bpb.init(objectID, itemPrice, itemDiamonds, preDelay, APPEAR_SPEED, this);

        _go.transform.localScale = new Vector3(scale, scale, 1);
        _go.transform.localPosition = new Vector3(START_POS.x, START_POS.y, START_POS.z);
        // Links the button to the parent's draggable panel so dragging the button drags the list.
        _go.GetComponent<UIDragPanelContents>().draggablePanel = parent.GetComponent<UIDraggablePanel>();

        GameObject iconTMP = null;
        // The icon is optional: with no manager instance, or no icon for this ID, _icon stays
        // null.
        if(BankPanelManager.instance)
        {
            iconTMP = BankPanelManager.instance.getPIDIcon(objectID);
        }
        
        if (iconTMP)
        {
            _icon = NGUITools.AddChild(_go, iconTMP);
            _icon.transform.localPosition = new Vector3(START_ICONPOS.x, START_ICONPOS.y, START_ICONPOS.z);
        }

        // The sold badge is added in every case but stays hidden until makeSold shows it.
        GameObject soldTMP = BankPanelManager.instance.getSOLDIcon();

        _soldIcon = NGUITools.AddChild(_go, soldTMP);
        _soldIcon.transform.localPosition = new Vector3(START_SOLDPOS.x, START_SOLDPOS.y, START_SOLDPOS.z);
        _soldIcon.transform.localScale = new Vector3(0.75f, 0.75f, 1.0f);
        _soldIcon.SetActive(false);

        TextMesh[] childrenTexts = _go.GetComponentsInChildren<TextMesh>();
        // SetLabel returns true, so All visits every text mesh.
        childrenTexts.All(lab =>
        {
            return SetLabel(lab);
        });

        // Must come after the badge is created, since makeSold activates _soldIcon.
        if (sold)
            makeSold();

        _go.GetComponent<AlphaFaderNG>().refreshChildren();

        return true;
    }

    public void setState(int st)
    {
        if (buttonState == STATE_SOLD)
            return;

        buttonState = st;
        switch (buttonState)
        {
            case STATE_PRESSED:
                _icon.GetComponent<SpriteSwitch>().setFrame(1);
                break;
            case STATE_UNPRESSED:
                _icon.GetComponent<SpriteSwitch>().setFrame(0);
                break;
            case STATE_SOLD:
                _icon.GetComponent<SpriteSwitch>().setFrame(2);
                break;
        }
    }

    public void makeSold()
    {
        setState(STATE_SOLD);
        _soldIcon.SetActive(true);
        // Hides only the children named priceLabel and dimeLabel; the title and any other text
        // stay visible.
        TextMesh[] childrenTexts = _go.GetComponentsInChildren<TextMesh>();
        for (int i = 0; i < childrenTexts.Length; i++)
        {
            if (childrenTexts[i].gameObject.name == "priceLabel" || childrenTexts[i].gameObject.name == "dimeLabel")
                childrenTexts[i].gameObject.SetActive(false);
        }
    }

    #region Visibility by Owner

    public void appear()
    {
        _go.GetComponent<Bank_PurchaseButton>().appear();
    }

    public void disappear()
    {
        _go.GetComponent<Bank_PurchaseButton>().disappear();
    }

    #endregion

    /// <summary>
    /// After this, _go is null, so a later initialize would create a new button.
    /// </summary>
    public bool sweepOut()
    {
        NGUITools.Destroy(_go);
        _go = null;
        return true;
    }

    #region Label

    private bool SetLabel(TextMesh l)
    {
        // Read from PlayerPrefs on each call; a missing or whitespace-only symbol falls back to
        // "$". With "F" and a culture using two decimals, a price of 4.99 shows as "$4.99" and 5
        // as "$5.00".
        string _sStoreCurrencySymbol = PlayerPrefs.GetString("currencySymbol", "$");
        if (string.IsNullOrEmpty(_sStoreCurrencySymbol.Trim()))
            _sStoreCurrencySymbol = "$";

        // Only titleLabel and priceLabel are set; text meshes with other names keep their prefab
        // text.
        switch (l.gameObject.name)
        {
            case "titleLabel":
                {
                    l.text = itemTitle;
                    break;
                }
            case "priceLabel":
                {
                    l.text = _sStoreCurrencySymbol + itemPrice.ToString("F");
                    break;
                }
        }
        return true;
    }

    #endregion
    #region Dimond Label

    private int getDiamondPrice()
    {
        return BankPanelManager.getDiamondPrice(objectID);
    }

    #endregion

    #region Title Handling

    /// <summary>
    /// Maps the listed product IDs to fixed two-line titles and returns ttl unchanged for any other
    /// ID; every call logs the mapping at error level.
    /// </summary>
    private string processTitle(string id, string ttl)
    {
        string resT = ttl;
        switch (id)
        {
            case "INAPP_UPGRADE_OPPONENTSTAT":
                resT = "Opponent's \n Statistics";
                break;
            case "OFC_INAPP_BUNDLE_DIAMONDS_10000":
                resT = "10 000 \n diamonds";
                break;
            case "OFC_INAPP_BUNDLE_DIAMONDS_2000":
                resT = "2000 \n diamonds";
                break;
            case "OFC_INAPP_BUNDLE_DIAMONDS_500":
                resT = "500 \n diamonds";
                break;
            case "OFC_INAPP_BUNDLE_DIAMONDS_200":
                resT = "200 \n diamonds";
                break;
            case "OFC_INAPP_BUNDLE_DIAMONDS_50":
                resT = "50 \n diamonds";
                break;
            case "OFC_INAPP_BUNDLE_DIAMONDS_10":
                resT = "10 \n diamonds";
                break;
        }
        Debug.LogError("processTitle: " + id + ". " + ttl + " -> " + resT);
        return resT;
    }

    #endregion
}
