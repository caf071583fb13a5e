/*
 * Drives the in-battle pause menu. It shows both teams' units in a paged list with one page per
 * team, keeps tabs in step with the page, and forwards close and retire presses to a callback as
 * BattlePlayerEvent.Type values. Linked tab and button prefabs register through the
 * ReceiveLinkPrefab methods, and SetData then fills the list and the tabs. Open refreshes the
 * retire label and lowers BGM to 30%, and OnClickButtonClose restores it. The selected team number
 * is 1-based while adapter pages are 0-based, so every conversion between them adds or subtracts
 * one.
 */
using UnityEngine;
using System.Collections.Generic;
using Cosmicball;

public class BattleMenuDialogController : WindowBase
{
#region	變数
	private const int	MAX_TEAM_NUM	= 2;	// チームの最大数

	[SerializeField][DisplayName("ListItemAdapter")]
	private ListItemAdapter			m_Adapter;
	[DisplayName("タイトル")]
	[SerializeField]
	private CMNUILabel	m_uiTitle;
	
	private UILabel					m_RetireButtonLabel;
	
	private System.Action<int>		m_ButtonFunction = null;
	/// <summary>
	/// Selected team, 1-based: team 1 is adapter page 0, which SetData fills from the player's
	/// units; compared against TabButton.number.
	/// </summary>
	private int						m_SelectTeamNo = 1;
	/// <summary>
	/// Index 0 holds the player's units and index 1 the enemy's; CreateList reads six units from
	/// each.
	/// </summary>
	private BattleUnit[][]			m_UnitList = new BattleUnit[MAX_TEAM_NUM][];
	private List<TabButton>			m_ListTabButton = new List<TabButton>();
	private UnitGadget.DispMode		m_DispMode = UnitGadget.DispMode.Param1;
#endregion

#region	プロパティ
	public System.Action<int> ButtonFunction { set { m_ButtonFunction = value; } }
#endregion
	
#region	public
	public void ReceiveLinkPrefab(LinkPrefab.SendParam param)
	{
		// Only objects carrying a TabButton are registered, and the order they arrive in later
		// picks each tab's title text in SetData.
		TabButton button = param.gmo.GetComponent<TabButton>();
		if (button != null)
		{
			button.SetData(param.number, OnClickButtonTab);
			m_ListTabButton.Add(button);
		}
	}

	public void ReceiveLinkPrefab_RetireButton(LinkPrefab.SendParam param)
	{
		m_RetireButtonLabel = param.gmo.transform.FindName("[Label]MenuText").GetComponent<UILabel>();
		
		if(m_RetireButtonLabel == null)
		{
			BattleDebug.LogError("this.m_RetireButtonLabel == null");
		}
	}
	
	public void ReceiveLinkPrefab_CloseButton(LinkPrefab.SendParam param)
	{
		UILabel tmpCloseLabel = param.gmo.transform.FindPath("ON/[Label]No").GetComponent<UILabel>();
		
		if(tmpCloseLabel == null)
		{
			BattleDebug.LogError("tmpCloseLabel == null");
			return;
		}
		
		tmpCloseLabel.text = ElveVia.TextData.GetText("Battle", 22202);
	}

	public override void Awake()
	{
		base.Awake();

		if(m_Adapter != null)
		{
			// ページ切り替え
			m_Adapter.OnPageChanged += OnPageChanged;
		}
	}
	
	public void SetData(BattleUnit[] myselfUnitList,
						BattleUnit[] enemyUnitList,
						int selectNo,
    	                System.Action<int> func)
	{	
		m_UnitList[0] = myselfUnitList;
		m_UnitList[1] = enemyUnitList;
		m_ButtonFunction = func;
		
		// Room types count from 1 for title text 20100, so roomType 3 gives 20102; a value of 0 or
		// below clamps to 20100.
		int roomType = BattleData.roomType - 1;
		if(roomType < 0)
		{
			roomType = 0;
		}
		
		m_uiTitle.SafeText(ElveVia.TextData.GetText("Battle", 20100 + roomType));
		
		// A negative selectNo keeps the previously selected team.
		if(selectNo >= 0)
		{
			m_SelectTeamNo = selectNo;
		}
		
		gameObject.SetActive(true);
		
		CreateList(true);
		
		// タブのON-OFF
		int count = 0;
		// Highlights the tab whose number matches the selected team; the n-th registered tab gets
		// text 20110 + n.
		foreach(TabButton obj in m_ListTabButton)
		{
			obj.value = (obj.number == m_SelectTeamNo);
			
			string normal = ElveVia.TextData.GetText("Battle", 20110 + count);
			
			string select = ElveVia.TextData.GetText("Battle", 20110 + count);
			
			obj.SetTitle(normal, select);
			count++;
		}
	}
	
