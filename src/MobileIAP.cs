using System;
using UnityEngine;

public class MobileIAP
{
	#region In-App Purchases Constants
	// Android IAP - Google Checkout
	public static String IAP_PRODUCT1 = "product1";
	#endregion

	#region Setup and Clean up
	public void Init()
	{
		// These handlers stay attached for the object's lifetime; only setup unhooks itself.
		AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;
		AndroidInAppPurchaseManager.ActionProductConsumed += OnProductConsumed;
		AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingConnected;
		SA_Singleton<AndroidInAppPurchaseManager>.instance.loadStore();
	}
	#endregion

	#region Events
	private void OnBillingConnected(BillingResult result)
	{
		// Setup fires once per Init, so the handler detaches itself.
		AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;
		if (result.isSuccess)
		{
			// Store connection is Successful. Next we loading product and customer purchasing details
			SA_Singleton<AndroidInAppPurchaseManager>.instance.retrieveProducDetails();
			// Hooked after the request is made; it relies on the result arriving asynchronously.
			AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetrieveProductsFinished;
		}
		else
		{
			// Error returned from store.
			// Use result.response to determine the specific error
			// Common errors include:
			// BILLING_RESPONSE_RESULT_DEVELOPER_ERROR - The app attempted to purchase a product without first connecting to the service, or with an empty SKU.
			// BILLING_RESPONSE_RESULT_ERROR - Fatal error during the API action. (eg. PlayStore is not loaded on the phone current logged account)
			// BILLING_RESPONSE_RESULT_SERVICE_UNAVAILABLE - The billing service is unavailable on the device.
		}
		Dbg.Log("Connection Response" + result.response.ToString() + " " + result.message);
	}

	private void OnProductPurchased(BillingResult result)
	{
		if (result.isSuccess)
		{
			// To find a product use result.purchase.SKU;
			if (string.Compare(result.purchase.SKU, IAP_PRODUCT1, true) == 0)
			{
			}
		}
		else
		{
			// Error returned from store.
			// Use result.response to determine the specific error
			// Common errors include:
			// BILLING_RESPONSE_RESULT_ERROR - Fatal error during the API action. (eg. Trying to purchase already purchased item)
			// BILLING_RESPONSE_RESULT_DEVELOPER_ERROR - Failure to purchase since item is already owned
			// BILLING_RESPONSE_RESULT_USER_CANCELED - Transaction was canceled by user
			// BILLING_RESPONSE_RESULT_ITEM_UNAVAILABLE - Requested product is not available for purchase
		}
		Dbg.Log("Purchased Response: " + result.response.ToString() + " " + result.message);
	}

	// Event fires whenever consumption is completed
	private void OnProductConsumed(BillingResult result)
	{
	}
	#endregion

	#region Callbacks
	/// <summary>
	/// Unhooks only on success, so a failed retrieval leaves it attached for a retry.
	/// </summary>
	private void OnRetrieveProductsFinished (BillingResult result)
	{
		if (result.isSuccess)
		{
			// Products and all users purchase details are retrieved
			AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetrieveProductsFinished;

			if(SA_Singleton<AndroidInAppPurchaseManager>.instance.inventory.IsProductPurchased(IAP_PRODUCT1))
			{
				// player owns the product
			}
		}
		else
		{
			// Error returned from store.
			// Use result.response to determine the specific error
			// Common errors include:
			// BILLING_RESPONSE_RESULT_DEVELOPER_ERROR - The app attempted to query products without first connecting to the service, or with an empty SKU.
			// BILLING_RESPONSE_RESULT_ERROR - Fatal error during the API action.
			// BILLING_RESPONSE_RESULT_SERVICE_UNAVAILABLE - The billing service is unavailable on the device.
		}
		Dbg.Log("Connection Response: " + result.response.ToString() + " " + result.message);
	}
	#endregion
}
