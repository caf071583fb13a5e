/*
 * Shows one training entry as a list row and keeps the row's selection and countdown in step with
 * the list. OnItemShow fills the title, the team, New and event tags, the map item picture with
 * its owned count, and the remaining time from the row's Data. It also stores the row index and
 * click callback, which OnClickItem later uses. On a click, the callback's return value decides
 * how this row's Data and the other rows' Data in parentAdapter are rewritten. Awake hooks
 * EndCount to the timer so the row switches to its completed text when time runs out. Compare
 * orders rows by the key and direction held in RuntimeData.
 */
using Cosmicball;
using ElveVia;
using System;
using UnityEngine;

public class TrainingListItem : ListItemGeneric<TrainingListItem.Data> {

    public struct Data {
        public TrainingData data;//修行データ
        public ItemData itemData;//持ち物データ
        public bool selected;//選択状態
        public int selectNumber;//選択番号
        /// <summary>
        /// Called with the training_id and the requested selected state; a negative return
        /// deselects, a positive one becomes this row's select number, and zero selects this row
        /// alone.
        /// </summary>
        public Func<int, bool, int> onClickItem;
    }

    [SerializeField]
    [DisplayName("修行名")]
    CMNUILabel m_LabelTitle;
    [SerializeField]
    [DisplayName("残り時間")]
    GroupLabel m_GroupTimeRemaining;
    [SerializeField]
    [DisplayName("残り時間カウンタ")]
    CountDownTimer m_TimerRemaining;
    [SerializeField]
    [DisplayName("チーム")]
    GroupLabel m_GroupTeam;
    [SerializeField]
    [DisplayName("New")]
    GroupLabel m_GroupNew;
    [SerializeField]
    [DisplayName("イベント")]
    GroupLabel m_GroupEvent;
    [SerializeField]
    [DisplayName("アイテムテクスチャ")]
    DWLoadTexture m_TextureItem;
    [SerializeField]
    [DisplayName("地図所持数")]
    CMNUILabel m_LabelMapValue;
    [SerializeField]
    [DisplayName("選択")]
    GameObject m_ObjSelect;

    /// <summary>
    /// Set on each OnItemShow; SelectedItem uses it to tell this row apart from the others in
    /// parentAdapter.
    /// </summary>
    int m_Index;//Item一覧でのインデックス
    Func<int, bool, int> m_FuncClickItem;
    /// <summary>
    /// Skips reloading the texture when the same resource is shown again; it is reset to null
    /// whenever the picture is hidden, so the next show loads it afresh.
    /// </summary>
    string m_LastTextureResource;//直前のアイテム画像のリソース名

    /// <summary>
    /// LinkPrefabからのデータ受信
    /// </summary>
    /// <param name="param"></param>
    public void ReceiveLinkPrefab(LinkPrefab.SendParam param) { }
    
    void Awake()
    {
        if (m_TimerRemaining != null)
        {
            // Subscribed once here, so EndCount runs each time the countdown reaches its end.
            m_TimerRemaining.m_EndEvent += EndCount;
        }
    }

