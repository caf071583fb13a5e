/*
 * Shows the high-score event's current and best scores on the result screen, and on a tap opens
 * either the mission or the experience result menu.
 */
using UnityEngine;
using ElveVia;
using Cosmicball;

/// <summary>
/// リザルト: ハイスコアイベントのスコア表示. タップで次のリザルトへ進む.
/// </summary>
public class ResultEventScoreController : AppWindowBase
{
	// 今回のスコア
	[SerializeField][DisplayName("スコアラベル")]
	CMNUILabel m_LabelScore;

	// これまでの最高スコア
	[SerializeField][DisplayName("最高スコアラベル")]
	CMNUILabel m_LabelHighScore;

	// 最高スコア更新時に表示
	[SerializeField][DisplayName("最高スコア更新")]
	GameObject m_ObjNewRecord;

	ResultScene.ResultSeverData m_ServerData;

	public void SetData(ResultScene.ResultSeverData _serverData)
	{
		m_WidgetConfig.captionNotBack = true;
		SettingWidget(string.Empty, string.Empty);

		m_ServerData = _serverData;
		ResultEventData eventData = _serverData.m_EventData;
		// Without event data the labels and record marker are left untouched, but m_ServerData has
		// already been stored for OnClickScreen.
		if (eventData == null)
		{
			return;
		}

		// The format {0:#,0} groups thousands, so 1234567 shows as 1,234,567.
		m_LabelScore.SafeText(string.Format("{0:#,0}", eventData.score));
		m_LabelHighScore.SafeText(string.Format("{0:#,0}", eventData.high_score));
		// 今回のスコアが最高スコアになっていれば更新.
		m_ObjNewRecord.SafeActive(eventData.score > 0 && eventData.score >= eventData.high_score);
	}

	/// <summary>
	/// 画面タップ: 勝ってミッションが残っていればミッション、それ以外は経験値へ.
	/// </summary>
	public void OnClickScreen()
	{
		AppScene scene = SceneBase.Instance as AppScene;
		ResultStageMissionData mission = (m_ServerData != null) ? m_ServerData.m_MissionData : null;
		// With flags of 0 or 1, the product is 1 only when all three missions are cleared; for
		// example, flags 1, 0, 1 give 0, so a win opens the mission screen.
		if (m_ServerData != null && m_ServerData.m_Win && mission != null
			&& (mission.clear_mission_flg_1 * mission.clear_mission_flg_2 * mission.clear_mission_flg_3) != 1)
		{
			scene.OpenMenuAnimWait((int)ResultScene.EMenu.eMission, true);
		}
		else
		{
			scene.OpenMenuAnimWait((int)ResultScene.EMenu.eExp, true);
		}
	}
}
