// Stand-in for the billing plug-in (Store): GoogleSkuInfo, a product's store listing (ProductInfo reads it).

/// <summary>
/// A product as the store lists it. price is the store's display text (e.g. with a currency sign);
/// ProductInfo strips the non-ASCII characters and parses the rest.
/// </summary>
public class GoogleSkuInfo
{
	public string productId { get; set; }
	public string title { get; set; }
	public string description { get; set; }
	public string price { get; set; }
}