    protected override void OnItemShow(int index, Data item)
    {
        // Kept because OnClickItem has no Data parameter and needs the index and callback of the
        // data last shown.
        m_Index = index;
        m_FuncClickItem = item.onClickItem;

        m_ObjSelect.SafeActive(item.selected);
        
        TrainingData data = item.data;
        if (data != null)
        {
            //修行名
            m_LabelTitle.SafeText(data.short_name);

            //所属チーム
            if (m_GroupTeam != null)
            {
                if (data.IsTraining)
                {
                    m_GroupTeam.Enable();
                    // The team text ID is offset from 301001, so team_id 1 gives 301001 and
                    // team_id 3 gives 301003.
                    m_GroupTeam.SetData(string.Empty, TextData.GetText("Param", 301001 + (data.team_id - 1)), string.Empty);
                }
                else
                {
                    m_GroupTeam.Disable();
                }
            }

            //New表示
            if (m_GroupNew != null)
            {
                // Event trainings never show the New tag, even when IsNew is set.
                if (!data.IsEvent && data.IsNew)
                {
                    m_GroupNew.Enable();
                    m_GroupNew.SetData(string.Empty, TextData.GetText("Param", 300008), string.Empty);
                }
                else
                {
                    m_GroupNew.Disable();
                }
            }

            //イベント表示
            if (m_GroupEvent != null)
            {
                if (data.IsEvent)
                {
                    m_GroupEvent.Enable();
                    m_GroupEvent.SetData(string.Empty, TextData.GetText("ClubHouse", 30519), string.Empty);
                }
                else
                {
                    m_GroupEvent.Disable();
                }
            }

            //アイテム画像 修行が地図かつ未修行
            if (data.map_item != null && data.team_id <= 0)
            {
                // Reached only when the training has a map item and team_id is 0 or less.
                m_TextureItem.Enable();
                if (m_LastTextureResource != data.map_item.resource)
                {
                    m_TextureItem.ChangeTexture(AppUtil.GetPathTrainingMap(data.map_item.resource));
                    m_LastTextureResource = data.map_item.resource;
                }
                // With no itemData the count shows 0; "{0:#,0}" adds group separators, so 12345
                // prints as 12,345 under a comma-grouping culture.
                int itemNum = 0;
                if(item.itemData != null)
                {
                    itemNum = item.itemData.num;
                }
                m_LabelMapValue.gameObject.SafeActive(true);
                m_LabelMapValue.SafeText(CMNUtil.StrFormat(TextData.GetText("ClubHouse", 30522), string.Format("{0:#,0}", itemNum)));
            }
            else
            {
                m_TextureItem.Disable();
                // Clearing the cache makes sure the texture reloads if the picture is shown again.
                m_LastTextureResource = null;
                m_LabelMapValue.gameObject.SafeActive(false);
            }

            //時間
            if (m_GroupTimeRemaining != null)
            {
                // Three states: still running, which shows the time left and starts the counter;
                // finished, which shows completed text; and not in training, which hides the
                // group.
                if (data.IsTraining && !data.IsCompleted)
                {
                    //修行中
                    m_GroupTimeRemaining.Enable();
                    m_GroupTimeRemaining.SetData(string.Empty, CMNUtil.StrTimeCountHMS(data.CompleteTime), string.Empty);
                    //カウンタ開始
                    if (m_TimerRemaining != null)
                    {
                        // The label and the counter both start from CompleteTime, so the first
                        // frame matches the ticking value.
                        m_TimerRemaining.SetCount(data.CompleteTime);
                    }
                }
                else if (data.IsTraining && data.IsCompleted)
                {
                    //修行完了
                    m_GroupTimeRemaining.Enable();
                    m_GroupTimeRemaining.SetData(string.Empty, TextData.GetText("ClubHouse", 30521), string.Empty);
                    //カウンタ終了
                    if (m_TimerRemaining != null)
                    {
                        m_TimerRemaining.Reset();
                    }
                }
                else
                {
                    //未修行
                    m_GroupTimeRemaining.Disable();
                    //カウンタ終了
                    if (m_TimerRemaining != null)
                    {
                        m_TimerRemaining.Reset();
                    }
                }
            }
        }

    }

    protected override void OnItemHide(int index, Data item)
    {

    }

    protected override void OnItemRelease(int index, Data item)
    {

    }

    /// <summary>
    /// 選択状態を設定
    /// 選択数が１の場合に使う
    /// </summary>
    /// <param name="selected"></param>
    private void SelectedItem(bool selected)
    {
        // Data is a struct, so each entry is copied out, changed and written back. This row gets
        // the given state and every other row is cleared, leaving at most one selected.
        for (int i = 0, imax = parentAdapter.ItemCount; i < imax; i++)
        {
            Data data = (Data)parentAdapter[i];
            if (i == m_Index)
            {
                data.selected = selected;
            }
            else
            {
                data.selected = false;
            }
            parentAdapter[i] = data;
        }
    }

    /// <summary>
    /// カウントダウン終了
    /// </summary>
    void EndCount()
    {
        // Mirrors the finished branch of OnItemShow so a row whose timer runs out looks the same
        // as one shown after completion.
        if (m_GroupTimeRemaining != null)
        {
            m_GroupTimeRemaining.Enable();
            m_GroupTimeRemaining.SetData(string.Empty, TextData.GetText("ClubHouse", 30521), string.Empty);

            //カウンタ終了
            if (m_TimerRemaining != null)
            {
                m_TimerRemaining.Reset();
            }
        }
    }

