using UnityEngine;
using ElveVia;
using Cosmicball;

/// <summary>
/// リザルト: パワーリーグイベントのイベントポイント表示. タップで経験値のリザルトへ進む.
/// </summary>
public class ResultEventLeaguePointController : AppWindowBase
{
	// 獲得前のポイント
	[SerializeField][DisplayName("獲得前のポイントラベル")]
	CMNUILabel m_LabelBeforePoint;

	// 獲得後のポイント
	[SerializeField][DisplayName("獲得後のポイントラベル")]
	CMNUILabel m_LabelNowPoint;

	// 獲得したポイント
	[SerializeField][DisplayName("獲得ポイントラベル")]
	CMNUILabel m_LabelGetPoint;

	public void SetData(ResultEventData _eventData)
	{
		m_WidgetConfig.captionNotBack = true;
		SettingWidget(string.Empty, string.Empty);

		if (_eventData == null)
		{
			return;
		}

		m_LabelBeforePoint.SafeText(CMNUtil.StrFormat(TextData.GetText("Result", 71200), string.Format("{0:#,0}", _eventData.before_point)));
		m_LabelNowPoint.SafeText(CMNUtil.StrFormat(TextData.GetText("Result", 71200), string.Format("{0:#,0}", _eventData.current_point)));
		m_LabelGetPoint.SafeText(CMNUtil.StrFormat(TextData.GetText("Result", 71200), string.Format("{0:#,0}", _eventData.current_point - _eventData.before_point)));
	}

	/// <summary>
	/// 画面タップ
	/// </summary>
	public void OnClickScreen()
	{
		AppScene scene = SceneBase.Instance as AppScene;
		scene.OpenMenuAnimWait((int)ResultScene.EMenu.eExp, true);
	}
}
