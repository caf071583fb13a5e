/*
 * Renders one team row in a list adapter. Unit gadgets received from linked prefabs are filled
 * from the team's unit array, and a status overlay shows locked, training countdown or
 * training-complete text. OnItemShow is the entry point for each bound item: it stores the index,
 * click callback and team, feeds every gadget, and then SetStatus picks the overlay. A
 * CountDownTimer drives the countdown text through CountEvent and reruns SetStatus when it ends.
 * Selection lives in the adapter's Data structs, so items are copied, changed and written back.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using ElveVia;
using Cosmicball;

/// <summary>
/// リストボックス　パネル.
/// </summary>
public class TeamEditListItem : ListItemGeneric<TeamEditListItem.Data>
{
    /// <summary>
    /// モデルデータ.
    /// </summary>
    public struct Data
    {
        public object data;                         // データ.
        public bool selected;                       // 選ばれているときはtrue
        /// <summary>
        /// Order in which the item was picked; it is set to -1 on deselection and shifted down when
        /// an earlier pick is removed.
        /// </summary>
        public int selectNumber;                    // 選択番号
        public UnitGadget.DispMode dispMode;
        public Func<int, bool, int> onClickItem;    // クリックしたときのコールバック.
        public Action<int, UnitData> onClickEditUnit;       // ユニット編集したときのコールバック.
        public Action<int, UnitData> onClickEditUnitDel;    // ユニット削除したときのコールバック.
    }
    
    // 修行中のオブジェクト.
    [DisplayName("修行中")]
    [SerializeField]
    private GameObject m_ObjTraining;

    // 残り時間カウンタ.
    [DisplayName("残り時間カウンタ")]
    [SerializeField]
    private CountDownTimer m_TimerRemaining;

    /// <summary>
    /// フィールド.
    /// </summary>
    private int m_Index;
    private Func<int, bool, int> m_FuncClickItem;
    private TeamData m_TeamData;
    private CMNUILabel m_LabelTraining;

    // クローンしたユニットのゲージ.
    private Dictionary<int, UnitGadget> m_DictUnitGadget
        = new Dictionary<int, UnitGadget>();
    
    // ------------------------------------------------------------

    /// <summary>
    /// リンクプレハブを受け取る.
    /// </summary>
    /// <param name="param"></param>
    public void ReceiveLinkPrefab(LinkPrefab.SendParam param)
    {
        // Each linked gadget is keyed by its number, which later serves as a 1-based index into
        // the team's unit array; a repeated number makes Dictionary.Add throw.
        UnitGadget unit = param.gmo.GetComponentInChildren<UnitGadget>();
        unit.Number = param.number;
        m_DictUnitGadget.Add(param.number, unit);
    }

    // ------------------------------------------------------------
    /** 
    * Awake / OnDestroyはオーバーライドしないこと.
    */

    // Awake.
    private void Awake()
    {
        CMNUIGrid grid = this.gameObject.GetComponentInChildren<CMNUIGrid>();
        Destroy(grid);

        // 修行中フラグ非表示.
        if (m_ObjTraining != null)
        {
            // GetComponentInChildren skips inactive objects, so the overlay is switched on briefly
            // to find its label and then hidden again.
            m_ObjTraining.SetActive(true);
            m_LabelTraining = m_ObjTraining.GetComponentInChildren<CMNUILabel>();
            m_ObjTraining.SetActive(false);
        }

        // カウンタの演算が終わってたら「修行中」メッセージにしたい.
        if (m_TimerRemaining != null)
        {
            // Each tick refreshes the countdown text, and the end of the count re-evaluates the
            // whole status.
            m_TimerRemaining.m_CountEvent += this.CountEvent;
            m_TimerRemaining.m_EndEvent += this.EndCount;
        }
    }

    /// <summary>
    /// Item show.
    /// </summary>
    /// <param name="index">index.</param>
    /// <param name="item">item.</param>
    protected override void OnItemShow(int index, Data item)
    {
        m_Index = index;
        // Stored for OnClickList, which needs the callback after binding.
        m_FuncClickItem = item.onClickItem;

        TeamData data = (TeamData)item.data;
        m_TeamData = data;

        // The Key - 1 lookup means gadget number 1 reads unitArray[0]; the after-setting callback
        // is assigned before SetData is called.
        foreach (KeyValuePair<int, UnitGadget> pair in m_DictUnitGadget)
        {
            UnitGadget gmg = pair.Value;
            gmg.AfterSetting = this.UnitGadgetAfterSetting;
            gmg.SetData(data.unitArray[pair.Key - 1], item.onClickEditUnit, item.onClickEditUnitDel);
            gmg.SetDispMode(item.dispMode);
        }

        this.SetStatus();
    }

    /// <summary>
    /// Item hide.
    /// </summary>
    /// <param name="index">index.</param>
    /// <param name="item">item.</param>
    protected override void OnItemHide(int index, Data item)
    {
        
    }

    /// <summary>
    /// Item release.
    /// </summary>
    /// <param name="index">index.</param>
    /// <param name="item">item.</param>
    protected override void OnItemRelease(int index, Data item)
    {
        
    }

    /// <summary>
    /// チーム編集情報、データ結びつけ.
    /// </summary>
    /// <param name="team">リストのチームデータ.</param>
    public void SetData(TeamData team, Action<int, UnitData> func)
    {
        foreach (KeyValuePair<int, UnitGadget> pair in m_DictUnitGadget)
        {
            UnitGadget gmg = pair.Value;
            gmg.SetData(team.unitArray[pair.Key - 1], func);
        }
    }

    // ---------------------------------------------------------------

    /// <summary>
    /// アイテム選択状態を切り替える.
    /// </summary>
    /// <param name="selected">true:選択.</param>
    private void SelectedItem(bool selected)
    {
        // Data is a struct, so each item is read as a copy, changed and written back through the
        // adapter indexer; only this row keeps the requested state and every other row is cleared.
        int count = this.parentAdapter.ItemCount;
        for (int i = 0; i < count; ++i) {
            TeamEditListItem.Data item
                = (TeamEditListItem.Data)this.parentAdapter[i];
            if (i == m_Index) {
                item.selected = selected;
            } else {
                item.selected = false;
            }
            this.parentAdapter[i] = item;
        }
    }

    /// <summary>
    /// データから、ステータス表示を変える.
    /// </summary>
    private void SetStatus()
    {
        string str = string.Empty;

        // Overlay states are checked in priority order: locked, then training (complete or still
        // counting). A team that is neither, or no team at all, leaves the overlay hidden.
        if (m_TeamData != null)
        {
            m_ObjTraining.SafeActive(false);

            // 出撃中.
            if (m_TeamData.IsLocked)
            {
                m_ObjTraining.SafeActive(true);

                str = TextData.GetText("Param", 301110);
                m_LabelTraining.SafeText(str);
            }
            // 修行中.
            else if (m_TeamData.IsTraining)
            {
                m_ObjTraining.SafeActive(true);

                // 修行完了してる.
                if (m_TeamData.IsCompleted)
                {
                    // 残り時間カウンタ
                    if (m_TimerRemaining != null)
                    {
                        m_TimerRemaining.Reset(); // リセットしないとステータス更新来ない.
                    }

                    str = TextData.GetText("Param", 301112);
                    m_LabelTraining.SafeText(TextData.GetText("Param", 301112));
                }
                else // 修行残り時間
                {
                    // 残り時間カウンタ
                    if (m_TimerRemaining != null)
                    {
                        // The countdown starts from the team's completion time, and CountEvent
                        // below fills the label straight away instead of leaving it empty until
                        // the timer fires.
                        m_TimerRemaining.SetCount(m_TeamData.CompleteTime);
                    }

                    // この中でラベルを処理するのでここまで下げる.
                    this.CountEvent();
                }
            }
        }
        else
        {
            m_ObjTraining.SafeActive(false);
        }
    }

    /// <summary>
    /// カウントイベント.
    /// </summary>
    private void CountEvent()
    {
        // The text is the training label followed by the timer's remaining count as formatted by
        // StrTimeCountHMS.
        string str = TextData.GetText("Param", 301111)
                     + " " + CMNUtil.StrTimeCountHMS(m_TimerRemaining.GetCount());
        m_LabelTraining.SafeText(str);
    }

    /// <summary>
    /// カウント終わった.
    /// </summary>
    private void EndCount()
    {
        this.SetStatus();
    }

    // ------------------------------------------------------------
    /** 
    * コールバック
    */

    /// <summary>
    /// ユニットゲージのSetDataのコールバック.
    /// </summary>
    /// <param name="obj">GroupTeam.</param>
    private void UnitGadgetAfterSetting(object obj)
    {
        // Only an exact UnitGadget.GroupTeam payload is handled; for locked or training teams, its
        // blank placeholder is hidden.
        if (obj.GetType() == typeof(UnitGadget.GroupTeam))
        {
            UnitGadget.GroupTeam data = (UnitGadget.GroupTeam)obj;

            if (m_TeamData != null)
            {
                if (m_TeamData.IsLocked || m_TeamData.IsTraining)
                {
                    data.objBlank.SafeActive(false);
                }
            }
        }
    }

    /// <summary>
    /// クリックリストアイテム.
    /// </summary>
    public void OnClickList()
    {
        if (m_FuncClickItem != null)
        {
            if (this.ItemData.data != null)
            {
                // コールバック.
                int ret = m_FuncClickItem(0, !this.ItemData.selected);

                // モデルデータ取りに行く.
                Data item = this.ItemData;

                // The callback got 0 and the toggled selection, and its result picks the outcome:
                // negative deselects, positive selects with that number, and zero changes nothing.
                if (ret < 0)
                {
                    // アイテム全部.
                    int count = this.parentAdapter.ItemCount;
                    // This closes the gap left by the removed pick, e.g. with picks 1, 2 and 3,
                    // removing 2 turns the former 3 into 2.
                    for (int i = 0; i < count; ++i) {
                        TeamEditListItem.Data list =
                            (TeamEditListItem.Data)this.parentAdapter[i];
                        if (list.selected && list.selectNumber > item.selectNumber) {
                            list.selectNumber = list.selectNumber - 1;
                            this.parentAdapter[i] = list;
                        }
                    }

                    item.selected = false;
                    item.selectNumber = -1;

                    // The changed copy is assigned back because Data is a struct.
                    this.ItemData = item;
                }
                else if (ret > 0)
                {
                    item.selected = true;
                    item.selectNumber = ret;

                    this.ItemData = item;
                }
            }
        }
    }

    /// <summary>
    /// 比較メソッド.
    /// </summary>
    /// <param name="x">アイテムデータ.</param>
    /// <param name="y">アイテムデータ.</param>
    public static int Compare(Data x, Data y)
    {
        int xVal = 0;
        int yVal = 0;

        // データがない場合は後方に押し込む(取り合えず).
        if (x.data == null || y.data == null)
        {
            // Items without data sort after those with data, and two empty items compare equal.
            if (x.data == null && y.data == null) {
                return 0;
            }
            return (x.data == null) ? 1 : -1;
        }

        TeamData xData = x.data as TeamData;
        TeamData yData = y.data as TeamData;

        // xVal and yVal both start at 0, so this branch always runs and sort is always true: items
        // are ordered by team_id ascending, e.g. ids 3 and 5 give -1.
        if (xVal == yVal) {
            xVal = xData.team_id;
            yVal = yData.team_id;
        }
        bool sort = true;

        if (sort) {
            if (xVal < yVal) {
                return -1;
            }
            else if (xVal > yVal) {
                return 1;
            }
        } else {
            if (xVal < yVal) {
                return 1;
            }
            else if (xVal > yVal) {
                return -1;
            }
        }

        return 0;
    }
}
