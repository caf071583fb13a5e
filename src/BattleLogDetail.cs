/*
 * Shows one battle record in detail: the result marker, the opponent name, the date, and two unit
 * lists (own and opponent) built through separate adapters. SetData stores the record and a unit
 * click callback, fills the labels, then builds both lists. Each list's click handler looks up the
 * clicked unit by id in its matching array and passes it to the same callback.
 * OnClickChangeDispModeBtn advances a shared display mode and rewrites every existing row in both
 * adapters, so they redraw without being rebuilt.
 */
using UnityEngine;
using Cosmicball;
using ElveVia;
public class BattleLogDetail : AppWindowBase
{
    [DisplayName("ListItemAdapter(Own)")]
    [SerializeField]
    private ListItemAdapter m_AdapterOwn;

    [DisplayName("ListItemAdapter(Enemy)")]
    [SerializeField]
    private ListItemAdapter m_AdapterEnemy;

    [SerializeField, DisplayName("対戦チーム名")]
    private CMNUILabel m_LabelTeamName;

    [SerializeField, DisplayName("対戦日時")]
    private CMNUILabel m_LabelDate;

    [SerializeField, DisplayName("敗北オブジェクト")]
    private GameObject m_ObjLose;

    [SerializeField, DisplayName("勝利オブジェクト")]
    private GameObject m_ObjWin;

    // 詳細画面一覧のデータの表示モード
    private UnitGadget.DispMode m_CurrentItemDispMode = UnitGadget.DispMode.Param1;

    // 対戦履歴情報
    private Cosmicball.BattleLogData m_BattleLog = null;
    /// <summary>
    /// Receives the clicked unit from either list, because the same delegate serves own and
    /// opponent rows.
    /// </summary>
    private System.Action<UnitData> m_FuncClick = null;


    public void ReceiveLinkPrefab(LinkPrefab.SendParam param)
    {
        // Only the linked object named "ViewChange" gets its label text replaced; other linked
        // objects are ignored.
        if (param.gmo.name == "ViewChange")
        {
            CMNUILabel btnText = param.gmo.GetComponentInChildren<CMNUILabel>();

            btnText.SafeText(TextData.GetText("System",10114));
        }
    }

    public void SetData(Cosmicball.BattleLogData _data, System.Action<UnitData> _funcClick, bool _initDispMode)
    {
        SettingWidget(TextData.GetText("Caption", 400504),string.Empty);

        // A null record leaves the window's earlier content in place.
        if (_data == null) return;

        if(_initDispMode == true)
        {
            m_CurrentItemDispMode = UnitGadget.DispMode.Param1;
        }

        // パラメータ保持
        m_BattleLog = _data;
        m_FuncClick = _funcClick;

        // 初期状態は基本値
        m_CurrentItemDispMode = UnitGadget.DispMode.Param1;

        m_LabelTeamName.SafeText(m_BattleLog.op_user_name);
        m_LabelDate.SafeText(CMNUtil.StrFormat(TextData.GetText("Colosseum", 40600),m_BattleLog.Date));

        // 勝ち負けのセット
        if (m_BattleLog.result == 1)
        {
            // A result of 1 shows the win marker; any other value shows the loss marker.
            m_ObjWin.SafeActive(true);
            m_ObjLose.SafeActive(false);
        }
        else
        {
            m_ObjWin.SafeActive(false);
            m_ObjLose.SafeActive(true);
        }

        // リストのクリア&生成
        CreateOwnList(false);
        CreateEnemyList(false);
    }

