/*
 * Loads the store's product list with retries and hands it out filtered and sorted.
 * startDownloading arms a timer and enters the run phase. An owner must then keep calling
 * processMe, which advances the timer by the frame time; when the timer expires, it doubles the
 * wait and starts tryDownload as a coroutine on BankPanelManager. The request callback stores the
 * products, sets the currency symbol and sends any pending Android purchases to the server.
 * getProductsList returns the result once and puts the loader back to sleep.
 */
using UnityEngine;
using Engine;
using Engine.Wrapper;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System;

public class IAPMan : IProcessable {
	public const int	PHASE_SLEEP = 0;
	public const int	PHASE_RUN	= 10;
	public const int	PHASE_SUCCESS = 20;
	public const int	PHASE_FAIL	= 40;

	private const int	MAX_ATTEMPTS		= 5;
	private const int	UNITYEDITOR_ATTEMPTS = 1;
	private const float	INITIAL_PAUSE_TIME	= 1f;
	
	int					loadingAttempts;

	float				timeCounter;
	float				nextAttemptTime;
	
	bool				downloadSuccessfull;

	List<RawItem>		container;

	int					phase;
	
	public IAPMan() {
		phase = PHASE_SLEEP;
	}
	// IProcessable
	public int processMe() {
		// Returns the phase so the caller can poll for PHASE_SUCCESS or PHASE_FAIL. Only PHASE_RUN
		// does any work.
		switch (phase) {
				case PHASE_SLEEP:	{}									break;
				case PHASE_RUN:		{ processRun();	}					break;
				case PHASE_SUCCESS:	{ }									break;
				case PHASE_FAIL:	{ }									break;
		}
		
		return phase;
	}
	private void processRun() {
		// The request callback sets this flag, possibly frames after the launch. It is checked
		// first so no new attempt starts once data has arrived.
		if (downloadSuccessfull) {
			phase = PHASE_SUCCESS;
			return;
		}

		timeCounter += Time.deltaTime;
		if (timeCounter >= nextAttemptTime) {
			// Example with the initial 1 s pause: attempts start about 1, 3, 7, 15 and 31 seconds
			// after startDownloading. The launch at 63 s finds five attempts used and sets
			// PHASE_FAIL.
			resetTimer(nextAttemptTime*2);
			BankPanelManager.instance.StartCoroutine(tryDownload());
		}
	}
	private void resetTimer(float nextTime) {
		timeCounter	= 0f;
		nextAttemptTime = nextTime;
	}

    private string GetStringAsBytes(string str)
    {
        string res = string.Empty;
        foreach(char c in str)
        {
            res += System.Convert.ToString((int)c) + "_";
        }

        return res;
    }
	private IEnumerator tryDownload() {
		if (loadingAttempts >= MAX_ATTEMPTS) {
			phase = PHASE_FAIL;
			yield break;
		}

		loadingAttempts += 1;

		Debug.Log("try Download = " + loadingAttempts);
		try {
            string[] androidPids = BankPanelManager.CorrectPIDForStore(BankPanelManager.productIds);
            IAP.requestProductData(BankPanelManager.productIds, androidPids, delegate(List<IAPProduct> productList) {
                // Several attempts may answer. Only the first non-null product list is used; a
                // null list leaves the flag unset.
                if (!downloadSuccessfull) {
					if (productList != null) {
						if (productList.Count > 0)
                        {
							// The currency code comes from the first product only and is left
							// unchanged when the list is empty.
							CurrencyWrapper.SetCurencySymbol(productList[0].currencyCode);

						}
						downloadSuccessfull = true;
						container = new List<RawItem>();
						foreach (IAPProduct itm in productList) {
							container.Add(new RawItem(itm.title, itm.price, itm.productId, itm.currencyCode));

						}

						// Проверяем не обломались ли какие-то покупки
						
                        foreach(GooglePurchase purch in IAP.androidPurchasedItems)
                        {
                            Debug.LogDevice("-?! Going to send purchase to game-in server: " + purch.productId);
                            // gotProductData is null when no loaded product matches the purchase's
                            // cleared key. It is still passed to AddBank.
                            RawItem gotProductData = container.FirstOrDefault(itm=> itm.objectID == StoreKeys.GetClearKey(purch.productId));
                            WrapperManager.Instance.STORE_MANAGER.AddBank(0L, purch, gotProductData, delegate(ErrorWrapper err, bool _bVal)
                            {
                                Debug.LogDevice("-?! Say purchase is consume!");
                                BankPanelManager.instance.UpdateDiamonds();
                                // The callback refreshes diamonds and consumes the purchase
                                // whatever err value it receives.
                                GoogleIAB.consumeProduct(purch.productId);

                            });
                        }
					}
				}
			});

		} catch (Exception e) {
            // Exceptions thrown while building or sending the request show a popup. The attempt
            // still counts toward MAX_ATTEMPTS, since the counter was already incremented.
            NGUI_CreatePopup.instance.CreatePopup("Exception: IAPMan", "" + e.Message, "OK");
		}
	}
	
