/*
 * Drives the team formation screen. It receives its UI parts through link prefabs and hands team
 * and unit data to TeamEditFormationController, which does the actual slot editing. It keeps the
 * radar chart, unit info panel, rule panel, labels, team tabs and the shared TeamMenuWidget in
 * step with the team being edited. SetData loads the teams, then SetMode picks the visible buttons
 * and registers callbacks on the menu, caption and team widgets. Edits stay local until decide or
 * sortie finds a change and sends the multi-team setup request; a successful reply copies the
 * edited teams back into the cached team objects in place. Leaving by back or menu resets unit
 * assignments, releases the edit data and reverts the team menu, asking first when unsaved changes
 * exist.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Cosmicball;
using ElveVia;

public class TeamEditController : AppWindowBase
{
	// ==========================================
	// クラス定義
	#region ClassDefine
	public enum EMode
	{
		ClubHouse,	//クラブハウス編成
		Training,	//修練場編成
		SingleMode,	//シングルモード出陣前編成
		OpenMoneyMatch,	//ドリームリーグオープンマネーマッチ出陣前編成
		SoulEvent,	//ソウルイベント
	};
	
	/// <summary>
	/// StatusNone is only a placeholder argument: SetMode turns it into StatusEdit, so m_Status
	/// ends as either StatusView or StatusEdit.
	/// </summary>
	public enum EStatus
	{
		StatusNone,
		StatusView,
		StatusEdit,
	};
	#endregion

	[SerializeField, DisplayName("チーム編成用")]
	TeamEditFormationController m_TeamEditFormation;
	/// <summary>
	/// Overwritten on every SetMode call and passed down to the formation controller there.
	/// </summary>
	EStatus m_Status = EStatus.StatusEdit;
	
	[SerializeField, DisplayName("チームスタータス表示用のレーダーチャート")] TeamEditRadarChart		m_RadarChart;
	[SerializeField, DisplayName("ユニット情報 詳細表示用")] TeamEditUnitInfoView		m_TeamEditUnitInfo;
	[SerializeField, DisplayName("ルール表示用")] TeamEditRule	m_RuleInformation;
	[SerializeField, DisplayName("チーム情報用のLinkオブジェクト")]
	LinkPrefab								m_TeamInfoLink;		//チーム情報用
	[SerializeField, DisplayName("チーム名")]
	CMNUILabel 								m_LabelTeamName;	//チーム名
	[SerializeField, DisplayName("チームコスト情報")]
	CMNUILabel 								m_LabelTeamCost;	//チームコスト情報
	[SerializeField, DisplayName("編集不可時に出すオブジェクト")]
	GameObject								m_ObjectDisable;	//編集不可時に出すオブジェクト
	[SerializeField, DisplayName("編集不可の理由")]
	CMNUILabel 								m_LabelDisableReason;//編集不可の理由
	/// <summary>
	/// Filled through ReceiveLinkPrefab rather than serialized, and refreshed with the current team
	/// there and on each team info click.
	/// </summary>
	TeamEditTeamInfo 						m_TeamInfo;
	EMode									m_Mode;
	
	// 作成時にもらうデータ
	Dictionary<int, UnitData> 				m_DictUnit;
	/// <summary>
	/// Assigned from RuntimeData.dictTeamDataCache in SetData, not from a parameter.
	/// </summary>
	Dictionary<int, TeamData> 				m_DictTeam;
	
	/// <summary>
	/// Button fields are filled by ReceiveLinkPrefab from the linked object names; SetMode puts
	/// their game objects into a selector array in a fixed order.
	/// </summary>
	CmnButton 								m_BtnDecide;
	CmnButton 								m_BtnReset;
	UIButton								m_BtnSuggest;
	UIButton								m_ButtonBreakUp;
	CmnButton 								m_BtnSortie;
	CmnButton 								m_BtnCancel;
	CmnButton 								m_BtnEditMode;
	CmnButton 								m_BtnViewMode;

	/// <summary>
	/// Tabs in the order their link prefabs arrived; SetTeamSelectTab treats list index i as the
	/// team with key i+1.
	/// </summary>
	List<TabButton>							m_TabBtnTeamList;

	TeamAutoEditFormationCalculator 		m_autoFormation = new TeamAutoEditFormationCalculator();
	
	/// <summary>
	/// Set by the formation controller through SetLockButtonFlag; while true, the click handlers
	/// that check it return at once.
	/// </summary>
	bool									m_LockButtons = false;
	
	public EMode Mode
	{
		get { return m_Mode; }
	}

	/// <summary>
	/// Write-only forwarder: the value is stored on the formation controller, and is dropped if
	/// that controller is not assigned.
	/// </summary>
	public Action<Dictionary<int, TeamData>, TeamData, UnitData, int> ChangeUnitAction
	{
		set
		{
			if (m_TeamEditFormation != null)
			{
				m_TeamEditFormation.ChangeUnitAction = value;
			}
		}
	}
	
	public Action<UnitData> OpenUnitDetailAction
	{
		set
		{
			if (m_TeamEditFormation != null)
			{
				m_TeamEditFormation.OpenUnitDetailAction = value;
			}
		}
	}
	
	/// <summary>
	/// Called with the current team when it is saved or unchanged; SetData clears it to null, so
	/// callers must assign it after SetData.
	/// </summary>
	public Action<TeamData> SortieAction
	{
		private get;
		set;
	}

	/// <summary>
	/// True for SingleMode, OpenMoneyMatch and SoulEvent; in those modes the rule panel is shown
	/// and ChangeStatusView ignores view switches.
	/// </summary>
	private bool IsOutputRule
	{
		get { return (m_Mode != EMode.ClubHouse && m_Mode != EMode.Training); }
	}
	
	/// <summary>
	/// Each linked object is tested against the chain in order and only the first matching branch
	/// runs. Sortie, cancel and edit mode buttons start hidden while view mode starts shown. The
	/// last branch takes a TeamEditTeamInfo without a name check and fills it from the formation
	/// controller's current team.
	/// </summary>
	public void ReceiveLinkPrefab(LinkPrefab.SendParam param)
	{
		if (param.SetComponentToObjectWithNameCheck<CmnButton>(ref m_BtnDecide, "ButtonDecide"))
        {
            m_BtnDecide.SafeText(TextData.GetText("ClubHouse", 30121));
		}
		else if (param.SetComponentToObjectWithNameCheck<CmnButton>(ref m_BtnReset, "ButtonReset"))
		{
            m_BtnReset.SafeText(TextData.GetText("ClubHouse", 30147));
		}
		else if (param.SetComponentToObjectWithNameCheck<UIButton>(ref m_ButtonBreakUp, "ButtonBreakUp"))
		{
			UILabel label = param.gmo.GetComponentInChildren<UILabel>();
			if (label != null)
			{
				label.text = TextData.GetText("ClubHouse", 30120);
			}
		}
		else if (param.SetComponentToObjectWithNameCheck<UIButton>(ref m_BtnSuggest, "ButtonSuggest"))
		{
			UILabel label = param.gmo.GetComponentInChildren<UILabel>();
			if (label != null)
			{
				label.text = TextData.GetText("ClubHouse", 30122);
			}
		}
		else if (param.SetComponentToObjectWithNameCheck<CmnButton>(ref m_BtnSortie, "ButtonSortie"))
		{
            m_BtnSortie.SafeText(TextData.GetText("ClubHouse", 30123));
			m_BtnSortie.Active(false);
		}
		else if (param.SetComponentToObjectWithNameCheck<CmnButton>(ref m_BtnCancel, "ButtonCancel"))
		{
            m_BtnCancel.SafeText(TextData.GetText("System", 10103));
			m_BtnCancel.Active(false);
		}
		else if (param.SetComponentToObjectWithNameCheck<CmnButton>(ref m_BtnEditMode, "ButtonEditMode"))
		{
            m_BtnEditMode.SafeText(TextData.GetText("ClubHouse", 30146));
			m_BtnEditMode.Active(false);
		}
		else if (param.SetComponentToObjectWithNameCheck<CmnButton>(ref m_BtnViewMode, "ButtonViewMode"))
		{
            m_BtnViewMode.SafeText(TextData.GetText("ClubHouse", 30147));
			m_BtnViewMode.Active(true);
		}
		else if (param.SetComponentToObject<TeamEditTeamInfo>(ref m_TeamInfo))
		{
			m_TeamInfo.SetData(m_TeamEditFormation.CurrentTeam);
		}
	}
	
	/// <summary>
	/// Each tab is bound to its link number and to OnClickTeamSelect; the list is created on the
	/// first tab and grows by one per call.
	/// </summary>
	public void ReceiveLinkPrefabTeamTab(LinkPrefab.SendParam param)
	{
		TabButton btn = null;
		if (param.SetComponentToObject<TabButton>(ref btn))
		{
			btn.SetData(param.number, OnClickTeamSelect);
			if (m_TabBtnTeamList == null)
			{
				m_TabBtnTeamList = new List<TabButton>();
			}
			m_TabBtnTeamList.Add(btn);
		}
	}
	
	/// <summary>
	/// Wires the formation controller: unit view changes feed the unit info panel, view mode
	/// changes go to ChangeStatusView and the lock flag to SetLockButtonFlag; formation changes get
	/// a no-op handler.
	/// </summary>
	public override void Awake()
	{
		base.Awake();
		
		m_LockButtons = false;

		m_TeamEditFormation.OnUnitViewChange = m_TeamEditUnitInfo.SetData;
		m_TeamEditFormation.ChangeStatusView = ChangeStatusView;
		m_TeamEditFormation.SetLockButtonFlag = SetLockButtonFlag;
		m_TeamEditFormation.OnChangeFormation = (flag) => { };
	}
	
	public void SetData(TeamData selTeam, Dictionary<int, UnitData> dictUnit, int selSlot)
	{
		// Cleared on each load so a sortie callback from an earlier opening cannot fire.
		SortieAction		   = null;

		m_LockButtons = false;

		// Helper entries in the selected team are swapped for the current RuntimeData.HelperUnit
		// object; if none is set they stay as they are.
		if (selTeam.unitArray != null && selTeam.unitArray.Length > 0)
		{
			for (int i = 0; i < selTeam.unitArray.Length; i++)
			{
				if (selTeam.unitArray[i] != null && selTeam.unitArray[i].IsHelper)
				{
					if (RuntimeData.HelperUnit != null)
					{
						selTeam.unitArray[i] = RuntimeData.HelperUnit;
					}
				}
			}
		}
		
		// データを格納
		m_DictTeam = RuntimeData.dictTeamDataCache;
		m_DictUnit = dictUnit;

		// From here on the formation controller's CurrentTeam and CurrentEditTeamDict are the
		// source for every panel, tab and label.
		m_TeamEditFormation.SetData(m_DictTeam, dictUnit, selTeam, selSlot);

		m_RadarChart.Show(false);
		m_TeamEditUnitInfo.Hide(false);

		// 選択されているチームの情報を取得
		m_RadarChart.SetData(m_TeamEditFormation.CurrentTeam);
		SetTeamInformationToLabel(m_TeamEditFormation.CurrentTeam);

		TeamMenuWidget widget = WidgetEngine.GetWidget<TeamMenuWidget>();
		if (widget != null)
		{
			// Member recovery is offered only while the edit has no member changes.
			widget.SetCanRecoverMember(m_TeamEditFormation.IsChangeMember() == false);
		}

		SetTeamSelectTab();
	}
	
	public void SetRuleData(string rule)
	{
		if (m_RuleInformation != null)
		{
			m_RuleInformation.SetData(rule);
		}
	}

	/// <summary>
	/// Tabs within the unlocked count show their team's name, cost over limit and a training
	/// marker; the next tab shows as locked with the team name; the rest are hidden. Example: 5
	/// tabs and unlockNum 3 gives tabs 0 to 2 open for teams 1 to 3, tab 3 locked for team 4, and
	/// tab 4 hidden.
	/// </summary>
	private void SetTeamSelectTab()
	{
		int unlockNum = TeamUnitCollectionConverter.GetUnlockTeamNumber(m_TeamEditFormation.CurrentEditTeamDict);

		TeamData teamData = null;
		if (m_TabBtnTeamList == null)
		{
			return;
		}

		// ロックされてないタブのセットアップ
		for (int i = 0; i < unlockNum; i++)
		{
			// Stops when there are fewer tabs than unlocked teams.
			if (m_TabBtnTeamList.Count <= i)
			{
				break;
			}

            // Team keys start at 1 while tab indices start at 0.
            teamData = m_TeamEditFormation.CurrentEditTeamDict[i + 1];
			m_TabBtnTeamList[i].gameObject.SafeActive(true);
			m_TabBtnTeamList[i].Locked = false;

			if (teamData != null)
			{
				m_TabBtnTeamList[i].SetTitle(teamData.name, teamData.name);
				string str = teamData.Cost.ToString() + "/" + teamData.limitCost.ToString();
				m_TabBtnTeamList[i].SetVolumeStr(str, str);
				// Teams in training or in a money match get the training marker.
				m_TabBtnTeamList[i].Training = teamData.IsTraining || teamData.moneyMatchInfo != null;
				// 現在選択されているチームと同じなら
				if (m_TeamEditFormation.CurrentTeam != null)
				{
					// Turns on only the tab whose team id matches the current team.
					m_TabBtnTeamList[i].OnOffActiveChange(m_TeamEditFormation.CurrentTeam.team_id == teamData.team_id, true);
				}
			}
		}

		// 未解放チームのタブ
		if (unlockNum < m_TabBtnTeamList.Count)
		{
			m_TabBtnTeamList[unlockNum].gameObject.SafeActive(true);
			m_TabBtnTeamList[unlockNum].Locked = true;
			teamData = m_TeamEditFormation.CurrentEditTeamDict[unlockNum + 1];
			if (teamData != null)
			{
				m_TabBtnTeamList[unlockNum].SetTitle(teamData.name, teamData.name);
			}
		}

		// ロックされて未解放も無いもの
		for (int i = (unlockNum + 1); i < m_TabBtnTeamList.Count; i++)
		{
			m_TabBtnTeamList[i].gameObject.SafeActive(false);
		}
	}
	
	//*****************************************************
	//ダイアログ生成
	//*****************************************************
	private AppDialog OpenFormationEditConfirmDialog(Action<int> Act)
	{
		GameObject rootObj = SceneBase.Instance.Panel2D();
		
		AppDialog dialog = AppDialog.GetDialog(AppDialog.EDialogSize.eM, AppDialog.EDialogType.eYesNo, "EditConfirm", (rootObj != null) ? rootObj.transform : null);
		dialog.SetData(TextData.GetText("ClubHouse", 30125), TextData.GetText("ClubHouse", 30141), null);
		dialog.ButtonFunction = Act;
		
		dialog.Open();
		
		return dialog;
	}
	
	//*****************************************************
	//ダイアログ生成
	//*****************************************************
	private AppDialog OpenErrorDialog(string title, string message)
	{
		GameObject rootObj = SceneBase.Instance.Panel2D();
		
		AppDialog dialog = AppDialog.GetDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eClose, "FormationError", (rootObj != null) ? rootObj.transform : null);
		dialog.SetData(title, message, null);
		
		dialog.SetAlignmentMessage1(NGUIText.Alignment.Center);
		
		dialog.Open();
		SEPlayer.PlayOneShot("se_062_warning", 1.0f, 1.0f);
		
		return dialog;
	}
	
	//*****************************************************
	//ダイアログ生成
	//*****************************************************
	private AppDialog OpenBreakUpCompleteDialog(TeamData team)
	{
		GameObject rootObj = SceneBase.Instance.Panel2D();
		
		AppDialog dialog = AppDialog.GetDialog(AppDialog.EDialogSize.eM, AppDialog.EDialogType.eOk, "BreakUpFormationComplete", (rootObj != null) ? rootObj.transform : null);
		string title = TextData.GetText("ClubHouse", 30120);
		string message = CMNUtil.StrFormat(TextData.GetText("ClubHouse", 30143), team.name);
		dialog.SetData(title, message, null);
		dialog.SetButtonText(TextData.GetText("System", 10100));
		
		dialog.SetAlignmentMessage1(NGUIText.Alignment.Center);
		
		dialog.Open();
		
		return dialog;
	}
	
	void SetLockButtonFlag(bool flag)
	{
		m_LockButtons = flag;
	}
	
	//基本情報が更新されたら呼ばれる
	public void SetMode(EMode mode, EStatus status = EStatus.StatusNone)
	{
		m_Mode = mode;
		
		//編成状態
		if (status != EStatus.StatusNone)
		{
			m_Status = status;
		}
		else
		{
			m_Status = EStatus.StatusEdit;
		}
		
		// The team menu widget is used below without a null check, so it must exist before SetMode
		// runs.
		TeamMenuWidget widget = WidgetEngine.GetWidget<TeamMenuWidget>();
		
		//使用するボタンを設定
		ActiveGameObjectSelector ags = ActiveGameObjectSelector.Create
		(
			new GameObject[] 
			{
				m_BtnDecide.GetSafeGameObject(), 
				m_BtnReset.GetSafeGameObject(), 
				m_BtnSuggest.GetSafeGameObject(),
				m_BtnSortie.GetSafeGameObject(), 
				m_BtnCancel.GetSafeGameObject(),
				m_BtnEditMode.GetSafeGameObject(),
				m_BtnViewMode.GetSafeGameObject(),
				m_ButtonBreakUp.GetSafeGameObject(),
				m_ObjectDisable
			}
		);
		
		// The caption takes its name from the widget's current team, not from the formation
		// controller.
		TeamData team = widget.CurrentTeam;
		SettingWidget(GetCaptionString(team));

		if (m_TeamEditFormation != null)
		{
			// Unit condition display is hidden only in the soul event mode.
			m_TeamEditFormation.SetUnitConditionVisible(mode != EMode.SoulEvent);
		}

		//編成状態
		switch (mode)
		{
		case EMode.ClubHouse:
			break;
		case EMode.Training:
			widget.SetMode(TeamMenuWidget.EMode.Training);
			break;
		case EMode.SingleMode:
			break;
		case EMode.SoulEvent:
			widget.SetMode(TeamMenuWidget.EMode.SoulEvent);
			break;
		case EMode.OpenMoneyMatch:
			widget.SetMode(TeamMenuWidget.EMode.OpenMoneyMatch);
			break;
		}
		
		widget.OnClickTeamAction = OnClickTeamMenu;
		widget.OnClickTrainingTeamAction = OnClickTrainingTeam;
		widget.BeforeGotoTrainingResult = BeforeGotoTrainingResult;
		widget.OnClickMoneyMatchTeamAction = OnClickMoneyMatchTeam;
		widget.OnUnlockTeam = SetTeamSelectTab;
		// The menu receives the edit copies, so unsaved changes show in it.
		widget.SetData(m_TeamEditFormation.CurrentEditTeamDict);
		
		// ボタンのセットアップ
		// モード別にボタンの配置を設定
		switch (mode)
		{
		case EMode.ClubHouse:
			ags.SetActiveIndex(new int[] 
			{
				0,
				1,
				2,
				7
			});
			break;
		case EMode.Training:
			ags.SetActiveIndex(new int[] 
			{
				0,
				1,
				2,
				7
			});
            m_BtnSortie.SafeText(TextData.GetText("ClubHouse", 30124));
			break;
		case EMode.SingleMode: 
        case EMode.SoulEvent:
			ags.SetActiveIndex(new int[] 
			{
				0,
				1,
				2,
				7
			});
            m_BtnSortie.SafeText(TextData.GetText("ClubHouse", 30123));
			break;
		case EMode.OpenMoneyMatch:
			ags.SetActiveIndex(new int[] 
			{
				0,
				1,
				2,
				7
			});
            m_BtnSortie.SafeText(TextData.GetText("Colosseum", 40109));
			break;
		}
		
		// When the status is not edit, the selector is given only index 8, the overlay shown for
		// non-editable teams.
		if (m_Status == EStatus.StatusEdit)
		{
		}
		else
		{
			ags.SetActiveIndex(new int[] 
			{
				8
			});
		}
		
		m_TeamEditFormation.SetControllerStatus(m_Status);
		
		CaptionWidget captionWidget = WidgetEngine.GetWidget<CaptionWidget>();
		if (captionWidget != null)
		{
			// Back and menu buttons are routed here so leaving always passes the unsaved-change
			// check.
			captionWidget.FuncButtonBack = OnClickBackButton;
		}
		
		MenuWidget menuWidget = WidgetEngine.GetWidget<MenuWidget>();
		if (menuWidget != null)
		{
			menuWidget.OnMenuButtonClick = OnClickMenuButton;
		}

		// ルールを出すか分岐
		if (IsOutputRule == true)
		{
			m_RadarChart.Hide(false);
			m_TeamEditUnitInfo.Hide(false);
			if (m_RuleInformation != null)
			{
				m_RuleInformation.SetActive(true);
			}
		}
		else if (m_RuleInformation != null)
		{
			m_RuleInformation.SetActive(false);
		}
	}

	/// <summary>
	/// Switches the lower info area between unit status, unit CF and the team radar chart; the two
	/// unit modes differ only in SetStatusCosmoActive.
	/// </summary>
	private void ChangeStatusView(TeamEditFormationController.EInfoViewMode mode)
	{
		if (IsOutputRule == true)
		{
			// ルールを表示するモードの場合、ビュー関係を触ることができない
			return;
		}

		switch (mode)
		{
		case TeamEditFormationController.EInfoViewMode.UNIT_STATUS:
			m_RadarChart.Hide(true);
			m_TeamEditUnitInfo.Show(true);
			m_TeamEditUnitInfo.SetStatusCosmoActive(true);
			break;
		case TeamEditFormationController.EInfoViewMode.UNIT_CF:
			m_RadarChart.Hide(true);
			m_TeamEditUnitInfo.Show(true);
			m_TeamEditUnitInfo.SetStatusCosmoActive(false);
			break;
		case TeamEditFormationController.EInfoViewMode.TEAM_CHART:
			m_RadarChart.Show(true);
			m_TeamEditUnitInfo.Hide(true);
			break;
		}
	}
	
	//チームに関する情報を取得
	private void SetTeamInfoData(TeamData selTeam, bool isDataCommit)
	{
		if (selTeam == null)
		{
			return;
		}

		if (isDataCommit == true)
		{
			Dictionary<int, TeamData> dictTeam = RuntimeData.dictTeamDataCache;

			// Each cached team is overwritten from the edit copy with the same id; a cached team
			// with no edit copy is passed null.
			foreach (TeamData teamData in dictTeam.Values)
			{
				TeamData editTeam = null;
				if (m_TeamEditFormation.CurrentEditTeamDict.ContainsKey(teamData.team_id))
				{
					editTeam = m_TeamEditFormation.CurrentEditTeamDict[teamData.team_id];
				}

				// 参照が切り替わってしまうので、中身だけ入れ替える
				teamData.CopyData(editTeam);
			}

			// 参照が切り替わってしまうので、中身だけ入れ替える
			if (dictTeam.ContainsKey(selTeam.team_id))
			{
				// The selected team itself is then copied over its cached entry.
				dictTeam[selTeam.team_id].CopyData(selTeam);
			}
		}
		
		//チーム情報を編成用クラスに渡す
		m_TeamEditFormation.SetData(m_DictTeam, m_DictUnit, selTeam);
		
		m_RadarChart.SetData(selTeam);
		SetTeamInformationToLabel(selTeam);
		TeamMenuWidget widget = WidgetEngine.GetWidget<TeamMenuWidget>();
		
		if (widget != null)
		{
			widget.SetCanRecoverMember(m_TeamEditFormation.IsChangeMember() == false);
			widget.Refresh();
		}

		SetTeamSelectTab();
	}
	
	/// <summary>
	/// The name label keeps its text when the team has no name; the cost label shows Cost and
	/// limitCost through the Param format text.
	/// </summary>
	private void SetTeamInformationToLabel(TeamData team)
	{
		if (team == null)
		{
			return;
		}
		
		if (m_LabelTeamName != null && team.name != null)
		{
			m_LabelTeamName.text = team.name;
		}
		if (m_LabelTeamCost != null)
		{
			m_LabelTeamCost.text = CMNUtil.StrFormat(TextData.GetText("Param", 301100), team.Cost.ToString(), team.limitCost.ToString());
		}
	}
		
	//チーム編成を自動にする
	private void AutoFormation()
	{
		TeamData team = m_TeamEditFormation.CurrentTeam;

		// 自動編成関数を使用し、自動編成する
		m_autoFormation.AutoFormation(team, m_DictUnit);

		// 自動編成したユニットの情報に変更する
		SetTeamInfoData(team, false);
		m_TeamEditFormation.SetFromAuto();
	}

	/// <summary>
	/// Edit status always uses the same edit caption; view status picks a caption per mode, and
	/// modes not listed fall back to the ClubHouse text.
	/// </summary>
	private string GetCaptionString(TeamData team)
	{
		string str = team != null ? team.name : string.Empty;

		if (m_Status != EStatus.StatusView)
		{
			return CMNUtil.StrFormat(TextData.GetText("Caption", 400201), str);
		}

		switch (m_Mode)
		{
		case EMode.ClubHouse:
			return CMNUtil.StrFormat(TextData.GetText("Caption", 400219), str);
		case EMode.SingleMode:
		case EMode.SoulEvent:
			return CMNUtil.StrFormat(TextData.GetText("Caption", 400220), str);
		case EMode.Training:
			return CMNUtil.StrFormat(TextData.GetText("Caption", 400221), str);
		case EMode.OpenMoneyMatch:
			return CMNUtil.StrFormat(TextData.GetText("Caption", 400222), str);
		}

		return CMNUtil.StrFormat(TextData.GetText("Caption", 400219), str);
	}

	/// <summary>
	/// Writes the widget's unlocked team count into the cache first so the reload keeps it, then
	/// reloads the widget from the cached teams, allows member recovery again, runs the helper
	/// replacement over the cache and clears the unit filter.
	/// </summary>
	private void RevertTeamMenuWidget()
	{
		TeamMenuWidget widget = WidgetEngine.GetWidget<TeamMenuWidget>();
		TeamUnitCollectionConverter.SetUnlockTeamNumber(RuntimeData.dictTeamDataCache, widget.GetUnlockTeamNum());
		widget.SetData(RuntimeData.dictTeamDataCache);
		widget.SetCanRecoverMember(true);
		TeamUnitCollectionConverter.ReplaceHelperUnit(RuntimeData.dictTeamDataCache, RuntimeData.dictUnitDataCache, null);
		RuntimeData.ClearUnitFilter();
	}
	
	// =================================================

	public void ResetTeamDictData()
	{
		if (m_TeamEditFormation != null)
		{
			m_TeamEditFormation.ReleaseTeamData();
		}
	}

	//*****************************************************
	//何もないところを押下
	//*****************************************************
	public void OnClick()
	{
		ChangeStatusView(TeamEditFormationController.EInfoViewMode.TEAM_CHART);
		m_TeamEditFormation.SetUnitSelect(null);
	}
	
	//*****************************************************
	//チーム情報をクリック
	//*****************************************************
	public void OnClickButtonTeamInfo()
	{
		// ボタンのロック中には入力を受け付けないように
		if (m_LockButtons)
		{
			return;
		}
		
		if (m_TeamInfoLink != null)
		{
			m_TeamInfoLink.gameObject.SetActive(true);
			m_TeamInfoLink = null;
		}
		if (m_TeamInfo != null)
		{
			m_TeamInfo.SetData(m_TeamEditFormation.CurrentTeam);
		}
	}
	
	//*****************************************************
	//出撃ボタンをクリック
	//*****************************************************
	public void OnClickSortie()
	{
		// ボタンのロック中には入力を受け付けないように
		if (m_LockButtons)
		{
			return;
		}
		
		TeamData team = m_TeamEditFormation.CurrentTeam;
		// 変更チェック
		if (m_TeamEditFormation.IsChangeTeamData(null) == false)
		{
			if (SortieAction != null)
			{
				SortieAction(team);
			}
			else if (SceneBase.Instance != null)
			{
				SceneBase.Instance.ChangeBackHistory(true);
			}
		}
		// 変更あり
		else
		{
			// Saving comes first; the sortie or back step happens in ResponseTeamSetupFormation.
			RequestTeamSetupFormation();
		}
	}
	
	//*****************************************************
	//決定ボタンをクリック
	//*****************************************************
	public void OnClickButtonDecide()
	{
		// ボタンのロック中には入力を受け付けないように
		if (m_LockButtons)
		{
			return;
		}
		
		TeamData team = m_TeamEditFormation.CurrentTeam;
		// 変更チェック
		if (m_TeamEditFormation.IsChangeTeamData(null) == false)
		{
			if (SortieAction != null)
			{
				SortieAction(team);
			}
			else if (SceneBase.Instance != null)
			{
				SceneBase.Instance.ChangeBackHistory(true);
			}
		}
		// 変更あり
		else
		{
			RequestTeamSetupFormation();
		}
	}
	
	//*****************************************************
	//リセットボタンをクリック
	//*****************************************************
	public void OnClickButtonReset()
	{
		// ボタンのロック中には入力を受け付けないように
		if (m_LockButtons)
		{
			return;
		}
		
		TeamData selTeam = m_TeamEditFormation.CurrentTeam;
		//チームＡは解散できない
		if (selTeam.IsTeamA)
		{
			OpenErrorDialog(TextData.GetText("ClubHouse", 30120), TextData.GetText("ClubHouse", 30144));
			return;
		}
		//すでに解散済み
		if (selTeam.IsBlank)
		{
			OpenErrorDialog(TextData.GetText("ClubHouse", 30120), TextData.GetText("ClubHouse", 30145));
			return;
		}
		
		GameObject rootObj = SceneBase.Instance.Panel2D();
		
		AppDialog dialog = AppDialog.GetDialog(AppDialog.EDialogSize.eM, AppDialog.EDialogType.eYesNo, "ResetConfirm", (rootObj != null) ? rootObj.transform : null);
		dialog.SetData(TextData.GetText("ClubHouse", 30120), TextData.GetText("ClubHouse", 30140), null);
		dialog.ButtonFunction = (result) =>
		{
			if (result == 1)
			{
				// Units are released on the edit copy only; the change is sent later by decide or
				// sortie.
				selTeam.ReleaseAllUnit();
				SetTeamInfoData(selTeam, false);
				
				OpenBreakUpCompleteDialog(selTeam);
			}
		};
		
		dialog.Open();
	}
	
	//*****************************************************
	//オート編成ボタンをクリック
	//*****************************************************
	public void OnClickButtonSuggest()
	{
		// ボタンのロック中には入力を受け付けないように
		if (m_LockButtons)
		{
			return;
		}

		// When the formation controller needs no dialog, auto formation runs without asking.
		if (m_TeamEditFormation.ShouldAutoFormationDialog == false)
		{
			AutoFormation();
			return;
		}

		GameObject rootObj = SceneBase.Instance.Panel2D();
		AppDialog dialog = null;
		
		TeamData currentTeam = m_TeamEditFormation.CurrentTeam;

		// 現在のチームが未登録か空の場合、チーム未所属のユニットがいるか確認
		if (currentTeam == null || currentTeam.IsBlank)
		{
			// チーム未所属のユニットが一人もいないエラー
			if (TeamUnitCollectionConverter.IsNonTeamUnitExists(m_DictUnit) == false)
			{
				dialog = AppDialog.GetDialog(AppDialog.EDialogSize.eM, AppDialog.EDialogType.eClose, "NoMemberError", (rootObj != null) ? rootObj.transform : null);
				dialog.SetData(TextData.GetText("ClubHouse", 30148), TextData.GetText("ClubHouse", 30149), null);
				dialog.Open();
				SEPlayer.PlayOneShot("se_062_warning", 1.0f, 1.0f);
				return;
			}
		}
		dialog = AppDialog.GetDialog(AppDialog.EDialogSize.eM, AppDialog.EDialogType.eYesNo, "AutoFormationConfirm", (rootObj != null) ? rootObj.transform : null);
		dialog.SetData(TextData.GetText("ClubHouse", 30122), TextData.GetText("ClubHouse", 30142), null);
		dialog.ButtonFunction = (result) =>
		{
			if (result == 1)
			{
				AutoFormation();
			}
		};
		
		dialog.Open();
	}

	private void OnClickTeamMenu(TeamMenuWidget widget, TeamData team)
	{
		// ボタンのロック中には入力を受け付けないように
		if (m_LockButtons)
		{
			return;
		}
		
		// 現在のチームと押したチームが同じならチーム情報を変えない
		TeamData currentTeam = m_TeamEditFormation.CurrentTeam;
		// Picking the team already shown only closes the drawer.
		if (currentTeam.team_id == team.team_id)
		{
			widget.CloseDrawer();
			return;
		}
		
		SetTeamDataFromTeamMenu(widget, team);
		SetTeamSelectTab();
	}
	
	private void OnClickTrainingTeam(TeamMenuWidget widget, TeamData team)
	{
		// ボタンのロック中には入力を受け付けないように
		if (m_LockButtons)
		{
			return;
		}
		
		// Swaps the menu's object for the cached instance with the same id when one exists.
		if (team != null && RuntimeData.dictTeamDataCache.ContainsKey(team.team_id))
		{
			team = RuntimeData.dictTeamDataCache[team.team_id];
		}

		if (team == null)
		{
			return;
		}

		// Only a completed training team asks to discard edits first; in every other case the
		// widget handles the click at once, given the current change flag.
		if (team.IsCompleted)
		{
			// 編集されていない場合は直でダミーデータ作成に遷移
			if (m_TeamEditFormation.IsChangeTeamData(null) == false)
			{
				widget.DefaultClickTrainingTeam(team, m_TeamEditFormation.IsChangeTeamData(null));
			}
			else
			{
				OpenFormationEditConfirmDialog
				((result) =>
					{
						if (result == 1)
						{
							widget.DefaultClickTrainingTeam(team, m_TeamEditFormation.IsChangeTeamData(null));
						}
					}
				);
			}
		}
		else
		{
			widget.DefaultClickTrainingTeam(team, m_TeamEditFormation.IsChangeTeamData(null));
		}
	}

	/// <summary>
	/// Runs before the training result screen and drops any edits by reverting the menu.
	/// </summary>
	private void BeforeGotoTrainingResult()
	{
		// チーム情報を変更していてもリセットして遷移
		RevertTeamMenuWidget();
	}

	private void OnClickMoneyMatchTeam(TeamMenuWidget widget, TeamData team)
	{
		// ボタンのロック中には入力を受け付けないように
		if (m_LockButtons)
		{
			return;
		}
		
		if (team != null && RuntimeData.dictTeamDataCache.ContainsKey(team.team_id))
		{
			team = RuntimeData.dictTeamDataCache[team.team_id];
		}

		// 編集されていない場合は直でダミーデータ作成に遷移
		if (m_TeamEditFormation.IsChangeTeamData(null) == false)
		{
			RevertTeamMenuWidget();
			widget.DefaultClickMoneyMatchTeam(team);
		}
		else
		{
			OpenFormationEditConfirmDialog
			((result) =>
				{
					if (result == 1)
					{
						RevertTeamMenuWidget();
						widget.DefaultClickMoneyMatchTeam(team);
					}
				}
			);
		}
	}
	
	/// <summary>
	/// Shows another team: updates the formation controller, menu selection, caption, chart and
	/// labels, then sets edit or view status by the team's state.
	/// </summary>
	private void SetTeamDataFromTeamMenu(TeamMenuWidget widget, TeamData team)
	{
		CaptionWidget captionWidget = WidgetEngine.GetWidget<CaptionWidget>();

		// 画面左下のチーム編成確認関連の情報を更新する
		m_TeamEditFormation.SetTeamData(team);
		widget.SetSelectTeam(team);
		widget.CloseDrawer();
		captionWidget.Title = GetCaptionString(team);
		
		m_RadarChart.SetData(team);
		
		
		// チームコスト情報を格納
		SetTeamInformationToLabel(team);
		
		//特訓中、オープンマネーマッチ中
		if (team.IsTraining || team.moneyMatchInfo != null)
		{
			SetMode(m_Mode, EStatus.StatusView);
			//特訓中メッセージ
			string str = string.Empty;
			if (team.IsTraining)
			{
				switch (m_Mode)
				{
				case EMode.ClubHouse: 
                    str = TextData.GetText("ClubHouse", 30800); 
                    break;
				case EMode.Training:
                    str = TextData.GetText("ClubHouse", 30804); 
                    break;
				default: 
                    str = TextData.GetText("ClubHouse", 30802); 
                    break;
				}
			}
			else
			{
				switch (m_Mode)
				{
				case EMode.ClubHouse: 
                    str = TextData.GetText("ClubHouse", 30801); 
                    break;
				case EMode.Training:
                    str = TextData.GetText("ClubHouse", 30805);
                    break;
				default: 
                    str = TextData.GetText("ClubHouse", 30803); 
                    break;
				}
			}

            m_LabelDisableReason.SafeText(str);
		}
		else
		{
			SetMode(m_Mode, EStatus.StatusEdit);
		}
	}
	
	private void OnClickMenuButton(Action act)
	{
		// 変更チェック
		if (m_TeamEditFormation.IsChangeTeamData(null) == false)
		{
			// ユニット情報を初期化する
			TeamUnitCollectionConverter.SetUnitTeam(RuntimeData.dictUnitDataCache, RuntimeData.dictTeamDataCache, null);

			if (m_TeamEditFormation != null)
			{
				m_TeamEditFormation.ReleaseTeamData();
			}
			RevertTeamMenuWidget();
			act();
		}
		// 変更あり
		else
		{
			OpenFormationEditConfirmDialog
			((result) =>
				{
					if (result == 1)
					{
						// ユニット情報を初期化する
						TeamUnitCollectionConverter.SetUnitTeam(RuntimeData.dictUnitDataCache, RuntimeData.dictTeamDataCache, null);
						
						if (m_TeamEditFormation != null)
						{
							m_TeamEditFormation.ReleaseTeamData();
						}
						RevertTeamMenuWidget();
						act();
					}
				}
			);
		}
	}
	
	//*****************************************************
	// ----- ウィンドウの見た目操作 ------
	//*****************************************************

	public void OnClickBackButton()
	{	
		// ボタンのロック中には入力を受け付けないように
		if (m_LockButtons)
		{
			return;
		}
		
		// 変更チェック
		if (m_TeamEditFormation.IsChangeTeamData(null) == false)
		{
			// ユニット情報を初期化する
			TeamUnitCollectionConverter.SetUnitTeam(RuntimeData.dictUnitDataCache, RuntimeData.dictTeamDataCache, null);

			if (m_TeamEditFormation != null)
			{
				m_TeamEditFormation.ReleaseTeamData();
			}
			RevertTeamMenuWidget();
			if (SceneBase.Instance != null)
			{
				SceneBase.Instance.ChangeBackHistory(true);
			}
		}
		// 変更あり
		else
		{
			OpenFormationEditConfirmDialog
			((result) =>
				{
					if (result == 1)
					{
						// ユニット情報を初期化する
						TeamUnitCollectionConverter.SetUnitTeam(RuntimeData.dictUnitDataCache, RuntimeData.dictTeamDataCache, null);

						if (m_TeamEditFormation != null)
						{
							m_TeamEditFormation.ReleaseTeamData();
						}
						RevertTeamMenuWidget();
						if (SceneBase.Instance != null)
						{
							SceneBase.Instance.ChangeBackHistory(true);
						}
					}
				}
			);
		}
	}

	//*****************************************************
	//切り替えボタン押下
	//*****************************************************
	public void OnPressButtonSwitch()
	{
		if (m_TeamEditFormation != null)
		{
			m_TeamEditFormation.SetUnitAlphaAnimation(true);
		}
	}

	//*****************************************************
	//切り替えボタン押下解除
	//*****************************************************
	public void OnReleaseButtonSwitch()
	{
		if (m_TeamEditFormation != null)
		{
			m_TeamEditFormation.SetUnitAlphaAnimation(false);
		}
	}

	//*****************************************************
	//編集モードへ
	//*****************************************************
	public void OnClickEditMode()
	{
		// ボタンのロック中には入力を受け付けないように
		if (m_LockButtons)
		{
			return;
		}
		
		SetMode(m_Mode, EStatus.StatusEdit);
		ChangeStatusView(TeamEditFormationController.EInfoViewMode.TEAM_CHART);
		m_TeamEditFormation.SetUnitSelect(null);
	}

	//*****************************************************
	//閲覧モードへ
	//*****************************************************
	public void OnClickViewMode ()
	{
		// ボタンのロック中には入力を受け付けないように
		if (m_LockButtons)
		{
			return;
		}
		
		OnClickBackButton();
	}
	
	//*****************************************************
	//チームメニュー ロック時
	//*****************************************************
	private void OnClickTeamSelect(int no)
	{
		if (m_TeamEditFormation.CurrentEditTeamDict == null)
		{
			return;
		}

		TeamMenuWidget widget = WidgetEngine.GetWidget<TeamMenuWidget>();
		TeamData team = m_TeamEditFormation.CurrentEditTeamDict[no + 1];
        if (team == null)
        {
            return;
        }
        if (team.locked == true)
        {
            widget.OnClickLockTeam(team);
            return;
        }

        OnClickTeamMenu(widget, team);
	}

	//*****************************************************
	//選択チームが変動できる場合、リクエストを飛ばす
	//*****************************************************
	private void RequestSelectTeam()
	{
		HttpRequestManager.Request(HttpRequestDefine.COMMON_SELECT_TEAM, null, ResponseSelectTeam);
	}
	
	//*****************************************************
	//リクエストの結果を受け取る
	//*****************************************************
	private void ResponseSelectTeam(HttpMsgPackRequest response)
	{
		if (response.isSuccess == false)
		{
			return;
		}
	}

	//*****************************************************
	//チーム編成
	//*****************************************************
	private void RequestTeamSetupFormation()
	{
		// チームスロットの並び順を常に整える
		TeamData currentTeam = m_TeamEditFormation.CurrentTeam;
		// Done before the change check so both the comparison and the request see the normalised
		// order.
		currentTeam.FormatSlotOrder();

		Dictionary<int, TeamData> editTeamDict = new Dictionary<int, TeamData>();
		// The dictionary passed in is what is sent below, so the check is what fills it with the
		// teams to save; nothing is sent when there is no change.
		if (m_TeamEditFormation.IsChangeTeamData(editTeamDict) == false)
		{
			return;
		}

        TeamData TeamA = null;
        // Key 1 is team A, which may not be saved with a blank slot.
        if (editTeamDict.ContainsKey(1))
        {
            TeamA = editTeamDict[1];
        }
        if (TeamA != null && TeamA.IsBlankSlot == true)
        {
			OpenErrorDialog(TextData.GetText("System", POPUP_DEPTH), TextData.GetText("ClubHouse", 30112));
			return;
        }

        // Input stays locked until ResponseTeamSetupFormation runs.
        SceneBase.Instance.LockInput();
		RequestData_ClubHouseMultiTeamSetupFormation requestData = new RequestData_ClubHouseMultiTeamSetupFormation(editTeamDict);
		HttpRequestManager.Request(HttpRequestDefine.CLUBHOUSE_MULTI_TEAM_SETUP_FORMATION, requestData, ResponseTeamSetupFormation);
    }

	//*****************************************************
	//チーム更新完了
	//*****************************************************
	private void ResponseTeamSetupFormation(HttpMsgPackRequest response)
	{
        SceneBase.Instance.UnLockInput();
		if (response.isSuccess == false)
		{
			return;
		}
		
		ResponseData_ClubHouseTeamSetupFormation responseData = response.GetResponseData<ResponseData_ClubHouseTeamSetupFormation>();
		if (responseData == null)
		{
			return;
		}
		
		if (responseData.isSuccess == false)
		{
			return;
		}

		TeamData team = m_TeamEditFormation.CurrentTeam;
		SetTeamInfoData(team, true);
		// After a save, sortie runs in any mode but ClubHouse; ClubHouse, or a missing
		// SortieAction, steps back instead.
		if (SortieAction != null && m_Mode != EMode.ClubHouse)
		{
			SortieAction(team);
		}
		else if (SceneBase.Instance != null)
		{
			SceneBase.Instance.ChangeBackHistory(true);
		}
	}
}
