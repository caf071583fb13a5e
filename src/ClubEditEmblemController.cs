/*
 * Lists the club's emblems for selection. SetData takes the emblem array and builds adapter items,
 * each holding its array index and a click callback. A click opens the confirmation popup, and a
 * confirm sends the chosen emblem id to the server. On success, the emblem id is written into the
 * scene's server data and the scene goes back a menu. A sort popup changes the shared order
 * settings that the item comparer reads and re-sorts the list.
 */
using System;
using Cosmicball;
using ElveVia;
using UnityEngine;

public class ClubEditEmblemController : AppWindowBase
{
    /// <summary>基本</summary>
    //--------------------------------------------------------------------------------------------	
    /// <summary>UIの描画</summary>
    [DisplayName("ListItemAdapter")]
    [SerializeField]
    private ListItemAdapter m_Adapter = null;



    /// <summary>[メンバ] リストアイテム生成に使う、アイテム情報配列</summary>
    private EmblemData[]         m_EmblemList = null;

    /// <summary>[メンバ] エンブレム設定ダイアログ</summary>
    private ClubEditEmblemConfirmController m_CtrlEmblemConfirm;

    /// <summary>[メンバ] 選択情報</summary>
    private int m_SelectIndex;

    /// <summary>[メンバ] ソートコントローラ</summary>
    private CmnSortController   m_CtrlSort = null;

    /// <summary>[メンバ] 一覧数表示</summary>
    private CmnInfoUnitNum      m_InfoNum = null;

    /// <summary>[メンバ] ソートボタン非表示用</summary>
    private GameObject          m_ObjBtnSort;

    /// <summary>
    /// リンク先のStart後の処理
    /// </summary>
	public void ReceiveLinkPrefab(LinkPrefab.SendParam param)
	{
        // The sort button is captured and hidden, so OnClickButtonSort is not reachable from it
        // while hidden.
        if (param.gmo.name == "ButtonSort")
        {
            m_ObjBtnSort = param.gmo;
            m_ObjBtnSort.SafeActive(false);
        }
		else if ( param.gmo.name == "InfoBar" ) {
			// The count bar must be linked before CreateList runs, because CreateList writes to
			// it.
			m_InfoNum = param.gmo.GetComponent<CmnInfoUnitNum>();
		}
    }

    /// <summary>
    /// データの設定
    /// </summary>
    public void SetData(ClubData clubData)
    {
        SettingWidget(TextData.GetText("Caption", 400209), string.Empty);

        // A null club leaves the current list and array untouched.
        if (clubData != null)
        {
            m_EmblemList = clubData.emblems;
            CreateList(true);
        }
    }

    /// <summary>
    /// リストアイテムの生成
    /// </summary>
    private void CreateList(bool clear = false)
    {
        if (m_Adapter != null)
        {
            if (clear)
                m_Adapter.Clear();

            // A null array counts as 0 items: no adapter items are built, but the count bar still
            // shows 0.
            int itemCount = m_EmblemList != null ? m_EmblemList.Length : 0;

            CMNDebug.Log("Emblem Count " + itemCount);
            if (0 < itemCount)
            {
                ClubEditEmblemListItem.Data[] datas = new ClubEditEmblemListItem.Data[itemCount];
                for (int i = 0; i < itemCount; ++i)
                {
                    // Each item keeps its position in m_EmblemList, so clicks map back to the
                    // array even after sorting reorders the display.
                    datas[i].index = i;
                    datas[i].data = m_EmblemList[i];
                    datas[i].onClickFunction = OnClickButtonListItem;
                }
                // Items are ordered by ClubEditEmblemListItem.Compare using the current
                // RuntimeData sort settings.
                m_Adapter.Create(datas, ClubEditEmblemListItem.Compare);
            }

            m_InfoNum.SetData(TextData.GetText("ClubHouse",32300), itemCount, 0);
        }
    }


    /// <summary>
    /// エンブレム変更確認
    /// </summary>
    private void CreateEmblemConfirm(EmblemData item)
    {
        // The popup is built once from a linked prefab with a 50% black background, then reused.
        if (m_CtrlEmblemConfirm == null)
        {
            AppScene scene = SceneBase.Instance as AppScene;
            GameObject gmo = scene.CreateLinkPrefab("[Dialog]EmblemConfirm");
            m_CtrlEmblemConfirm = gmo.GetComponent<ClubEditEmblemConfirmController>();
            m_CtrlEmblemConfirm.BackGround = AppUtil.CreateBackGround(new Color(0f, 0f, 0f, 0.5f), null);
        }

        if (m_CtrlEmblemConfirm != null)
        {
            // Opened before SetData, which refills the emblem and sets OnClickConfirm as the
            // callback.
            m_CtrlEmblemConfirm.Open();
            m_CtrlEmblemConfirm.SetData(item, OnClickConfirm);
        }
    }