    public void OnClickItem()
    {
        //クリック通知
        if (m_FuncClickItem != null)
        {
            // Rows without training data ignore clicks.
            if(ItemData.data != null)
            {
                TrainingData data = ItemData.data;
                // Passing the inverse of the current state asks the callback to toggle this row.
                int selectNumber = m_FuncClickItem.Invoke(data.training_id, !ItemData.selected);
                // The copy is edited and then assigned back, because changing fields of the struct
                // returned by ItemData would not persist.
                Data tempItemData = ItemData;
                // The else branch below handles a return of 0, where SelectedItem makes this row
                // the only selection.
                if (selectNumber < 0)
                {
                    //既に選択されていたので選択解除
                    //選択番号を減らす
                    for (int i = 0, imax = parentAdapter.ItemCount; i < imax; i++)
                    {
                        // Closes the gap left by the removed number: when 2 is removed from 1, 2
                        // and 3, the row numbered 3 becomes 2.
                        Data sub = (Data)parentAdapter[i];
                        if (sub.selected == true)
                        {
                            if (sub.selectNumber > tempItemData.selectNumber)
                            {
                                sub.selectNumber--;
                                parentAdapter[i] = sub;
                            }
                        }
                    }
                    // -1 marks this row as having no select number.
                    tempItemData.selected = false;
                    tempItemData.selectNumber = -1;
                    ItemData = tempItemData;
                }
                else if(selectNumber > 0)
                {
                    // Set to true, so a positive number also applies when the
                    // row was already selected.
                    tempItemData.selected = true;
                    tempItemData.selectNumber = selectNumber;
                    ItemData = tempItemData;
                }
                else
                {
                    //選択
                    //選択数が１なら他に選択済みのものは解除
                    SelectedItem(true);
                }
            }
        }
    }

    //※並び替え関数
    /// <summary>
    /// 並び替え設定に従って比較した結果を返す
    /// ソートで使用
    /// </summary>
    /// <param name="x">Data</param>
    /// <param name="y">Data</param>
    /// <returns>比較結果</returns>
    public static int Compare(TrainingListItem.Data x, TrainingListItem.Data y)
    {
        int xSort = 0;
        int ySort = 0;
        // Null data sorts first and two nulls count as equal; this return comes before the
        // direction flag, so it holds for both orders.
        if (x.data == null || y.data == null)
        {
            return x.data == y.data ? 0 : (x.data == null ? -1 : 1);
        }
        // training_id is the default key, and it stays in use if TrainingSort is outside 0 to 3.
        xSort = x.data.training_id;
        ySort = y.data.training_id;
        bool order = RuntimeData.TrainingOrder;
        switch (RuntimeData.TrainingSort)
        {
            case 0:
                //修行実施名
                xSort = x.data.training_id;
                ySort = y.data.training_id;
                break;
            case 1:
                //時間
                xSort = x.data.second;
                ySort = y.data.second;
                break;
            case 2:
                //スタミナ1を優先
                if (x.data.cost_type != y.data.cost_type)
                {
                    xSort = x.data.cost_type;
                    ySort = y.data.cost_type;
                }
                else
                {
                    xSort = x.data.cost;
                    ySort = y.data.cost;
                }
                break;
            // A missing map item counts as get_time 0.
            case 3:
                //報酬アイテム経過時間
                xSort = x.data.map_item == null ? 0 : x.data.map_item.get_time;
                ySort = y.data.map_item == null ? 0 : y.data.map_item.get_time;
                break;
        }
        //数値差異がなければ、修行IDで判定
        if (xSort == ySort)
        {
            // The tie-break on training_id also follows the direction, so distinct trainings never
            // compare equal.
            xSort = x.data.training_id;
            ySort = y.data.training_id;
        }
        //比較チェック
        if (order)
        {
            // A true TrainingOrder sorts ascending, false sorts descending. For second values of
            // 60 and 120, this returns -1 when ascending and 1 when descending.
            if (xSort < ySort)
            {
                return -1;
            }
            else if (xSort > ySort)
            {
                return 1;
            }
        }
        else
        {
            if (xSort < ySort)
            {
                return 1;
            }
            else if (xSort > ySort)
            {
                return -1;
            }
        }
        // Reached only when the training_id values are equal.
        return 0;
    }
}
