/*
 * Shows the colosseum money-match list, keeps a detail panel in step with the selected entry, and
 * runs the host, challenge and end-early flows for a match. SetData takes the server data and
 * control parameters and fills the caption, team menu, list and detail panel. The detail panel's
 * buttons store the match in m_CurrentMatch and, after team and game-money checks, open party
 * edit. OpenMoneyMatch and EntryMoneyMatch take the chosen team, confirm through dialogs and send
 * the HTTP request. Responses show regulation or helper-change dialogs, or update game money and
 * change screens. m_SelectTeam keeps the team so a helper-change retry can resend the request.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using Cosmicball;
using ElveVia;
using static ColosseumScene;

/// <summary>
/// 挑戦リスト表示コントローラ
/// </summary>
public class ColosseumMoneyMatchController : AppWindowBase
{
	#region プロパティ

	/// <summary> 規定文章 </summary>
	public string RegulationText
	{
		get
		{
			// Stays an empty string until one of the detail-panel button handlers has set
			// m_CurrentMatch.
			if(m_CurrentMatch == null)
			{
				return string.Empty;
			}
			return m_CurrentMatch.Regulation;
		}
	}
	/// <summary> ヘルパー変更ダイアログ(ダイアログClose時アニメーション再生用） </summary>
	public System.Action<int> HelperChangeClose
	{
		// The getter is private, so only this class invokes the callback. When the helper-change
		// dialog is declined it passes the party-edit type (Item for a challenge, Hold for
		// hosting), so the receiver knows which screen's close animation to play.
		private get;
		set;
	}

	#endregion	// プロパティ

	#region 定義・データメンバ
	/// <summary> 挑戦一覧詳細情報 </summary>
	[SerializeField]
	[DisplayName("マッチング詳細情報")]
	private MoneyMatchInfo m_MoneyMatchInfo;
	/// <summary> 挑戦リスト </summary>
	[SerializeField]
	[DisplayName("マッチングListItemAdapter")]
	private ListItemAdapter m_Adapter;
	/// <summary> 選択したチーム </summary>
	private TeamData m_SelectTeam = null;
	/// <summary> 現在のマッチ情報 </summary>
	private MoneyMatchData m_CurrentMatch = null;
	/// <summary> マッチチームDict </summary>
	private Dictionary<int, TeamData> m_DictTeam = null;
	/// <summary> コロシアム管理情報 </summary>
	private ColosseumCtrlParam m_CtrlParam = null;
	/// <summary> コロシアムサーバー返却データ </summary>
	private ColosseumSeverData m_ServerData = null;
	/// <summary> コンティニュー前所持ゲームマネー </summary>
	private int m_BeforeMoney = 0;

	/// <summary> 規定違反ダイアログ </summary>
	private CmnRegulationViolation m_RegulationViolation = null;
	/// <summary> ヘルパー変更ダイアログ </summary>
	private CaptainConfirmDialog m_HelperChange = null;

	#endregion	// 定義・データメンバ

	#region 関数 

	public override void Awake()
	{
		base.Awake();
	
		// Hooks up the detail panel's three buttons in Awake, so they are live before SetData
		// first fills the panel.
		if(m_MoneyMatchInfo != null)
		{
			m_MoneyMatchInfo.ClickButtonChallenge	= OnClickButtonChallenge;
			m_MoneyMatchInfo.ClickButtonHold		= OnClickButtonHold;
			m_MoneyMatchInfo.ClickEndNow			= OnClickButtonEndNow;
		}
	}

	/// <summary>
	/// データ設定(コロシアム)
	/// </summary>
	public void SetData(ColosseumSeverData data, ColosseumCtrlParam param)
	{
		List<MoneyMatchData> moneyMatchList		= data.moneyMatchList;
		ColosseumScene colosseum				= SceneBase.Instance as ColosseumScene;

		// The caption gets its title from the text table and an empty subtitle.
		SettingWidget(TextData.GetText("Caption", 400502), string.Empty);
		CaptionWidget caption = WidgetEngine.GetWidget<CaptionWidget>();
		if(caption != null)
		{
			caption.FuncButtonBack = OnClickButtonBack;
			caption.FuncButtonHome = DefaultHomeButton;
		}

		// These are kept for later steps. m_CtrlParam's fromTeamDrawer flag decides where Back
		// goes and is cleared after requests. m_ServerData receives the refreshed match list.
		m_CtrlParam			= param;
		m_ServerData		= data;
		m_DictTeam			= data.dictTeam;

		//  メニューウィジェット(ソートの更新)
		TeamMenuWidget widget = WidgetEngine.GetWidget<TeamMenuWidget>();
		// The team menu gets the same team dictionary, so its eligibility checks used by the
		// button handlers see the current teams.
		widget.SetData(m_DictTeam);
		if(colosseum != null)
		{
			widget.OnClickTeamAction = colosseum.OnClickTeamMenu;
		}

		//  マッチ一覧の表示がない場合
		if(moneyMatchList == null || moneyMatchList.Count <= 0)
		{
			// With no matches, only the list is cleared. The caption and team menu above are still
			// set, and the detail panel keeps whatever it showed before.
			if(m_Adapter != null)
			{
				m_Adapter.Clear();
			}
			return;	// @@@ 終了
		}

		// The same match is marked selected in the list and shown in the detail panel, so the two
		// agree on first display.
		MoneyMatchData selectedMatch	= GetSelectedMoneyMatch(moneyMatchList);
		CreateList(moneyMatchList, m_DictTeam, selectedMatch);
		if(m_MoneyMatchInfo != null)
		{
			m_MoneyMatchInfo.SetData(selectedMatch, m_DictTeam);
		}
	}

	/// <summary>
	/// 選択状態のマッチカードデータを取得
	/// </summary>
	private MoneyMatchData GetSelectedMoneyMatch(List<MoneyMatchData> list)
	{
		// Returns the first non-null entry whose team_id is positive, or list[0] if there is none.
		// For example, [null, {team_id 0}, {team_id 7}] gives the third entry, while [{0}, {0}]
		// gives the first. A list that starts with null and has no positive team_id returns null.
		if(list == null || list.Count <= 0)
		{
			return null;
		}

		foreach(MoneyMatchData data in list)
		{
			if(data == null)
			{
				continue;
			}
			if(data.team_id <= 0)
			{
				continue;
			}

			return data;	// @@@ 終了
		}

		return list[0];
	}

	/// <summary> マネーマッチリスト生成 </summary>
	private void CreateList(List<MoneyMatchData> moneyMatchList, Dictionary<int, TeamData> dictTeam, MoneyMatchData selectedMatch)
	{
		if(m_Adapter == null)
		{
			return;	// @@@ 終了
		}

		// Clearing before Create leaves the adapter holding only this call's items.
		m_Adapter.Clear();

		// The elements are filled field by field without being constructed, so Data is used here
		// as a value type.
		MoneyMatchListItem.Data[] dataArray = new MoneyMatchListItem.Data[moneyMatchList.Count];

		int cnt				= dataArray.Length;
		int lookIndex		= 0;
		for (int i = 0; i < cnt; ++i)
		{
			// 基本データの設定
			dataArray[i].data				= moneyMatchList[i];
			// A positive team_id is looked up with the indexer, which throws KeyNotFoundException
			// if dictTeam lacks that id. Entries with team_id 0 or less get no team.
			if(moneyMatchList[i].team_id > 0)
			{
				dataArray[i].team				= dictTeam[moneyMatchList[i].team_id];
			}
			dataArray[i].onClick			= OnClickListItem;

			// 選択状態
			dataArray[i].selected			= moneyMatchList[i] == selectedMatch;
			if(dataArray[i].selected)
			{
				lookIndex = i;
			}
		}

		m_Adapter.Create<MoneyMatchListItem.Data>(dataArray);

		// Scrolls the list so the selected entry is in view.
		m_Adapter.LookScroll(lookIndex, true);
	}

	/// <summary> リストアイテムクリック時 </summary>
	private void OnClickListItem(MoneyMatchData data)
	{
		if(m_Adapter == null)
		{
			return;	// @@@ 終了
		}

		// Each item is read, changed and stored back. The cast yields a copy of the value-type
		// item, so the selection flag would not change without the write-back. Only items holding
		// the clicked reference end up selected.
		int cnt = m_Adapter.ItemCount;
		for (int i = 0; i < cnt; ++i)
		{
			MoneyMatchListItem.Data itemData	= (MoneyMatchListItem.Data)m_Adapter[i];
			itemData.selected					= itemData.data == data;
			m_Adapter[i]						= itemData;
		}

		if(m_MoneyMatchInfo != null)
		{
			// Only the detail panel follows the click. m_CurrentMatch is set later, by the panel's
			// buttons.
			m_MoneyMatchInfo.SetData(data, m_DictTeam);
		}
	}

	/// <summary> サーバーデータメンバにマネーマッチリスト作成 </summary>
	private void SetMoneyMatchListToServData(MoneyMatchData[] matchArray)
	{
		// Replaces the cached match list with the server's array, attaches the matches to the
		// cached teams, and stamps the time they were fetched.
		ColosseumScene.ConvertMoneyMatchArrayToList(ref m_ServerData.moneyMatchList, matchArray);
		TeamUnitCollectionConverter.AttacheMoneyMatchArrayToTeam(RuntimeData.dictTeamDataCache, matchArray);
		m_ServerData.moneyMatchGetTime = CMNUtil.nowTime;
	}


	/// <summary> マッチ開催チャレンジチェック・リクエスト </summary>
	public void OpenMoneyMatch(TeamData team)
	{
		// Needs m_CurrentMatch already set by OnClickButtonHold. Otherwise the call does nothing.
		if(team == null || m_CurrentMatch == null)
		{
			return;	// @@@ 終了
		}

		if(team.IsBlankSlot)
		{
			OpenShortOfMemberDialog();
			return;	// @@@ 終了
		}

		// Hosting costs open_money. Money exactly equal to the cost passes the check.
		if(RuntimeData.GameMoney < m_CurrentMatch.open_money)	// ゲームマネー不足
		{
			AppUtil.OpenDialogShortOfGameMoney();					// ゲームマネー不足ダイアログ
			return;	// @@@ 終了
		}

		TeamMenuWidget widget = WidgetEngine.GetWidget<TeamMenuWidget>();
		// When only one team is left that can host, an extra yes/no dialog comes before the usual
		// confirmation.
		if(widget.IsLastOneOpenMoneyMatchTeam())					// 開催可能な残りチームが1つしかない
		{
			OpenDialogLastOneOpenMoneyMatchTeam(team);				// 残り１チーム確認ダイアログオープン
		}
		else
		{
			OpenDialogOpenMoneyMatchConfirm(team);					// 開催確認ダイアログ
		}

	}

	/// <summary> 残り１チーム確認ダイアログ </summary>
	private void OpenDialogLastOneOpenMoneyMatchTeam(TeamData team)
	{
		GameObject go = SceneBase.Instance.Panel2D();
		AppDialog dialog = AppDialog.GetDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eYesNo, "LastOneTeamConfirm", go != null ? go.transform : null);

		string title	= TextData.GetText("Colosseum", 40312);
		string message	= TextData.GetText("Colosseum", 40313);

		dialog.SetData(title, message);
		// Only YES moves on to the confirmation. NO simply closes the dialog.
		dialog.ButtonFunction = (int btn) =>
		{
			if (btn == AppDialog.YES)
			{
				OpenDialogOpenMoneyMatchConfirm(team);	// 確認ダイアログオープン
			}
		};
		dialog.Open();
	}

	/// <summary> 開催確認ダイアログ </summary>
	private void OpenDialogOpenMoneyMatchConfirm(TeamData team)
	{
		GameObject go = SceneBase.Instance.Panel2D();
		AppDialog dialog = AppDialog.GetDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eYesNo, "MoneyMatchOpenConfirm", go != null ? go.transform : null);

		string title	= TextData.GetText("Colosseum", 40309);
		// The message arguments are cost, current money, money left and team name. For example,
		// open_money 500 with 1200 money gives "500", "1200", "700".
		string message	= CMNUtil.StrFormat(	TextData.GetText("Colosseum", 40300)
												,m_CurrentMatch.open_money.ToString()
												,RuntimeData.GameMoney.ToString()
												,(RuntimeData.GameMoney - m_CurrentMatch.open_money).ToString()
												,team.name);

		dialog.SetData(title, message);
		dialog.ButtonFunction = (int btn) =>
		{
			if (btn == AppDialog.YES)
			{
				// The request is sent only after the player presses YES.
				RequestOpenMoneyMatch(team);
			}
		};
		dialog.Open();
	}

	/// <summary> マッチエントリーチェック・リクエスト </summary>
	public void EntryMoneyMatch(TeamData team)
	{
		if(team == null || m_CurrentMatch == null)
		{
			return;	// @@@ 終了
		}
		if(team.IsBlankSlot)
		{
			OpenShortOfMemberDialog();
			return;	// @@@ 終了
		}
		// A challenge costs challenge_money rather than open_money. The blank-slot and money
		// checks follow the same order as hosting.
		if(RuntimeData.GameMoney < m_CurrentMatch.challenge_money)					// ゲームマネー不足
		{
			AppUtil.OpenDialogShortOfGameMoney();									// ゲームマネー不足ダイアログ
			return;	// @@@ 終了
		}

		GameObject go = SceneBase.Instance.Panel2D();
		// This uses the same dialog name as the hosting confirmation, but with the challenge text
		// and challenge_money.
		AppDialog dialog = AppDialog.GetDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eYesNo, "MoneyMatchOpenConfirm", go != null ? go.transform : null);

		string title	= TextData.GetText("Colosseum", 40309);
		string message	= CMNUtil.StrFormat(	TextData.GetText("Colosseum", 40301)
												,m_CurrentMatch.challenge_money.ToString()
												,RuntimeData.GameMoney.ToString()
												,(RuntimeData.GameMoney - m_CurrentMatch.challenge_money).ToString()
												,team.name);

		dialog.SetData(title, message);
		dialog.ButtonFunction = (int btn) =>
		{
			if (btn == AppDialog.YES)
			{
				RequestEntryMoneyMatch(team);
			}
		};
		dialog.Open();
	}

	/// <summary> 開催済み判定 </summary>
	private bool IsAlreadyOpen()
	{
		// Returns true as soon as any of the user's teams has moneyMatchInfo set, and false for an
		// empty dictionary. It needs m_DictTeam from SetData.
		foreach(TeamData team in m_DictTeam.Values)	// ログインユーザーのチームから1つでも開催されていたら
		{
			if(team.moneyMatchInfo != null)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// エラー：チームメンバー足りない（誰がなんと言おうと足りてないんだ）
	/// </summary>
	private AppDialog OpenShortOfMemberDialog()
	{
		// Shows a close-only, left-aligned error and plays the warning sound. The dialog is
		// returned, though the callers here ignore it.
		GameObject go			= SceneBase.Instance.Panel2D();
		AppDialog dialog		= AppDialog.GetDialog(AppDialog.EDialogSize.eL, 
														AppDialog.EDialogType.eClose, 
														"ShortOfMemberErro", 
														go != null ? go.transform : null);

		string title			= TextData.GetText("SingleMode", 90212);
		string message			= TextData.GetText("SingleMode", 90213);

		dialog.SetData(title, message);
		dialog.SetAlignmentMessage1(NGUIText.Alignment.Left);
		dialog.Open();
		SEPlayer.PlayOneShot("se_062_warning", 1f, 1f);

		return dialog;
	}

	/// <summary> エラー：チームA設定をセットされていない </summary>
	private AppDialog OpenTeamAErrorDialog()
	{
		GameObject go			= SceneBase.Instance.Panel2D();
		AppDialog dialog		= AppDialog.GetDialog(AppDialog.EDialogSize.eL, 
														AppDialog.EDialogType.eClose, 
														"OpenMoneyMatchTeamA", 
														go != null ? go.transform : null);

		string title			= TextData.GetText("Colosseum", 40305);
		string message			= TextData.GetText("Colosseum", 40306);

		dialog.SetData(title, message);
		dialog.SetAlignmentMessage1(NGUIText.Alignment.Left);
		dialog.Open();
		SEPlayer.PlayOneShot("se_062_warning", 1f, 1f);

		return dialog;
	}

	/// <summary> エラー：開催するチームを選択してください </summary>
	private AppDialog OpenDialogNoTeamError()
	{
		GameObject go			= SceneBase.Instance.Panel2D();
		AppDialog dialog		= AppDialog.GetDialog(AppDialog.EDialogSize.eL, 
														AppDialog.EDialogType.eClose, 
														"OpenMoneyMatchNoTeam", 
														go != null ? go.transform : null);

		string title			= TextData.GetText("Colosseum", 40305);
		string message			= TextData.GetText("Colosseum", 40307);

		dialog.SetData(title, message);
		dialog.SetAlignmentMessage1(NGUIText.Alignment.Left);
		dialog.Open();
		SEPlayer.PlayOneShot("se_062_warning", 1f, 1f);

		return dialog;
	}

	/// <summary> 規定違反ダイアログ-オープン </summary>
	private void OpenDialogRegulationError(int[] _regulationIds)
	{
		TeamData selectTeam = null;

		// The dialog checks the team menu's current team. It stays null if the widget is missing.
		TeamMenuWidget widget = WidgetEngine.GetWidget<TeamMenuWidget>();
		if(widget != null)
		{
			selectTeam = widget.CurrentTeam;
		}

		// The prefab is created once and reused. Each open gets a fresh half-transparent black
		// background.
		if(m_RegulationViolation == null)
		{
			AppScene scene = SceneBase.Instance as AppScene;

			GameObject prefab		= scene.CreateLinkPrefab("[Dialog]RuleCheck");
			m_RegulationViolation	= prefab.GetComponent<CmnRegulationViolation>();
		}

		if(m_RegulationViolation != null)
		{
			m_RegulationViolation.BackGround = AppUtil.CreateBackGround(new Color(0f, 0f, 0f, 0.5f));
			m_RegulationViolation.Open();
			// Open runs before SetData. The match's regulation data and the server's failing ids
			// go to the dialog.
			m_RegulationViolation.SetData(m_CurrentMatch.regulation_data, selectTeam, _regulationIds);
		}
	}

	/// <summary> エラー：対戦相手がいない </summary>
	private void OnEntryMatchError()
	{
		GameObject go			= SceneBase.Instance.Panel2D();
		AppDialog dialog		= AppDialog.GetDialog(AppDialog.EDialogSize.eL, 
														AppDialog.EDialogType.eClose, 
														"EntryMoneyMatchNoBattle", 
														go != null ? go.transform : null);

		string title			= TextData.GetText("Colosseum", 40114);
		string message			= TextData.GetText("Colosseum", 40115);

		dialog.SetData(title, message);

		// Closing this error runs OnMoneyMatchErrorAction, which drops the cached list and goes
		// back.
		dialog.ButtonFunction = OnMoneyMatchErrorAction;

		SEPlayer.PlayOneShot("se_062_warning", 1f, 1f);
		dialog.Open();
	}

	/// <summary> エラー：挑戦・開催できるチームがいない </summary>
	private void OpenNoBattleTeamErrorDialog()
	{
		GameObject go			= SceneBase.Instance.Panel2D();
		AppDialog dialog		= AppDialog.GetDialog(AppDialog.EDialogSize.eL, 
														AppDialog.EDialogType.eClose, 
														"NoBattleTeamError", 
														go != null ? go.transform : null);

		string title			= TextData.GetText("Colosseum", 40310);
		string message			= TextData.GetText("Colosseum", 40311);

		dialog.SetData(title, message);
		SEPlayer.PlayOneShot("se_062_warning", 1f, 1f);
		dialog.Open();
	}

	/// <summary> ヘルパー変更ダイアログ </summary>
	private void OpenDialogHelperChange(UnitData _beforeUnit, UnitData _afterUnit, bool _open = false)
	{
		// The prefab is created once and reused. _open picks the retry path: true reruns the
		// hosting request, false reruns the challenge request.
		if(m_HelperChange == null)
		{
			AppScene scene = SceneBase.Instance as AppScene;

			GameObject prefab	= scene.CreateLinkPrefab("[Dialog]FriendUnitChangeConfirm");
			m_HelperChange		= prefab.GetComponent<CaptainConfirmDialog>();
		}
		if(m_HelperChange != null)
		{
			m_HelperChange.BackGround = AppUtil.CreateBackGround(new Color(0f, 0f, 0f, 0.5f));
			m_HelperChange.Open();
			if(_open)
			{
				m_HelperChange.ButtonFunction = OnClickDialogButtonHelperOpenMoney;
			}
			else
			{
				m_HelperChange.ButtonFunction = OnClickDialogButtonHelper;
			}
			m_HelperChange.SetData(_beforeUnit, _afterUnit, true);
		}
	}

	/// <summary> チャレンジ一覧アイテム：挑戦ボタンを押された時 </summary>
	private void OnClickButtonChallenge(MoneyMatchData data)
	{
		TeamMenuWidget widget = WidgetEngine.GetWidget<TeamMenuWidget>();
		// On failure this returns before m_CurrentMatch is assigned, so the previously stored
		// match stays current.
		if(!widget.IsExistsEnableBattleTeam())
		{
			// 出撃できるチームがいない
			OpenNoBattleTeamErrorDialog();
			return;	// @@@ 終了
		}

		m_CurrentMatch = data;

		if(RuntimeData.GameMoney < m_CurrentMatch.challenge_money)					// ゲームマネー不足
		{
			AppUtil.OpenDialogShortOfGameMoney();									// ゲームマネー不足ダイアログ
			return;	// @@@ 終了
		}

		//  PartyEditスタート
		AppScene scene = SceneBase.Instance as AppScene;
		// Opens party edit in Item mode. The same ePartyEditType value is passed to
		// HelperChangeClose when a challenge retry is declined.
		scene.OpenMenuAnimWait((int)ePartyEditType.Item, true, true);
	}

	/// <summary> チャレンジ一覧アイテム：開催ボタンを押された時 </summary>
	private void OnClickButtonHold(MoneyMatchData data)
	{
		// The match is stored first, so m_CurrentMatch is set even when a check below stops the
		// flow.
		m_CurrentMatch		= data;

		// Only one hosted match is allowed across all of the user's teams.
		if(IsAlreadyOpen())
		{
			// @@@ 開催済み
			GameObject go					= SceneBase.Instance.Panel2D();
			AppDialog dialog				= AppDialog.GetDialog(AppDialog.EDialogSize.eL, 
																AppDialog.EDialogType.eClose, 
																"MoneyMatchAlreadyOpen", 
																go != null ? go.transform : null);

			string title					= TextData.GetText("Colosseum", 40002);
			string message					= TextData.GetText("Colosseum", 40302);

			dialog.SetData(title, message);
			dialog.SetAlignmentMessage1(NGUIText.Alignment.Left);
			dialog.Open();
	
			return;	// @@@ 終了
		}

		// メニューウィジェット
		TeamMenuWidget widget = WidgetEngine.GetWidget<TeamMenuWidget>();

		if(widget != null)
		{
			// This stops the flow when the team menu reports no team eligible to host.
			if(!widget.IsExistEnableOpenMoneyMatchTeam())
			{
				// ナヴィ救のチーム以外1つ以上で挑戦している
				OpenDialogNoTeamError();
				return;
			}
		}

		if(RuntimeData.GameMoney < m_CurrentMatch.open_money)	// ゲームマネー不足
		{
			AppUtil.OpenDialogShortOfGameMoney();				// ゲームマネー不足ダイアログ
			return;	// @@@ 終了
		}

		//  PartyEditスタート
		AppScene scene = SceneBase.Instance as AppScene;
		// Opens party edit in Hold mode, which matches the Hold value used by the hosting-retry
		// close callback.
		scene.OpenMenuAnimWait((int)ePartyEditType.Hold, true, true);
	}

	/// <summary> 開催者が押下：今すぐ終了ボタンを押された時 </summary>
	private void OnClickButtonEndNow(MoneyMatchData data)
	{
		m_CurrentMatch		= data;
		
		// If every match has been played, the close request is sent at once. For example, 5 of 5
		// done closes immediately, while 3 of 5 asks first and shows a warning.
		if(data.all_match_num <= data.done_match_num)
		{
			// @@@ 挑戦数==挑戦済み数の場合
			RequestCloseMoneyMatch();
			return;	// @@@ 終了
		}

		// 未消化の対戦がある場合
		GameObject go						= SceneBase.Instance.Panel2D();
		AppDialog dialog					= AppDialog.GetDialog(AppDialog.EDialogSize.eL, 
																AppDialog.EDialogType.eYesNo, 
																"MoneyMatchEndConfirm", 
																go != null ? go.transform : null);
		 
		string title						= TextData.GetText("Colosseum", 40002);
		string message						= TextData.GetText("Colosseum", 40303);
		string warningMessage				= TextData.GetText("Colosseum", 40304);
		
		dialog.SetDataNotice(title, message, string.Empty, warningMessage);
		dialog.ButtonFunction = (int btn) =>
		{
			if (btn == AppDialog.YES)
			{
				RequestCloseMoneyMatch();
			}
		};

		dialog.Open();
	}

	/// <summary> 戻るボタンを押された時のイベント </summary>
	public void OnClickButtonBack()
	{
		AppScene scene = SceneBase.Instance as AppScene;
		// Coming from the team drawer, Back clears the flag and steps back in history. Otherwise
		// it opens the colosseum Project screen.
		if(m_CtrlParam != null && m_CtrlParam.fromTeamDrawer)
		{
			m_CtrlParam.fromTeamDrawer = false;
			scene.ChangeBackHistory(true);
		}
		else
		{
			scene.OpenMenuAnimWait((int)eColosseumType.Project, true, true);
		}
	}

	/// <summary> ヘルパー変更ダイアログ-ボタンクリック後 </summary>
	private void OnClickDialogButtonHelper(int result)
	{
		// YES resends the challenge with m_SelectTeam, which the earlier request stored; the
		// helper id has already been updated by then. Any other result reports Item to the close
		// listener.
		if(result == AppDialog.YES)
		{
			RequestEntryMoneyMatch(m_SelectTeam);
		}
		else
		{
			if(HelperChangeClose != null)
			{
				HelperChangeClose( (int)ePartyEditType.Item );
			}
		}
	}

	/// <summary> ヘルパー変更ダイアログ-ボタンクリック後 </summary>
	private void OnClickDialogButtonHelperOpenMoney(int result)
	{
		// This is the same as OnClickDialogButtonHelper, but it resends the hosting request and
		// reports Hold.
		if(result == AppDialog.YES)
		{
			RequestOpenMoneyMatch(m_SelectTeam);
		}
		else
		{
			if(HelperChangeClose != null)
			{
				HelperChangeClose( (int)ePartyEditType.Hold );
			}
		}
	}

	#region HTTPリクエスト
	/// <summary> HTTP-開催通信 </summary>
	private void RequestOpenMoneyMatch(TeamData team)
	{
		// The team is stored so the helper-change YES path can resend the request with it.
		m_SelectTeam = team;

		RequestData_ColosseumOpenMoneyMatch _data	= new RequestData_ColosseumOpenMoneyMatch(	m_CurrentMatch.stage_id, 
																								team.team_id,
																								RuntimeData.HelperUserId, 
																								RuntimeData.HelperUnitId);

		HttpRequestManager.Request(HttpRequestDefine.COLOSSEUM_OPEN_MONEY_MATCH, _data, ResponseOpenMoneyMatch);
		// The flag is cleared as soon as the request is sent, before any response arrives.
		m_CtrlParam.fromTeamDrawer	= false;
	}

	/// <summary> HTTP-開催通信：レスポンス </summary>
	private void ResponseOpenMoneyMatch(HttpMsgPackRequest response)
	{
		// Transport or data failures return silently, and this method shows no dialog for them.
		if(!response.isSuccess)	// 通信そのものがエラー
		{
			return;	// @@@ 終了
		}

		ResponseData_ColosseumOpenMoneyMatch data	= response.GetResponseData<ResponseData_ColosseumOpenMoneyMatch>();
		if(data == null || !data.isSuccess)		// レスポンスデータがない or レスポンスデータの取得が失敗
		{
			return;	// @@@ 終了
		}

		// A failed regulation check stops the flow before any money or list change.
		if(!data.regulation_check)
		{
			OpenDialogRegulationError(data.regulation_ids);
			return;	// @@@ 終了
		}

		// ヘルパー変更
		if(data.helper_change_unit != null)
		{
			// The dialog is opened while RuntimeData still holds the old helper. The id and cached
			// teams then switch to a helper copy of the new unit, so a YES retry sends the new
			// helper.
			OpenDialogHelperChange(RuntimeData.HelperUnit, data.helper_change_unit, true);
			RuntimeData.HelperUnitId	= data.helper_change_unit.unit_id;
			TeamUnitCollectionConverter.ReplaceHelperUnit(RuntimeData.dictTeamDataCache, RuntimeData.dictUnitDataCache, UnitData.CreateHelperCopyData(data.helper_change_unit));
			return;	// @@@ 終了
		}

		// マネーマッチリストを設定
		SetMoneyMatchListToServData(data.moneyMatchArray);

		TeamUnitCollectionConverter.AttacheMoneyMatchArrayToTeam(RuntimeData.dictTeamDataCache, data.moneyMatchArray);
		
		// m_BeforeMoney keeps the amount before the update, so the tracked spend is old minus new.
		// For example, 1200 going to 700 records 500.
		m_BeforeMoney			= RuntimeData.GameMoney;
		RuntimeData.GameMoney	= data.game_money;

		// Spending is tracked only when the app system instance exists and reports master mode.
		if(ElveVia.CMNBehaviour<AppSystem>.Instance != null && ElveVia.CMNBehaviour<AppSystem>.Instance.CheckMasterMode())
		{
			MetapsAnalyticsScript.TrackSpend("gameMoney", "MatchOpen", m_BeforeMoney - RuntimeData.GameMoney);
		}

		// After a successful hosting, the colosseum scene's team-edit data is reset and it steps
		// two screens back.
		ColosseumScene colosseum = SceneBase.Instance as ColosseumScene;
		if(colosseum != null)
		{
			// コロシアムシーンのデータメンバ
			colosseum.ResetTeamEditDictData();
			// ２つ戻る
			colosseum.DoubleBackHistory();
		}
	}

	/// <summary> HTTP-終了通信 </summary>
	private void RequestCloseMoneyMatch()
	{
		// Closing is handed to the colosseum scene with the current match's stage_id and team_id.
		ColosseumScene colosseum = SceneBase.Instance as ColosseumScene;
		if(colosseum != null)
		{
			colosseum.RequestCloseMoneyMatch(m_CurrentMatch.stage_id, m_CurrentMatch.team_id);
		}
		// As with hosting, the flag is cleared as soon as the request is made.
		m_CtrlParam.fromTeamDrawer	= false;
	}

	/// <summary> HTTP-挑戦通信 </summary>
	private void RequestEntryMoneyMatch(TeamData team)
	{
		// A helper-change retry reaches this method directly, so it repeats the null guard.
		if(team == null || m_CurrentMatch == null)
		{
			return;	// @@@ 終了
		}

		m_SelectTeam = team;

		RequestData_ColosseumEntryMoneyMatch _data	= new RequestData_ColosseumEntryMoneyMatch(	m_CurrentMatch.stage_id, 
																								team.team_id, 
																								RuntimeData.HelperUserId, 
																								RuntimeData.HelperUnitId);

		HttpRequestManager.Request(HttpRequestDefine.COLOSSEUM_ENTRY_MONEY_MATCH, _data, ResponseEntryMoneyMatch);

	}

	/// <summary> HTTP-挑戦通信：レスポンス </summary>
	private void ResponseEntryMoneyMatch(HttpMsgPackRequest response)
	{
		if(!response.isSuccess)	// 通信そのものがエラー
		{
			return;	// @@@ 終了
		}

		ResponseData_ColosseumEntryMoneyMatch data	= response.GetResponseData<ResponseData_ColosseumEntryMoneyMatch>();
		if(data == null || !data.isSuccess)		// レスポンスデータがない or レスポンスデータの取得が失敗
		{
			return;	// @@@ 終了
		}

		if(!data.regulation_check)
		{
			OpenDialogRegulationError(data.regulation_ids);
			return;	// @@@ 終了
		}

		// ヘルパー変更
		if(data.helper_change_unit != null)
		{
			OpenDialogHelperChange(RuntimeData.HelperUnit, data.helper_change_unit, false);
			RuntimeData.HelperUnitId	= data.helper_change_unit.unit_id;
			TeamUnitCollectionConverter.ReplaceHelperUnit(RuntimeData.dictTeamDataCache, RuntimeData.dictUnitDataCache, UnitData.CreateHelperCopyData(data.helper_change_unit));
			return;	// @@@ 終了
		}

		// A zero battle_id or a missing entry list means no opponent was found. The error dialog
		// then leads back via OnMoneyMatchErrorAction.
		if(data.battle_id == 0 || data.entry_users == null)
		{
			OnEntryMatchError();
			return;	// @@@ 終了
		}

		// コロシアムシーンのコントロールパラメータ
		m_CtrlParam.entryArray		= data.entry_users;
		// マッチング:Conductを保持する
		m_CtrlParam.selConduct		= MatchingController.Conduct.MoneyMatching;

		// The battle id is stored globally before the screen change.
		RuntimeData.CurrentBattleId = data.battle_id;


		// The spend is worked out as in hosting, but tracked under the challenge label.
		m_BeforeMoney			= RuntimeData.GameMoney;
		RuntimeData.GameMoney	= data.game_money;

		if(ElveVia.CMNBehaviour<AppSystem>.Instance != null && ElveVia.CMNBehaviour<AppSystem>.Instance.CheckMasterMode())
		{
			MetapsAnalyticsScript.TrackSpend("gameMoney", "MatchChallenge", m_BeforeMoney - RuntimeData.GameMoney);
		}

		// マッチング画面へ移行
		ColosseumScene scene = SceneBase.Instance as ColosseumScene;
		if(scene != null)
		{
			scene.OpenMenuAnimWait((int)eColosseumType.Matching, true, true);
		}
	}

	/// <summary> マネーマッチをなくす </summary>
	private void OnMoneyMatchErrorAction(int btn)
	{
		// The button value is ignored. The cached money-match list is set to null, then the scene
		// steps back in history.
		AppScene scene			= SceneBase.Instance as AppScene;

		m_ServerData.moneyMatchList = null;

		scene.ChangeBackHistory(true);
	}
	#endregion	// HTTPリクエスト

	#endregion	// 関数
}
