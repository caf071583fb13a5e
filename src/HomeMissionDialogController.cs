/*
 * Fills the mission detail dialog for one mission and lists that mission's rewards. SetData
 * chooses between two views. Status 0 gets the clear view and also plays a sound effect, while any
 * other status gets the in-progress view with the current and target values. It then rebuilds the
 * reward list through CreateList, with one row per reward entry.
 */
using Cosmicball;
using ElveVia;
using UnityEngine;

/// <summary>
/// ミッションダイアログコントローラー.
/// </summary>
public class HomeMissionDialogController : AppWindowBase
{
	/// <summary>
	/// 10000.
	/// </summary>
	private const int TEN_THOUSAND = 10000;

	/// <summary>
	/// ミッションタイトルラベル.
	/// </summary>
	[SerializeField, DisplayName("ミッションタイトルラベル")]
	private CMNUILabel m_MissionTitleLabel;

	/// <summary>
	/// 実行中オブジェクト.
	/// </summary>
	[SerializeField, DisplayName("実行中オブジェクト"), BeginGroup("実行中")]
	private GameObject m_NowPlayingObj;
	/// <summary>
	/// メッセージラベル.
	/// </summary>
	[SerializeField, DisplayName("メッセージラベル")]
	private CMNUILabel m_MissionLabel;
	/// <summary>
	/// ミッション状況ラベル.
	/// </summary>
	[SerializeField, DisplayName("ミッション状況ラベル"), EndGroup]
	private CMNUILabel m_MissionStatusLabel;

	/// <summary>
	/// クリアオブジェクト.
	/// </summary>
	[SerializeField, BeginGroup("クリア"), DisplayName("クリアオブジェクト")]
	private GameObject m_ClearObj;
	/// <summary>
	/// クリアラベル.
	/// </summary>
	[SerializeField, DisplayName("クリアラベル")]
	private CMNUILabel m_ClearLabel;
	/// <summary>
	/// 注意ラベル.
	/// </summary>
	[SerializeField, DisplayName("注意ラベル"), EndGroup]
	private CMNUILabel m_NoticeLabel;

	/// <summary>
	/// アイテムリスト.
	/// </summary>
	[SerializeField, DisplayName("アイテムリスト")]
	private ListItemAdapter m_Adapter;
	
	/// <summary>
	/// ミッションデータをセット.
	/// </summary>
	/// <param name="_missionData">掲示物.</param>
	public void SetData(MissionData _missionData)
	{	
		// The dialog object is activated on every SetData call, so it shows again even if an
		// earlier close hid it.
		gameObject.SetActive(true);
		
		m_MissionTitleLabel.SafeText(_missionData.mission_title);

		if (_missionData.mission_status_id == 0) {
			// 達成.
			m_ClearObj.SafeActive(true);
			m_ClearLabel.SafeText(TextData.GetText("Home", 61102));
			m_NoticeLabel.SafeText(TextData.GetText("Home", 61103));
			m_NowPlayingObj.SafeActive(false);
			
			SEPlayer.PlayOneShot("se_005_moneyget", 1.0f, 1.0f);
		} else {
			m_NowPlayingObj.SafeActive(true);
			// メッセージ.
			m_MissionLabel.SafeText(_missionData.mission_text);
			// Values use digit grouping; for example, 12500 becomes 12,500 in a culture that uses
			// commas. The branch just below then replaces this status text.
			m_MissionStatusLabel.SafeText(TextData.GetText("Home", 61104).StrFormat(string.Format("{0:#,0}", _missionData.mission_status_data.mission_value), string.Format("{0:#,0}", _missionData.mission_status_data.mission_target_value)));

			// クリアしてない.
			m_ClearObj.SafeActive(false);
			
			// Targets of 10000 or more are shown as a whole count of ten-thousands through text
			// 61110. For example, a target of 25000 gives 25000 / 10000 = 2 by integer division,
			// while a target of 9999 keeps the grouped number.
			if (_missionData.mission_status_data.mission_target_value >= TEN_THOUSAND) {
				int faceValue = (_missionData.mission_status_data.mission_target_value / TEN_THOUSAND);
				string formatMessage = TextData.GetText("Home", 61110).StrFormat(faceValue.ToString());
				m_MissionStatusLabel.SafeText(TextData.GetText("Home", 61104).StrFormat(string.Format("{0:#,0}", _missionData.mission_status_data.mission_value), formatMessage));
			} else {
				m_MissionStatusLabel.SafeText(TextData.GetText("Home", 61104).StrFormat(string.Format("{0:#,0}", _missionData.mission_status_data.mission_value), string.Format("{0:#,0}", _missionData.mission_status_data.mission_target_value)));
			}
		}

		// メッセージ.
		m_MissionLabel.SafeText(_missionData.mission_text);

		// リスト作成.
		CreateList(_missionData.reward_data, true);
	}
	
	/// <summary>
	/// リスト作成.
	/// </summary>
	/// <param name="_item">アイテム.</param>
	private void CreateList(MissionRewardData[] _item, bool clear = false)
	{
		if(m_Adapter != null) {

			if (clear) {
				m_Adapter.Clear();
			}

			// A null reward array gives zero rows rather than an error.
			int itemCount = (_item != null) ? _item.Length : 0;
			HomeMissionDialogListItem.Data[] items = new HomeMissionDialogListItem.Data[itemCount];
			for (int index = 0; index < itemCount; index++) {
				items[index].itemData = _item[index];
			}
			
			m_Adapter.Create(items);
		}
	}
	
	/// <summary>
	/// 閉じるボタンが押されたとき.
	/// </summary>
	public void OnClickCloseButton()
	{
		Close(false);
	}
	
	/// <summary>
	/// リンクプレハブ生成時に呼ばれます.
	/// </summary>
	/// <param name="param">送られて来たリンクプレハブの生成パラメータ.</param>
	public void CreateLinkPrefab(LinkPrefab.SendParam param)
	{
		CMNUILabel btnLabel = param.gmo.GetComponentInChildren<CMNUILabel>();
		btnLabel.SafeText(TextData.GetText("System", 10105));
	}
}
