/*
 * Shows one row of the limit break material list. The list calls OnItemShow with the row's Data,
 * and the row shows either an unknown placeholder or the item's texture, name and count.
 * ReceiveLinkPrefab sets the text of the info button label. The info button opens a detail dialog
 * for the row's item.
 */
using UnityEngine;

/**
 *	@brief	リミットブレイク拡張素材のアイテム
 */
public class LimitBreakCatalogListItem : ListItemGeneric<LimitBreakCatalogListItem.Data>
{
	public struct Data
	{
		public Cosmicball.LimitBreakItem	itemInfo;	// 拡張素材
	}

	/// <summary>
	/// m_ObjUnknown and m_ObjKnown are always switched to opposite states in OnItemShow.
	/// </summary>
	[SerializeField, DisplayName("Unknownなオブジェクトのときに表示")]
	private GameObject m_ObjUnknown;
	[SerializeField, DisplayName("Unknownの名前")]
	private CMNUILabel m_LabelUnknown;
	[SerializeField, DisplayName("Unknownじゃないオブジェクトのときに表示")]
	private GameObject m_ObjKnown;
	[SerializeField, DisplayName("アイテムのテクスチャ用")]
	private DWLoadTexture m_TextureItem;
	[SerializeField, DisplayName("アイテムの名前ラベル")]
	private CMNUILabel m_LabelItemName;
	[SerializeField, DisplayName("アイテムの所持数")]
	private CMNUILabel m_LabelItemNum;

	/**
	 *	@brief	参照されているリンクプレハブの情報の受け取り
	 */
	public void ReceiveLinkPrefab(LinkPrefab.SendParam param)
	{
		CMNUILabel label = null;
		// Only the label on the object named "BtnInfo" gets this text.
		if(param.SetComponentToObjectWithNameCheck<CMNUILabel>( ref label, "BtnInfo", true ))
		{
			label.text = ElveVia.TextData.GetText( "ClubHouse", 33019 );
		}
	}

	/**
	 *	@brief	表示されたときの処理
	 */
	protected override void OnItemShow(int index, Data item)
	{
		// アイテム情報が存在していない
		Cosmicball.LimitBreakItem itemInfo = item.itemInfo;
		// With null itemInfo the row keeps whatever it showed before.
		if(itemInfo == null)
		{
			return;
		}

		// アンノウンかどうかで表示を切り替える
		if(itemInfo.isUnknown)
		{
			m_ObjUnknown.SafeActive(true);
			m_ObjKnown.SafeActive(false);
			// Unknown items show only this fixed text; the texture, name and count are not
			// updated.
			m_LabelUnknown.text = ElveVia.TextData.GetText( "ClubHouse", 33008 );
		}
		else
		{
			m_ObjUnknown.SafeActive(false);
			m_ObjKnown.SafeActive(true);
			m_TextureItem.ChangeTexture( AppUtil.GetPathBreakLimitItemTexture( itemInfo.resource ) );
			m_LabelItemName.text = itemInfo.name;
			// The count is put into a text template through StrFormat with one argument; num 5
			// supplies "5".
			m_LabelItemNum.text = CMNUtil.StrFormat(ElveVia.TextData.GetText( "ClubHouse", 33017 ), new string[]{ itemInfo.num.ToString() } );
		}
	}

	/**
	 *	@brief	非表示になったときの処理
	 */
	protected override void OnItemHide(int index, Data item)
	{
	}

	/**
	 *	@brief	開放されたときの処理
	 */
	protected override void OnItemRelease(int index, Data item)
	{
	}
	
	/**
	 *	@brief	詳細情報ボタン
	 */
	public void OnClickItemInfo()
	{
		// ダイアログを開く
		ClubHouseItemIcon.OpenLimitBreakItemDialog( this.ItemData.itemInfo );
	}
}
