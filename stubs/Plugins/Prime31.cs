// Stand-in for Prime31 In-App Billing (IAP, GoogleIAB, GoogleIABManager). Billing is not rebuilt: products are listed, nothing is ever paid.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class IAP
{
    private const string NotAvailable = "purchase not available";

    public static List<GooglePurchase> androidPurchasedItems = new List<GooglePurchase>();

    public static void init(string androidPublicKey)
    {
    }

    // Answers at once with one product per asked id (the Android ids on Android, else the iOS ids),
    // priced as a store shows it, with the currency sign.
    public static void requestProductData(string[] iosProductIdentifiers, string[] androidSkus, Action<List<IAPProduct>> completionHandler)
    {
        string[] ids = Application.platform == RuntimePlatform.Android ? androidSkus : iosProductIdentifiers;
        List<IAPProduct> products = new List<IAPProduct>();
        foreach (string id in ids)
            products.Add(new IAPProduct { productId = id, title = id, price = "$0.99", currencyCode = "USD" });
        completionHandler(products);
    }

    public static void purchaseConsumableProduct(string productId, Action<bool, string> completionHandler)
    {
        completionHandler(false, NotAvailable);
    }

    public static void purchaseNonconsumableProduct(string productId, Action<bool, string> completionHandler)
    {
        completionHandler(false, NotAvailable);
    }
}

public class IAPProduct
{
    public string productId;
    public string title;
    public string price;
    public string currencyCode;
}

public class GooglePurchase
{
    public enum GooglePurchaseState
    {
        Purchased,
        Canceled,
        Refunded
    }

    public string productId;
    public string orderId;
    public string signature;
    public GooglePurchaseState purchaseState;

    public override string ToString()
    {
        return string.Format("<GooglePurchase> productId: {0}, orderId: {1}, purchaseState: {2}, signature: {3}",
            productId, orderId, purchaseState, signature);
    }
}

public static class GoogleIAB
{
    // Nothing is ever owned, so there is nothing to consume.
    public static void consumeProduct(string sku)
    {
        GoogleIABManager.RaiseConsumePurchaseFailed("item not owned: " + sku);
    }
}

public static class GoogleIABManager
{
#pragma warning disable 0067
    public static event Action<string> billingNotSupportedEvent;
    public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
    public static event Action<GooglePurchase> purchaseSucceededEvent;
    public static event Action<string, int> purchaseFailedEvent;
    public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
#pragma warning restore 0067
    public static event Action<string> consumePurchaseFailedEvent;

    internal static void RaiseConsumePurchaseFailed(string error)
    {
        if (consumePurchaseFailedEvent != null)
            consumePurchaseFailedEvent(error);
    }
}
