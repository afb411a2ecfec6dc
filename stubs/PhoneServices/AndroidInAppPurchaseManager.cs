// Stand-in for the phone-services plug-in's Google Play billing (global namespace): AndroidInAppPurchaseManager,
// BillingResult, GooglePurchaseTemplate, AndroidInventory. The store connects but nothing can be paid for:
// purchases are cancelled and only a test's AndroidInAppPurchaseManager.TestMarkPurchased marks a product bought.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GooglePurchaseTemplate
{
    public GooglePurchaseTemplate(string sku) { SKU = sku; }

    public string SKU { get; private set; }
}

public class BillingResult
{
    // Google Play billing response codes.
    internal const int kOk = 0, kUserCanceled = 1, kDeveloperError = 5, kItemAlreadyOwned = 7;

    public BillingResult(int responseCode, string responseMessage, GooglePurchaseTemplate purchaseInfo = null)
    {
        response = responseCode;
        message = responseMessage;
        purchase = purchaseInfo;
    }

    public int response { get; private set; }
    public string message { get; private set; }
    public GooglePurchaseTemplate purchase { get; private set; }
    public bool isSuccess { get { return response == kOk; } }
}

public class AndroidInventory
{
    internal readonly HashSet<string> mOwned = new HashSet<string>();

    public bool IsProductPurchased(string sku) { return mOwned.Contains(sku); }
}

public class AndroidInAppPurchaseManager : SA_Singleton<AndroidInAppPurchaseManager>
{
    public static event Action<BillingResult> ActionProductPurchased;
    public static event Action<BillingResult> ActionProductConsumed;
    public static event Action<BillingResult> ActionBillingSetupFinished;
    public static event Action<BillingResult> ActionRetrieveProducsFinished;

    static AndroidInAppPurchaseManager()
    {
        // A new start in the same process begins without the last one's listeners.
        PlayerRuntime.Resetting += () => { ActionProductPurchased = null; ActionProductConsumed = null; ActionBillingSetupFinished = null; ActionRetrieveProducsFinished = null; };
    }

    private readonly AndroidInventory mInventory = new AndroidInventory();
    private bool mConnected;

    public AndroidInventory inventory { get { return mInventory; } }

    /// <summary>For tests only: marks a product as bought (as if paid for on another device).</summary>
    public static void TestMarkPurchased(string sku)
    {
        Instance.mInventory.mOwned.Add(sku);
        PlayerRuntime.Print("billing: " + sku + " marked purchased by a test");
    }

    public void loadStore()
    {
        PlayerRuntime.Print("billing: connecting to the store");
        PluginQueue.Post(this, () =>
        {
            mConnected = true;
            PlayerRuntime.Print("billing: store connected");
            Raise(ActionBillingSetupFinished, new BillingResult(BillingResult.kOk, "Setup successful"));
        });
    }

    public void retrieveProducDetails()
    {
        PlayerRuntime.Print("billing: retrieving products");
        PluginQueue.Post(this, () =>
        {
            PlayerRuntime.Print(mConnected ? "billing: products retrieved, owned: " + (mInventory.mOwned.Count > 0 ? string.Join(", ", mInventory.mOwned) : "none")
                : "billing: products not retrieved, store not connected");
            Raise(ActionRetrieveProducsFinished, mConnected ? new BillingResult(BillingResult.kOk, "Products retrieved")
                : new BillingResult(BillingResult.kDeveloperError, "Store not connected"));
        });
    }

    /// <summary>Never paid on this machine: the purchase is cancelled (or refused when already owned).</summary>
    public void purchase(string sku)
    {
        PlayerRuntime.Print("billing: purchase " + sku);
        PluginQueue.Post(this, () =>
        {
            bool owned = mInventory.IsProductPurchased(sku);
            PlayerRuntime.Print("billing: purchase " + sku + (owned ? " refused, already owned" : " cancelled, no payment"));
            Raise(ActionProductPurchased, new BillingResult(owned ? BillingResult.kItemAlreadyOwned : mConnected ? BillingResult.kUserCanceled : BillingResult.kDeveloperError,
                owned ? "Item already owned" : mConnected ? "User canceled" : "Store not connected", new GooglePurchaseTemplate(sku)));
        });
    }

    private static void Raise(Action<BillingResult> handlers, BillingResult result)
    {
        if (handlers != null) handlers(result);
    }
}