    /// <summary>
    /// リストアイテムのクリック処理
    /// [UI Button] リストアイテム.[OnClick]
    /// </summary>
    public void OnClickButtonListItem(int index)
    {
        // The array index is stored so OnClickConfirm, which only receives a yes/no result, knows
        // which emblem was chosen.
        m_SelectIndex = index;
        CreateEmblemConfirm(m_EmblemList[index]);
    }

    /// <summary>
    /// エンブレム変更
    /// [Dialog] エンブレム変更確認の結果
    /// </summary>
    private void OnClickConfirm(int result)
    {
        // Only a decide result of 1 sends a request. Cancel (0) does nothing.
        if (result == 1)
        {
            RequestEditEmblem(m_EmblemList[m_SelectIndex].emblem_id);
        }
    }

	/// <summary>
	/// [UI Button] ソート.[OnClick]
	/// </summary>
	public void OnClickButtonSort()
	{
		GameObject objSort = null;
		// The sort popup is built once from a prefab under the 2D panel, given unit scale and the
		// panel's layer, then reused.
		if(m_CtrlSort == null) {
			AppScene scene = SceneBase.Instance as AppScene;
			string prefabPath = "Prefabs/Common/CmnSort";
			string objName = "CmnSort";
			objSort = CMNUtil.InstantiatePrefub(prefabPath, objName);
			if(objSort != null) {
				objSort.transform.parent = scene.Panel2D().transform;
				objSort.transform.localScale = Vector3.one;
				objSort.name = objName;
				objSort.SetLayer(scene.Panel2D().layer);
			}
			m_CtrlSort = objSort.GetComponent<CmnSortController>();
		}
		else {
			objSort = m_CtrlSort.gameObject;
		}

		GameObject parent = objSort.transform.parent.gameObject;
		// The filter is always the All emblem filter. The current order and sort come from
		// RuntimeData.
		m_CtrlSort.SetData(CmnSortController.ESortType.Emblem, RuntimeData.EmblemOrder, CmnSortController.GetEmblemSortParamFilter(CmnSortController.EMblemSortFilter.All), CmnSortController.GetEmblemSortParamSortList(RuntimeData.EmblemSort),OnClickButtonSortDecide);
		m_CtrlSort.BackGround = AppUtil.CreateBackGround(new Color(0f, 0f, 0f, 0.5f), parent);
		m_CtrlSort.Open();
    }

	/// <summary>
	/// [UI] ボタン 決定.[OnClick]
	/// </summary>
	private void OnClickButtonSortDecide(int filter , bool order , int sort)
	{
		// The previous values are kept to detect a change. The filter argument is not used.
		bool prevOrder = RuntimeData.EmblemOrder;
		int  prevSort = RuntimeData.EmblemSort;

		// The settings are written before the re-sort because Compare reads them from RuntimeData.
		RuntimeData.EmblemOrder   = order;
		RuntimeData.EmblemSort    = sort;

        // The adapter is re-sorted only when the order or the sort key changed.
        if (prevSort != sort || prevOrder != order)
        {
            if (m_Adapter != null)
            {
                m_Adapter.Sort<ClubEditEmblemListItem.Data>(ClubEditEmblemListItem.Compare);
            }

        }
	}


    private void RequestEditEmblem(int item_id)
    {
        // Input stays locked until ResponseEditEmblem runs.
        SceneBase.Instance.LockInput();
        RequestData_ClubHouseEditEmblem requestData = new RequestData_ClubHouseEditEmblem(item_id);
        HttpRequestManager.Request(HttpRequestDefine.CLUBHOUSE_EDIT_EMBLEM, requestData, ResponseEditEmblem);
    }

    private void ResponseEditEmblem(HttpMsgPackRequest response)
    {
        // Unlocked first, so failure paths also release input.
        SceneBase.Instance.UnLockInput();
        if (response.isSuccess)
        {
            ResponseData_ClubHouseEditEmblem rdata = response.GetResponseData<ResponseData_ClubHouseEditEmblem>();
            if (rdata != null && rdata.isSuccess == true)
            {
               
                ClubHouseScene scene = SceneBase.Instance as ClubHouseScene;
                // The returned item_id is stored as the club's emblem_id in the scene's shared
                // server data, then the scene goes back to the previous menu.
                scene.m_ServerData.clubData.emblem_id = rdata.item_id;

                scene.BackMenu(true);
            }
        }
    }
}
