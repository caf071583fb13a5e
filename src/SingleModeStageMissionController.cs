/*
 * Drives a stage mission dialog that has three mission rows, a title, a warning, complete and
 * normal backgrounds, and a reward list. Row components register through ReceiveLinkPrefab as
 * their prefabs link, and the list is kept sorted by Number so that indexes 0 to 2 match missions
 * 1 to 3. SetData(StageData) hides the rows in complete mode or fills them from the stage's
 * mission texts and clear flags. It then picks the background from the three flags and rebuilds
 * the rewards. The other SetData always shows the complete layout with the given rewards.
 */
using UnityEngine;
using System.Collections.Generic;
using ElveVia;


public class SingleModeStageMissionController : WindowBase
{
	[SerializeField, DisplayName("ダイアログタイトル")]
	private CMNUILabel m_LabelTitle = null;
	[SerializeField, DisplayName("警告文")]
	private CMNUILabel m_LabeleWarning = null;
	[SerializeField, DisplayName("報酬アイテムリスト")]
	private ListItemAdapter m_Adapter = null;
	[SerializeField, DisplayName("コンプリート")]
	private GameObject m_ObjComplete = null;
	[SerializeField, DisplayName("コンプリート背景")]
	private GameObject m_ObjCompleteBackground = null;
	[SerializeField, DisplayName("通常背景")]
	private GameObject m_ObjBackground = null;


	/// <summary>
	/// Filled only by ReceiveLinkPrefab; both SetData methods skip the row updates until at least
	/// three rows are present.
	/// </summary>
	private List<SingleModeStageMissionItem> m_MissionListItem = new List<SingleModeStageMissionItem>();


	/// <summary>
	/// アイテム作成コールバック
	/// </summary>
	/// <param name="param"></param>
	public void ReceiveLinkPrefab(LinkPrefab.SendParam param)
	{
		// The close button shares this callback; it only gets its label and is never added as a
		// mission row.
		if (param.gmo.name == "CloseBtn")
		{
			var txt = param.gmo.GetComponentInChildren<CMNUILabel>();
			txt.SafeText(TextData.GetText("System", 10105));
			return;
		}

		var info = param.gmo.GetComponentInChildren<SingleModeStageMissionItem>();
		if (info != null)
		{
			info.Number = param.number;
			m_MissionListItem.Add(info);
		}

		// Sorting after every add orders rows by Number whatever the link order, so rows linked as
		// 3, 1, 2 end up as 1, 2, 3.
		if (m_MissionListItem.Count > 0)
			m_MissionListItem.Sort((a, b) => a.Number - b.Number);
	}


	/// <summary>
	/// データ反映
	/// </summary>
	/// <param name="_stage"></param>
	public void SetData(Cosmicball.StageData _stage, bool _complete = false)
	{

		if (_complete == true)
		{
			m_LabelTitle.SafeText(TextData.GetText("Result", 71600));
			m_LabeleWarning.SafeText(TextData.GetText("Result", 71502));
			// In complete mode the rows are hidden, not filled; with fewer than three registered
			// rows they stay as they are.
			if (m_MissionListItem != null && m_MissionListItem.Count >= 3)
			{
				m_MissionListItem[0].gameObject.SafeActive(false);
				m_MissionListItem[1].gameObject.SafeActive(false);
				m_MissionListItem[2].gameObject.SafeActive(false);
			}
			m_ObjComplete.SafeActive(true);
		}
		else
		{
			m_LabelTitle.SafeText(CMNUtil.StrFormat(TextData.GetText("SingleMode", 90700), _stage.name));
			// Rows are filled only when three exist and mission data is present; otherwise they
			// keep their previous text and state.
			if (m_MissionListItem != null && m_MissionListItem.Count >= 3 && _stage.stage_mission_data != null)
			{
				m_MissionListItem[0].SetData(_stage.stage_mission_data.mission_txt_1,
											_stage.stage_mission_data.clear_mission_flg_1);
				m_MissionListItem[1].SetData(_stage.stage_mission_data.mission_txt_2,
											_stage.stage_mission_data.clear_mission_flg_2);
				m_MissionListItem[2].SetData(_stage.stage_mission_data.mission_txt_3,
											_stage.stage_mission_data.clear_mission_flg_3);
			}
			m_ObjComplete.SafeActive(false);
		}

		// True only when mission data exists and all three flags are set; flags true, true, false
		// show the normal background.
		bool all_complete = _stage.stage_mission_data != null
							&& _stage.stage_mission_data.clear_mission_flg_1
							&& _stage.stage_mission_data.clear_mission_flg_2
							&& _stage.stage_mission_data.clear_mission_flg_3;
		m_ObjCompleteBackground.SafeActive(all_complete);
		m_ObjBackground.SafeActive(!all_complete);



		if (m_Adapter != null)
		{
			m_Adapter.Clear();
			if (_stage.stage_mission_data != null)
			{
				Cosmicball.ItemData[] reward_data = _stage.stage_mission_data.reward_data;

				// A null reward array gives cnt 0, so the adapter is rebuilt empty after Clear.
				int cnt = (reward_data != null) ? reward_data.Length : 0;
				var data = new SingleModeStageSelectReward.Data[cnt];
				for (int i = 0; i < cnt; i++)
				{
					Cosmicball.ItemData item_data = reward_data[i];
					data[i] = new SingleModeStageSelectReward.Data()
					{
						item = item_data,
					};
				}
				m_Adapter.Create<SingleModeStageSelectReward.Data>(data, null);
			}
		}
	}

	/// <summary>
	/// データ反映
	/// </summary>
	/// <param name="_rewrdItem"></param>
	public void SetData(Cosmicball.ItemData[] _rewrdItem)
	{
		m_LabelTitle.SafeText(TextData.GetText("Result", 71600));
		m_LabeleWarning.SafeText(TextData.GetText("Result", 71502));
		if (m_MissionListItem != null && m_MissionListItem.Count >= 3)
		{
			m_MissionListItem[0].gameObject.SafeActive(false);
			m_MissionListItem[1].gameObject.SafeActive(false);
			m_MissionListItem[2].gameObject.SafeActive(false);
		}

		m_ObjComplete.SafeActive(true);
		m_ObjCompleteBackground.SafeActive(true);
		m_ObjBackground.SafeActive(false);


		if (m_Adapter != null)
		{
			m_Adapter.Clear();
			if (_rewrdItem != null)
			{
				Cosmicball.ItemData[] reward_data = _rewrdItem;

				int cnt = (reward_data != null) ? reward_data.Length : 0;
				var data = new SingleModeStageSelectReward.Data[cnt];
				for (int i = 0; i < cnt; i++)
				{
					Cosmicball.ItemData item_data = reward_data[i];
					data[i] = new SingleModeStageSelectReward.Data()
					{
						item = item_data,
					};
				}
				m_Adapter.Create<SingleModeStageSelectReward.Data>(data, null);
			}
		}
	}
}
