// Stand-in for the billing plug-in (Store): GooglePurchase, a paid purchase as the store reports it (only a test's own call makes one).

/// <summary>
/// A purchase the store holds until the game consumes it (StoreManager.RemovePurchasedProduct).
/// AppSystem keeps these four values as the receipt it sends to the game's server.
/// </summary>
public sealed class GooglePurchase
{
	internal GooglePurchase(string productId, string orderId, string originalJson, string signature)
	{
		this.productId = productId;
		this.orderId = orderId;
		this.originalJson = originalJson;
		this.signature = signature;
	}

	public string productId { get; private set; }
	public string orderId { get; private set; }
	/// <summary>The purchase record as the store wrote it (JSON).</summary>
	public string originalJson { get; private set; }
	/// <summary>The store's signature of originalJson.</summary>
	public string signature { get; private set; }
}
