/*
 * Draws one row of the single-mode stage list and handles taps on it. OnItemShow copies the row's
 * Data into labels, the lock, new and clear markers, and three mission tabs. It also caches the
 * index, the stage and the click callback that OnClickItem uses. A tap on an unlocked stage asks
 * the callback for a selection number, and the sign of that number decides whether the row is
 * unselected, selected, or made the only selection. Data is a struct held by the parent adapter,
 * so each change is written back by index.
 */
using System;
using System.IO.Compression;
using ElveVia;
using UnityEngine;

public class SingleModeStageSelectItem : ListItemGeneric<SingleModeStageSelectItem.Data>
{
	/// <summary>
	/// アイテムデータ
	/// </summary>
	public struct Data
	{
		public Cosmicball.StageData data;
		public string campaign;
		public bool selected;
		public int selectNumber;
		public AppDefine.Difficulty difficulty;
		/// <summary>
		/// Receives the stage id and the requested selected state, and returns the selection number
		/// that OnClickItem branches on.
		/// </summary>
		public Func<int, bool, int> onClickItem;
	}

	[DisplayName("ステージ名表示用ラベル")] [SerializeField] private CMNUILabel m_StageNameLabel = null;
	[DisplayName("難易度表示用ラベル")] [SerializeField] private CMNUILabel m_DifficultyLabel = null;
	[DisplayName("消費スタミナ表示用ラベル")] [SerializeField] private CMNUILabel m_CostLabel = null;
	[DisplayName("選択オブジェクト")] [SerializeField] private GameObject m_SelectObj = null;

	[DisplayName("Lock")] [BeginGroup("ステータス")] [SerializeField] private GameObject m_LockObj = null;
	[DisplayName("NEW")] [SerializeField] private GameObject m_NewObj = null;
	[DisplayName("CLEAR")] [SerializeField] private GameObject m_ClearObj = null;
	[DisplayName("UIPlaySoundExtension")] [SerializeField] private UIPlaySoundExtension m_SoundExtension;
	[DisplayName("PlayAnimationTrigger")] [SerializeField] private PlayAnimationTrigger m_AnimationTrigger;
	[DisplayName("ミッションクリアタブ")][SerializeField] private TabButton[] m_TabMission;

	public int m_Index;

	private Cosmicball.StageData m_StageData;
	private Func<int, bool, int> m_FuncClickItem;

	/// <summary>
	///	LinkPrefab受信通知
	/// </summary>
	public void ReceiveLinkPrefab( LinkPrefab.SendParam param )
	{
		// m_TabMission must already be long enough to hold param.number. That slot is replaced by
		// the TabButton found under the linked object.
		m_TabMission[ param.number ] = param.gmo.GetComponentInChildren< TabButton >();
	}

	/// <summary>
	/// 表示通知
	/// </summary>
	protected override void OnItemShow(int index, Data item)
	{
		m_Index = index;
		m_StageData = item.data;
		m_FuncClickItem = item.onClickItem;

		GameObjectExtension.SafeActive(m_SelectObj, item.selected);

		// All three markers are switched off first so that a state shown for earlier data does not
		// carry over. The lock branch below turns back on only the markers that apply.
		GameObjectExtension.SafeActive(m_LockObj, false);
		GameObjectExtension.SafeActive(m_NewObj, false);
		GameObjectExtension.SafeActive(m_ClearObj, false);

		if (m_StageData != null)
		{
			UILabelExtension.SafeText(m_StageNameLabel, m_StageData.name);
			if (m_DifficultyLabel != null)
			{
				// A difficulty of 0 hides the label. Any other value is shown through
				// GetDifficultyName.
				if (item.difficulty != 0)
				{
					GameObjectExtension.SafeActive(m_DifficultyLabel.gameObject, true);
					UILabelExtension.SafeText(m_DifficultyLabel, AppUtil.GetDifficultyName( item.difficulty ));
				}
				else
				{
					GameObjectExtension.SafeActive(m_DifficultyLabel.gameObject, false);
				}
			}
			UILabelExtension.SafeText(m_CostLabel, CMNUtil.StrFormat(TextData.GetText("SingleMode", 90206), new string[1]{ m_StageData.need_stamina.ToString() }) );

			// ロック
			if (m_StageData.IsUnLocked )
			{
				UnLock();
				// NEW appears only on an unlocked stage that is not yet cleared. A cleared stage
				// shows CLEAR whatever IsNew says.
				if( !m_StageData.IsCleared )
				{
					GameObjectExtension.SafeActive(m_NewObj, m_StageData.IsNew);
				}
				GameObjectExtension.SafeActive(m_ClearObj, m_StageData.IsCleared);
			} // if
			else
			{
				Lock();
			}

			if( m_StageData.stage_mission_data != null )
			{
				// The tabs are touched only when at least three exist, and tabs 0 to 2 follow
				// mission flags 1 to 3. Without mission data, all three tabs are switched off.
				if( m_TabMission.Length >= 3 )
				{
					m_TabMission[ 0 ].OnOffActiveChange( m_StageData.stage_mission_data.clear_mission_flg_1, false);
					m_TabMission[ 1 ].OnOffActiveChange( m_StageData.stage_mission_data.clear_mission_flg_2, false);
					m_TabMission[ 2 ].OnOffActiveChange( m_StageData.stage_mission_data.clear_mission_flg_3, false);
				}
			}
			else
			{
				if( m_TabMission.Length >= 3 )
				{
					m_TabMission[ 0 ].OnOffActiveChange( false, false );
					m_TabMission[ 1 ].OnOffActiveChange( false, false );
					m_TabMission[ 2 ].OnOffActiveChange( false, false );
				}
			}
		}
		else
		{
			CMNDebug.Log("none StageData " + index);
		}
	}

