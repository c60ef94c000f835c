/*
 * Static helpers for ads and purchase offers: one counts calls in PlayerPrefs to decide when to
 * cache a Chartboost interstitial, and two fetch store items and then show a localized yes/no
 * popup whose buttons start a purchase.
 */
using ChartboostSDK;
using Engine.Wrapper;
using System;
using System.Collections.Generic;
using UnityEngine;

public static class ShowAD
{
	private static Engine.Wrapper.CallbackWrapper.DelStorageItems _getAllProductsCallback;
	private static System.Action _yesButtonForUpgradePremium;
	private static System.Action _noButtonForUpgradePremium;

	public static void LoadAndShow()
	{
		int showAdMaxCount = PlayerPrefs.GetInt( "AD.showAdEachN", 3 );
		int showAdCurrent = PlayerPrefs.GetInt( "AD.showAdCurrent", 0 );
		// With the defaults, calls one to three see counts 0 to 2; the fourth call, at count 3, is
		// the first to cache.
		if ( showAdCurrent >= showAdMaxCount )
		{
			Chartboost.cacheInterstitial( CBLocation.Default );
		}
		++showAdCurrent;
		PlayerPrefs.SetInt( "AD.showAdCurrent", showAdCurrent );
	}
	
	public static void ProposeFeature_INAPP_UPGRADE_PREMIUMPACK()
	{
		if ( Engine.Wrapper.Wrapper.Instance.BOUGHT.premium ) return;
		
		int loginCount = PlayerPrefs.GetInt( "loginCount#last" );
		// Offers only at exactly three logins or at later counts divisible by five: 3, 5, 10 and
		// 15 offer, while 4 and 6 do not.
		if ( loginCount <= 3 )
		{
			if ( loginCount != 3 ) return;
		}
		else
		{
			loginCount %= 5;
			if ( loginCount != 0 ) return;
		}
		
		WrapperManager.Instance.STORE_MANAGER.GetStoreItems( delegate( ErrorWrapper error, Dictionary<string, StoreItem> map )
		                                                    {
			NGUI_CreatePopup.instance.CreatePopup(
				string.Empty,
				getString( "POP_UP_TEXT_UPGRADE_PREMIUM_VS" ),
				new string[] { getString( "POP_UP_BUTTON_YES" ), getString( "POP_UP_BUTTON_NO" ) },
				new float[] {},
				new System.Action[] { delegate() { BankPanelManager.instance.PurchaseViaAppstore( "INAPP_UPGRADE_PREMIUMPACK" ); },
					delegate() { } } );
		} );
	}
	
	private static string getString( string mask )
	{
		return Localization.instance.Get( mask );
	}
		
	public static void ProposeFeature( string productId, Engine.Wrapper.CallbackWrapper.DelBool callback )
	{
		WrapperManager.Instance.STORE_MANAGER.GetStoreItems( delegate( ErrorWrapper error, Dictionary<string, StoreItem> map )
		{
			// productId must be a key of the returned map, since the Dictionary indexer throws
			// otherwise.
			StoreItem item = map[productId];
			// Actions pair with labels by index: Yes buys in-game and reports through callback, No
			// reports false with a new ErrorWrapper.
			NGUI_CreatePopup.instance.CreatePopup(
				string.Empty,
				string.Format( getString( "POP_UP_TEXT_PURCHASE" ), item.title, item.price ),
				new string[] { getString( "POP_UP_BUTTON_YES" ), getString( "POP_UP_BUTTON_NO" ) },
				new float[] {},
				new System.Action[] { delegate() { BankPanelManager.instance.PurchaseViaIngame( productId, callback ); },
									delegate() { callback( new Engine.Wrapper.ErrorWrapper(), false ); } } );
		} );
	}
}
