/*
 * Builds the catalog of limit break materials. SetData sets the caption, copies the dictionary
 * values into a Data array and hands it to the adapter together with Sort. Rows are ordered by
 * order_no, then by item_id.
 */
using UnityEngine;
using System.Collections.Generic;

/**
 *	@brief	リミットブレイクで使用する拡張素材一覧表示コントローラ
 */
public class LimitBreakItemCatalogController : AppWindowBase 
{
	[SerializeField, DisplayName("ListItemAdapter")]
	private ListItemAdapter	m_Adapter;

	/**
	 *	@brief	データの設定
	 */
	public void SetData(System.Collections.Generic.Dictionary<int, Cosmicball.LimitBreakItem> dictItem)
	{
		// 初期化
		SettingWidget(ElveVia.TextData.GetText("Caption", 400216), string.Empty);

		// 表示リストを作る前提で各表示情報が有効かどうか
		if(m_Adapter == null)
		{
			// Without an adapter, only the caption is set and the list is left untouched.
			return;
		}

		// リストを初期化
		m_Adapter.Clear();
		
		// 辞書をループして配列化する
		LimitBreakCatalogListItem.Data[] dataArray = new LimitBreakCatalogListItem.Data[dictItem.Count];
		// The array is sized to Count, so each value fills one slot. Dictionary order does not
		// matter because Sort decides the final order.
		int i = 0;
		foreach(Cosmicball.LimitBreakItem itemInfo in dictItem.Values)
		{
			dataArray[i].itemInfo = itemInfo;
			++i;
		}

		// リストを生成
		m_Adapter.Create(dataArray, Sort);
	}
	
	/**
	 *	@brief	ソート
	 */
	public int Sort(LimitBreakCatalogListItem.Data p1, LimitBreakCatalogListItem.Data p2)
	{
		// どちらか片方が存在していない場合は並び替えない
		if(p1.itemInfo == null || p2.itemInfo == null)
		{
			return 0;
		}
		
		// 並び順優先
		int ret = p1.itemInfo.order_no - p2.itemInfo.order_no;
		// For example, order_no 1 against 3 gives -2, so the first item comes first. With equal
		// order_no, item_id 10 against 7 gives 3, so the second item comes first.
		if( ret != 0 )
		{
			return ret;
		}
		
		// ID順
		return p1.itemInfo.item_id - p2.itemInfo.item_id;
	}
}