	public void startDownloading() {
		IAP.init("YOUR_GOOGLE_PLAY_PUBLIC_KEY");
		downloadSuccessfull = false;
		loadingAttempts	= 0;
		phase = PHASE_RUN;
		resetTimer(INITIAL_PAUSE_TIME);
	}

	/// <summary>
	/// Returns null unless loading succeeded. A successful call puts the loader to sleep, so later
	/// calls also return null until a new download succeeds.
	/// </summary>
	public List<RawItem> getProductsList(PurchaseFilter pF) {
		if (phase == PHASE_SUCCESS) {
			sleep();		
			List<RawItem> newList = new List<RawItem>();
			foreach (RawItem itm in container) {
				if (pF.getFilter(itm.objectID)) {
					newList.Add(itm);
				}
			}
			// OrderBy is a stable sort, so products with equal indexID keep their loaded order.
			IOrderedEnumerable<RawItem> tmp = newList.OrderBy(n => n.indexID);
			return tmp.ToList();
		}
		return null;
	}
	public int getAttempt() {
		return loadingAttempts;
	}
	public void sleep() {
		phase = PHASE_SLEEP;
	}
}


/// <summary>
/// Every category defaults to shown. Clearing a flag drops that category's products from
/// getProductsList.
/// </summary>
[Serializable]
public class PurchaseFilter {
	public bool					showDiamonds	= true;
	public bool					showPineapple	= true;
	public bool					showNoAds		= true;

	public bool					show4ColDesk	= true;
	public bool					showAllinDesk	= true;
	public bool					showCrissCross	= true;
	public bool					showOppStats	= true;
	public bool					showFanLand		= true;
	public bool					showFeltColor	= true;
	public bool					show34Handed	= true;

	public bool getFilter(string item)
	{
		bool ret = false;
		// Ids not listed here return false and are dropped. All six diamond bundles share the
		// showDiamonds flag.
		switch (item) {
			case "OFC_INAPP_BUNDLE_DIAMONDS_10":
            case "OFC_INAPP_BUNDLE_DIAMONDS_50":
            case "OFC_INAPP_BUNDLE_DIAMONDS_200":
            case "OFC_INAPP_BUNDLE_DIAMONDS_500":
            case "OFC_INAPP_BUNDLE_DIAMONDS_2000":
            case "OFC_INAPP_BUNDLE_DIAMONDS_10000":
				ret = showDiamonds;
				break;
			case "INAPP_UPGRADE_PINEAPPLE":
				ret = showPineapple;
				break;
			case "INAPP_UPGRADE_PREMIUMPACK":
				ret = showNoAds;
				break;
			case "INAPP_UPGRADE_CRISSCROSS":
				ret = showCrissCross;
				break;

			case "INAPP_UPGRADE_OPPONENTSTAT":
				ret = showOppStats;
				break;
			case "INAPP_UPGRADE_FANTASYLAND":
				ret = showFanLand;
				break;
			case "INAPP_UPGRADE_FOURCOLORDECK":
				ret = show4ColDesk;
				break;
			case "INAPP_UPGRADE_ALLINDECK":
				ret = showAllinDesk;
				break;
			case "INAPP_UPGRADE_FELTCOLOR":
				ret = showFeltColor;
				break;
			case "INAPP_UPGRADE_THREEFOURPLAYERS":
				ret = show34Handed;
				break;
		}
		return ret;
	}
}
