/*
 * Runs the in-battle menu popup that asks whether to retreat. Linked prefabs report in through the
 * ReceiveLinkPrefab methods, which collect the stage mission rows and set the button labels from
 * text IDs. SetStageMissionData then fills the first three collected rows, so at least three
 * mission items must have been received before it is called. Open creates the dimmed background
 * once, and the Yes and No handlers report RETREAT or CANCEL to BattleUiManager before closing the
 * window.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

// 21.バトル設定画面
public class BattleMenuController : WindowBase
{
    [DisplayName("ウインドウタイトル")]
    [SerializeField]
    CMNUILabel m_LabelTitle;

    [DisplayName("ステージミッション")]
    [SerializeField]
    CMNUILabel m_LabelStageMission;

    /// <summary>
    /// Filled as mission-item prefabs report in and kept ordered by Number; SetStageMissionData
    /// indexes it directly at 0 to 2.
    /// </summary>
    List<SingleModeStageMissionItem> m_MissionListItem = new List<SingleModeStageMissionItem>();


	public void ReceiveLinkPrefabStageMissionItem( LinkPrefab.SendParam param )
	{
        SingleModeStageMissionItem item = param.gmo.GetComponentInChildren<SingleModeStageMissionItem>();
        if (item != null)
        {
            item.Number = param.number;
            m_MissionListItem.Add(item);
        }

        if (m_MissionListItem.Count > 0)
        {
            // Re-sorted after every arrival, so the list order follows Number whatever order the
            // prefabs report in: items arriving as 3, 1, 2 end up as 1, 2, 3.
            m_MissionListItem.Sort((a, b) => a.Number - b.Number);
        }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public override void Start()
    {
    }

    /// <summary>
    /// ステージミッションデータ設定
    /// </summary>
    /// <param name="_stageMissionData"></param>
    public void SetStageMissionData(Cosmicball.StageMissionData _stageMissionData)
    {
        // nullガード
        if (_stageMissionData == null) return;

        m_LabelTitle.text        = ElveVia.TextData.GetText("Battle", 20011);
        m_LabelStageMission.text = ElveVia.TextData.GetText("Battle", 20012);

        // Mission text and clear flag N go to the row at index N-1; the third argument is always
        // an empty string here.
        m_MissionListItem[0].SetData(_stageMissionData.mission_txt_1, _stageMissionData.clear_mission_flg_1, string.Empty);
        m_MissionListItem[1].SetData(_stageMissionData.mission_txt_2, _stageMissionData.clear_mission_flg_2, string.Empty);
        m_MissionListItem[2].SetData(_stageMissionData.mission_txt_3, _stageMissionData.clear_mission_flg_3, string.Empty);
    }

    public void ReceiveLinkPrefabCloseButton(LinkPrefab.SendParam param)
    {
		CMNUILabel label = param.gmo.GetComponentInChildren<CMNUILabel>();
        if(label != null)
        {
            label.text = ElveVia.TextData.GetText("Battle", 20013);
        }
    }

    /// <summary>
    /// 開く
    /// </summary>
    public override void Open()
    {
        if (null == this.BackGround)
        {
            // Created only when none exists yet, so opening the window again reuses the same
            // half-transparent black background.
            this.BackGround = AppUtil.CreateBackGround(new Color(0.0f, 0.0f, 0.0f, 0.5f),
                null);
        }

        m_PopupEnable = true;

        base.Open();
    }

    public void ReceiveLinkPrefabYesButton(LinkPrefab.SendParam param)
    {
        CMNUILabel label = param.gmo.GetComponentInChildren<CMNUILabel>();
        if (label != null)
        {
            label.text = ElveVia.TextData.GetText("Battle", 20014);
        }
    }

    /// <summary>
    /// OKボタン
    /// </summary>
    public void OnClickButtonYes()
    {
        // The result is reported to BattleUiManager before the window closes.
        BattleUiManager.OnClickButtonMenuController((int)BattleUiManager.MenuController.RETREAT);
        base.Close(false);
    }

    /// <summary>
    /// キャンセルボタン
    /// </summary>
    public void OnClickButtonNo()
    {
        BattleUiManager.OnClickButtonMenuController((int)BattleUiManager.MenuController.CANCEL);
        base.Close(false);
    }


}
