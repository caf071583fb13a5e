/*
 * Runs the stage-mission part of a result screen. Linked ResultMissionItem rows are collected in
 * Number order, SetData hands three rows their text and clear flag, and a chain of coroutines
 * starts the rows' animations one after another. Each row calls FinshMissionItem when done, which
 * waits and starts the next; after the last row, a full-clear check may show a reward dialog.
 * m_RunMode gates the flow: MISSON while rows play, FINISH after AllFinshMissionAnimation skips
 * ahead, and NEXT once a screen tap may open the menu.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ElveVia;
using Cosmicball;
using Object = UnityEngine.Object;

public class ResultMissionContoroller : AppWindowBase {
    public enum RUN_MODE
    {
        MISSON,
        FINISH,
        NEXT,
    }

    /// <summary>
    /// 全画面ボタン
    /// </summary>
    [SerializeField]
    [DisplayName("タッチスクリーン")]
    GameObject m_ObjScreen;

    /// <summary>
    /// クリア報酬表示ダイアログ
    /// </summary>
    SingleModeStageMissionController m_ClearMisstionDialog;

    /// <summary>
    /// リザルトデータ
    /// </summary>
    ResultStageMissionData m_ResultMission;

    /// <summary>
    /// アイテムリスト
    /// </summary>
    ResultItemData[] m_ResultItem;

    /// <summary>
    /// リストの生成完了に伴い取得するリスト
    /// </summary>
    List<ResultMissionItem> m_MissionListItem = new List<ResultMissionItem>();

    /// <summary>
    /// 現在遂行中のリザルトミッションの番号
    /// </summary>
    int m_NowListNumber;

    #region インターバル値取得要素
    [BeginGroup("インターバル調整")]
    [DisplayName("アニメーション開始までの待機時間")]
    [SerializeField]
    float m_IntervalStart = 1.0f;

    [DisplayName("次のアニメーションまでの待機時間")]
    [SerializeField]
    float m_IntervalMission = 0.5f;

    [DisplayName("処理が終了し遷移までの待機時間")]
    [SerializeField]
    [EndGroup]
    float m_IntervalChage = 1.0f;

    /// <summary>
    /// コントロールモード
    /// </summary>
    RUN_MODE m_RunMode = RUN_MODE.MISSON;
    #endregion

    #region LinkPrefab and setter
    /// <summary>
    /// LinkPrefabから受け取った内容の処理
    /// 今回はミッションリストのみの取得を行う
    /// </summary>
    /// <param name="param"></param>
    public void ReceiveLinkPrefab(LinkPrefab.SendParam param)
    {
        // Button prefabs only get captions; any other prefab holding a ResultMissionItem is
        // recorded with its link number.
        if (param.gmo.name == "BtnDecide")
        {
            var l = param.gmo.GetComponentInChildren<CMNUILabel>();
            l.SafeText(ElveVia.TextData.GetText("System", 10115));
        }
        else if (param.gmo.name == "BtnStory")
        {
            var l = param.gmo.GetComponentInChildren<CMNUILabel>();
            l.SafeText(ElveVia.TextData.GetText("SingleMode", 90204));
        }
        else
        {
            var item = param.gmo.GetComponentInChildren<ResultMissionItem>();
            if (item != null)
            {
                item.Number = param.number;
                m_MissionListItem.Add(item);
            }
            if (m_MissionListItem.Count > 0)
            {
                // The list is re-sorted after each add, so arrival order does not matter and index
                // 0 holds the lowest Number.
                m_MissionListItem.Sort(
                    (ResultMissionItem a, ResultMissionItem b) =>
                    {
                        return a.Number - b.Number;
                    })
                ;
            }
        }
    }
    #endregion
    /// <summary>
    /// データ受け取り処理で受け取ったパラメータによって展開ウィンドウを指定し挿入する
    /// </summary>
    /// <param name="_mission">表示処理に必要たデータ</param>
    public void SetData(ResultStageMissionData _mission, ResultItemData[] _resultItem)
    {
        // The caption gets no back action and the home button is disabled, so the screen is left
        // through its own flow.
        m_WidgetConfig.captionNotBack = true;
        SettingWidget(ElveVia.TextData.GetText("Caption", 400701));
        var widget = WidgetEngine.GetWidget<CaptionWidget>();
        if (widget != null)
        {
            widget.HomeDisable();
        }

        m_ResultItem = _resultItem;
        m_ResultMission = _mission;
        if (m_MissionListItem != null && m_MissionListItem.Count >= 3)
        {
            // When the product of the three flags is 1, for example all three are 1, the rows are
            // not animated and the menu opens right away.
            if (_mission.clear_mission_flg_1 * _mission.clear_mission_flg_2 * _mission.clear_mission_flg_3 == 1)
            {
                var scene = ElveVia.SceneBase.Instance as AppScene;
                scene.OpenMenuAnimWait(0, true, true);
                return;
            }
            // Each row gets FinshMissionItem as its finish callback, which moves the chain to the
            // next row.
            m_MissionListItem[0].SetData(_mission.mission_txt_1, _mission.clear_mission_flg_1, _mission.clear_mission_result_1, FinshMissionItem);
            m_MissionListItem[1].SetData(_mission.mission_txt_2, _mission.clear_mission_flg_2, _mission.clear_mission_result_2, FinshMissionItem);
            m_MissionListItem[2].SetData(_mission.mission_txt_3, _mission.clear_mission_flg_3, _mission.clear_mission_result_3, FinshMissionItem);
        }

        // With no flag set there is nothing to animate and a tap can leave at once; otherwise the
        // first row starts after m_IntervalStart.
        if((m_ResultMission.clear_mission_flg_1 + m_ResultMission.clear_mission_flg_2 + m_ResultMission.clear_mission_flg_3) == 0)
        {
            m_RunMode = RUN_MODE.NEXT;
        }
        else
        {
            StartCoroutine(StartMissionAnimation());
        }
    }

    /// <summary>
    /// 個別のミッションが終了し、次のリザルトミッションがない場合、または
    /// シーンを遷移させた場合共に、アニメーション破棄という形で終了した際呼ばれる
    /// </summary>
    public void FinshMissionItem()
    {
        // Once skipped, row callbacks no longer advance the chain.
        if (m_RunMode == RUN_MODE.FINISH)
        {
            return;
        }
        StartCoroutine(NextMissionAnimation());
    }

    /// <summary>
    /// シーン遷移を行う前にシーン情報を破棄するための関数
    /// </summary>
    public void AllFinshMissionAnimation()
    {
        // Skipping switches to FINISH so pending coroutines stop, then starts every later row and
        // every earlier or current row that is not playing, so each row reaches its end state.
        if (m_RunMode == RUN_MODE.MISSON)
        {
            m_RunMode = RUN_MODE.FINISH;
        }
        for (int i = 0; i < m_MissionListItem.Count; i++)
        {
            if (i > m_NowListNumber)
            {
                m_MissionListItem[i].StartAnim();
            }
            else
            {
                if (!m_MissionListItem[i].isPlay())
                {
                    m_MissionListItem[i].StartAnim();
                }
            }
        }

        var scene = ElveVia.SceneBase.Instance as AppScene;
        // If every row has already played and no full-clear reward applies, the menu opens right
        // away.
        if (m_NowListNumber >= m_MissionListItem.Count)
        {
            if (!JudgeAllMissionClear())
            {
                scene.OpenMenuAnimWait(0, true, true);
            }
        }

        if ((m_ResultMission.clear_mission_flg_1 + m_ResultMission.clear_mission_flg_2 + m_ResultMission.clear_mission_flg_3) == 0)
        {
            m_RunMode = RUN_MODE.NEXT;
        }
    }

    /// <summary>
    /// ミッション説明項目単体のアニメーション演出を呼ぶ形の再起処理
    /// </summary>
    /// <returns></returns>
    IEnumerator StartMissionAnimation()
    {
        yield return new WaitForSeconds(m_IntervalStart);
        // A skip during the start delay cancels the first row.
        if(m_RunMode != RUN_MODE.MISSON)
        {
            yield break;
        }
        m_MissionListItem[m_NowListNumber].StartAnim();
    }

    /// <summary>
    /// ミッション説明項目単体のアニメーション演出を呼ぶ形の再起処理
    /// </summary>
    /// <returns></returns>
    IEnumerator NextMissionAnimation()
    {
        yield return new WaitForSeconds(m_IntervalMission);
        if (m_RunMode == RUN_MODE.FINISH)
        {
            yield break;
        }
        // Advances to the next row; past the last one, a full clear waits for the reward dialog
        // before NEXT, otherwise NEXT is set at once.
        m_NowListNumber++;
        if (m_NowListNumber >= m_MissionListItem.Count)
        {
            if(JudgeAllMissionClear())
            {
                yield return StartCoroutine(FinishMissionAnimation());
                yield break;
            }
            m_RunMode = RUN_MODE.NEXT;
        }
        else
        {
            m_MissionListItem[m_NowListNumber].StartAnim();
        }
    }

    /// <summary>
    /// ミッション説明項目単体のアニメーション演出を呼ぶ形の再起処理
    /// </summary>
    /// <returns></returns>
    IEnumerator FinishMissionAnimation()
    {
        yield return new WaitForSeconds(m_IntervalChage);
        CreateReward();
        m_RunMode = RUN_MODE.NEXT;
        yield break;
    }

    /// <summary>
    /// クリア済みになる際の最終演出を走らせてもいいかどうかをブール型で返す
    /// </summary>
    /// <returns></returns>
    bool JudgeAllMissionClear()
    {
        // True only when each flag is nonzero and their sum exceeds 3: flags 1, 1, 2 give product
        // 2 and sum 4, so true; 1, 1, 1 give sum 3, so false.
        if ((0 < (m_ResultMission.clear_mission_flg_1 * m_ResultMission.clear_mission_flg_2 * m_ResultMission.clear_mission_flg_3)) &&
            (3 < (m_ResultMission.clear_mission_flg_1 + m_ResultMission.clear_mission_flg_2 + m_ResultMission.clear_mission_flg_3)))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 全画面ボタンクリック時の処理
    /// 遷移条件はミッション実績を全て取得した際のみ
    /// </summary>
    public void OnClickScreen()
    {
        var scene = ElveVia.SceneBase.Instance as AppScene;
        switch (m_RunMode)
        {
	        // Taps do nothing until the flow reaches NEXT.
	        case RUN_MODE.NEXT:
		        scene.OpenMenuAnimWait(0, true, true);
		        break;
        }
    }

    /// <summary>
    /// 報酬付与時に出す表示処理
    /// </summary>
    void CreateReward()
    {
        if(m_ResultItem == null)
        {
            return;
        }
        SEPlayer.PlayOneShot("se_005_moneyget", 1.0f, 1.0f);
        var itemList = new List<ItemData>();
        foreach (var param in m_ResultItem)
        {
            // Only entries whose reason_id equals 3 go into the dialog.
            if(param.reason_id == 3)
            {
                itemList.Add(param);
            }
        }
        var scene = ElveVia.SceneBase.Instance as AppScene;
        // The dialog prefab is created on first use and reused after that.
        if (m_ClearMisstionDialog == null)
        {
            var obj = scene.CreateLinkPrefab("[Dialog]StageMissionDetail");
            m_ClearMisstionDialog = obj.GetComponent<SingleModeStageMissionController>();
        }

        if (m_ClearMisstionDialog != null)
        {
            m_ClearMisstionDialog.Open();
            // The dialog opens over a half-transparent black background.
            m_ClearMisstionDialog.BackGround = AppUtil.CreateBackGround(new Color(0f, 0f, 0f, 0.5f));

            m_ClearMisstionDialog.SetData(itemList.ToArray());
        }
    }
}
