/*
 * List row for one shop price entry. OnItemShow fills the labels from the row's Data and stores
 * the row index together with the row's callback. OnClickButton later invokes that callback with
 * the stored index. Hide and release do nothing for this row.
 */
using System;
using UnityEngine;

public class ShopPriceListItem : ListItemGeneric<ShopPriceListItem.Data>
{
	/// <summary>
	/// 表示データ構造体
	/// </summary>
	public struct Data
	{
		/// <summary>
		/// 価格情報
		/// </summary>
		public Cosmicball.ShopStoreProduct productData;
		/// <summary>
		/// 内容物
		/// </summary>
		public Cosmicball.ShopStoneItem itemData;
		/// <summary>
		/// IDを使用したボタンを押したときに呼ばれる関数を設定できる
		/// </summary>
		public Action<int> onClickFunction;
	}

	[DisplayName("魂テキスト")]
	[SerializeField]
	private UILabel m_uiTextPanzerSoul;
	[DisplayName("価格テキスト")]
	[SerializeField]
	private UILabel m_uiTextPrice;
	[DisplayName("値引きテキスト")]
	[SerializeField]
	private UILabel m_uiTextPriceDown;

	/// <summary>
	/// Row index from the last OnItemShow, not a product ID; this is the value the click callback
	/// receives.
	/// </summary>
	private int itemId;
	private Action<int> m_ClickButtonFunction;

	//-----------------------
	// リスト表示処理
	//-----------------------

	/// <summary>
	/// カスタム関数
	/// </summary>
	/// <param name="index">表示するindex</param>
	/// <param name="item">表示データ</param>
	protected override void OnItemShow( int index , Data item )
	{
		itemId = index;

		UILabelExtension.SafeText(m_uiTextPanzerSoul, item.itemData.price.ToString());
		// The product price is inserted into the Shop 100910 text template. The item's own price
		// goes to the other label as a plain number.
		UILabelExtension.SafeText(m_uiTextPrice, CMNUtil.StrFormat(ElveVia.TextData.GetText("Shop", 100910), item.productData.price.ToString()));
		// 空以外なら
		if (!string.IsNullOrEmpty(item.productData.bonus_text))
		{
			// The discount label is shown only for non-empty bonus_text. A row shown again with no
			// bonus text hides the label instead of keeping earlier text.
			UILabelExtension.SafeText(m_uiTextPriceDown, CMNUtil.StrFormat(ElveVia.TextData.GetText("Shop", 100920), item.productData.bonus_text));
			m_uiTextPriceDown.gameObject.SetActive(true);
		}
		else
		{
			m_uiTextPriceDown.gameObject.SetActive(false);
		}
		m_ClickButtonFunction = item.onClickFunction;
	}

	/// <summary>
	/// カスタム関数
	/// </summary>
	/// <param name="index">不参照</param>
	/// <param name="item">不参照</param>
	protected override void OnItemHide( int index , Data item )
	{
	}

	/// <summary>
	/// カスタム関数
	/// </summary>
	/// <param name="index">不参照</param>
	/// <param name="item">表示データ</param>
	protected override void OnItemRelease( int index , Data item )
	{
	}

	/// <summary>
	/// ボタン押下処理
	/// </summary>
	public void OnClickButton()
	{
		// With no callback stored, a click does nothing.
		if(m_ClickButtonFunction != null)
		{
			m_ClickButtonFunction(itemId);
		}
	}
}
