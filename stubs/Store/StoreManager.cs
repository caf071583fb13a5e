// Stand-in for the billing plug-in (Store): StoreManager, the store calls AppSystem makes. It takes no payment: every purchase attempt fails unless a test's own call says otherwise.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The billing service of this build. It is there (Begin answers ready) but takes no payment:
/// a purchase attempt ends with the failed callback and no product is ever owned.
/// Only a test may make the next attempt end otherwise, through SetNextPurchaseResultForTests.
/// Every answer comes through a callback on the next frame (StoreCallbackQueue).
/// </summary>
public static class StoreManager
{
	/// <summary>How the next purchase attempt ends (tests only).</summary>
	public enum PurchaseResultForTests
	{
		Failed,
		Cancelled,
		Paid,
	}

	static Action<object> s_onOwnedAtStart;
	static bool s_begun;
	static PurchaseResultForTests s_nextResult = PurchaseResultForTests.Failed;
	static int s_orderCount;
	static readonly List<GooglePurchase> s_owned = new List<GooglePurchase>();

	/// <summary>
	/// Test hook, called by no game code: the next purchase attempt (one only) ends as given,
	/// then attempts fail again. Paid makes a GooglePurchase the store holds until it is removed.
	/// </summary>
	public static void SetNextPurchaseResultForTests(PurchaseResultForTests result)
	{
		s_nextResult = result;
	}

	/// <summary>Test hook: forgets held purchases, the pending result and the started state.</summary>
	public static void ResetForTests()
	{
		s_owned.Clear();
		s_nextResult = PurchaseResultForTests.Failed;
		s_begun = false;
		s_onOwnedAtStart = null;
	}

	/// <summary>
	/// onOwnedAtStart is called at each Begin for every purchase the store still holds.
	/// The public key would check the store's signatures; the stand-in signs nothing.
	/// </summary>
	public static void Init(string publicKey, Action<object> onOwnedAtStart)
	{
		s_onOwnedAtStart = onOwnedAtStart;
	}

	/// <summary>Connects to the billing service; onReady(true) follows the purchases still held.</summary>
	public static void Begin(Action<bool> onReady)
	{
		s_begun = true;
		StoreCallbackQueue.Post(() =>
		{
			foreach (GooglePurchase purchase in s_owned.ToArray())
			{
				if (s_onOwnedAtStart != null) s_onOwnedAtStart(purchase);
			}
			if (onReady != null) onReady(s_begun);
		});
	}

	public static void Stop()
	{
		s_begun = false;
	}

	/// <summary>
	/// Starts a purchase; false when there is no product id. The attempt ends on the next frame:
	/// onFailed(productId, error), unless a test set another result.
	/// onDeferred is never raised: this store has no pending payments.
	/// </summary>
	public static bool Purchase(string productId, Action<object> onSuccessful, Action<string> onCancelled, Action<string, string> onFailed, Action<object> onDeferred)
	{
		if (string.IsNullOrEmpty(productId))
		{
			return false;
		}
		PurchaseResultForTests result = s_nextResult;
		s_nextResult = PurchaseResultForTests.Failed;
		Debug.Log("StoreManager: purchase " + productId + " -> " + result);

		StoreCallbackQueue.Post(() =>
		{
			switch (result)
			{
			case PurchaseResultForTests.Paid:
				string orderId = "TEST." + (++s_orderCount);
				string json = System.Text.Json.JsonSerializer.Serialize(new Dictionary<string, string> { { "orderId", orderId }, { "productId", productId } });
				GooglePurchase purchase = new GooglePurchase(productId, orderId, json, string.Empty);
				s_owned.Add(purchase);
				if (onSuccessful != null) onSuccessful(purchase);
				break;
			case PurchaseResultForTests.Cancelled:
				if (onCancelled != null) onCancelled("purchase cancelled");
				break;
			default:
				if (onFailed != null) onFailed(productId, "purchase not completed: no payment was made");
				break;
			}
		});
		return true;
	}

	/// <summary>
	/// Looks up the purchases the store holds: onRestored once started, else onRestoreFailed.
	/// The caller loads the product list itself afterwards, so onProductListLoaded is not raised here.
	/// </summary>
	public static void RestoreTransaction(Action onRestored, Action onRestoreFailed, Action<bool> onProductListLoaded, string[] productIds)
	{
		StoreCallbackQueue.Post(() =>
		{
			if (s_begun)
			{
				if (onRestored != null) onRestored();
			}
			else
			{
				if (onRestoreFailed != null) onRestoreFailed();
			}
		});
	}

	/// <summary>Queries the listed products; answers whether the service was started.</summary>
	public static void LoadProductList(Action<bool> onLoaded, string[] productIds)
	{
		StoreCallbackQueue.Post(() =>
		{
			if (onLoaded != null) onLoaded(s_begun);
		});
	}

	/// <summary>A purchase of that product the store still holds (not yet consumed), or null.</summary>
	public static object GetPurchasedProduct(string productId)
	{
		return s_owned.Find(p => p.productId == productId);
	}

	/// <summary>Consumes a held purchase: the store forgets it.</summary>
	public static void RemovePurchasedProduct(object purchase)
	{
		s_owned.Remove(purchase as GooglePurchase);
	}
}
