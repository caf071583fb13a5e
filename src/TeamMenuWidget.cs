/*
 * Manages a slide-out drawer listing the player's teams and routes taps on each team to unlocking,
 * training completion, money-match closing or a caller-supplied action. SetData turns a team
 * dictionary into a list sorted by team_id, picks a selected team and builds the list items.
 * GetOutputTeamNum decides how many entries to show, using the cost info in m_PayCost. Tap
 * handlers open confirmation dialogs and send HTTP requests; the shared field m_RequestTeam
 * carries the team from each request to its response. The responses update runtime currency and
 * team state, then move to result scenes. A DrawerButton, linked through ReceiveLinkPrefab, drives
 * the drawer's position and open state back into this widget through the IDrawerRoot callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ElveVia;
using Cosmicball;

/// <summary>
/// Acts as the drawer root for a DrawerButton: the button calls SetDrawerPosition,
/// OnChangeDrawerStatus and OnDrawerFullOpen on it while it slides.
/// </summary>
public class TeamMenuWidget : AppMenuWidget , IDrawerRoot
{
	#region EMode

	/// <summary>
	/// チームメニューモード
	/// </summary>
	public enum EMode
	{
		/// <summary>
		/// 通常
		/// </summary>
		Normal = 0,
		
		/// <summary>
		/// 養成中
		/// </summary>
		Training,

		/// <summary>
		/// オープン中
		/// </summary>
		OpenMoneyMatch,

		/// <summary>
		/// ソウルイベント
		/// </summary>
		SoulEvent,
	}

	#endregion

	#region Stage Status Params

	/// <summary>
	/// Holds one TeamMenuWidgetListItem.Data per visible team; selection and mode changes are
	/// written into its items in place.
	/// </summary>
	[SerializeField, DisplayName("チームリスト")]
	private ListItemAdapter m_TeamListAdapter;

	/// <summary>
	/// Dimming overlay whose colour alpha and collider follow the drawer's boardAlpha in
	/// SetDrawerPosition.
	/// </summary>
	[SerializeField, DisplayName("画面を隠すためのスプライト")]
	private UISprite m_FrontSprite;

	/// <summary>
	/// Objects switched on and off along with the drawer's open state; a null array is skipped.
	/// </summary>
	[SerializeField, DisplayName("ドロアーが見えないときに非アクティブにするオブジェクト一覧")]
	private GameObject[] m_ObjDeactiveList;

	/// <summary>
	/// The BoxCollider on m_FrontSprite, enabled only while the overlay is visible, so it takes
	/// touches only then.
	/// </summary>
	private BoxCollider m_FrontCollision;

	private List<TeamData> m_TeamList;		// 保有チームリスト

	private TeamData m_SelTeam;    // 選択中チーム

	/// <summary>
	/// Copied into every list item created by CreateTeamItemList and pushed into existing items by
	/// SetMode.
	/// </summary>
	private EMode m_Mode;						// 汎用ウィジェットモード

	/// <summary>
	/// Shared by the quick-training, finish-training and money-match-close flows: each request sets
	/// it, and each successful response reads it and then clears it.
	/// </summary>
	private TeamData m_RequestTeam;             // 現在リクエスト中のチームのキャッシュ

	/// <summary>
	/// Read every frame by Update to refresh the remaining time shown in the open quick dialog.
	/// </summary>
	private TeamData m_QuickTrainingTeam;       // クイック実行を選択した際のチーム

	private DrawerButton m_DrawerButton;		// 引き出しボタン

	private TeamMenuWidgetPayCost m_PayCost;	// 料金情報

	/// <summary>
	/// Set to true in Start; when false, OnClickRecoverButton shows a notice dialog instead of the
	/// stamina-recover dialog.
	/// </summary>
	private bool m_CanRecoverMember;

	/// <summary>
	/// Created once and reused for every quick-training confirmation; Update rewrites its second
	/// message while it is open.
	/// </summary>
	private AppDialog m_QuickDialog;			// クイック実行の完了時間を開くと可変更新する用

	/// <summary>
	/// Last open state reported to OnChangeDrawerStatus; HideDrawerLater checks it after its delay.
	/// </summary>
	private bool m_DrawerIsOpen;				// ドロワーフレームが開いているか

	/// <summary>
	/// Reset in Awake, so only the first status change after activation takes the delayed-hide
	/// path.
	/// </summary>
	private bool m_IsFirstDrawerStateChange = true;	// 初回のドロワー開閉コールはすぐ処理する必要あり

	#endregion

	#region Action

	/// <summary>
	/// Called for taps on unlocked teams that are neither training nor in a money match; only a
	/// setter is public.
	/// </summary>
	public Action<TeamMenuWidget, TeamData> OnClickTeamAction { private get; set; }

	public Action<TeamMenuWidget, TeamData> OnClickTrainingTeamAction { private get; set; }

	/// <summary>
	/// Invoked by ToTrainingResult before any scene change takes place.
	/// </summary>
	public Action BeforeGotoTrainingResult { private get; set; }

	public Action<TeamMenuWidget, TeamData> OnClickMoneyMatchTeamAction { private get; set; }

	/// <summary>
	/// Fired from the extend-result dialog's button, after the local list has been unlocked and
	/// rebuilt.
	/// </summary>
	public Action OnUnlockTeam { private get; set; }

	#endregion

	#region Getter Setter

	/// <summary>
	/// May be null after SetData, when the only remaining candidate is locked.
	/// </summary>
	public TeamData CurrentTeam { get { return m_SelTeam; } }

	#endregion

	#region MonoBehaviour methods

	/// <summary>
	/// 処理
	/// </summary>
	public override void Awake()
	{
		base.Awake();

		// Makes the first OnChangeDrawerStatus call after Awake take the delayed path in
		// HideDrawerLater.
		m_IsFirstDrawerStateChange = true;
	}

	/// <summary>
	/// 開始処理
	/// </summary>
	public override void Start()
	{
		base.Start();

		// レイアウトや最前面表示の都合で親がマークを見失うと正しく表示できなくなるため、
		// UISpriteの親を起動時にUI画面の一番上に持ってくる
		this.m_FrontSprite.transform.parent = this.transform.parent;

		// After the reparenting above, SetDrawerPosition moves only this widget's transform, so
		// the overlay stays in place while the drawer slides.
		m_FrontCollision = m_FrontSprite.GetComponent<BoxCollider>();

		m_CanRecoverMember = true;
	}

	/// <summary>
	/// 更新処理
	/// </summary>
	public void Update()
	{
		// While the quick dialog is open, its message is rebuilt every frame, so the currency
		// amount and the countdown stay current.
		if(m_QuickDialog != null && m_QuickDialog.IsOpen == true)
		{
			string msg = string.Empty;
			msg = CMNUtil.StrFormat(TextData.GetText("ClubHouse", 30520),
				RuntimeData.RealMoney.ToString());

			if(m_QuickTrainingTeam != null)
			{
				// The countdown only shows after OpenDialogQuickTrainigConfirm has stored the
				// team.
				msg = msg + "\n" + CMNUtil.StrTimeCountHMS(m_QuickTrainingTeam.CompleteTime);
			}

			m_QuickDialog.Message2 = msg;
		}
	}

	#endregion

	#region Public API

	/// <summary>
	/// データをセットする
	/// </summary>
	/// <param name="dictTeam">チーム情報</param>
	/// <param name="selTeam">選択者</param>
	/// <param name="payCost">料金情報</param>
	public void SetData(Dictionary<int, TeamData> dictTeam, TeamData selTeam = null, TeamMenuWidgetPayCost payCost = null)
	{
		// メモリを取りすぎているアイコンは作成しない
		SetIconResourceDeleteEnable(true);

		// Must be set before GetOutputTeamNum below, which reads m_PayCost. The
		// SetIconResourceDeleteEnable(true) call above acts on the previous m_TeamList, since the
		// list is replaced on the next line.
		m_PayCost = TeamMenuWidgetPayCost.GetNewInfo(m_PayCost, payCost);

		// チーム情報
		m_TeamList = CreateTeamDataList(dictTeam);

		// selTeamが指定されてない場合は先頭を選択する
		if(selTeam == null && m_TeamList != null && m_TeamList.Count > 0 )
		{
			// With no explicit selection, a previous selection is kept by team_id. The fresh
			// object from dictTeam replaces the old one, so the later reference comparisons in
			// CreateTeamItemList match.
			if( m_SelTeam == null )
			{
				m_SelTeam = m_TeamList[ 0 ];
			}
			else
			{
				// If the previous team's id is gone, the first team in sorted order is chosen
				// instead.
				if( dictTeam.ContainsKey( m_SelTeam.team_id ) )
				{
					m_SelTeam = dictTeam[ m_SelTeam.team_id ];
				}
				else
				{
					m_SelTeam = m_TeamList[ 0 ];
				}
			}
		}
		else
		{
			// Reached when selTeam is given or when the list is empty; in the empty case selTeam
			// may be null.
			m_SelTeam = selTeam;
		}

		if(m_SelTeam != null)
		{
			// A busy team (training or money match) is swapped for the first idle team. Example:
			// teams 1 (training), 2 (idle) give team 2. Lock state is not checked here, so the
			// idle team found may be locked.
			if(m_SelTeam.IsTraining == true
			   || m_SelTeam.moneyMatchInfo != null)
			{
				// 最初に見つかった成立なチームに帰る
				foreach(var team in m_TeamList)
				{
					if(team != null
					   && team.IsTraining == false
					   && team.moneyMatchInfo == null)
					{
						m_SelTeam = team;
						break;
					}
				}

				// If no idle team exists, the busy team stays selected unless it is locked.
				if(m_SelTeam != null && m_SelTeam.IsLocked == true)
				{
					// 空ならnullを入れAppMain側に判断させる
					m_SelTeam = null;
				}
			}
		}

		// ドローワーに表示する枚数
		int outputTeamNum = this.GetOutputTeamNum(m_TeamList);

		// ドローワーリストに追加する
		CreateTeamItemList(outputTeamNum, m_SelTeam);

		// The badge shows GetBatchIconNum, counting finished training and finished money matches.
		if(m_DrawerButton != null)
		{
			m_DrawerButton.SetBadge(this.GetBatchIconNum());
		}

		// メモリを取りすぎているアイコンは作成しない
		SetIconResourceDeleteEnable(false);
	}

	/// <summary>
	/// リンクシステムからの参照を取得
	/// </summary>
	/// <param name="param">リンク情報</param>
	public void ReceiveLinkPrefab(LinkPrefab.SendParam param)
	{
		CmnButton btn = null;

		// The linked object is either the drawer button, which gets this widget as its root and a
		// maximum open X of -810, or a plain CmnButton that only gets its label.
		if(param.SetComponentToObject<DrawerButton>(ref m_DrawerButton))
		{
			m_DrawerButton.SetDrawerRoot(this);
			m_DrawerButton.SetMaxOpenX( -810f );
		}
		else if(param.SetComponentToObject<CmnButton>(ref btn) == true)
		{
			// Sets the plain button's label from the Param text table.
			btn.SetText(TextData.GetText("Param", 301800));
		}
	}

	/// <summary>
	/// アニメーションを行わずにドローワーを閉じる
	/// </summary>
	public void CloseDrawerWithNoAnimation()
	{
		if(m_DrawerButton != null)
		{
			m_DrawerButton.SetParentPosition ( 0f );
		}
	}

	/// <summary>
	/// ドローワーを開く
	/// </summary>
	public void OpenDrawer()
	{
		if(m_DrawerButton != null)
		{
			m_DrawerButton.OpenDrawer();
		}
	}

	/// <summary>
	/// ドロワーを閉じる
	/// </summary>
	public void CloseDrawer()
	{
		if(m_DrawerButton != null)
		{
			m_DrawerButton.CloseDrawer();
		}
	}

	/// <summary>
	/// 選択できる場合はドローワーを開く
	/// </summary>
	public void OpenDrawerIfSelectable()
	{
		// Coroutines cannot start on an inactive GameObject, so the check comes before
		// StartCoroutine.
		if(gameObject.activeInHierarchy == false)
		{
			return;
		}

		if(m_TeamList == null)
		{
			return;
		}

		int selectableCount = 0;
		foreach(var team in m_TeamList)
		{
			if(team == null)
			{
				continue;
			}

			// Only locked teams are excluded; busy teams still count as selectable here.
			if(team.locked == true)
			{
				continue;
			}

			selectableCount += 1;
		}

		// With zero or one unlocked team there is nothing to choose between, so the drawer stays
		// closed.
		if(selectableCount <= 1)
		{
			return;
		}

		// Opened 0.2 seconds later through OpenDrawerLater rather than at once.
		StartCoroutine(OpenDrawerLater());
	}

	/// <summary>
	/// 遅延でドローワーを開く
	/// </summary>
	IEnumerator OpenDrawerLater()
	{
		// Real-time delay measured with WaitForSeconds, so it follows Time.timeScale.
		yield return new WaitForSeconds(0.2f);
		OpenDrawer();
	}

	/// <summary>
	/// ドローワーモードを変更する
	/// </summary>
	/// <param name="mode">モード</param>
	public void SetMode(EMode mode)
	{
		// Existing items are rewritten only when the mode actually changes; m_Mode is stored
		// either way for items built later.
		if(m_Mode != mode)
		{
			int num = m_TeamListAdapter.ItemCount;
			for(int i=0;i<num;i++)
			{
				TeamMenuWidgetListItem.Data d = (TeamMenuWidgetListItem.Data)m_TeamListAdapter[ i ];

				d.mode = mode;

				// Each item is read, changed and assigned back, so the adapter stores the change.
				m_TeamListAdapter[ i ] = d;
			}
		}

		m_Mode = mode;
	}

	/// <summary>
	/// 所持増減哲の中で養成が可能なのか
	/// </summary>
	/// <returns>所持増減哲の中で養成が可能なのか</returns>
	public bool IsLastOneTrainingTeam()
	{
		int num = 0;
		foreach(var team in m_TeamList)
		{
			if(this.IsEnableToGoTrainingOrOpenMoneyMatch(team))
			{
				num++;
			}
		}

		// True only when exactly one team is idle; zero or two idle teams both give false.
		// Example: teams locked, idle, training give 1, so true.
		return num == 1;
	}

	/// <summary>
	/// 所持増減の中でオープンが可能なのか
	/// </summary>
	/// <returns>所持増減の中でオープンが可能なのか</returns>
	public bool IsLastOneOpenMoneyMatchTeam()
	{
		// Uses the same idle-team test as training; the other IsExist wrappers below do too.
		return IsLastOneTrainingTeam();
	}

	/// <summary>
	/// いずれかのチームが養成可能状態か
	/// </summary>
	/// <returns>いずれかのチームが養成可能状態か</returns>
	public bool IsExistEnableTrainingTeam()
	{
		foreach(var team in m_TeamList)
		{
			if(this.IsEnableToGoTrainingOrOpenMoneyMatch(team))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// いずれかのチームがオープン可能状態か
	/// </summary>
	/// <returns>いずれかのチームがオープン可能状態か</returns>
	public bool IsExistEnableOpenMoneyMatchTeam()
	{
		return IsExistEnableTrainingTeam();
	}

	/// <summary>
	/// 編集に遷移できるチームがあるか
	/// </summary>
	/// <returns>編集に遷移できるチームがあるか</returns>
	public bool IsExistsEnableEditTeam()
	{
		return IsExistEnableTrainingTeam();
	}

	/// <summary>
	/// バトルを回せるチームが存在するか
	/// </summary>
	/// <returns>バトルを回せるチームが存在するか</returns>
	public bool IsExistsEnableBattleTeam()
	{
		return IsExistEnableTrainingTeam();
	}

	/// <summary>
	/// 養成へ進む前の選択を有効にする
	/// </summary>
	public void SetTrainingDefaultTeam()
	{
		// Keeps the current selection when it is already idle.
		if(this.IsEnableToGoTrainingOrOpenMoneyMatch(CurrentTeam))
		{
			return;
		}

        // 利用できるチームの中から先頭のものをデフォルト選択する
		TeamData defaultSelected = null;
        if (m_TeamList != null)
        {
            foreach (var team in m_TeamList)
            {
	            if (this.IsEnableToGoTrainingOrOpenMoneyMatch(team))
	            {
		            // If the current team is not blank, the first idle team is selected at once.
		            // Otherwise the loop keeps overwriting defaultSelected, so it ends on the last
		            // idle team.
		            if(CurrentTeam.IsBlank == false)
		            {
			            SetSelectTeam(team);
			            return;
		            }
		            else
		            {
			            defaultSelected = team;
		            }
	            }
            }
        }
		// When no idle team exists, the selection is left unchanged.
		if(defaultSelected != null)
		{
			SetSelectTeam(defaultSelected);
			return;
		}
	}

	/// <summary>
	/// 募集ページに進む前の選択を有効にする
	/// </summary>
	public void SetMoneyMatchOpenDefaultTeam()
	{
		// Mirrors SetTrainingDefaultTeam but tests IsBlankSlot rather than IsBlank.
		if(this.IsEnableToGoTrainingOrOpenMoneyMatch(CurrentTeam))
		{
			return;
		}
		
		TeamData defaultSelected = null;
		if(m_TeamList != null)
		{
			foreach(var team in m_TeamList)
			{
				if(this.IsEnableToGoTrainingOrOpenMoneyMatch(team))
				{
					if(CurrentTeam.IsBlankSlot == false)
					{
						SetSelectTeam(team);
						return;
					}
					else
					{
						defaultSelected = team;
					}
				}
			}
		}
		if(defaultSelected != null)
		{
			SetSelectTeam(defaultSelected);
		}
		return;
	}

	/// <summary>
	/// 養成へ進むことが出来るチームなのか
	/// </summary>
	/// <param name="team">チーム</param>
	/// <returns>養成へ進むことが出来るチームなのか</returns>
	private bool IsEnableToGoTrainingOrOpenMoneyMatch(TeamData team)
	{
		// A team is idle when it is present, unlocked, not training and has no money match.
		return team != null
			&& team.locked == false
			&& team.IsTraining == false
			&& team.moneyMatchInfo == null;
	}

	/// <summary>
	/// 指定したチームを選択状態にする
	/// </summary>
	/// <param name="team">選択状態にするチーム</param>
	public void SetSelectTeam(TeamData team)
	{
		int num = m_TeamListAdapter.ItemCount;
		for(int i=0;i<num;i++)
		{
			TeamMenuWidgetListItem.Data d = (TeamMenuWidgetListItem.Data)m_TeamListAdapter[ i ];

			// Matching is by reference, so a team not in the adapter leaves every item deselected
			// while still becoming m_SelTeam.
			d.isSelect = ( d.team == team );

			m_TeamListAdapter[ i ] = d;
		}

		m_SelTeam = team;
	}

	/// <summary>
	/// 隊員補充機能が排除されているため利用できるか
	/// </summary>
	/// <param name="flag">利用できるか</param>
	public void SetCanRecoverMember(bool flag)
	{
		// Affects only OnClickRecoverButton.
		m_CanRecoverMember = flag;
	}

	#endregion

	#region Private techniques

	/// <summary>
	/// チームウィジェット情報を作成する
	/// </summary>
	/// <param name="num">作成数</param>
	/// <param name="selTeam">選択状態にするチーム</param>
	private void CreateTeamItemList(int num, TeamData selTeam, bool clearFlag = false)
	{
		// SetData and UnlockTeamAtLocal pass no flag, so Create is called without clearing the
		// adapter first.
		if(clearFlag == true)
		{
			m_TeamListAdapter.Clear();
		}

		// num comes from GetOutputTeamNum and never exceeds the list length, so the teams fill the
		// array exactly.
		var creates = new TeamMenuWidgetListItem.Data[ num ];

		int cnt = 0;

		// チームの選択状態になっているもののインデックスを保持しておく
		// （スクロールリストを生成後に指定するのでその時に0を指定していたことに対応）
		int selectTeamIndex = 0;

		foreach(var team in m_TeamList)
		{
			creates[cnt].team = team;
			creates[cnt].mode = this.m_Mode;
			// Reference comparison; the item holding selTeam becomes the scroll target below, and
			// the index stays 0 when no item matches.
			creates[cnt].isSelect = ( creates[cnt].team == selTeam );
			creates[cnt].onClick = this.OnClickTeam;

			if(creates[cnt].isSelect == true)
			{
				selectTeamIndex = cnt;
			}

			cnt++;
			// Stops at num, so any teams after the counted ones, such as further locked slots, get
			// no item.
			if(num <= cnt)
			{
				break;
			}
		}

        // Scrolling is done after Create, because the target position needs the generated items.
        m_TeamListAdapter.Create(creates);

		// 生成時の指定座標にスクロールする
		// →生成時にやろうと思ったらランタイムの奴を呼び出す必要があったため、生成後に呼び出す
		m_TeamListAdapter.LookScroll(selectTeamIndex, false);
	}

	/// <summary>
	/// チームの情報を整えて作成する
	/// </summary>
	/// <param name="dictTeam">チーム一覧</param>
	/// <returns>整形されたチーム一覧</returns>
	private List<TeamData> CreateTeamDataList(Dictionary<int, TeamData> dictTeam)
	{
		// ソートした情報を格納するリスト
		List<TeamData> resultList = null;
		
		// 引数チェック
		if(dictTeam == null)
		{
			// ソートしても結果が出る筈が無いので「空」で返すように
			resultList = new List<TeamData>();
			// A null dictionary gives an empty list, so the callers' foreach loops run zero times
			// instead of failing.
			return resultList;
		}
		
		// 返却用リストを作成
		resultList = new List<TeamData>( dictTeam.Count );
		
		// チーム情報を走査する
		foreach( KeyValuePair<int, TeamData> kvp in dictTeam )
		{
			// 一覧に格納する
			resultList.Add(kvp.Value);
		}
		
		// 整形を行う
		resultList.Sort( (TeamData a, TeamData b) => { return a.team_id - b.team_id; } );

		// Returned in ascending team_id order whatever the dictionary order was; for example ids
		// 3, 1, 2 come out as 1, 2, 3.
		return resultList;
	}

	/// <summary>
	/// 表示するチーム数を返す
	/// </summary>
	/// <param name="teamList">チーム情報</param>
	/// <returns>表示するチーム数</returns>
	private int GetOutputTeamNum(List<TeamData> teamList)
	{
		// Counts unlocked teams up to the first locked one, then may add that one locked slot as a
		// purchasable entry. Example: unlocked, unlocked, locked, locked with team_extend 100 and
		// team_max_num 5 gives 2, then 2 < 5 adds 1, returning 3.
		int num = 0;
		foreach(var team in teamList)
		{
			if(team.locked == true)
			{
				// 最初に見つかったロック済みのチームまでを数える
				if(m_PayCost == null || m_PayCost.team_extend < 0)
				{
					// A negative team_extend or missing cost info hides every locked slot, so the
					// example above returns 2.
					return num;
				}
				else
				{
					// 限界数を超えていないかを超える場合は+1する
					if(num < m_PayCost.team_max_num)
					{
						// With team_max_num 2 in the example, 2 < 2 fails and the result stays 2.
						num++;
					}

					return num;
				}
			}

			num++;
		}

		return num;
    }

	/// <summary>
	/// 最初にロックしてあるチームを取得する
	/// </summary>
	/// <returns>存在すればロック済みチーム</returns>
	private TeamData GetFirstLockTeam()
	{
		// Returns the first locked team in team_id order, or null when none is locked.
		foreach(var team in m_TeamList)
		{
			if(team.locked == true)
			{
				return team;
			}
		}

		return null;
	}

	/// <summary>
	/// ロック解除済み数
	/// </summary>
	/// <returns>ロック解除済み数</returns>
	public int GetUnlockTeamNum()
	{
		// Counts every unlocked team wherever it sits in the list, unlike GetOutputTeamNum, which
		// stops at the first locked one.
		int num = 0;
		foreach(var team in m_TeamList)
		{
			if(team.locked == false)
			{
				num++;
			}
		}

		return num;
	}

	/// <summary>
	/// 開放した情報を反映をローカルで行う
	/// </summary>
	private void UnlockTeamAtLocal()
	{
		// Mirrors a successful server-side extension by unlocking the lowest-id locked team in the
		// local data.
		var firstLockTeam = GetFirstLockTeam();
		firstLockTeam.locked = false;

		// Counted after the unlock, so the next locked slot may now appear as the purchasable
		// entry.
		var num = this.GetOutputTeamNum(this.m_TeamList);
		// With nothing selected, the newly unlocked team becomes the selection.
		if(m_SelTeam == null)
		{
			m_SelTeam = firstLockTeam;
		}
		CreateTeamItemList(num, this.m_SelTeam);
	}

	/// <summary>
	/// チーム編集画面へ遷移させる
	/// </summary>
	/// <param name="team">チーム</param>
	public void ToTeamEditWindow(TeamMenuWidget widget, TeamData team)
	{
		// Acts on the widget passed in rather than on this, so it can serve as an
		// OnClickTeamAction handler.
		ClubHouseScene.ClubHouseCtrlParam ctrlParam = new ClubHouseScene.ClubHouseCtrlParam();
		ctrlParam.selTeam = team;

		AppScene.SceneParam sceneParam = new AppScene.SceneParam( (int)ClubHouseScene.MENU_TYPE.TEAM_EDIT, ctrlParam );

		AppScene scene = SceneBase.Instance as AppScene;
		scene.ChangeScene( "ClubHouse", sceneParam, true );
		// The selection and drawer close are applied after ChangeScene has been called.
		widget.SetSelectTeam(team);

		widget.CloseDrawer();
	}

	/// <summary>
	/// 表示更新
	/// </summary>
	public void Refresh()
	{
		// Safe to call before the adapter is assigned; it does nothing then.
		if(m_TeamListAdapter != null)
		{
			m_TeamListAdapter.Refresh();
		}
	}

	/// <summary>
	/// ドローワーからのクイック実行の確認用ダイアログを開く
	/// </summary>
	/// <param name="team">チーム</param>
	private void OpenDialogQuickTrainigConfirm(TeamData team, bool isEditWarning)
	{
		// The dialog is fetched once and cached, and later opens reuse it.
		if(m_QuickDialog == null)
		{
			var parent = SceneBase.Instance.Panel2D();

			this.m_QuickDialog = AppDialog.GetDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eYesNo, "QuickTraining", (parent != null) ? parent.transform : null);
		}
		
		// The cost is worked out once from the remaining time when the dialog opens; the Yes
		// handler uses this captured value, not a fresh one.
		int cost = this.m_PayCost.quick_cost.GetCost(team.CompleteTime);

		string msg1 = string.Empty;
		string msg2 = string.Empty;
		string msg3 = string.Empty;

		msg1 = CMNUtil.StrFormat(TextData.GetText("ClubHouse", 30507), team.name ?? string.Empty);
		msg2 = CMNUtil.StrFormat(TextData.GetText("ClubHouse", 30508), cost.ToString());
		msg3 = CMNUtil.StrFormat(TextData.GetText("ClubHouse", 30520), RuntimeData.RealMoney.ToString());
		msg3 = msg3 + "\n" + CMNUtil.StrTimeCountHMS(team.CompleteTime);
		string noMore = TextData.GetText("ClubHouse", 30535);

		string yes = TextData.GetText("System", 10101);
		string no = TextData.GetText("System", 10102);

		// With the edit warning on, the notice variant shows an extra emphasised line.
		if(isEditWarning == false)
		{
			m_QuickDialog.SetData(msg1, msg2, msg3, null);
		}
		else
		{
			m_QuickDialog.SetDataNotice(msg1, msg2, msg3, noMore);
		}

		m_QuickDialog.SetButtonText(yes, no);
		// Only result 0x01 goes on. The currency is checked at tap time against the captured cost,
		// so falling short opens the purchase dialog instead of sending the request.
		m_QuickDialog.ButtonFunction = (int result)=>{

			// キャンセルの場合は何もしない
			if( result != 0x01 )
			{
				return;
			}

			// 所持クリスタル確認
			if( cost > RuntimeData.RealMoney )
			{
				// 足りなければクリスタル購入ダイアログ開くだけ
				AppUtil.OpenDialogShortOfRealMoney();
				return;
			}			

			// クイック実行リクエストを投げる
			RequestQuickTraining(team);
		};
		m_QuickDialog.Open();

		// Stored after opening, so the next Update adds this team's countdown.
		m_QuickTrainingTeam = team;
	}

	/// <summary>
	/// 募集一覧画面に行く
	/// </summary>
	private void ToMoneyMatchTop()
	{
		// Unit and team caches are synced before leaving the drawer, as in the other scene
		// transitions here.
		TeamUnitCollectionConverter.SetUnitTeam(RuntimeData.dictUnitDataCache, RuntimeData.dictTeamDataCache, null);
		var scene = SceneBase.Instance as AppScene;
		
		var ctrlParam = new ColosseumScene.ColosseumCtrlParam();
		ctrlParam.fromTeamDrawer = true;
		
		var sceneParam = new AppScene.SceneParam((int)ColosseumScene.EMenu.eMoneyMatchSelect, ctrlParam);

		// Already in the Colosseum scene, it opens the money-match select menu directly instead of
		// reloading the scene.
		if (AppScene.ActiveSceneName != "Colosseum")
		{
			scene.ChangeScene("Colosseum", sceneParam, true);
		}
		else
		{
			scene.OpenMenu((int)ColosseumScene.EMenu.eMoneyMatchSelect, true, true);
		}
	}

	/// <summary>
	/// 終了前の募集チーム削除確認ダイアログを開く
	/// </summary>
	/// <param name="team">チーム</param>
	private void OpenDialogCloseMoneyMatch(TeamData team)
	{
		var parent = SceneBase.Instance.Panel2D();
		// Confirmation only: RequestCloseMoneyMatch is sent only when the player answers
		// AppDialog.YES.
		var dialog = AppDialog.GetDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eYesNo, "MoneyMatchEndConfirm",
			(parent != null) ? parent.transform : null);

		string title = TextData.GetText("Colosseum", 40002);
		string msg = TextData.GetText("Colosseum", 40303);
		string emphasisMsg = TextData.GetText("Colosseum", 40304);
		dialog.SetDataNotice(title, msg, string.Empty, emphasisMsg);
		dialog.ButtonFunction = (btn) =>
		{
			if(btn == AppDialog.YES)
			{
				RequestCloseMoneyMatch(team);
			}
		};
		dialog.Open();
	}

	/// <summary>
	/// 全回復済みです
	/// </summary>
	private void OpenDialogAlreadyRecover()
	{
		var parent = SceneBase.Instance.Panel2D();
		var dialog = AppDialog.GetDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eClose, "DialogResultRecover", (parent != null) ? parent.transform : null);
		// Shown only if a dialog instance could be fetched; it plays a warning sound.
		if(dialog != null)
		{
			var title = TextData.GetText("ClubHouse", 30100);
			var msg = TextData.GetText("ClubHouse", 30103);

			dialog.SetData(title, msg, null);
			dialog.Open();
			SEPlayer.PlayOneShot("se_062_warning");
		}
	}

	/// <summary>
	/// 全回復をするためにチームコミットを行ってください
	/// </summary>
	private void OpenDialogTeamCommitForRecover()
	{
		var parent = SceneBase.Instance.Panel2D();
		// Same pattern as OpenDialogAlreadyRecover with different text entries.
		var dialog = AppDialog.GetDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eClose, "DialogTeamCommitForRecover", (parent != null) ? parent.transform : null);
		if(dialog != null)
		{
			var title = TextData.GetText("ClubHouse", 30104);
			var msg = TextData.GetText("ClubHouse", 30105);
			
			dialog.SetData(title, msg, null);
			dialog.Open();
			SEPlayer.PlayOneShot("se_062_warning");
		}
	}

	/// <summary>
	/// 養成リザルトデータに遷移する
	/// </summary>
	/// <param name="result">リザルトデータ</param>
	/// <param name="trainingId">養成ID</param>
	private void ToTrainingResult(TrainingScene.TrainingResultData result, int trainingId)
	{
		// 遷移する前のイベントをとりあえずコールする
		if(this.BeforeGotoTrainingResult != null)
		{
			// Fired first, so listeners run while the current scene is still active.
			this.BeforeGotoTrainingResult();
		}

		TeamUnitCollectionConverter.SetUnitTeam(RuntimeData.dictUnitDataCache, RuntimeData.dictTeamDataCache, null);

		var ctrlParam = new TrainingScene.TrainingCtrlParam();
		ctrlParam.selectTrainingId = trainingId;
		ctrlParam.trainingResult = result;

		var param = new AppScene.SceneParam( (int)TrainingScene.EMenu.eResult, ctrlParam );

		var scene = SceneBase.Instance as AppScene;
		// Inside the Training scene, the result menu is opened through that scene instead of
		// changing scenes.
		if(AppScene.ActiveSceneName != "Training")
		{
			scene.ChangeScene("Training", param);
		}
		else
		{
			var training = scene as TrainingScene;
			training.ToTrainingResult(ctrlParam);
		}
	}

	/// <summary>
    /// 募集リザルトに遷移する
	/// </summary>
	/// <param name="result">マネーマッチ結果</param>
	private void ToMoneyMatchResult(MoneyMatchResult result)
	{
		TeamUnitCollectionConverter.SetUnitTeam(RuntimeData.dictUnitDataCache, RuntimeData.dictTeamDataCache, null);

		var scene = SceneBase.Instance as AppScene;

		var ctrlParam = new ColosseumScene.ColosseumCtrlParam();
		ctrlParam.moneyMatchResult = result;

		var sceneParam = new AppScene.SceneParam((int)ColosseumScene.EMenu.eMoneyMatchResult, ctrlParam);

		// Like ToTrainingResult, it reuses an active Colosseum scene and changes scenes only
		// otherwise.
		if (AppScene.ActiveSceneName != "Colosseum")
		{
			scene.ChangeScene("Colosseum", sceneParam, true);
		}
		else
		{
			var colosseum = scene as ColosseumScene;
			colosseum.ToMoneyMatchResult(ctrlParam);
		}
	}

	/// <summary>
	/// バッジ表示用の数を取得する
	/// </summary>
	/// <returns>バッジ表示用の数</returns>
	private int GetBatchIconNum()
	{
		if(m_TeamList == null)
		{
			return 0;
		}
		else
		{
			// Locked teams add nothing. An unlocked team adds 1 for finished training and 1 for a
			// finished money match, so one team with both counts 2.
			int num = 0;
			foreach(var team in m_TeamList)
			{
				if(team.locked == true)
				{
					// ロック済みは数えない
				}
				else
				{
					if(team.IsCompleted == true)
					{
						num++;
					}

					if(team.moneyMatchInfo != null && team.moneyMatchInfo.isComplete == true)
					{
						num++;
					}
				}
			}

			return num;
		}
	}

	/// <summary>
	/// アイコン用画像のメモリ開放を指定する
	/// </summary>
	public void SetIconResourceDeleteEnable( bool flag )
	{
		// チーム毎
		if( m_TeamList == null )
		{
			return;
		}

		foreach( var team in m_TeamList )
		{
			if( team == null )
			{
				continue;
			}

			// ユニットごとにメモリ開放可否を指定
			foreach( var unit in team.unitArray )
			{
				if( unit == null || unit.resource == null )
				{
					continue;
				}

				// Only the large face icon texture of each unit is flagged.
				var path = AppUtil.GetPathCharaTexture(unit.resource, AppDefine.ECharaTextureType.eFIconL);
				var data = CMNResources.GetAssetBundleDataPath( path );

				if( data != null )
				{
					// Paths with no loaded asset data are skipped.
					data.deleteEnable = flag;
				}
			}
		}
	}

	/// <summary>
	/// ドロアーの位置を設定する
	/// </summary>
	/// <param name="x">x座標</param>
	public void SetDrawerPosition( float x , float boardAlpha)
	{
		// Only the X axis is set, and Y and Z are reset to 0.
		this.transform.localPosition = Vector3.right * x;

		if(this.m_FrontSprite == null || this.m_FrontCollision == null)
		{
			return;
		}
		
		// At boardAlpha 0.05 or below, the overlay and its collider turn off so touches reach the
		// screen beneath.
		this.m_FrontSprite.enabled = (boardAlpha > 0.05f);
		this.m_FrontCollision.enabled = (boardAlpha > 0.05f);
		// All channels of black are scaled, so boardAlpha 0.5 gives (0, 0, 0, 0.5).
		this.m_FrontSprite.color = Color.black * boardAlpha;
	}

	/// <summary>
	/// ドロワーの座標を取得する
	/// </summary>
	/// <returns>ドロワーの座標</returns>
	public Vector3 GetLocalPosition()
	{
		// The same local position that SetDrawerPosition writes.
		return this.transform.localPosition;
	}

	/// <summary>
	/// DrawerButton callback for open and close; it ignores calls while this object is inactive,
	/// which also leaves m_DrawerIsOpen unchanged.
	/// </summary>
	public void OnChangeDrawerStatus(bool isOpen)
	{
		if(gameObject.activeInHierarchy == false)
		{
			return;
		}

		m_DrawerIsOpen = isOpen;

		// 初回のドロワー開閉コールはすぐ処理する必要あり
		if(m_IsFirstDrawerStateChange)
		{
			// On the first call the objects are not toggled at once; HideDrawerLater hides them a
			// second later unless the drawer has opened by then.
			m_IsFirstDrawerStateChange = false;
			StartCoroutine(HideDrawerLater());
		}
		else
		{
			if(m_ObjDeactiveList != null)
			{
				foreach(var deactiveObj in m_ObjDeactiveList)
				{
					// Later calls show the objects when the drawer opens and hide them when it
					// closes, right away.
					deactiveObj.SafeActive(isOpen);
				}
			}
		}
	}

	/// <summary>
	/// Waits one second, then hides the deactivation list only if the drawer is still closed.
	/// </summary>
	private IEnumerator HideDrawerLater()
	{
		yield return new WaitForSeconds(1);

		if(m_DrawerIsOpen)
		{
			yield break;
		}

		if(m_ObjDeactiveList != null)
		{
			foreach(var deactiveObj in m_ObjDeactiveList)
			{
				deactiveObj.SafeActive(false);
			}
		}
	}

	/// <summary>
	/// Called when the drawer finishes opening; it refreshes now and twice more through
	/// RefreshDrawerLater.
	/// </summary>
	public void OnDrawerFullOpen()
	{
		Refresh();

		StartCoroutine(RefreshDrawerLater());
	}

	/// <summary>
	/// Refreshes on the next frame and again 0.1 seconds after that.
	/// </summary>
	private IEnumerator RefreshDrawerLater()
	{
		yield return null;

		Refresh();

		yield return new WaitForSeconds(0.1f);

		Refresh();
	}
	#endregion

	#region Callback technique

	/// <summary>
	/// チームクリック時の処理
	/// </summary>
	/// <param name="team">チーム情報</param>
	private void OnClickTeam(TeamData team)
	{
		if(team == null)
		{
			return;
		}

		// Checks run in order: locked, training, money match, then the generic action. A team that
		// is both training and in a money match is treated as training.
		if(team.locked == true)
		{
			OnClickLockTeam(team);
			return;
		}

		if(team.IsTraining == true)
		{
			OnClickTrainingTeam(team);
			return;
		}

		if(team.moneyMatchInfo != null)
		{
			OnClickMoneyMatchTeam(team);
			return;
		}

		if(OnClickTeamAction != null)
		{
			OnClickTeamAction(this, team);
		}
	}

	/// <summary>
	/// Opens the slot-extension confirmation showing the cost, the unlocked count and the maximum.
	/// </summary>
	public void OnClickLockTeam(TeamData team)
	{
		// Captured when the dialog opens; the Yes handler compares this snapshot with team_extend,
		// not the balance at tap time.
		int realMoney = RuntimeData.RealMoney;
		
		// 開放ダイアログを生成
		string title = TextData.GetText("ClubHouse", 32500);
		
		int unlockTeamNum = this.GetUnlockTeamNum();
		int teamMaxNum = 0;
		if(m_PayCost != null)
		{
			teamMaxNum = m_PayCost.team_max_num;
		}
		
		var parent = SceneBase.Instance.Panel2D();
		var dialog = AppDialog.GetDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eYesNo, "ExtendTeamConfirm",
			(parent != null) ? parent.transform : null);
		var msg1 = CMNUtil.StrFormat(TextData.GetText("ClubHouse", 32501), m_PayCost.team_extend.ToString());
		var msg2 = CMNUtil.StrFormat(TextData.GetText("Shop", 80514), unlockTeamNum.ToString());
		var msg3 = CMNUtil.StrFormat(TextData.GetText("Shop", 80513), teamMaxNum.ToString());
		
		var msg = msg1 + "\n\n" + msg2 + "\n" + msg3;
		
		var yes = TextData.GetText("System", 10101);
		var no = TextData.GetText("System", 10102);
		
		dialog.SetData(title, msg, null);
		dialog.SetButtonText(yes, no);
		dialog.ButtonFunction = (int result) =>
		{
			// キャンセルの場合は何もしない
			if (result == 0x01)
			{
				// Only result 0x01 continues, and falling short opens the purchase dialog instead
				// of sending the request.
				if(realMoney < m_PayCost.team_extend)
				{
					// 足りなければクリスタル購入ダイアログ開くだけ
					AppUtil.OpenDialogShortOfRealMoney();
					return;
				}
				
				RequestExtendTeam();
			}
		};
		
		dialog.Open();
	}

	/// <summary>
	/// 養成クリック時の処理
	/// </summary>
	/// <param name="team">チーム情報</param>
	private void OnClickTrainingTeam(TeamData team)
	{
		// A set hook fully replaces the default handling.
		if(OnClickTrainingTeamAction != null)
		{
			OnClickTrainingTeamAction(this, team);
		}
		else
		{
			DefaultClickTrainingTeam(team, false);
		}
	}

	/// <summary>
	/// Does nothing for null or non-training teams and closes the drawer before acting.
	/// </summary>
	public void DefaultClickTrainingTeam(TeamData team, bool isEditWarning)
	{
		if(team == null || team.IsTraining == false)
		{
			return;
		}

		CloseDrawer();

		// Finished training is collected at once; unfinished training goes through the paid
		// quick-completion confirmation.
		if (team.IsCompleted)
		{
			RequestFinishTraining(team);
		}
		else
		{
			OpenDialogQuickTrainigConfirm(team, isEditWarning);
		}
	}

	/// <summary>
	/// 開催クリック時の処理
	/// </summary>
	/// <param name="team">チーム情報</param>
	private void OnClickMoneyMatchTeam(TeamData team)
	{
		// A set hook fully replaces DefaultClickMoneyMatchTeam.
		if(OnClickMoneyMatchTeamAction != null)
		{
			OnClickMoneyMatchTeamAction(this, team);
		}
		else
		{
			DefaultClickMoneyMatchTeam(team);
		}
	}

	public void DefaultClickMoneyMatchTeam(TeamData team)
	{
		if(team == null || team.moneyMatchInfo == null)
		{
			return;
		}
		
		var info = team.moneyMatchInfo;

		CloseDrawer();

		// A finished match is closed directly; otherwise the player is sent to the money-match
		// list.
		if (info.isComplete)
		{
			RequestCloseMoneyMatch(team);
		}
		else
		{
			this.ToMoneyMatchTop();
		}
	}

	/// <summary>
	/// 全快復ボタンが押された時
	/// </summary>
	public void OnClickRecoverButton()
	{
		// When member recovery is disabled, a notice dialog replaces the stamina-recover dialog.
		if(m_CanRecoverMember == false)
		{
			OpenDialogTeamCommitForRecover();
			return;
		}

		AppUtil.OpenDialogStaminaRecover(null);
	}

	/// <summary>
	/// ユニットの回復を要求する
	/// </summary>
	private void RequestRecoverUnit()
	{
		// Input stays locked until ResponseRecoverUnit unlocks it.
		SceneBase.Instance.LockInput();

		var sendData = new RequestData_ClubHouseRecoverUnit();
		HttpRequestManager.Request(HttpRequestDefine.CLUBHOUSE_RECOVER_UNIT, sendData, this.ResponseRecoverUnit);
	}

	/// <summary>
	/// ユニットの回復の結果
	/// </summary>
	/// <param name="response">レスポンス</param>
	private void ResponseRecoverUnit(HttpMsgPackRequest response)
	{
		// Input is unlocked before the success checks, so it is released on failure too.
		SceneBase.Instance.UnLockInput();
		if(response.isSuccess == true)
		{
			var data = response.GetResponseData<ResponseData_ClubHouseRecoverUnit>();
			if(data != null)
			{
				if(data.isSuccess == true)
				{
					// The server confirmed recovery, so every local team is fully recovered
					// without refetching.
					foreach(var team in m_TeamList)
					{
						team.FullRecoverAllUnit();
					}

					Refresh();
					
					// The old balance feeds the spend tracking and the before-and-after text.
					// Example: 500 becoming 400 records a spend of 100.
					int oldRealMoney = RuntimeData.RealMoney;
					RuntimeData.RealMoney = data.real_money;
					
					// Spend is tracked only in master mode and only when the balance actually
					// fell.
					if (ElveVia.CMNBehaviour<AppSystem>.Instance != null &&
						ElveVia.CMNBehaviour<AppSystem>.Instance.CheckMasterMode()
						&& oldRealMoney > RuntimeData.RealMoney)
					{
						// metaps
						MetapsAnalyticsScript.TrackSpend("crystal", "Recovery", oldRealMoney - RuntimeData.RealMoney);
					}
					
					var parent = SceneBase.Instance.Panel2D();
					var dialog = AppDialog.GetDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eClose, "DialogResultRecover", (parent != null) ? parent.transform : null);
					if(dialog != null)
					{
						var title = TextData.GetText("ClubHouse", 30100);
						var msg = TextData.GetText("ClubHouse", 30102);
						var kouka = CMNUtil.StrFormat(TextData.GetText("System", 10404), oldRealMoney.ToString(), RuntimeData.RealMoney.ToString());
						dialog.SetData(title, msg, kouka, null);
						dialog.Open();
						SEPlayer.PlayOneShot("se_011_condition_heal", 1f, 1f);
					}
				}
			}

			// Achievements are refetched only in the Home scene, because ResponseGetAchievement
			// treats the scene as HomeScene.
			if(AppScene.ActiveSceneName == "Home")
			{
				RequestGetAchievement();
			}
		}
	}

	/// <summary>
	/// チームの解放を要求する
	/// </summary>
	private void RequestExtendTeam()
	{
		// Input stays locked until ResponseExtendTeam unlocks it.
		SceneBase.Instance.LockInput();

		var sendData = new RequestData_ClubHouseExtendTeam();
		HttpRequestManager.Request(HttpRequestDefine.CLUBHOUSE_EXTEND_TEAM, sendData, this.ResponseExtendTeam);
	}

	/// <summary>
	/// チームの解放の結果
	/// </summary>
	/// <param name="response">レスポンス</param>
	private void ResponseExtendTeam(HttpMsgPackRequest response)
	{
		// Input is unlocked first, as in the other responses.
		SceneBase.Instance.UnLockInput();
		if(response.isSuccess == true)
		{
			var data = response.GetResponseData<ResponseData_ClubHouseExtendTeam>();
			if(data != null)
			{
				if(data.isSuccess == true)
				{
					int oldRealMoney = RuntimeData.RealMoney;
					RuntimeData.RealMoney = data.real_money;
					
					if (ElveVia.CMNBehaviour<AppSystem>.Instance != null &&
						ElveVia.CMNBehaviour<AppSystem>.Instance.CheckMasterMode()
						&& oldRealMoney > RuntimeData.RealMoney)
					{
						// metaps
						MetapsAnalyticsScript.TrackSpend("crystal", "FrameExtend", oldRealMoney - RuntimeData.RealMoney);
					}
					
					// 料金情報の最新化
					if(data.teamMenuCost != null)
					{
						// New cost info replaces the cached copy only when present, and InitTime
						// is called on it first.
						data.teamMenuCost.InitTime();
						m_PayCost = data.teamMenuCost;
					}

					// Plus 1 because the local list is not unlocked until the dialog's button is
					// pressed.
					int unlockTeamNum = this.GetUnlockTeamNum() + 1;

					var parent = SceneBase.Instance.Panel2D();
					var dialog = AppDialog.GetDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eClose, "ExtendTeamResult", (parent != null) ? parent.transform : null);
					var title = TextData.GetText("ClubHouse", 32500);
					var msg1 = TextData.GetText("ClubHouse", 32502);
					var msg2 = CMNUtil.StrFormat(TextData.GetText("Shop", 80606), unlockTeamNum.ToString());
					var kouka = CMNUtil.StrFormat(TextData.GetText("System", 10404), oldRealMoney.ToString(), RuntimeData.RealMoney.ToString());
					
					msg2 = msg2 + "\n" + kouka;
					
					dialog.SetData(title, msg1, msg2, null);
					dialog.Open();
					// The local unlock, list rebuild and OnUnlockTeam run only when the result
					// dialog is dismissed, whichever button is pressed.
					dialog.ButtonFunction = (int result) =>
					{
						UnlockTeamAtLocal();

						if(this.OnUnlockTeam != null)
						{
							this.OnUnlockTeam();
						}
					};

					if(AppScene.ActiveSceneName == "Home")
					{
						RequestGetAchievement();
					}
				}
			}

		}
	}

	/// <summary>
	/// クイック実行を要求する
	/// </summary>
	/// <param name="team">チーム</param>
	private void RequestQuickTraining(TeamData team)
	{
		if(team == null)
		{
			return;
		}

		// Cached so ResponseQuickTraining can read the team's training_id and build the result.
		m_RequestTeam = team;

		SceneBase.Instance.LockInput();

		var sendData = new RequestData_TrainingQuickTraining(team.team_id);
		HttpRequestManager.Request(HttpRequestDefine.TRAINING_QUICK_TRAINING, sendData, this.ResponseQuickTraining);
	}

	/// <summary>
	/// クイック実行の結果
	/// </summary>
	/// <param name="response">レスポンス</param>
	private void ResponseQuickTraining(HttpMsgPackRequest response)
	{
		// Input is unlocked before any early return.
		SceneBase.Instance.UnLockInput();
		if (response.isSuccess == false)  return;

		var data = response.GetResponseData<ResponseData_TrainingQuickTraining>();
		if (data == null || data.isSuccess == false) return;

		// The balance is replaced by the server value, and spend is tracked the same way as in the
		// other responses.
		int oldRealMoney = RuntimeData.RealMoney;
		RuntimeData.RealMoney = data.real_money;
		
		if (ElveVia.CMNBehaviour<AppSystem>.Instance != null &&
			ElveVia.CMNBehaviour<AppSystem>.Instance.CheckMasterMode()
			&& oldRealMoney > RuntimeData.RealMoney)
		{
			// metaps
			MetapsAnalyticsScript.TrackSpend("crystal", "DrawerShortCut", oldRealMoney - RuntimeData.RealMoney);
		}

		// V2.0仕様変更により、養成用IDを渡す必要があり
		int trainingId = 0;
		// training_id is read before it is zeroed; the zero marks the team as no longer training
		// in local data.
		if(m_RequestTeam != null)
		{
			trainingId = m_RequestTeam.training_id;
			m_RequestTeam.training_id = 0;

			// データ整形
			TeamUnitCollectionConverter.SetTeamStatusToUnit(m_RequestTeam);
		}
		
		TeamUnitCollectionConverter.ConvertSkillData(ref RuntimeData.dictSkillDataCache, data.skillArray);
		TeamUnitCollectionConverter.UpdateTrainingAfterUnitArray(data.afterArray, RuntimeData.dictSkillDataCache);
		
		Refresh();

		// リザルトデータ
		var resultData = new TrainingScene.TrainingResultData(data, m_RequestTeam);

		// Uses m_RequestTeam before it is cleared on the next line, so this order must stay.
		ToTrainingResult(resultData, trainingId);

		// リクエストデータクリア
		m_RequestTeam = null;
	}

	/// <summary>
	/// 養成終了要求
	/// </summary>
	/// <param name="team">終了させるチーム</param>
	private void RequestFinishTraining(TeamData team)
	{
		if(team == null)
		{
			return;
		}

		m_RequestTeam = team;

		SceneBase.Instance.LockInput();

		// Sends the team's current training_id, which ResponseFinishTraining later zeroes.
		var sendData = new RequestData_TrainingFinishTraining(team.training_id, team.team_id);
		HttpRequestManager.Request(HttpRequestDefine.TRAINING_FINISH_TRAINING, sendData, this.ResponseFinishTraining);
	}

	/// <summary>
	/// 養成終了結果
	/// </summary>
	/// <param name="response">レスポンス</param>
	private void ResponseFinishTraining(HttpMsgPackRequest response)
	{
		SceneBase.Instance.UnLockInput();
		if (response.isSuccess == false) return;

		var data = response.GetResponseData<ResponseData_TrainingFinishTraining>();
		if (data == null || data.isSuccess == false) return;

		// V2.0仕様変更により、養成用IDを渡す必要あり
		int trainingId = 0;
		// Same order as ResponseQuickTraining: read training_id, zero it, sync units, then build
		// the result.
		if(m_RequestTeam != null)
		{
			trainingId = m_RequestTeam.training_id;
			m_RequestTeam.training_id = 0;

			// データ整形
			TeamUnitCollectionConverter.SetTeamStatusToUnit(m_RequestTeam);
		}
		
		TeamUnitCollectionConverter.ConvertSkillData(ref RuntimeData.dictSkillDataCache, data.skillArray);
		TeamUnitCollectionConverter.UpdateTrainingAfterUnitArray(data.afterArray, RuntimeData.dictSkillDataCache);
		
		Refresh();

		// リザルトデータ
		var resultData = new TrainingScene.TrainingResultData(data, m_RequestTeam);
		ToTrainingResult(resultData, trainingId);

		// リクエストデータクリア
		m_RequestTeam = null;
	}

	/// <summary>
	/// 達成条件確認リクエスト
	/// </summary>
	private void RequestGetAchievement()
	{
		// Called only while the Home scene is active.
		SceneBase.Instance.LockInput();
		HttpRequestManager.Request(HttpRequestDefine.HOME_GET_ACHIEVEMENT, null, this.ResponseGetAchievement);
	}

	/// <summary>
	/// 達成条件確認結果
	/// </summary>
	/// <param name="response">サーバーからのレスポンス</param>
	private void ResponseGetAchievement(HttpMsgPackRequest response)
	{
		SceneBase.Instance.UnLockInput();
		if( response.isSuccess == false ) return;

		var data = response.GetResponseData<ResponseData_GetAchievement>();
		if( data == null || data.isSuccess == false ) return;

		CMNDebug.Log("成功 home/GetAchievement");

		var scene = SceneBase.Instance as AppScene;

		// The cast relies on the caller's check that the Home scene is active.
		var homeScene = scene as HomeScene;
		homeScene.ResetMissionData(data.achievement_list);
	}

	/// <summary>
	/// 開催終了を要求する
	/// </summary>
	/// <param name="team">終了させるチーム</param>
	public void RequestCloseMoneyMatch(TeamData team)
	{
		if(team == null || team.moneyMatchInfo == null)
		{
			return;
		}

		// Cached so ResponseCloseMoneyMatch can clear its money-match info.
		m_RequestTeam = team;

		// 開催中ならステージIDは0でない
		int stageId = team.moneyMatchInfo.stage_id;

		SceneBase.Instance.LockInput();

		var sendData = new RequestData_ColosseumCloseMoneyMatch(stageId, team.team_id);
		HttpRequestManager.Request(HttpRequestDefine.COLOSSEUM_CLOSE_MONEY_MATCH, sendData, this.ResponseCloseMoneyMatch);
	}

	/// <summary>
	/// 開催終了結果
	/// </summary>
	/// <param name="response">レスポンス</param>
	private void ResponseCloseMoneyMatch(HttpMsgPackRequest response)
	{
		SceneBase.Instance.UnLockInput();
		if (response.isSuccess == false) return;

		var data = response.GetResponseData<ResponseData_ColosseumCloseMoneyMatch>();
		if (data == null || data.isSuccess == false) return;

		// The game money balance comes straight from the server response.
		RuntimeData.GameMoney = data.game_money;
		if(m_RequestTeam != null)
		{
			// Clearing moneyMatchInfo makes the team idle again for
			// IsEnableToGoTrainingOrOpenMoneyMatch.
			m_RequestTeam.moneyMatchInfo = null;
		}

		// Moves to the result screen before the cached team is cleared.
		ToMoneyMatchResult(data.matchResult);

		m_RequestTeam = null;
	}

	#endregion
}
