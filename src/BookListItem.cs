/*
 * Displays one picture-book unit in a list. OnItemShow stores the item's index and callbacks,
 * passes the display mode and unit data to the UnitGadget, and then runs the item's show delegate.
 * A tap calls the click callback with the requested selection state. A negative result deselects
 * the item and renumbers the later-selected items. A positive result selects the item with that
 * number. Compare orders items by a key chosen from RuntimeData, breaking ties with item_id and
 * then unit_id.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using ElveVia;
using Cosmicball;

//-------------------------------------------

/// <summary>
/// 図鑑用ListItemクラス
/// </summary>
public class BookListItem : ListItemGeneric<BookListItem.Data>
{
	// リストに表示するアイテム一つが持つデータ、クラブハウスで付加する情報は構造体に突っ込んでおく
	public struct Data
	{
		// アイテムのデータ
		public UnitData data;
		// アイテムが含まれているパーティのデータ
		public TeamData team;
		// アイテムのスロット
		public int slot;
		// 選択中のユニット
		public UnitData selUnit;
		// 合成アイテム情報.
		public UnitMixInformation mixInfo;
		// 編成データ辞書
		public Dictionary<int, TeamData> dictTeamData;
		// 選択状態か
		public bool selected;
		// この数字が大きいほうが早く選択されている
		public int selectNumber;
		/// <summary>
		/// Passed to UnitGadget.SetDispMode together with maxEnable each time the item is shown.
		/// </summary>
		public UnitGadget.DispMode dispMode;
		public bool maxEnable;
		
		// クリック処理時に返ってくるデリゲート
		public Func<int, bool, int> onClickItem;
		
		// 長押し処理時に返ってくるデリゲート
		public Action<int> onLongPressItem;
		
		// カタログで表示に使われる演出デリゲート
		public OnItemShowDelegate onShowItem;
	}

	// 表示用デリゲート
	public delegate void OnItemShowDelegate(int idx, 
	                                        Data data,
	                                        UnityEngine.GameObject objBlank,
	                                        CMNUILabel labelBlank,
	                                        UnityEngine.GameObject objSelect = null,
	                                        CMNUILabel labelSelect = null);
	
	// リストアイテムで使うユニットのゲージ
	[DisplayName("UnitGadget")]
	[SerializeField]
	UnitGadget m_GadgetUnit;
	
	//ここから下はUnitCatalogListItemで使われる演出処理をするスクリプトが持っている変数
	
	//選択
	[BeginGroup("選択")]
	[DisplayName("GameObject")]
	[SerializeField]
	UnityEngine.GameObject m_ObjSelect;
	[DisplayName("選択番号")]
	[SerializeField]
	[EndGroup]
	CMNUILabel m_LabelSelect;

	//ブランク
	[BeginGroup("ブランク")]
	[DisplayName("GameObject")]
	[SerializeField]
	UnityEngine.GameObject m_ObjBlank;
	[DisplayName("理由")]
	[SerializeField]
	[EndGroup]
	CMNUILabel m_LabelBlank;
	
	// アイテムのインデックス
	int m_Index;
	
	// アイテムがタップされた時に行う処理のデリゲート
	System.Func<int, bool, int> m_FuncClickItem;
	
	// アイテムが長押しされた時に行う処理のデリゲート
	System.Action<int> m_FuncLongPressItem;
	
	// ボタン音を鳴らすスクリプト
	UIPlaySoundExtension m_SoundExtension;
	PlayAnimationTrigger m_PlayAnimationTrigger;
	
	// リンクプレファブからの受け取り処理を行う場合はここ
	public void ReceiveLinkPrefab(LinkPrefab.SendParam param)
	{
		// Only fills the gadget when none was assigned, by searching the children of the object
		// sent with the LinkPrefab parameter.
		if (m_GadgetUnit == null)
		{
			m_GadgetUnit = param.gmo.GetComponentInChildren<UnitGadget>();
		}
	}
	
	// リストに表示されている時に行う処理.
	protected override void OnItemShow(int index, Data item)
	{
		// The index is kept because both the click and long-press callbacks report it back to the
		// list owner.
		m_Index = index;
		
		m_FuncClickItem = item.onClickItem;
		m_FuncLongPressItem = item.onLongPressItem;
		
		// ユニットゲージに表示モードを設定
		if (m_GadgetUnit != null) m_GadgetUnit.SetDispMode(item.dispMode, item.maxEnable);
		// ユニットゲージにユニットのデータを設定
		if (m_GadgetUnit != null)
		{
			m_GadgetUnit.SetData(item.data, null, null, true);
		}
		
		// 演出用デリゲートを持っている場合
		if (item.onShowItem != null)
		{
			// 演出用デリゲートを実行
			item.onShowItem(index, item, m_ObjBlank, m_LabelBlank, m_ObjSelect, m_LabelSelect);
		}
	}
	
	// リストから非表示になる時に行う処理.
	protected override void OnItemHide(int index, Data item)
	{
		//何もないので空
	}
	
	// リストアイテムが破棄される時に行う処理.
	protected override void OnItemRelease(int index, Data item)
	{
		//何もないので空
	}
	
	// カタログリストの演出処理
	public static void ConductCatalog(int index, 
	                                  Data item, 
	                                  UnityEngine.GameObject objBlank,
	                                  CMNUILabel labelBlank,
	                                  UnityEngine.GameObject objSelect = null,
	                                  CMNUILabel labelSelect = null)
	{
		// The catalog hides both the selection and blank markers for every item.
		objSelect.SafeActive(false);
		objBlank.SafeActive(false);
	}
	
	// itemが押された時に呼ばれる
	public void OnClickItem()
	{
		if (m_FuncClickItem != null)
		{
			if (ItemData.data != null)
			{
				// The second argument is true when the item is currently unselected, so it asks
				// for the opposite of the current state.
				int num = m_FuncClickItem(m_Index , ItemData.selected == false);
				var data = ItemData;
				// Other selected items with a higher number move down by one. For example, with
				// selections numbered 1, 2 and 3, deselecting 2 turns 3 into 2, and this item gets
				// -1.
				if (num < 0)
				{
					// 前の数より大きい場合は数を減らしていく
					for ( int i = 0, max = parentAdapter.ItemCount; i < max; ++i )
					{
						var item = ( Data )parentAdapter[ i ];
						if ( item.selected && item.selectNumber > data.selectNumber )
						{
							item.selectNumber -= 1;
							parentAdapter[ i ] = item;
						}
					}
					data.selected = false;
					data.selectNumber = -1;
					// Data is a struct, so the changed copy has to be assigned back to ItemData to
					// take effect.
					ItemData = data;
				}
				else if (num > 0)
				{
					data.selected = true;
					data.selectNumber = num;
					ItemData = data;
				}
			}
		}
	}

	// 長押しした時に呼ばれる
	public void OnLongPress()
	{
		if (m_FuncLongPressItem != null)
		{
			m_FuncLongPressItem(m_Index);
		}
		
		UnityEngine.Debug.Log("OnLongPress");
	}
	
	// リストの並び替え
	public static int Compare(Data x, Data y)
	{
		int a = 0;
		int b = 0;
		
		// Items with null data always sort first, whatever the order direction.
		if (x.data == null || y.data == null)
		{
			if (x.data == null && y.data == null) return 0;
			return x.data == null ? -1 : 1;
		}
		
		UnitData d1 = x.data;
		UnitData d2 = y.data;
		
		bool up = RuntimeData.UnitOrder;
		// A sort value that matches no case leaves both keys at 0, so the item_id and unit_id
		// tie-breakers decide the order.
		switch (RuntimeData.UnitSort)
		{
			case 13:	a = d1.unit_id;					b = d2.unit_id;					break;
			case 2:		a = d1.level;					b = d2.level;					break;
			case 4:		a = d1.hp;						b = d2.hp;						break;
			case 3:		a = d1.cost;					b = d2.cost;					break;
			case 5:		a = d1.str;						b = d2.str;						break;
			case 8:		a = d1.agi;						b = d2.agi;						break;
			case 6:		a = d1.vit;						b = d2.vit;						break;
			case 7:		a = d1.dex;						b = d2.dex;						break;
			case 10:	a = d1.sell_price;				b = d2.sell_price;				break;
			case 11:	a = d1.race;					b = d2.race; 					break;
		}
		
		// 値が同じだったら、違う条件を見るように
		if (a == b)
		{
			// 次はアイテムのIDで調べていく
			a = d1.item_id;
			b = d2.item_id;
			
			// 同じだったら、さらに違う条件を見るように
			if (a == b)
			{
				// IDで調べていく
				a = d1.unit_id;
				b = d2.unit_id;
			}
		}
		
		// When up is true, smaller values come first: levels 5 and 8 return -1. When up is false
		// the same pair returns 1.
		if (up)
		{
			if (a < b) return -1;
			else if (a > b) return 1;
		}
		else
		{
			if (a < b) return 1;
			else if (a > b) return -1;
		}
		
		return 0;
	}
}
