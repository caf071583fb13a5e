/*
 * Renders one mission row in the home mission list and forwards taps to its owner. OnItemShow
 * stores the mission and the click callback from the adapter data. It writes the title, the text,
 * a progress line and the first reward, then shows exactly one status object for statuses 0 to 3.
 * Each of the three button handlers passes the mission id and ReceiveCompletion to that callback.
 * ReceiveCompletion moves a mission at status 0 to status 2 and swaps the receipt object for the
 * finish object.
 */
using System;
using Cosmicball;
using ElveVia;
using UnityEngine;

/// <summary>
/// ホーム画面でのミッションリストアイテムクラス.
/// </summary>
public class HomeMissionListItem : ListItemGeneric<HomeMissionListItem.Data>
{
	/// <summary>
	/// Adapter input for one row: the mission to show and the handler that receives its id when a
	/// button is pressed.
	/// </summary>
	public struct Data
	{
		public MissionData mission;
		public Action<int, Action> onClickFunction;
	}

	/// <summary>
	/// 10000.
	/// </summary>
	private const int TEN_THOUSAND = 10000;
	
	/// <summary>
	/// タイトルラベル.
	/// </summary>
	[SerializeField, DisplayName("タイトルラベル")]
	private CMNUILabel m_LabelTitle;
	/// <summary>
	/// ミッション内容.
	/// </summary>
	[SerializeField, DisplayName("ミッション内容")]
	private CMNUILabel m_LabelContent;
	/// <summary>
	/// ミッション達成率.
	/// </summary>
	[SerializeField, DisplayName("ミッション達成率")]
	private CMNUILabel m_LabelReceiptRate;
	/// <summary>
	/// 警告文ラベル.
	/// </summary>
	[SerializeField, DisplayName("警告文ラベル")]
	private CMNUILabel m_LabelAttention;
	/// <summary>
	/// 報酬アイテム名.
	/// </summary>
	[SerializeField, DisplayName("報酬アイテム名")]
	private CMNUILabel m_LabelReward;

	/// <summary>
	/// 実行中.
	/// </summary>
	[SerializeField, BeginGroup("ステータス"), DisplayName("実行中")]
	private GameObject m_ObjNowPlay;
	/// <summary>
	/// 受け取り待ち.
	/// </summary>
	[SerializeField, DisplayName("受け取り待ち")]
	private GameObject m_ReceiptObj;
	/// <summary>
	/// 終了.
	/// </summary>
	[SerializeField, DisplayName("終了")]
	private GameObject m_FinishObj;
	/// <summary>
	/// 警告文.
	/// </summary>
	[SerializeField, DisplayName("警告文")]
	private GameObject m_AttentionObj;
	
	/// <summary>
	/// 掲示物データ.
	/// </summary>
	[EndGroup]
	private MissionData m_MissionData;

	/// <summary>
	/// Replaced on each OnItemShow, so a reused row always calls the handler of the data it
	/// currently shows.
	/// </summary>
	private Action<int, Action> m_ClickButtonFunction;

	/// <summary>
	/// リワードガジェット.
	/// </summary>
	private RewardGadget m_RewardGadget;
	
	/// <summary>
	/// リワードガジェットのリンクプレハブを作ったときのコールバック.
	/// </summary>
	/// <param name="param">送られて来たリンクプレハブの生成パラメータ.</param>
	public void CreateLinkPrefab(LinkPrefab.SendParam param)
	{
		// The gadget has to be found here before OnItemShow writes reward data into it.
		m_RewardGadget = param.gmo.GetComponentInChildren<RewardGadget>();
	}

