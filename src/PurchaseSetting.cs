/*
 * Lists purchasable products with per-store IDs and a consumable flag, and offers static queries
 * over them through the singleton Instance. IsConsumable answers from a dictionary built lazily
 * from the same array.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 課金リソース設定
/// </summary>
public class PurchaseSetting : CMNScriptableObject<PurchaseSetting>
{
	[DisplayName("商品情報")]
	[SerializeField]
	public ProductData[] productDatas	= new ProductData[0];

	/// <summary>
	/// 端末ごとの商品ID、消費タイプをまとめたデータ
	/// </summary>
	[Serializable]
	public class ProductData
	{
		[DisplayName("消費アイテムか")]
		[SerializeField]
		public bool isConsumable	= false;

		[DisplayName("iOS 商品ID")]
		[SerializeField]
		public string iosProductId	= string.Empty;

		[DisplayName("Android 商品ID")]
		[SerializeField]
		public string androidProductId = string.Empty;

		/// <summary>
		/// 端末ごとの商品ID取得
		/// </summary>
		public string productId
		{
			get
			{
				// Always returns the Android ID; iosProductId is not read by any method here, so
				// every query below works on Android IDs.
				return androidProductId;
			}
		}
	}

	/// <summary>
	/// 商品情報取得
	/// </summary>
	public static ProductData[] GetProductDatas
	{
		get
		{
			return Instance.productDatas;
		}
	}

	private Dictionary<string, bool>	consumableList = new Dictionary<string, bool>();

	/// <summary>
	/// 消耗式アイテムかどうか
	/// </summary>
	/// <returns><c>true</c>, if consumable was ised, <c>false</c> otherwise.</returns>
	public static bool IsConsumable(string productId)
	{
		// The cache is built on the first call that finds it empty and is not rebuilt afterwards,
		// so later edits to productDatas are not seen; with no products it stays empty and is
		// retried on each call.
		if (Instance.consumableList.Count == 0)
		{
			foreach (ProductData productData in Instance.productDatas)
			{
				// Dictionary.Add throws on a repeated key, so product IDs must be unique.
				Instance.consumableList.Add(productData.productId, productData.isConsumable);
			}
		}
		// Unknown IDs count as non-consumable.
		return Instance.consumableList.ContainsKey(productId) ? Instance.consumableList[productId] : false;
	}

	/// <summary>
	/// 端末ごとの商品ID配列取得
	/// </summary>
	public static string[] GetProductIds()
	{
		var list = new List<string>();
		foreach (ProductData productData in Instance.productDatas){
			list.Add(productData.productId);
		}

		return list.ToArray();
	}

	/// <summary>
	/// 端末ごとの非消費アイテム商品ID配列取得
	/// </summary>
	public static string[] GetNonConsumableProductIds()
	{
		// Products A (consumable) and B (not) give {B} here and {A} from GetConsumableProductIds,
		// in array order.
		var list = new List<string>();
		foreach (ProductData productData in Instance.productDatas){
			if(!productData.isConsumable){
				list.Add(productData.productId);
			}
		}

		return list.ToArray();
	}

	/// <summary>
	/// 端末ごとの消費アイテム商品ID配列取得
	/// </summary>
	public static string[] GetConsumableProductIds()
	{
		var list = new List<string>();
		foreach (ProductData productData in Instance.productDatas){
			if(productData.isConsumable){
				list.Add(productData.productId);
			}
		}

		return list.ToArray();
	}

}
