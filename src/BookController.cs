/*
 * Requests the picture-book data from the server and attaches skill and skill-parameter data to
 * each returned unit. It then keeps the unit array and builds a sorted list through the
 * ListItemAdapter. Tapping or long-pressing an item passes that item's unit to
 * OpenUnitDetailAction. A button cycles the display mode of every item in the list.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using ElveVia;
using Cosmicball;

/// <summary>
/// 図鑑コントローラー
/// </summary>
public class BookController : AppWindowBase
{
	// ユニットリストを作るためのアダプター.
	[DisplayName("ListItemAdapter")]
	[SerializeField]
	ListItemAdapter m_Adapter;

	// 表示するスロットが０の時に表示するゲームオブジェクト
	[DisplayName("Empty")]
	[SerializeField]
	GameObject m_ObjEmpty;

	/// <summary>
	/// This stays null until a successful ResponsePictureBook, and CreateList does nothing while it
	/// is null.
	/// </summary>
	UnitData[]					m_UnitData;

	private bool m_NextSetDataIgnore;

	private UnitCatalogController.Conduct m_Conduct;

	//ユニット表示モード
	private UnitGadget.DispMode m_CurrentItemDispMode = UnitGadget.DispMode.Param1;

	// ユニットの詳細画面を開くアクション
	public Action<Cosmicball.UnitData> OpenUnitDetailAction
	{
		private get;
		set;
	}


	// 表示データの設定.
	public void SetData()
	{
	}

	// ユニットリスト生成.
	void CreateList(bool _clear = false)
	{
		// Without an adapter or data, neither the list nor the empty marker is touched.
		if (m_Adapter == null || m_UnitData == null)
		{
			return;
		}
		
		if (_clear)
		{
			m_Adapter.Clear();
		}

		int unitCount = m_UnitData.Length;
		// An empty unit array shows m_ObjEmpty and builds no list.
		if (unitCount <= 0)
		{
			m_ObjEmpty.SafeActive(true);
			return;
		}
		m_ObjEmpty.SafeActive(false);
		
		// BookListItem.Data is a struct, so each element of the array is filled in place by index.
		BookListItem.Data[] unitArrayForListItem = new BookListItem.Data[unitCount];
		
		BookListItem.OnItemShowDelegate onItemShow = GetItemShowDelegate(m_Conduct);
		for (int i = 0; i < unitCount; ++i)
		{
			UnitData unit = m_UnitData[i];
			// 渡されてきたユニットの情報からListItemで使用するデータを作成する
			unitArrayForListItem[i].onShowItem = onItemShow;
			unitArrayForListItem[i].data = unit;
			// Only the first unit starts marked as selected.
			unitArrayForListItem[i].selected = i == 0;
			unitArrayForListItem[i].selectNumber = 0;
			unitArrayForListItem[i].dispMode = m_CurrentItemDispMode;
			unitArrayForListItem[i].maxEnable = true;
			// Each element starts with default, null delegates, so these += calls leave exactly
			// these two handlers on every item.
			unitArrayForListItem[i].onLongPressItem += OnLongPressItem;
			unitArrayForListItem[i].onClickItem += OnClickListItem;
		}
		
		// The adapter orders the items with BookListItem.Compare, which reads the current sort
		// settings from RuntimeData.
		m_Adapter.Create(unitArrayForListItem, BookListItem.Compare);
	}

	// ユニットリストで使用する演出デリゲートを取得する.
	BookListItem.OnItemShowDelegate GetItemShowDelegate(UnitCatalogController.Conduct conduct)
	{
		// Returns ConductCatalog whatever conduct is passed.
		return BookListItem.ConductCatalog;
	}

	// リストで長押しが行われた時の処理.
	public void OnLongPressItem(int index)
	{
		// 同じ値を取得しないように
		m_NextSetDataIgnore = true;
		// リストアイテムで使われているデータを取得する
		BookListItem.Data unitData = (BookListItem.Data)m_Adapter[index];
		
		// 詳細画面を開く
		OpenDetail(unitData.data);
	}
	
	// リストでクリックが行われた時の処理.
	int OnClickListItem(int id, bool select)
	{
		// 同じ値を取得しないように
		m_NextSetDataIgnore = true;
		// リストアイテムで使われているデータを取得する
		BookListItem.Data unitData = (BookListItem.Data)m_Adapter[id];
		
		// 詳細での処理
		OpenDetail(unitData.data);
		
		// Returning 0 makes BookListItem.OnClickItem leave the item's selection unchanged, since
		// it only acts on negative or positive results.
		return 0;
	}

	// ユニットの詳細画面を開く時に行う処理.
	void OpenDetail(UnitData data)
	{
		if (OpenUnitDetailAction != null)
		{
			OpenUnitDetailAction (data);
		}
	}

	// ユニット表示モード変更ボタン
	public void OnClickChangeDispModeBtn()
	{
		// Data is a struct, so each item is copied out, changed, and written back through the
		// indexer; without the write-back the new mode would not stick.
		m_CurrentItemDispMode = UnitGadget.GetNextDispMode(m_CurrentItemDispMode);
		
		for ( int i = 0, max = m_Adapter.ItemCount; i < max; ++i )
		{
			var item = ( BookListItem.Data )m_Adapter[ i ];
			item.dispMode = m_CurrentItemDispMode;
			m_Adapter[ i ] = item;
		}
	}


	// 図鑑を取得
	public void RequestPictureBook()
	{
		HttpRequestManager.Request(HttpRequestDefine.CLUBHOUSE_PICTURE_BOOK, null, ResponsePictureBook);
	}

	void ResponsePictureBook(HttpMsgPackRequest response )
	{
		CMNDebug.Log("Response PictureBook");
		// A failed response, or one with no data, leaves the current list as it is.
		if(!response.isSuccess)
		{
			return;
		}

		ResponseData_ClubHousePictureBook information = response.GetResponseData<ResponseData_ClubHousePictureBook>();

		if(information == null)
		{
			return;
		}
		
		// Skill and skill-parameter lookups are built once from the response. Each unit is then
		// linked to its entries before the array is stored.
		Dictionary<int, SkillParamData> skillParamDict = new Dictionary<int, SkillParamData>();
		Dictionary<SkillDataKey, SkillData> skillDataDict = new Dictionary<SkillDataKey, SkillData>();
		TeamUnitCollectionConverter.ConvertSkillData(ref skillDataDict, information.skillArray);
		TeamUnitCollectionConverter.ConvertSkillParamData(ref skillParamDict, information.skillParamArray);

		for (int i = 0 ; i < information.unitArray.Length ; i++)
		{
			TeamUnitCollectionConverter.SetSkillToUnit(information.unitArray[i], skillDataDict);
			TeamUnitCollectionConverter.SetSkillParamToUnit(information.unitArray[i], skillParamDict);
		}

		m_UnitData = information.unitArray;

		// Called without clearing, so CreateList does not clear the adapter before creating the
		// items.
		CreateList();
	}
}
