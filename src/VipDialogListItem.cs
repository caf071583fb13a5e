/*
 * Draws one VIP level row in the list, with its rank label, a current-level marker and a selection
 * marker, and passes taps to the onClickItem callback held in its data. The callback's return
 * value picks how selection changes. A negative value deselects this row and moves higher
 * selection numbers down. A positive value toggles this row using that number. Zero makes this row
 * the only selected one.
 */
using UnityEngine;
using System;
using Cosmicball;
using ElveVia;

public class VipDialogListItem : ListItemGeneric<VipDialogListItem.Data>
{
	public struct	Data
	{
		public Func<int, int>	onClickItem;
		public int					level;
		public bool 				selected;
		public int 					selectNumber;
		public bool					nowLevel;
	}
	
	[SerializeField, DisplayName("ランク")]
	private CMNUILabel		m_LabelRank;
	
	[SerializeField, DisplayName("選択")]
	private GameObject		m_ObjSelect;

	[SerializeField, DisplayName("現在ランク")]
	private GameObject		m_ObjNowRank;
	
	private int				m_Index;

	private Action<int>		m_ClickButtonFunction	= null;
	private Func<int, int>	m_FuncClickItem;
	
	/// <summary>
	/// Keeps the row index and the callback so later taps can reach the adapter entry and the
	/// dialog.
	/// </summary>
	protected override void OnItemShow(int index, Data item)
	{
		m_Index			= index;
		m_FuncClickItem = item.onClickItem;

		if( item.level == 0 ) {
			m_LabelRank.SafeText(CMNUtil.StrFormat(TextData.GetText("Shop", 80907)) );
		}
		else {
			m_LabelRank.SafeText(CMNUtil.StrFormat(TextData.GetText("Shop", 80902), string.Format("{0:#,0}", item.level)) );	
		}
		m_ObjNowRank.SafeActive(item.nowLevel);
		m_ObjSelect.SafeActive(item.selected);
	}

	protected override void OnItemHide (int index, Data item)
	{

	}
	protected override void OnItemRelease (int index, Data item)
	{
		
	}

	/// <summary>
	/// Data is a struct, so each entry is copied out, changed and written back. For example, with 3
	/// rows and m_Index 1, only row 1 ends up selected.
	/// </summary>
	private void SelectedItem(bool selected)
	{
		int total		= parentAdapter.ItemCount;
		for( int i = 0; i < total; i++ ) {
			Data data	= (Data)parentAdapter[i];
			if( i == m_Index ) {
				data.selected = selected;
			}
			else {
				data.selected = false;
			}
			parentAdapter[i]= data;
		}
	}
	
	public void OnClickButton()
	{
		if( m_ClickButtonFunction != null ) {
			m_ClickButtonFunction(m_Index);
		}
	}
	
	public void OnClickItem()
	{
		if( m_FuncClickItem != null ) {
			int no = m_FuncClickItem(ItemData.level);
			Data data = ItemData;
			if( no < 0 ) {
				int total		= parentAdapter.ItemCount;
				for( int i = 0; i < total; i++ ) {
					Data dataOther		= (Data)parentAdapter[i];
					// For example, if this row holds number 2 and other selected rows hold 1 and
					// 3, the row holding 3 becomes 2.
					if( dataOther.selected == true  && dataOther.selectNumber > data.selectNumber ) {
						dataOther.selectNumber	= dataOther.selectNumber - 1;
						parentAdapter[i]		= dataOther;
					}
				}
				data.selected	= false;
				data.selectNumber = -1;
				ItemData		= data;
			}
			else if( no > 0 )  {
				// A second tap with a positive result deselects the row again but keeps the
				// returned number.
				data.selected	= !data.selected;
				data.selectNumber= no;
				ItemData		= data;
			}
			else {
				SelectedItem(true);
			}
		}
	}
}
