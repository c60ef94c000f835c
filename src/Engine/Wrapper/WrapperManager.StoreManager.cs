/*
 * Forwards store requests to the shared Wrapper instance, wrapping each delegate in a new
 * CallbackWrapper. These requests cover topping up the bank, reading the balance, buying, and
 * listing items and bought features. It also exposes that instance's item table and bought
 * features.
 */
using System.Collections.Generic;

namespace Engine.Wrapper
{
	public class StoreManager
	{
		public StoreManager ()
		{
		}
		
		public void AddBank(long val, GooglePurchase purchase, RawItem ri, CallbackWrapper.DelBool callback) {
			Debug.LogDevice("2");
			Wrapper.Instance.Call_AddBank(val, purchase, ri, new CallbackWrapper(callback));
		}
		
		public void BankBallance(CallbackWrapper.DelStorebalance callback) {
			Wrapper.Instance.Call_BankBallance(new CallbackWrapper(callback));
		}
		
		/// <summary>
		/// quantity defaults to 1 and is forwarded unchanged.
		/// </summary>
		public void Buy(string itemName, CallbackWrapper.DelNoParam callback, int quantity = 1) {
			Wrapper.Instance.Call_Buy(itemName, new CallbackWrapper(callback), quantity);
		}
		
		public void GetStoreItems(CallbackWrapper.DelStorageItems callback) {
			// Store items are requested through Call_Features.
			Wrapper.Instance.Call_Features(new CallbackWrapper(callback));
		}
		
		public void GetBoughtFeatures(CallbackWrapper.DelBoughtFeatures callback) {
			Wrapper.Instance.Call_GetBoughtFeatures(new CallbackWrapper(callback));
		}
		
		public Dictionary<string, StoreItem> ITEMS {
			// ITEMS and BOUGHT read Wrapper.Instance on every access; this class stores nothing
			// itself.
			get { return Wrapper.Instance.ITEMS; }
		}
		
		public BoughtFeatures BOUGHT {
			get { return Wrapper.Instance.BOUGHT; }
		}
	}
}