    // 自側リストのクリア&生成
    private void CreateOwnList(bool clear = false)
    {
        if (m_AdapterOwn == null) return;

        if (clear == true)
        {
            m_AdapterOwn.Clear();
        }

        // リスト要素生成

        int m_Max = (m_BattleLog.my_unit_array != null) ? m_BattleLog.my_unit_array.Length : 0;
        // A null or empty unit array leaves the adapter as it was, including any rows from an
        // earlier call when clear is false.
        if (m_Max <= 0) return;

        UnitCatalogListItem.Data[] listItem = new UnitCatalogListItem.Data[m_Max];
        UnitCatalogListItem.OnItemShowDelegate onShowItem = UnitCatalogListItem.ConductCatalog;
        for (int i = 0; i < m_Max; ++i)
        {
            listItem[i].onShowItem = onShowItem;
            listItem[i].data = m_BattleLog.my_unit_array[i];
            listItem[i].selected = false;
            listItem[i].selectNumber = 0;
            listItem[i].onClickItem = OnClickOwnListItem;
            listItem[i].dispMode = m_CurrentItemDispMode;
            // maxEnable is set only on own-side rows; the opponent list leaves it at the struct
            // default.
            listItem[i].maxEnable = true;
        }

        m_AdapterOwn.Create<UnitCatalogListItem.Data>(listItem);
    }

    // 敵側リストのクリア&生成
    private void CreateEnemyList(bool clear = false)
    {
        if (m_AdapterEnemy == null) return;

        if (clear == true)
        {
            m_AdapterEnemy.Clear();
        }

        // リスト要素生成
        int m_Max = (m_BattleLog.op_unit_array != null) ? m_BattleLog.op_unit_array.Length : 0;
        // Opponent rows are built the same way from op_unit_array and routed to
        // OnClickEnemyListItem.
        if (m_Max <= 0) return;

        UnitCatalogListItem.Data[] listItem = new UnitCatalogListItem.Data[m_Max];
        UnitCatalogListItem.OnItemShowDelegate onShowItem = UnitCatalogListItem.ConductCatalog;
        for (int i = 0; i < m_Max; ++i)
        {
            listItem[i].onShowItem = onShowItem;
            listItem[i].data = m_BattleLog.op_unit_array[i];
            listItem[i].selected = false;
            listItem[i].selectNumber = 0;
            listItem[i].onClickItem = OnClickEnemyListItem;
            listItem[i].dispMode = m_CurrentItemDispMode;
        }

        m_AdapterEnemy.Create<UnitCatalogListItem.Data>(listItem);
    }

    // リストアイテムがクリックされた
    private int OnClickOwnListItem(int id, bool select)
    {
        // Always returned as 0; neither the clicked id nor the select flag affects it.
        int selNo = 0;

         // 対象のユニットデータを検索する
        Cosmicball.UnitData selUnitData = null;
        // Linear search by unit_id. If no unit matches, the callback receives null; if ids repeat,
        // the first match wins.
        foreach (var unit in m_BattleLog.my_unit_array)
        {
            if (unit.unit_id == id)
            {
                selUnitData = unit;
                break;
            }
        }

        if (m_FuncClick != null)
        {
            m_FuncClick(selUnitData);
        }

        return selNo;
    }

    // リストアイテムがクリックされた
    private int OnClickEnemyListItem(int id, bool select)
    {
        int selNo = 0;

        // 対象のユニットデータを検索する
        Cosmicball.UnitData selUnitData = null;
        foreach (var unit in m_BattleLog.op_unit_array)
        {
            if (unit.unit_id == id)
            {
                selUnitData = unit;
                break;
            }
        }

        if (m_FuncClick != null)
        {
            m_FuncClick(selUnitData);
        }

        return selNo;
    }



    // 表示モード切り替え
    public void  OnClickChangeDispModeBtn()
    {
        // The next mode comes from UnitGadget and is also used by any list built afterwards.
        m_CurrentItemDispMode = UnitGadget.GetNextDispMode(m_CurrentItemDispMode);

        for (int i = 0, iMax = m_AdapterOwn.ItemCount; i < iMax; i++)
        {
            // Data is a struct, so each row is copied out, changed, and written back through the
            // indexer; changing the copy alone would not reach the adapter.
            UnitCatalogListItem.Data item = (UnitCatalogListItem.Data)m_AdapterOwn[i];
            item.dispMode = m_CurrentItemDispMode;
            m_AdapterOwn[i] = item;
        }
        for (int i = 0, iMax = m_AdapterEnemy.ItemCount; i < iMax; i++)
        {
            UnitCatalogListItem.Data item = (UnitCatalogListItem.Data)m_AdapterEnemy[i];
            item.dispMode = m_CurrentItemDispMode;
            m_AdapterEnemy[i] = item;
        }
    }

}
