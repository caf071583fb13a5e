/*
 * Renders one colosseum entry in the list and turns clicks into selection changes. OnItemShow
 * caches the row index and click callback, and OnClickItem calls that callback, then uses its
 * return value to update one or many rows by writing Data copies back into parentAdapter.
 */
using UnityEngine;
using ElveVia;
using System;

/** 
 * コロシアムステージリストの項目
 * @class ColosseumFreeMatchListItem
 **/
public class ColosseumFreeMatchListItem : ListItemGeneric<ColosseumFreeMatchListItem.Data>
{
	/// <summary>
	/// A struct, so rows read from parentAdapter are copies, and each change takes effect only when
	/// written back by index.
	/// </summary>
	public struct Data
	{
		public Cosmicball.ColosseumData data;
		public bool selected;
		/// <summary>
		/// Order number for multi-select; it becomes -1 after deselection, and
		/// ColosseumFreeMatchController sets it to 0.
		/// </summary>
		public int selectNumber;

		public Func<int, bool, int> onClickItem;
	}

	/*************************************************
	 * @brief InspecterComponent
	 ************************************************/
	[DisplayName("ステージ名")]	[SerializeField] private CMNUILabel		m_LabelTitle;
	[DisplayName("ステージ説明")]	[SerializeField] private CMNUILabel		m_LabelDesc;
	[DisplayName("選択")]			[SerializeField] private GameObject     m_ObjSelect;

	private int m_Index;
	private Func<int, bool, int> m_FuncClickItem = null;

	public void ReceiveLinkPrefab( LinkPrefab.SendParam param ){}

	/**
	 * アイテムが表示される時に呼ばれる
	 */
	protected override void OnItemShow( int index, Data item )
	{
		m_Index = index;

		m_FuncClickItem = item.onClickItem;

		m_ObjSelect.SafeActive( item.selected );

		if( item.data != null )
		{
			Cosmicball.ColosseumData temp = item.data;

			m_LabelTitle.SafeText( temp.short_name );
			m_LabelDesc.SafeText( temp.desc );
		}
	}

	/**
	 * アイテムが見えなくなったら呼ばれる
 	 */
	protected override void OnItemHide( int index, Data item )
	{
	}

	/**
	 * アイテム生成数を超えて見えなくなったら呼ばれる
	 */
	protected override void OnItemRelease( int index, Data item )
	{
	}

	/**
	 * 選択したアイテムの背景を切り替える
	 */
	private void SelectedItem( bool selected )
	{
		// Marks this row with the given flag and clears every other row, writing each copy back.
		for( int i = 0, nCount = parentAdapter.ItemCount; i < nCount; i++ )
		{
			// CopyStructToData のデータを自分で入れる
			Data data = (Data)parentAdapter[i];

			// アイテム変更
			if( i == m_Index )
			{
				data.selected = selected;
			}
			else
			{
				data.selected = false;
			}

			// アイテム設定
			parentAdapter[i] = data;
		}
	}

	/**
	 * アイテムをクリックしたら呼ばれる
	 */
	public void OnClickItem()
	{
		if( m_FuncClickItem != null )
		{
			if( ItemData.data != null )
			{
				Cosmicball.ColosseumData temp = ItemData.data;

				// Passes the toggled state. A negative return deselects this row and moves every
				// higher-numbered selected row down by one, so rows 1, 2, 3 with row 2 clicked
				// become 1, -1, 2; a positive return stores that number; 0 means single selection.
				int selectNumber = m_FuncClickItem( temp.colosseum_id, !ItemData.selected );

				var tempItem = ItemData;

				if( selectNumber < 0 )
				{
					for( int i = 0, nCount = parentAdapter.ItemCount; i < nCount; i++ )
					{
						var data = (Data)parentAdapter[i];

						if( data.selected && data.selectNumber > tempItem.selectNumber )
						{
							data.selectNumber = data.selectNumber - 1;
							parentAdapter[i] = data;
						}
					}

					tempItem.selected = false;
					tempItem.selectNumber = -1;
					ItemData = tempItem;
				}
				else if(  selectNumber > 0 )
				{
					tempItem.selected = true;
					tempItem.selectNumber = selectNumber;
					ItemData = tempItem;
				}
				else
				{
					SelectedItem( true );
				}
			}
		}
	}

	/**
	 * ステージのソート条件
	 */
	static public int Compare( Data x, Data y )
	{
		int priorityX = 0;
		int priorityY = 0;
		// Rows with null data sort after rows with data, and two null rows compare equal.
		if( x.data == null || y.data == null )
		{
			if( x.data == y.data ) return 0;
			return ( x.data == null ) ? 1 : -1;
		}

		var order = Cosmicball.RuntimeData.UnitOrder;
		if( order )
		{
			if( priorityX < priorityY ) return -1;
			if( priorityX > priorityY ) return 1;
		}
		else
		{
			if( priorityX < priorityY ) return 1;
			if( priorityX > priorityY ) return -1;
		}

		return 0;
	}
}