	/// <summary>
	/// アイテム表示されたときのコールバック.
	/// </summary>
	/// <param name="index">インデックス.</param>
	/// <param name="item">アイテムデータ.</param>
	protected override void OnItemShow(int index, Data item)
	{
		m_ClickButtonFunction = item.onClickFunction;

		m_MissionData = item.mission;
		
		// タイトル.
		m_LabelTitle.SafeText(m_MissionData.mission_title);
		// 掲示物の内容.
		m_LabelContent.SafeText(m_MissionData.mission_text);
		
		// Statuses 2 and 0 show a fixed text instead of a progress count.
		if (m_MissionData.mission_status_id == 2 || m_MissionData.mission_status_id == 0) {
			m_LabelReceiptRate.SafeText(TextData.GetText("Home", 61109));
		} else if (m_MissionData.mission_status_data.mission_target_value >= TEN_THOUSAND) {
			// Integer division: a target of 25000 shows 2 through text 61110, while the current
			// value is still grouped, for example 12,500.
			int faceValue = (m_MissionData.mission_status_data.mission_target_value / TEN_THOUSAND);
			string message = TextData.GetText("Home", 61110).StrFormat(faceValue.ToString());
			m_LabelReceiptRate.SafeText(TextData.GetText("Home", 61104).StrFormat(string.Format("{0:#,0}", m_MissionData.mission_status_data.mission_value), message));
		} else {
			m_LabelReceiptRate.SafeText(TextData.GetText("Home", 61104).StrFormat(string.Format("{0:#,0}", m_MissionData.mission_status_data.mission_value), string.Format("{0:#,0}", m_MissionData.mission_status_data.mission_target_value)));
		}
		
		// reward_data must be non-null. Only the first entry is shown, and an empty array clears
		// the label and passes null to the gadget.
		if (m_MissionData.reward_data.Length > 0) {
			// Category 401 reads emblem_data, and categories 200 and 201 read unit_data; every
			// other category uses the entry itself.
			switch (m_MissionData.reward_data[0].category) {
			// エンブレム.
			case 401:
			
				Cosmicball.EmblemData emblemData = m_MissionData.reward_data[0].emblem_data;
				m_LabelReward.SafeText(emblemData.name);
				m_RewardGadget.SetData(emblemData, RewardGadget.ViewContent.Rarity);
				break;
			
			// ユニット.
			case 200:
			case 201:
			
				UnitData unitData = m_MissionData.reward_data[0].unit_data;
				m_LabelReward.SafeText(unitData.name);
				m_RewardGadget.SetData(unitData, RewardGadget.ViewContent.Rarity);
				break;
			
			default:
				m_LabelReward.SafeText(m_MissionData.reward_data[0].name);
				m_RewardGadget.SetData(m_MissionData.reward_data[0], RewardGadget.ViewContent.Rarity);
				
				break;
			}
		} else {
			// 報酬ない時はとりあえず何も表示させない
			m_LabelReward.SafeText(string.Empty);
			m_RewardGadget.SetData(null, RewardGadget.ViewContent.Level);
		}
		
		// ミッションの状態によってオブジェクトを切り替え.
		switch (item.mission.mission_status_id) {
		//実行中.
		case 1:
			// Status 1 shows only the in-progress object; a status outside 0 to 3 leaves all four
			// objects as they were.
			m_ObjNowPlay.SafeActive(true);
			m_ReceiptObj.SafeActive(false);
			m_FinishObj.SafeActive(false);
			m_AttentionObj.SafeActive(false);
			break;
		//受取待ち.
		case 0:
			m_ObjNowPlay.SafeActive(false);
			m_ReceiptObj.SafeActive(true);
			m_FinishObj.SafeActive(false);
			m_AttentionObj.SafeActive(false);
			break;
		//受取済み.
		case 2:
			m_ObjNowPlay.SafeActive(false);
			m_ReceiptObj.SafeActive(false);
			m_FinishObj.SafeActive(true);
			m_AttentionObj.SafeActive(false);
			break;
		//期間が終了していて達成できない時.
		case 3:
			m_ObjNowPlay.SafeActive(false);
			m_ReceiptObj.SafeActive(false);
			m_FinishObj.SafeActive(false);
			m_AttentionObj.SafeActive(true);
			// Status 3 is the only one that also fills the attention label.
			m_LabelAttention.text = TextData.GetText("Home", 60600);
			break;
		}
	}
	
	//アイテムを非表示にする時に呼び出される.
	protected override void OnItemHide(int index, Data item)
	{
	}
	
	//アイテムが破棄される時に呼び出される.
	protected override void OnItemRelease(int index, Data item)
	{
	}
	
	/// <summary>
	/// 受け取り済みに.
	/// </summary>
	public void ReceiveCompletion()
	{
		// 受取待ちなら受取済みにする.
		if (m_MissionData.mission_status_id == 0) {
			m_ReceiptObj.SafeActive(false);
			m_FinishObj.SafeActive(true);
			// Only the status stored in this row changes; nothing here contacts the server.
			m_MissionData.mission_status_id = 2;
		}
	}
	
	/// <summary>
	/// ボタン押したとき.
	/// </summary>
	public void OnClickFinishButton()
	{
		// All three buttons send the same id and completion callback, so the owner decides what
		// the press means from the mission's status.
		m_ClickButtonFunction(m_MissionData.mission_id, ReceiveCompletion);
	}
	
	/// <summary>
	/// 受け取るボタンを押したとき.
	/// </summary>
	public void OnClickReceiptButton()
	{
		m_ClickButtonFunction(m_MissionData.mission_id, ReceiveCompletion);
	}
	
	/// <summary>
	/// 実行中ボタンを押した時.
	/// </summary>
	public void OnClickNowPlayButton()
	{
		m_ClickButtonFunction(m_MissionData.mission_id, ReceiveCompletion);
	}

}
