/*
 * Shows the result screen's NPC-drop list, then plays a new-unit presentation for each dropped
 * unit, one at a time. SetData filters the rewards, fills the list and calls NextNewUnit.
 * NextNewUnit opens the new-unit menu through the shared ResultCtrlParam and sets m_WaitNewUnit. A
 * screen tap runs the close callback and sets newUnitAnim, which Update detects before moving on.
 * When the queue is empty, finishDrop is set, the next button is shown and the end callback runs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ElveVia;
using Cosmicball;

/// <summary>
/// リザルトのドロップアイテム(NPCドロップ)表示.
/// ドロップにユニットがあれば新ユニット演出を重ねて出し、見終わったら終了処理を呼ぶ.
/// </summary>
public class ResultDropRewardContoroller : AppWindowBase
{
	// アイテムリスト
	[SerializeField][DisplayName("ListItemAdapter")]
	ListItemAdapter m_Adapter = null;

	// 次へボタン
	[SerializeField][DisplayName("次へボタン")]
	GameObject m_ObjNextButton = null;

	private ResultScene.ResultSeverData m_ServerData;
	private ResultScene.ResultCtrlParam m_CtrlParam;
	private Action m_FuncNext;
	private Action m_FuncEnd;
	private Action m_FuncNewAnimEnd;

	// 演出待ちの新ユニット
	private List<UnitData> m_NewUnitList = new List<UnitData>();
	/// <summary>
	/// True while a presentation is open; OnClickNext is ignored, and OnClickScreen and Update act,
	/// only while it is set.
	/// </summary>
	private bool m_WaitNewUnit = false;

	/// <summary>
	/// _func: 次へ  _funcEnd: 表示が終わった時  _funcNewAnimEnd: 新ユニット演出を閉じる
	/// _redisplay なら演出を飛ばしてすぐにボタンを出す.
	/// </summary>
	public void SetData(ResultScene.ResultSeverData _serverData, ResultScene.ResultCtrlParam _ctrlParam, Action _func, Action _funcEnd, Action _funcNewAnimEnd, bool _redisplay)
	{
		m_WidgetConfig.captionNotBack = true;
		SettingWidget(TextData.GetText("Caption", 400700), string.Empty);
		CaptionWidget caption = WidgetEngine.GetWidget<CaptionWidget>();
		if (caption != null) caption.HomeDisable();

		m_ServerData = _serverData;
		m_CtrlParam = _ctrlParam;
		m_FuncNext = _func;
		m_FuncEnd = _funcEnd;
		m_FuncNewAnimEnd = _funcNewAnimEnd;

		// NPCドロップだけを並べる.
		List<ItemData> dropList = new List<ItemData>();
		m_NewUnitList.Clear();
		if (_serverData.m_RewardArray != null)
		{
			foreach (ResultItemData data in _serverData.m_RewardArray)
			{
				if (data == null || data.reason_id != ResultScene.REASON_ID_SINGLE_NPC_DROP)
				{
					continue;
				}
				dropList.Add(data);

				// カテゴリ 200/201 はユニット.
				UnitData unit = data.unit_data;
				// Only categories 200 and 201 with a non-null unit_data are queued for the
				// presentation, while every NPC drop, units included, still appears in the list.
				if ((data.category == 200 || data.category == 201) && unit != null)
				{
					m_NewUnitList.Add(unit);
				}
			}
		}
		CreateList(dropList.ToArray());

		// On redisplay, or when drops were already finished, the queue is emptied so NextNewUnit
		// goes straight to showing the button and calling the end callback.
		if (_redisplay || m_CtrlParam.finishDrop)
		{
			m_NewUnitList.Clear();
		}
		m_ObjNextButton.SafeActive(false);
		NextNewUnit();
	}

	private void Update()
	{
		// 新ユニット演出が終わったら次へ.
		if (m_WaitNewUnit && m_CtrlParam != null && m_CtrlParam.newUnitAnim)
		{
			// Cleared before NextNewUnit so each tap advances only once, and NextNewUnit sets it
			// again if another unit remains.
			m_WaitNewUnit = false;
			NextNewUnit();
		}
	}

	/// <summary>
	/// 残っている新ユニット演出を1体ずつ出す. 無くなったら表示終了.
	/// </summary>
	private void NextNewUnit()
	{
		if (m_NewUnitList.Count > 0)
		{
			m_CtrlParam.ctrlUnit = m_NewUnitList[0];
			// Reset before the menu opens so the previous unit's true value does not make Update
			// advance at once.
			m_CtrlParam.newUnitAnim = false;
			m_NewUnitList.RemoveAt(0);
			m_WaitNewUnit = true;

			// このメニューは閉じず、履歴にも残さずに演出を重ねる.
			AppScene scene = SceneBase.Instance as AppScene;
			scene.OpenMenu((int)ResultScene.EMenu.eNewUnit, m_CtrlParam, false, false);
			return;
		}

		// A later SetData call sees this flag and skips the presentations.
		m_CtrlParam.finishDrop = true;
		m_ObjNextButton.SafeActive(true);
		if (m_FuncEnd != null)
		{
			m_FuncEnd();
		}
	}

	/// <summary>
	/// リスト作成
	/// </summary>
	private void CreateList(ItemData[] itemList)
	{
		if (m_Adapter == null)
		{
			return;
		}
		m_Adapter.Clear();

		SingleModeStageSelectReward.Data[] dataArray = new SingleModeStageSelectReward.Data[itemList.Length];
		for (int i = 0; i < itemList.Length; i++)
		{
			dataArray[i].item = itemList[i];
		}
		m_Adapter.Create(dataArray);
	}

	/// <summary>
	/// 画面タップ: 演出中ならそれを閉じる.
	/// </summary>
	public void OnClickScreen()
	{
		if (m_WaitNewUnit && m_FuncNewAnimEnd != null)
		{
			m_FuncNewAnimEnd();
			// Update reads this flag to advance to the next queued unit.
			m_CtrlParam.newUnitAnim = true;
		}
	}

	/// <summary>
	/// 次へ
	/// </summary>
	public void OnClickNext()
	{
		// While a presentation is pending, the flow cannot move past the drop screen.
		if (m_WaitNewUnit)
		{
			return;
		}
		if (m_FuncNext != null)
		{
			m_FuncNext();
		}
	}
}
