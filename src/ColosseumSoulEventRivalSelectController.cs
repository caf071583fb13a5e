/*
 * Lists the soul-event difficulties for rival selection. LinkPrefab notifications register each
 * difficulty item, using the prefab number as its Difficulty. SetData stores the stage list, gives
 * each item the stage of matching difficulty and hides items without one. Challenge clicks on an
 * item pass through OnClickButtonChallenge to the externally assigned OnSelectRivalTeam. Items
 * must be registered before SetData, or SetStageData finds no items and does nothing.
 */
using ElveVia;
using System;
using System.Collections.Generic;
using UnityEngine;

public class ColosseumSoulEventRivalSelectController : AppWindowBase
{
    public Action<int> OnSelectRivalTeam { get; set; }

    private Cosmicball.SoulEventStageData[] m_StageList;
    /// <summary>
    /// Filled by NotifyCreateLinkPrefab and never cleared, so repeated notifications add duplicate
    /// entries.
    /// </summary>
    private List<ColosseumSoulEventRivalSelectItem> m_ItemList = new List<ColosseumSoulEventRivalSelectItem>();

    public void NotifyCreateLinkPrefab(LinkPrefab.SendParam param)
    {
        var item = param.gmo.GetComponentInChildren<ColosseumSoulEventRivalSelectItem>();
        if (null != item)
        {
            // The prefab number is cast straight to Difficulty, so 1, 2 and 3 map to Easy, Normal
            // and Hard.
            item.Mode = ((ColosseumSoulEventRivalSelectItem.Difficulty)param.number);
            m_ItemList.Add(item);
        }
    }

    public void SetData(ColosseumScene.ColosseumSeverData data, ColosseumScene.ColosseumCtrlParam param)
    {
        m_StageList = data.eventData.soul_data.stage_list;
        SetStageData();

        SettingWidget(TextData.GetText("Caption", 400507), string.Empty);

        // チームボタン
        TeamMenuWidget teamMenu = WidgetEngine.GetWidget<TeamMenuWidget>();
        teamMenu.OnClickTeamAction = OnClickTeamMenu;
    }

    // ステージデータセット
    private void SetStageData()
    {
        // With no items registered or no stage list, the items keep their previous data and
        // visibility.
        if (0 < m_ItemList.Count && null != m_StageList)
        {
            foreach (var item in m_ItemList)
            {
                // Stays null when no stage has this item's difficulty; the item still gets the
                // callback but is hidden below.
                Cosmicball.SoulEventStageData stage = null;
                foreach(var se_stage in m_StageList)
                {
                    if (se_stage.difficulty == ((int)item.Mode))
                    {
                        stage = se_stage;
                        break;
                    }
                }

                item.SetData(stage, OnClickButtonChallenge);
                item.gameObject.SetActive(null != stage);
            }
        }
    }

    /// <summary>
    /// チャレンジボタンタップ
    /// </summary>
    private void OnClickButtonChallenge(int mode)
    {
        if (null != OnSelectRivalTeam)
        {
            // The mode is the clicked item's Difficulty value as an int.
            OnSelectRivalTeam(mode);
        }
    }

    /// <summary>
    /// チーム選択
    /// </summary>
    private void OnClickTeamMenu(TeamMenuWidget widget, Cosmicball.TeamData team)
    {
        widget.SetSelectTeam(team);
        widget.CloseDrawer();

        var scene = SceneBase.Instance;
        if (null != scene)
        {
            // Runs after the drawer closes; the scene null check covers a missing scene instance.
            scene.ChangeBackHistory();
        }
    }
}
