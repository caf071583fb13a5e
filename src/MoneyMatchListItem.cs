/*
 * Renders one row of a money match list from a Data struct that holds the match, an optional
 * linked team, a selected flag and a click callback. The list base calls OnItemShow, which fills
 * the labels and markers, and OnClick forwards the row's match data to the callback in ItemData. A
 * linked team switches the row from an organizer-count view to a finished-matches view and shows
 * the team's name text.
 */
using System;
using UnityEngine;
using ElveVia;

/// <summary>
/// マニーマッチのリスト項目
/// </summary>
public class MoneyMatchListItem : ListItemGeneric<MoneyMatchListItem.Data>
{
    /// <summary>
    /// マニーマッチのデータ
    /// </summary>
    public struct Data
    {
        /// <summary>
        /// チームのデータ
        /// </summary>
        public Cosmicball.TeamData team;

        /// <summary>
        /// マニーマッチのデータ
        /// </summary>
        public Cosmicball.MoneyMatchData data;

        /// <summary>
        /// 選択状態か
        /// </summary>
        public bool selected;

        /// <summary>
        /// 押した時に発動してほしい関数
        /// </summary>
        public Action<Cosmicball.MoneyMatchData> onClick;
    }

    // 開催中とか…
    [SerializeField]
    [DisplayName("開催中とか…")]
    private CMNUILabel m_LabelEventPeriod;

    // マッチング名
    [SerializeField]
    [DisplayName("マッチング名")]
    CMNUILabel m_LabelName;

    // 現在開催人数
    [SerializeField]
    [DisplayName("現在開催人数")]
    CMNUILabel m_LabelAttendant;

    // 選択時に出すオブジェクト
    [SerializeField]
    [DisplayName("選択時に出すオブジェクト")]
    GameObject m_ObjectSelect;

    // 開催中のチームがある時に表示
    [SerializeField]
    [DisplayName("開催中のチームがある時に表示")]
    GameObject m_ObjectTeam;

    // 紐づいているチーム
    [SerializeField]
    [DisplayName("紐づいているチーム")]
    CMNUILabel m_LabelTeam;

    /// <summary>
    /// 表示生成
    /// </summary>
    protected override void OnItemShow(int _index, Data _item)
    {
        // Only showing does work. Hide and release leave the row's labels as they are.
        SetData(_item.data, _item.team, _item.selected);
    }

    /// <summary>
    /// 表示処理
    /// </summary>
    protected override void OnItemHide(int _index, Data _item)
    {
    }

    /// <summary>
    /// リリース
    /// </summary>
    protected override void OnItemRelease(int _index, Data _item)
    {
    }

    /// <summary>
    /// データセット
    /// </summary>
    /// <param name="data"></param>
    /// <param name="isSelect"></param>
    void SetData(Cosmicball.MoneyMatchData data, Cosmicball.TeamData team, bool isSelect)
    {
        // Null match data leaves every label and marker from the row's previous contents
        // unchanged, including the selection marker.
        if (data == null)
        {
            return;
        }

        // 開催中とか…
        if (m_LabelEventPeriod != null)
        {
            // The event-period label needs both a team and a non-null team name, and it is
            // disabled otherwise.
            if (team != null &&
                team.name != null)
            {
                // チームに紐づいているとき
                m_LabelEventPeriod.enabled = true;

                m_LabelEventPeriod.text = CMNUtil.StrFormat(
                                              TextData.GetText("Colosseum", 40102),
                                              new string[] {team.name}
                                              );
            }
            else
            {
                // チームに紐づいていないとき
                m_LabelEventPeriod.enabled = false;
            }
        }

        // 開催中のチームがある時に表示
        m_ObjectTeam.SafeActive(team != null);

        // Team text ids are offset from 301001 by team_id - 1, so team_id 3 reads id 301003.
        if(team != null)
        {
            // チームに紐づいているとき
            m_LabelTeam.SafeText(TextData.GetText("Param", 301001 + (team.team_id - 1)));
        }

        // マッチング名
        if (m_LabelName != null)
        {
            m_LabelName.text = data.name;
        }

        // 現在開催人数
        if (m_LabelAttendant != null)
        {
            // Without a team, the row shows the organizer count, with negatives clamped to 0 on
            // the shared data. With a team, it shows done over all matches, using the same texts
            // as the MoneyMatchInfo organizer view.
            if (team == null)
            {
                if (data.owner_num < 0)
                {
                    data.owner_num = 0;
                }

                m_LabelAttendant.text = CMNUtil.StrFormat(
                                            TextData.GetText("Colosseum", 40101),
                                            new string[]{data.owner_num.ToString()}
                                            );
            }
            else
            {
                m_LabelAttendant.text = CMNUtil.StrFormat(
                                            TextData.GetText("Colosseum", 40107),
                                            new string[] { data.done_match_num.ToString(), data.all_match_num.ToString() }
                                            );
            }
        }

        // 選択状態表示
        m_ObjectSelect.SafeActive(isSelect);
    }

    /// <summary>
    /// 押した時の処理
    /// </summary>
    public void OnClick()
    {
        // ItemData is read as a struct copy, and a null onClick makes the tap do nothing.
        Data data = this.ItemData;

        if (data.onClick != null)
        {
            data.onClick(data.data);
        }
    }
}
