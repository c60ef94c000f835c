/*
 * Runs the shop as a singleton, with real-money store purchases and in-game diamond purchases.
 * Awake publishes the instance, creates the IAPMan poller and subscribes to Google billing events.
 * Once preloading ends, product download starts and bought features and store items are requested.
 * Update polls the poller every frame, and phase 20 fills items, which purchase and sold checks
 * need. purchaseInApp sends diamond bundles and the premium pack to the app store, which replies
 * through PurchResult. Other products ask for confirmation and then go to STORE_MANAGER.Buy. The
 * static m_bPurchaseCompleted gate allows one purchase at a time.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

using Engine.Wrapper;

////
//// Class fo control Shop from in-game. 
//// with functions for processing purchases from Appstore
////
public class BankPanelManager : MonoBehaviour
{
    /// <summary>
    /// Each constant equals the position of its product in productIds, so the index from
    /// getProductIndex can be switched on directly in getPIDIcon; -1 means the id was not found.
    /// </summary>
    public const int PID_UNDEFINED  = -1;
    public const int PID_NOADS      = 0;
    public const int PID_ALLINDESK  = 1;
    public const int PID_4COLDESK   = 2;
    public const int PID_OPPSTAT    = 3;
    public const int PID_FELTCOLOR  = 4;
    public const int PID_34HANDED   = 5;
    public const int PID_10DIMES    = 6;
    public const int PID_50DIMES    = 7;
    public const int PID_200DIMES   = 8;
    public const int PID_500DIMES   = 9;
    public const int PID_2000DIMES  = 10;
    public const int PID_10000DIMES = 11;
    public const int PID_PINEAPPLE  = 12;
    public const int PID_CRISSCROSS = 13;
    public const int PID_FANLAND    = 14;

	/// <summary>
	/// Set in Awake; the event accessors and the RawItem constructor read it, so they need Awake to
	/// have run first.
	/// </summary>
	public static BankPanelManager instance;
    public static List<string> WantedPurchased;

    /// <summary>
    /// The accessors work on instance's list rather than this object's. GotStoreItems calls every
    /// stored callback after each store-items reply, whether it succeeded or not.
    /// </summary>
    public event Action OnBankItemsLoaded
    {
        add { DelegateManager.AddDelegate<Action>( instance._itemsLoaded, value ); }
        remove { instance._itemsLoaded.Remove( value ); }
    }
    List<Action> _itemsLoaded = new List<Action>();
    /// <summary>
    /// UpdateFeatures calls these callbacks after each bought-features reply, which follows every
    /// purchase attempt and the No answer in the confirmation popup.
    /// </summary>
    public event Action OnBankFeaturesLoaded
    {
        add { DelegateManager.AddDelegate<Action>( instance._featuresLoaded, value ); }
        remove { instance._featuresLoaded.Remove( value ); }
    }
    List<Action> _featuresLoaded = new List<Action>();

    public GameObject bankWindowParent;
    public GameObject bankWindowPrefab;
    /// <summary>
    /// Null while no window is open, which lets show create one; LateUpdate destroys it after hide.
    /// </summary>
    GameObject bankWindowInstance;

    /// <summary>
    /// Only UpdateDiamonds writes this, from a successful balance reply, so it keeps its last value
    /// while offline.
    /// </summary>
    protected static long m_totalDimes = 0L;
 
    /// <summary>
    /// Null until the poller reports phase 20; getSold, purchaseInApp and setItemSold read it.
    /// </summary>
    List<RawItem> items;
    protected BankPanelWindow bankPanelWindow;

	public GameObject pic10Dimes;
	public GameObject pic50Dimes;
	public GameObject pic200Dimes;
	public GameObject pic500Dimes;
	public GameObject pic2000Dimes;
	public GameObject pic10000Dimes;
    public GameObject picPineallpe;
    public GameObject picNoAds;
    public GameObject picCrissCross;
    public GameObject pic4ColDesc;
    public GameObject picPlayerStat;
    public GameObject picFanLand;
    public GameObject picSold;
    public GameObject picFeltColor;
    public GameObject picAllinDeck;
    public GameObject pic34Handed;

	public PurchaseFilter pFilter;

    private IAPMan       purchases;
    /// <summary>
    /// hide only sets this flag. LateUpdate does the Destroy, after every Update of the frame has
    /// run.
    /// </summary>
    private bool         destroyWindowFlag;
    private float        aTimeCount = 0;
    private int          dots = 0;

	public  static bool  reloadPurchasesFlag = false;
    /// <summary>
    /// Closed by purchaseInApp and reopened by PurchResult, the No button or the Buy reply; while
    /// it is false, further purchaseInApp calls return at once.
    /// </summary>
    private static bool  m_bPurchaseCompleted = true;
    public static Dictionary<string, StoreItem> storeItems;

    /// <summary>
    /// Id of the purchase in flight, without the prefix; the reply handlers use it to mark the item
    /// sold and to tag analytics events.
    /// </summary>
    private string       productID = string.Empty;
    private int          cost = 0;
    private int          cost_in_diamonds = 0;
    /// <summary>
    /// Set only on the app-store path, as the price times 100 truncated to int; the analytics
    /// events and revenue tracking send it.
    /// </summary>
    private int          cost_in_cents;
    private int          cost_in_dollars;

	/// <summary>
	/// The order must match the PID constants; the Android lower-casing is applied later by
	/// CorrectPIDForStore, not here.
	/// </summary>
	public static string[] productIds = new string[]{
		StoreKeys.prefix + StoreKeys.INAPP_PremiumPack,
		StoreKeys.prefix + StoreKeys.INAPP_DeckAllin,
		StoreKeys.prefix + StoreKeys.INAPP_DeckFourColor,
		StoreKeys.prefix + StoreKeys.INAPP_PlayerStats,
		StoreKeys.prefix + StoreKeys.INAPP_FeltColor,
		StoreKeys.prefix + StoreKeys.INAPP_Multiplayer,

		StoreKeys.prefix + StoreKeys.INAPP_Diamonds_10,
		StoreKeys.prefix + StoreKeys.INAPP_Diamonds_50,
		StoreKeys.prefix + StoreKeys.INAPP_Diamonds_200,
		StoreKeys.prefix + StoreKeys.INAPP_Diamonds_500,
		StoreKeys.prefix + StoreKeys.INAPP_Diamonds_2000,
		StoreKeys.prefix + StoreKeys.INAPP_Diamonds_10000,
        StoreKeys.prefix + StoreKeys.INAPP_Pineapple,
        StoreKeys.prefix + StoreKeys.INAPP_Crisscross,
        StoreKeys.prefix + StoreKeys.INAPP_Fantasyland,
	};



    void Awake()
    {
        instance = this;

        // Cleared so getDiamondPrice and getItemFlag return -1 until GotStoreItems stores a fresh
        // map.
        storeItems = null;
        purchases = new IAPMan( );
        IAP.init( "YOUR_GOOGLE_PLAY_LICENSE_KEY");
		
		// These requests wait for the preloader. When it finishes, downloading starts first, then
		// features and store items are requested, and each reply arrives through its callback.
		Preloader.instance.OnPreloadFinish += ( ) => {
			Debug.Log("BankPanelManager::Preloader.instance.OnPreloadFinish");
            purchases.startDownloading();
            UpdateFeatures();
            WrapperManager.Instance.STORE_MANAGER.GetStoreItems(GotStoreItems);
        };

        GoogleIABManager.billingNotSupportedEvent += HandleBillingNotSupportedEvent;
        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += HandlePurchaseCompleteAwaitingVerificationEvent;
        GoogleIABManager.purchaseSucceededEvent += HandlePurchaseSucceededEvent;
        GoogleIABManager.purchaseFailedEvent += HandlePurchaseFailedEvent;
        GoogleIABManager.consumePurchaseSucceededEvent += HandleConsumePurchaseSucceededEvent;
        GoogleIABManager.consumePurchaseFailedEvent += HandleConsumePurchaseFailedEvent;
    }
        
    public void UpdateFeatures()
    {
        // All is used as a loop: the lambda always returns true, so every registered callback
        // runs; null entries are skipped.
        WrapperManager.Instance.STORE_MANAGER.GetBoughtFeatures( ( errors, bf ) => {
            _featuresLoaded.All( callback => {
                if( callback != null )
                    callback();
                return true;
            });	
        });
    }

    private void HandleBillingNotSupportedEvent(string error)
    {
        Debug.LogDevice("-?! Biiling not supported for this device. Error: " + error);
    }

    private void HandlePurchaseCompleteAwaitingVerificationEvent(string data, string signature)
    {
        Debug.LogDevice("-?! Signature for verifying is here" );
    }


    private void HandlePurchaseSucceededEvent(GooglePurchase purchase)
    {
        Debug.LogDevice("-?! HandlePurchaseSucceededEvent: \n" + purchase.ToString());
        // The Google product id is cleared before matching. "android_ofc_inapp_bundle_diamonds_10"
        // becomes "OFC_INAPP_BUNDLE_DIAMONDS_10", the form RawItem stores. raw is null when no
        // item matches.
        RawItem raw = items.FirstOrDefault( itm=> itm.objectID == StoreKeys.GetClearKey( purchase.productId ) );
		
        WrapperManager.Instance.STORE_MANAGER.AddBank( 0, 
		                                              	purchase, 
		                                              	raw, 
		                                              	( err, _bVal ) => 
		                                                {
	                                                  		PurchaseSucceedCallback(purchase.productId, err, _bVal);
		                                                });
    }

    private void HandlePurchaseFailedEvent(string errorMessage, int err)
    {
        Debug.LogDevice("-?! HandlePurchaseFailedEvent, error: " + errorMessage);
        PurchaseFailedEvent(errorMessage);
    }

    private void HandleConsumePurchaseSucceededEvent(GooglePurchase purchase)
    {
        Debug.LogDevice("-?! HandleConsumePurchaseSucceededEvent: \n" + purchase.ToString());
    }
	
    private void HandleConsumePurchaseFailedEvent(string errorMessage)
    {
        Debug.LogDevice("-?! HandleConsumePurchaseFailedEvent, error: " + errorMessage);
    }

    private void PurchaseSucceedCallback( string pid, ErrorWrapper err, bool _bVal )
    {
		// UpdateDiamonds runs whatever err reports; _bVal only chooses the FIRST_ORDER or
		// NEXT_ORDER label of the analytics event.
		Debug.Log("GameServer complete purchasing " + pid + " as " + err.IsSuccess);
		UpdateDiamonds();

        if (_bVal)
        {
            KontagentBinding.customEvent("BOUGHT", cost_in_cents.ToString(), new string[] { "PURCHASES", "FIRST_ORDER" });
        }
        else
        {
            KontagentBinding.customEvent("BOUGHT", cost_in_cents.ToString(), new string[] { "PURCHASES", "NEXT_ORDER" });
        }
	}

    private string getString( string mask )
    {
		return Localization.instance.Get( mask );
	}

    private void PurchaseFailedEvent(string errorMessage)
    {
		Debug.Log("HandlePurchaseFailed");
		bool isAlertShow = true;
		// Only these two codes produce a popup with localized text; any other message is logged
		// and dropped.
		switch(errorMessage)
		{
		case "BANKING_NOT_ENOUGH_FONDS":
			errorMessage = getString("NOT_ENOUGHT_FOUNDS");
			break;
		case "BANKING_PURCHASE_QTY_EXCEED":
			errorMessage = getString("PURCHASE_QTY_EXCEED");
			break;
		default:
			isAlertShow = false;
			break;

		}
		if( isAlertShow )
		NGUI_CreatePopup.instance.CreatePopup(getString("POP_UP_TITLE_PURCHASE_ERR")
		                                       ,errorMessage
		                                       ,new string[]{	getString("POP_UP_BUTTON_OK") }
		                                       ,new float[]{}
		                                       ,new Action[]{}
			);
    }

    private void GotStoreItems( ErrorWrapper error, Dictionary<string,StoreItem> map )
    {
        Debug.Log("BankPanelManager::GotStoreItems " + error.IsSuccess);
        // On failure storeItems keeps its previous value, null after Awake, yet listeners are
        // still called, so they must cope with a missing map.
        if (error.IsSuccess)
        {
            storeItems = map;
        }
        _itemsLoaded.All(callback =>
        {
            if (callback != null)
                callback();
            return true;
        });	
    }



    /// <summary>
    /// Returns -1 when the map has not arrived or lacks the key, so -1 cannot be told apart from a
    /// missing product.
    /// </summary>
    public static int getDiamondPrice( string pID )
    {
        if ( storeItems == null )
            return -1;

        if ( !storeItems.ContainsKey( pID ) )
            return -1;

        StoreItem item = storeItems[ pID ];
        return item.price;
	}
	public static int getItemFlag( string pID )
	{
		if ( storeItems == null )
			return -1;
		
        if ( !storeItems.ContainsKey( pID ) )
			return -1;
		
        StoreItem item = storeItems[ pID ];
		return item.flag;
	}

    public void UpdateDiamonds( )
	{
		// Offline mode never asks for the balance, so m_totalDimes keeps whatever it held before.
		if( AISelectGameMode.Instance.IsOffline )
			return;

		WrapperManager.Instance.STORE_MANAGER.BankBallance( (errBalance, storeBalance) => {
			if( errBalance.IsSuccess )
			{
                m_totalDimes = (long)storeBalance.diamonds;
                KontagentBinding.customEvent("SUCCESS", cost_in_diamonds.ToString(), new string[] { "PURCHASES", "RECEIVED_DIAMONDS" });
			}
            else
            {
                Debug.LogError(errBalance.ErrorMessage );
            }
		});
	}
		

    // funcs ==============================================

	void Start()
	{
        // Opens the shop when the left-menu shop button fires.
        DelegateManager.AddDelegate<Action>(LeftMenuButtons.onShopButtonWasPushed, show);
	}


    public void show()
    {
        // A second show while a window exists does nothing, not even a balance refresh.
        if (bankWindowInstance != null)
            return;
        
        if( bankWindowParent != null && bankWindowPrefab != null )
        {
            bankWindowInstance = NGUITools.AddChild( bankWindowParent, bankWindowPrefab );
        }

		bankPanelWindow = bankWindowInstance.GetComponent<BankPanelWindow>( );  
        UpdateDiamonds();
    }
	
	public List<RawItem> getItems( )
    {
        return items;
    }


	public void reloadPurchases()
    {
        purchases.startDownloading( );
    }
	
	public void hide()
    {
        destroyWindowFlag = true;
        reloadPurchasesFlag = false;
    }

	public static long getTotalDimes( )
    {
		return m_totalDimes;
	}

	public static string GetTotalDiamonds( )
	{
		// Spaces are inserted every three digits from the right, working leftwards so earlier
		// positions stay valid. 1234567 gives "1 234 567". Values of three digits or fewer are
		// unchanged.
		string pattern = m_totalDimes.ToString( );
		for( int i=
            ( pattern.Length - 3 ); 
            i>0 ; 
            i-=3){
			pattern = pattern.Insert(i, " ");
		}
		return pattern;
	}

    void Update()
    {
        // Polls the purchase downloader every frame; its return value drives processPhases.
        int phase = purchases.processMe();

        processPhases(phase);
    }

    void LateUpdate()
    {
        if (destroyWindowFlag && bankWindowInstance != null)
        {
            Destroy(bankWindowInstance);
            destroyWindowFlag = false;
        }
    }

    void processPhases( int phase )
    {
		
		// The dot counter steps once per 0.35 s of accumulated frame time and runs 0, 1, 2, 3, 0.
		// Resetting to 0 drops any overshoot.
		aTimeCount+=Time.deltaTime;
		if(aTimeCount>0.35f){
			aTimeCount = 0;
			if(dots>=3)
				dots = 0;
			else
				dots++;
		}
		string dot_buffer = string.Empty;
		for(int i = 0; i<dots; i ++)
			dot_buffer+=".";
		
        // Phase codes other than 0, 10, 20 and 40 are ignored.
        switch( phase  )
		{
		case 0:
			break;
		case 10:			// end of process
			reloadPurchasesFlag = false;
			break;
		case 40:			// now restore purchases in progress
			reloadPurchasesFlag = true;
			purchases.sleep();
			break;
		case 20:			// now getting products lising( Info for Java )
            reloadPurchasesFlag = false;
			items = purchases.getProductsList( pFilter );
			break;
		}
        
	}

	public void close()
    {
		hide();
		reloadPurchasesFlag = false;
	}

	public bool getSold( string id )
	{
		// The answer comes from RawItem.getSold, which re-reads the store manager's bought flags
		// on each call.
		RawItem item = items.Find( i => i.objectID == id );
		return item.getSold();
	}

    public void purchaseInApp( string productId, float _price, int _diamonds, CallbackWrapper.DelBool callback = null )
    {
        if (!m_bPurchaseCompleted)
            return;

        // Items whose bought flag is already set stop here. Diamond bundles always pass, because
        // setSold reports them as unsold.
        RawItem item = items.Find(i => i.objectID == productId);
        if (!item.getSold())
        {
            item.setSold();
        }
        else return;
		
		productID = productId;
		Debug.Log("Buying: " + productId + ", Price = " + _price.ToString() + "$, Diamonds = " + _diamonds.ToString());
		// Closed before either branch, so the app-store and in-game paths both hold the gate until
		// their reply arrives.
		m_bPurchaseCompleted = false;

        // productId is the uppercase key without the prefix, so diamond bundles and the premium
        // pack are paid in real money. Everything else is paid with diamonds.
        if( productId.Contains("DIAMONDS") || productId == StoreKeys.INAPP_PremiumPack )
        {
            cost_in_dollars = (int)_price;
            // A price of 2.5 gives 2 dollars and 250 cents.
            cost_in_cents = (int)(_price * 100f);
            PurchaseViaAppstore(productId);
        }
        else
        {
            // Button labels and actions pair up by position: the first action belongs to No, the
            // second to Yes.
            NGUI_CreatePopup.instance.CreatePopup(getString("POP_UP_TITLE_GAME_SHOP")
                                                  , string.Format(getString("POP_UP_TEXT_WYL_PURCHASE_D"), item.itemTitle, getDiamondPrice(productID).ToString())
                                                  , new string[] { getString("POP_UP_BUTTON_NO"), getString("POP_UP_BUTTON_YES") }
                                                  , new float[] { }
                                                  , new Action[] {
                                                      () => {
                                                          // No reopens the gate, refreshes features and
                                                          // reports false with a fresh ErrorWrapper.
                                                          m_bPurchaseCompleted = true;
                                                          UpdateFeatures();
                                                          if( callback != null )
                                                              callback( new ErrorWrapper(), false );
                                                      },
                                                      () => {
                                                          // Yes keeps the gate closed until the Buy reply
                                                          // reopens it.
                                                          cost_in_diamonds = _diamonds;
                                                          PurchaseViaIngame( productId, callback );
                                                      }
                                                  });
        }
    }

	public void PurchaseViaAppstore(string productId)
	{
		// Stays true while the store dialog is up; PurchResult clears it.
		LoginScreen.Instance.bIsPermissionAsking = true;

		// The premium pack is bought as non-consumable and everything else as consumable. Either
		// way the prefix is added back and the id passed through CorrectPIDForStore.
		if( productId == (StoreKeys.INAPP_PremiumPack) )
        {
             IAP.purchaseNonconsumableProduct( CorrectPIDForStore( StoreKeys.prefix + productId ), this.PurchResult );
        }
        else
        {
            IAP.purchaseConsumableProduct( CorrectPIDForStore( StoreKeys.prefix + productId ), this.PurchResult );
        }
    }

    public static string CorrectPIDForStore( string pid )
    {
        // On Android "android_INAPP_UPGRADE_PREMIUMPACK" becomes
        // "android_inapp_upgrade_premiumpack"; other platforms keep the id as it is.
        if (Application.platform == RuntimePlatform.Android)
            pid = pid.ToLower();
        return pid;
    }
    public static string[] CorrectPIDForStore(string[] pids)
    {
        // Builds a new array and leaves pids unchanged.
        string[] ret = new string[pids.Length];
        for (int i = 0; i < pids.Length; ++i)
            ret[i] = CorrectPIDForStore(pids[i]);
        return ret;
    }

    protected void PurchResult( bool val, string error )
    {
        LoginScreen.Instance.bIsPermissionAsking = false;

        // The gate reopens and features refresh on success and failure alike; only success records
        // revenue and marks the item.
        m_bPurchaseCompleted = true;
        UpdateFeatures();

        if (val)
        {
            KontagentBinding.revenueTracking(cost_in_cents, null);
            setItemSold(productID);
        }
        else
        {
            Debug.LogError( "In-App Purchases Error");
        }
	}

	public void PurchaseViaIngame(string productId, CallbackWrapper.DelBool callback = null)
	{
        Debug.Log("PurchaseViaIngame " + productId );

        // The reply reopens the gate and refreshes features before checking the result, so a
        // failed purchase also unblocks the next one.
        WrapperManager.Instance.STORE_MANAGER.Buy( productId, ( errors ) =>
        {
        	m_bPurchaseCompleted = true;
        	UpdateFeatures();			// update all info
        	if( errors.IsSuccess )
            {
                KontagentBinding.customEvent("BOUGHT", cost_in_cents.ToString(), new string[] { "PURCHASES", productID });
        		NGUI_CreatePopup.instance.CreatePopup(getString("POP_UP_TITLE_INGAME_PURCH")
        		                                      ,getString("POP_UP_TEXT_PRODUCT_PURCH_SUCCESSS")
        		                                      ,new string[]{	getString("POP_UP_BUTTON_OK") }
        		                                      ,new float[]{}
        		                                      ,new Action[]{}
        			);
        		setItemSold( productID );
        		UpdateDiamonds( );
                if( callback != null )
                    callback( new ErrorWrapper(), true );
            }
        	else
        	{
                KontagentBinding.customEvent("ERROR", cost_in_cents.ToString(), new string[] { "PURCHASES", productID });
                string code = errors.ErrorMessage;
        		// The same two codes are localized as in PurchaseFailedEvent, but here any other
        		// code is still shown, as the raw message text.
        		switch( code )
        		{
        		case "BANKING_NOT_ENOUGH_FONDS":
        			code = getString("NOT_ENOUGHT_FOUNDS");
        			break;
        		case "BANKING_PURCHASE_QTY_EXCEED":
        			code = getString("PURCHASE_QTY_EXCEED");
        			break;
        		}
        		NGUI_CreatePopup.instance.CreatePopup(getString("POP_UP_TITLE_PURCHASE_ERR")
        		                                      ,code
        		                                      ,new string[]{	getString("POP_UP_BUTTON_OK") }
        		                                      ,new float[]{}
        			,new Action[]{}
        			);
                if( callback != null )
                    callback( errors, false );
        	}
        }, 1);
    }

    private void setItemSold(string prodID)
    {
		// Ids containing "DIAMONDS" are never marked, so bundles stay buyable.
		if( prodID.Contains("DIAMONDS") )
			return;
		
        // find suitable item
        for (int i = 0; i < items.Count; i++)
        {
            if (items[i].objectID == prodID)
            {
                items[i].setSold();
                break;
            }
        }

        // The open window, if any, is told too, so its display follows the item list.
        if( null != bankWindowInstance )
        {
            bankWindowInstance.GetComponent<BankPanelWindow>().setItemSold(prodID);
        }
    }

    /**
     * Not the best way to get a sold icon. But temporary. We need to use the UI-System instead of this...
     */
    public GameObject getPIDIcon( string id ){
        int index = -1;
        // id must be the uppercase key without the prefix. The comparison is case-sensitive, and
        // the first match in productIds wins.
        id = StoreKeys.prefix + id;
        for( int i=0; i<productIds.Length && index < 0; i++ ){
            if( id == productIds[i] )
                index = i;
        }

        GameObject raw = null;
        // An index of -1 falls through to PID_UNDEFINED and returns null.
        switch( index ){
		case PID_UNDEFINED:
			break;
		case PID_10DIMES:
			raw = pic10Dimes;
			break;
		case PID_50DIMES:
			raw = pic50Dimes;
			break;
		case PID_200DIMES:
			raw = pic200Dimes;
			break;
		case PID_500DIMES:
			raw = pic500Dimes;
			break;
		case PID_2000DIMES:
			raw = pic2000Dimes;
			break;
		case PID_10000DIMES:
			raw = pic10000Dimes;
			break;
            // permament
        case PID_PINEAPPLE:
            raw = picPineallpe;
            break;
        case PID_NOADS:
            raw = picNoAds;
            break;
        case PID_CRISSCROSS:
            raw = picCrissCross;
            break;
        case PID_4COLDESK:
            raw = pic4ColDesc;
            break;
        case PID_OPPSTAT:
            raw = picPlayerStat;
            break;
        case PID_FANLAND:
            raw = picFanLand;
            break;
        case PID_FELTCOLOR:
            raw = picFeltColor;
            break;
        case PID_ALLINDESK:
            raw = picAllinDeck;
            break;
        case PID_34HANDED:
            raw = pic34Handed;
            break;
        }
        return raw;
    }


    /// <summary>
    /// Same search as getPIDIcon. RawItem uses it to fill indexID, and it returns -1 when the id is
    /// absent.
    /// </summary>
    public int getProductIndex(string id)
    {
        int index = -1;
        id = StoreKeys.prefix + id;
        for (int i = 0; i < productIds.Length && index < 0; i++)
        {
            if ( id == productIds[i] )
                index = i;
        }
        return index;
    }

    public GameObject getSOLDIcon( )
    {
        return picSold;
    }
}