	private void CreateList(bool btnEnable, bool clear = false)
	{
		if (m_Adapter == null)
		{
			return;
		}
		
		if (clear)
		{
			m_Adapter.Clear();
		}
		
		TeamData[] myselfTeamDataArray = new TeamData[MAX_TEAM_NUM];
		for (int i = 0; i < MAX_TEAM_NUM; i++)
		{
			myselfTeamDataArray[i] = new TeamData();
			// Assumes each team array holds at least six units, since ConvertUnitData is called on
			// each of them.
			for(int j = 0; j < 6; j++)
			{
				myselfTeamDataArray[i].unitArray[j] = m_UnitList[i][j].ConvertUnitData();
			}
		}
		
		int count = MAX_TEAM_NUM;
		if (count > 0)
		{
			TeamEditListItem.Data[] datas = new TeamEditListItem.Data[count];
			for (int i = 0; i < count; ++i)
			{
				datas[i].data = myselfTeamDataArray[i];
				datas[i].selected = false;
				datas[i].selectNumber = 0;
				datas[i].dispMode = m_DispMode;
				
				// When buttons are enabled the item callbacks are left as they are; otherwise all
				// three click callbacks are cleared.
				if(btnEnable)
				{
					continue;	
				}
				
				datas[i].onClickItem = null;
				datas[i].onClickEditUnit = null;
				datas[i].onClickEditUnitDel = null;
			}
			
			m_Adapter.Create(datas);
		}
		
		// Team numbers are 1-based and pages 0-based, so team 2 scrolls to page 1.
		m_Adapter.ScrollByPage(m_SelectTeamNo - 1);
	}
	
	// ユニットのギャジェットの表示タイプ変更イベント
	private void OnChangeUnitGadgetDispMode(object value)
	{
		m_DispMode = (UnitGadget.DispMode)(int)value;
		
		if (m_Adapter != null)
		{
			// Each item is written back through the indexer so the adapter stores the new display
			// mode.
			for (int i = 0, count = m_Adapter.ItemCount; i < count; ++i)
			{
				TeamEditListItem.Data data = (TeamEditListItem.Data)m_Adapter[i];
				data.dispMode = m_DispMode;
				m_Adapter[i] = data;
			}
		}
	}
	
	public void OnClickButtonClose()
	{
		if(m_ButtonFunction != null)
		{
			m_ButtonFunction((int)BattlePlayerEvent.Type.CLOSE);
		}
		
		// Restores the full default BGM volume that Open lowered to 30%.
		SoundPlayer.BgmVolume = 1.0f * BattleManager.defaultBgmVolume;
		
		Close(false);
	}
	
	public void OnClickButtonRetire()
	{
		if(m_ButtonFunction != null)
		{
			// Only reports the retire request; the dialog stays open.
			m_ButtonFunction((int)BattlePlayerEvent.Type.RETIRE);
		}
	}
	
	private void OnClickButtonTab(int no)
	{
		m_SelectTeamNo = no;
		
		if (m_Adapter != null)
		{
			int page = no - 1;
			m_Adapter.SmoothScrollByPage(page);
		}
	}
	
	public void OnClickButtonChange()
	{
		// Cycles Param1 → Param2 → Skill → Param1, then pushes the new mode to every listed item.
		switch(m_DispMode)
		{
		case UnitGadget.DispMode.Param1:
			m_DispMode = UnitGadget.DispMode.Param2;
			break;
		case UnitGadget.DispMode.Param2:
			m_DispMode = UnitGadget.DispMode.Skill;
			break;
		case UnitGadget.DispMode.Skill:
			m_DispMode = UnitGadget.DispMode.Param1;
			break;
		}
		
		OnChangeUnitGadgetDispMode(m_DispMode);
	}

	// ページが変更したとき
	private void OnPageChanged()
	{
		// Page 0 maps to team 1, and the tabs are then re-highlighted, so a swipe and a tab press
		// end in the same state.
		m_SelectTeamNo = m_Adapter.PageIndex + 1;
		
		int No = m_SelectTeamNo;
		
		foreach(TabButton obj in m_ListTabButton)
		{
			int tmpNo = obj.number;
			
			obj.value = (tmpNo == No);
		}
	}
	
	private void UpdateRetireButtonStatus()
	{
		// Text 24225 is shown from turn MULTI_RETIRE_OK_TURN onward and text 24226 before it; only
		// the label changes. Needs m_RetireButtonLabel from ReceiveLinkPrefab_RetireButton.
		bool tmpIsCanRetire = (BattlePhase.turnNum < BattleConst.MULTI_RETIRE_OK_TURN) ? false : true;
		
		m_RetireButtonLabel.text  = (tmpIsCanRetire) ? ElveVia.TextData.GetText("Battle", 24225) : ElveVia.TextData.GetText("Battle", 24226);
	}
	
	public override void Open ()
	{
		// Refreshed on every open so the label matches the current turn count.
		UpdateRetireButtonStatus();
		
		base.Open();
		SoundPlayer.BgmVolume = 0.3f * BattleManager.defaultBgmVolume;
	}
	
#endregion	// public
}
