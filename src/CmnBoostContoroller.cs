/*
 * Drives a dialog where the player toggles boost items and sees how much money would be left after
 * buying them. As each linked prefab is created, ReceiveLinkPrefab labels the yes and no buttons
 * and collects CmnBoostItem children into a list kept sorted by number. SetData must run after
 * that collection: it binds one BoostData to each item, hides unused items and registers
 * SelectItem as each item's click callback. SelectItem toggles an ID in the selection and moves
 * the target balance, and Update eases the displayed balance toward that target frame by frame.
 * OnClick passes the selected IDs to the decide callback only when the target balance is not
 * negative.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ElveVia;

/// <summary>
/// ぐるぐる棒コントローラー
/// </summary>
public class CmnBoostContoroller : AppWindowBase
{
    /// <summary>
    /// タイトル
    /// </summary>
    [SerializeField]
    [DisplayName("ダイアログタイトル")]
    private CMNUILabel m_LabelTitle = null;

    /// <summary>
    /// 説明
    /// </summary>
    [SerializeField]
    [DisplayName("アイテム説明")]
    private CMNUILabel m_LabelDescription = null;

    /// <summary>
    /// マニー変動
    /// </summary>
    [SerializeField]
    [DisplayName("マニー変動")]
    private CMNUILabel m_LabelMoney = null;

    /// <summary>
    /// Re-laid out at the end of SetData, after items have been shown or hidden.
    /// </summary>
    [SerializeField]
    [DisplayName("アイテム表示用のGRIDを取得しておきます")]
    private CMNUIGrid m_GridItemList;

    /// <summary>
    /// 決定ボタンが押されたときの挙動。何もないなら空のactionを作る
    /// </summary>
    private Action<int[]> m_FuncDecide = null;

    /// <summary>
    /// [x]ボタンが押されたときの挙動。何もないなら空のactionを作る
    /// </summary>
    private Action<bool> m_FuncClose = null;

    /// <summary>
    /// 表示しているもの
    /// </summary>
    private List<CmnBoostItem> m_ListBoostItem = new List<CmnBoostItem>();

    /// <summary>
    /// 選択しているアイテムたち
    /// </summary>
    private List<int> m_ListSelectItemID = new List<int>();

    /// <summary>
    /// 選択した後の値段
    /// </summary>
    private int m_AfterPurchaseMoney;
    /// <summary>
    /// Balance currently printed on the money label; OverwriteAfterMoney moves it toward
    /// m_AfterPurchaseMoney over successive frames.
    /// </summary>
    private int m_CurrentAfterMoney;
    /// <summary>
    /// True while the printed balance has not yet reached the target. SelectItem sets it, and
    /// OverwriteAfterMoney clears it once the gap is under 10.
    /// </summary>
    private bool m_AfterMoneyUnsetted;

    /// <summary>
    /// 所持マニー
    /// </summary>
    private int m_GameMoney;

    /// <summary>
    /// 生成されたとき
    /// </summary>
    /// <param name="param"></param>
    public void ReceiveLinkPrefab(LinkPrefab.SendParam param)
    {
        // Noボタンの場合
        if (param.gmo.name == "BtnNo")
        {
            // Button prefabs get their captions here and return early, so they never enter the
            // item list.
            CMNUILabel _label = param.gmo.GetComponentInChildren<CMNUILabel>();
            _label.SafeText(TextData.GetText("System", 10103));

            return;
        }

        // Yesボタンの場合
        if (param.gmo.name == "BtnYes")
        {
            CMNUILabel _label = param.gmo.GetComponentInChildren<CMNUILabel>();
            _label.SafeText(TextData.GetText("System", 10115));

            return;
        }

        // リストに追加しましょう
        CmnBoostItem _item = param.gmo.GetComponentInChildren<CmnBoostItem>();
        // Prefabs without a CmnBoostItem child are ignored. param.number becomes the sort key and
        // is also the index that SelectItem later receives, so the numbers have to match list
        // positions starting at 0.
        if (_item != null)
        {
            _item.Number = param.number;
            m_ListBoostItem.Add(_item);
        }

        // ソートしましょう
        if (m_ListBoostItem.Count > 0)
        {
            // Sorting after every addition keeps list order equal to number order, whatever the
            // creation order; items created as 2, 0, 1 end up at indices 0, 1, 2.
            m_ListBoostItem.Sort((CmnBoostItem a, CmnBoostItem b) => (a.Number - b.Number));
        }
    }

    /// <summary>
    /// ぐるぐる棒のデータをセットする
    /// </summary>
    public void SetData(Cosmicball.BoostData[] _data, int gameMoney, Action<int[]> _endFunc, Action<bool> _close)
    {
        // With no data, the decide callback is called at once with an empty array and no dialog
        // state is set; _endFunc is invoked without a null check here.
        if (_data == null || _data.Length <= 0)
        {
            // カラっぽのアイテム。とりあえず完了しますか？
            _endFunc(new int[0]);
            return;
        }

        // いったん窓友たちがリセット
        SettingWidget(string.Empty, string.Empty);

        m_GameMoney = gameMoney;
        m_FuncDecide = _endFunc;
        m_FuncClose = _close;
        // Target and printed balance both start at the held money, so the label opens with no
        // change and no easing is pending.
        m_AfterPurchaseMoney = m_GameMoney;
        m_CurrentAfterMoney = m_GameMoney;
        m_AfterMoneyUnsetted = false;

        // A fresh list drops selections from any earlier SetData call; each item's own SetData
        // also turns its highlight off.
        m_ListSelectItemID = new List<int>();
        if (m_ListBoostItem != null)
        {
            int _listBoostCount = m_ListBoostItem.Count;
            int i = 0;
            // Item i gets data i. With 5 items and 3 entries, items 0 to 2 are bound and i ends at
            // 3 for the next loop. Entries beyond the item count are not shown.
            for (i = 0; i < _data.Length; i++)
            {
                if (i < _listBoostCount && m_ListBoostItem[i] != null)
                {
                    // 元の量を超えないのであれば、そっちを書きます
                    m_ListBoostItem[i].SetData(_data[i], SelectItem);
                }
            }
            // 足りない分は書きましょう
            for (; i < _listBoostCount; i++)
            {
                // Null hides the item, so slots without data do not appear.
                if (m_ListBoostItem[i] != null)
                {
                    // 無い分については空にしておこう
                    m_ListBoostItem[i].SetData(null, null);
                }
            }
        }

        // 配置を調整します
        if (m_GridItemList != null)
        {
            m_GridItemList.RefreshPosition();
        }

        // ダイアログ全体のタイトルの変更
        m_LabelTitle.SafeText(TextData.GetText("Param", 301400));

        // The format takes the held money and the post-purchase money, which are equal at this
        // point.
        m_LabelMoney.SafeText(CMNUtil.StrFormat(TextData.GetText("System", 10405), m_GameMoney.ToString(), m_AfterPurchaseMoney.ToString()));

        m_LabelDescription.SafeText(TextData.GetText("Param", 301401));
    }

    /// <summary>
    /// Easing runs only while a change is pending, so idle frames leave the label alone.
    /// </summary>
    void Update()
    {
        if (m_AfterMoneyUnsetted)
        {
            OverwriteAfterMoney();
        }
    }

    private void OverwriteAfterMoney()
    {
        // 増える時
        if (m_CurrentAfterMoney < m_AfterPurchaseMoney)
        {
            // Each step covers 30% of the remaining gap, truncated. Rising from 500 toward 1000
            // gives 650, then 755; Min keeps the value from passing the target.
            m_CurrentAfterMoney = Mathf.Min(m_CurrentAfterMoney + (int)(0.3f * (m_AfterPurchaseMoney - m_CurrentAfterMoney)),
                m_AfterPurchaseMoney);
        }
        else
        {
            // Falling from 1000 toward 500, a gap of -500 gives -150, so the value becomes 850 and
            // then 745; Max stops any undershoot.
            m_CurrentAfterMoney = Mathf.Max(m_CurrentAfterMoney + (int)(0.3f * (m_AfterPurchaseMoney - m_CurrentAfterMoney)),
                m_AfterPurchaseMoney);
        }
        // 差が10未満になったら目標値に合わせる
        if (Mathf.Abs(m_CurrentAfterMoney - m_AfterPurchaseMoney) < 10)
        {
            // Truncation makes the step 0 once the gap is 3 or less (0.3 * 3 = 0.9 becomes 0), so
            // snapping within 10 is what lets the easing finish.
            m_AfterMoneyUnsetted = false;
            m_CurrentAfterMoney = m_AfterPurchaseMoney;
        }

        // Prints the eased value rather than the target, so the label animates while the target
        // jumps.
        m_LabelMoney.SafeText(CMNUtil.StrFormat(TextData.GetText("System", 10405), m_GameMoney.ToString(), m_CurrentAfterMoney.ToString()));
    }

    /// <summary>
    /// アイテムが押されたときの挙動
    /// *対応するボーナスが押されていたら、登録を解除。そうでないなら追加
    /// </summary>
    public void SelectItem(Cosmicball.BoostData _data, int _index)
    {
        // 正常ではない。選択すらできないので、終了する
        if (_data == null)
        {
            // Null data cannot be toggled, so the click does nothing.
            return;
        }

        if (m_ListSelectItemID != null)
        {
            // Linear search over the selected IDs; a match means this click deselects.
            for (int i = 0; i < m_ListSelectItemID.Count; i++)
            {
                // 合致するアイテムを見出したとき
                if (m_ListSelectItemID[i] == _data.boost_id)
                {
                    // 削除を行います
                    m_ListSelectItemID.RemoveAt(i);

                    // 説明の解除
                    m_LabelDescription.SafeText(TextData.GetText("Param", 301401));

                    // 見せる金額が動いた
                    m_AfterPurchaseMoney += (int)_data.cost_item.num;
                    // Deselecting refunds the cost to the target balance and starts easing again.
                    m_AfterMoneyUnsetted = true;

                    // 描画側のON/OFF
                    m_ListBoostItem[_index].SetSelect(false);
                    // _index is the clicked item's Number, used directly as the list index.
                    return;
                }
            }

            // ここまで来ていれば、未登録のIDなので、登録する
            m_ListSelectItemID.Add(_data.boost_id);

            // 説明を変更します
            m_LabelDescription.SafeText(_data.description);

            // 値段が動いた
            m_AfterPurchaseMoney -= (int)_data.cost_item.num;
            // Selecting subtracts the cost, and the target may go below zero; OnClick checks for
            // that.
            m_AfterMoneyUnsetted = true;

            // 描画側のON/OFF
            m_ListBoostItem[_index].SetSelect(true);
        }
    }

    /// <summary>
    /// 選択されたときの挙動
    /// </summary>
    public void OnClick()
    {
        // 値段が足りない時
        if (m_AfterPurchaseMoney < 0)
        {
            // マニー不足ダイアログを出しましょう
            AppUtil.OpenDialogShortOfGameMoney(null);
            // A negative target, for example 300 held minus a 500 cost, opens the shortage dialog
            // and does not call the decide callback.
            return;
        }

        if (m_FuncDecide != null)
        {
            // IDs are passed in the order they were selected.
            m_FuncDecide(m_ListSelectItemID.ToArray());
        }
    }

    /// <summary>
    /// ダイアログの「X」ボタンが押された時の挙動
    /// </summary>
    public void OnClickClose()
    {
        if (m_FuncClose != null)
        {
            // The close callback receives true on this path.
            m_FuncClose(true);
        }
    }
}