	/// <summary>
	/// 非表示通知
	/// </summary>
	protected override void OnItemHide(int index, Data item)
	{
		GameObjectExtension.SafeActive(m_SelectObj, false);
	} // OnItemHide()

	/// <summary>
	/// 解放通知
	/// </summary>
	protected override void OnItemRelease(int index, Data item)
	{
	} // OnItemRelease()

	/// <summary>
	/// 選択状態フラグを反転させる
	/// </summary>
	public void SetSelect()
	{
		GameObjectExtension.SafeActive(m_SelectObj, !m_SelectObj.activeSelf);
	}

	/// <summary>
	/// ロックをしてボタンの機能をだめにする
	/// </summary>
	private void Lock()
	{
		GameObjectExtension.SafeActive(m_LockObj, true);
		// Disabling the sound and animation components removes the press feedback. OnClickItem
		// separately ignores taps on a locked stage.
		m_SoundExtension.enabled = false;
		m_AnimationTrigger.enabled = false;

	}

	/// <summary>
	/// ロックを解除してボタンを押せるようにする
	/// </summary>
	private void UnLock()
	{
		GameObjectExtension.SafeActive( m_LockObj, false );
		m_SoundExtension.enabled = true;
		m_AnimationTrigger.enabled = true;
	}

	/// <summary>
	/// 自分以外のアイテムの選択状態を解く
	/// </summary>
	private void SelectedItem(bool selected)
	{
		// Sets this row's flag to the argument and every other row's flag to false. Each struct
		// copy is written back through the adapter indexer.
		for (int i = 0, max = parentAdapter.ItemCount; i < max; ++i)
		{
			Data d = (Data)parentAdapter[i];
			if (i == this.m_Index)
			{
				d.selected = selected;
			}
			else
			{
				d.selected = false;
			}
			parentAdapter[i] = d;
		}
	}
	
	/// <summary>
	/// 押されたときに呼ばれる
	/// </summary>
	public void OnClickItem()
	{
		// ロックされていたらなにもしない
		if( !m_StageData.IsUnLocked )
		{ 
			return;
		}

		if (m_FuncClickItem != null)
		{
			if( ItemData.data != null )
			{
				Cosmicball.StageData stage = ItemData.data;
				int selectNo = m_FuncClickItem(stage.stage_id, !ItemData.selected);
				// 戻り値に基づいて処理を分岐。
				//  -1：選択済みなので解除要求。
				//   0：選択済みは解除状態。（↓の処理により）
				//  +o：未選択なので選択要求。
				Data d = ItemData;
				// Example: rows numbered 1, 2 and 3 are selected and row 2 is tapped, returning
				// -1. Row 3 moves down to 2, and this row becomes unselected with number -1. The
				// comparison uses d, which was read before this row changed.
				if (selectNo < 0)
				{
					// 削除処理
					// 終わってないやつの順番を変える
					for (int i = 0,col = parentAdapter.ItemCount; i < col; ++i)
					{
						Data item = (Data)parentAdapter[i];
						if (item.selected && item.selectNumber > d.selectNumber)
						{
							item.selectNumber -= 1;
							parentAdapter[i] = item;
						}
					}
					d.selected = false;
					d.selectNumber = -1;
					ItemData = d;
				}
				else if (selectNo > 0)
				{
					// 追加処理
					d.selected = true;
					// A positive result becomes this row's selection number, and the other rows
					// are left as they are.
					d.selectNumber = selectNo;
					ItemData = d;
				}
				else
				{
					// A result of zero makes this row the only selected one.
					SelectedItem(true);
				}
			}
		}
	}
}
