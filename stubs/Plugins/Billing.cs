// Stand-in for the in-app billing plug-in. There is no store here: products have no localized
// price, and every purchase answers unpaid. Only a test's own call to MarkPaid lets one purchase
// of a product go through.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UM_InAppProduct
{
    public string LocalizedPrice = "";
    public float ActualPrice;
    public string CurrencyCode = "";
}

public class UM_InAppPurchaseManager : SA_Singleton<UM_InAppPurchaseManager>
{
    readonly HashSet<string> paid = new HashSet<string>();

    public UM_InAppProduct GetProductById(string id)
    {
        return new UM_InAppProduct();
    }

    public void Purchase(string productId, Action<bool> onResult)
    {
        bool isPaid = paid.Remove(productId);
        Debug.Log("Purchase " + productId + ": " + (isPaid ? "paid" : "not paid"));
        onResult(isPaid);
    }

    public void RestorePurchases()
    {
        Debug.Log("Restore purchases: nothing to restore");
    }

    /// <summary>For tests only: the next purchase of this product is paid.</summary>
    public void MarkPaid(string productId)
    {
        paid.Add(productId);
    }
}
