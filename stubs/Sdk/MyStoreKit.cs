// Stands in for the App Store purchase plugin (MyStoreKit): payments may be asked for, but no purchase goes through.
using System;

#pragma warning disable 67
public static class MyStoreKit
{
	// Arguments: the transaction text ("identifier|receipt"); (identifier, error text); the product list.
	public static event Action<string> transactionPurchasedEvent;
	public static event Action<string, string> transactionFailedEvent;
	public static event Action<object> productsLoadedEvent;

	public static bool CanMakePayments()
	{
		return true;
	}

	// The store is never reached, so the product request fails like a purchase does.
	public static void LoadProducts()
	{
		Fail(string.Empty);
	}

	public static void BuyProductWithIdentifier(string productIdentifier, int quantity)
	{
		Fail(productIdentifier);
	}

	static void Fail(string productIdentifier)
	{
		UnityEngine.Debug.Log("MyStoreKit stand-in: no App Store, " + productIdentifier + " not bought");
		if (transactionFailedEvent != null)
			transactionFailedEvent(productIdentifier, "App Store not available");
	}
}
