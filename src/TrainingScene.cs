/*
 * Runs the training scene. It loads home data, builds dictionaries of trainings and training
 * items, and opens the training list, team editor, unit catalog, unit detail, boost choice and
 * result menus, each controller built from a prefab on first use and reused. Create waits for the
 * BGM and the request before opening anything. A result is never put in history: it is shown over
 * the list, and when it closes it writes each trained unit's new values into the runtime unit
 * cache and reopens the list. m_CtrlParam carries the selected training, team and result between
 * menus and scene changes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ElveVia;
using Cosmicball;

/// <summary>
/// 修練場(トレーニング)シーン
/// </summary>
public class TrainingScene : AppScene
{
	/// <summary>
	/// メニュー
	/// </summary>
	public enum EMenu
	{
		eTop				= 0,	// 修行一覧
		eTeamSelect			= 1,	// 修行に出すチームの選択(編成)
		eTeamEditCatalog	= 2,	// 編成のユニット選択
		eUnitDetail			= 3,	// ユニット詳細
		/// <summary>
		/// Opened without a history entry, so closing it reopens eTop instead of going back.
		/// </summary>
		eResult				= 6,	// 修行結果
		/// <summary>
		/// Its decide callback starts the training through the list controller, and its cancel
		/// callback goes back one menu.
		/// </summary>
		eBoost				= 8,	// ブースト選択
	}

	/// <summary>
	/// サーバーデータ(home/Init)
	/// </summary>
	public class TrainingSeverData
	{
		/// <summary>
		/// Null until home/Init succeeds. After that it refers to the runtime team cache itself.
		/// </summary>
		public Dictionary<int, TeamData>			dictTeam			= null;
		public Dictionary<int, UnitData>			dictUnit			= new Dictionary<int, UnitData>();
		/// <summary>
		/// Keyed by training_id and filled by SetTrainingDict.
		/// </summary>
		public Dictionary<int, TrainingData>		dictTraining		= new Dictionary<int, TrainingData>();
		/// <summary>
		/// Keyed by item_id and filled by SetTrainingDictItem. It must be filled before the
		/// trainings that point into it.
		/// </summary>
		public Dictionary<int, TrainingItemData>	dictTrainingItem	= new Dictionary<int, TrainingItemData>();
		public TeamMenuWidgetPayCost				teamMenuCost		= null;
		public BoostData[]							boostArray			= null;
		public int									unitLimit			= 0;
	}

	/// <summary>
	/// 管理パラメータ
	/// </summary>
	public class TrainingCtrlParam : AppScene.CtrlParam
	{
		public int					selectTrainingId	= 0;		// 選択中の修行
		public int					selectTeamId		= 0;		// 選択中のチーム
		/// <summary>
		/// Set by the caller before eResult opens. OpenResult shows nothing without it, and
		/// OnEndResult clears it.
		/// </summary>
		public TrainingResultData	trainingResult		= null;		// 修行結果
		public TeamData				selTeam				= null;		// 編成中のチーム
		public UnitData				selUnit				= null;		// 詳細を見るユニット
	}

	/// <summary>
	/// 修行結果(修行終了・その場急ぎの応答から作る)
	/// </summary>
	public class TrainingResultData
	{
		public TeamData					team;
		public ResultAfterUnitData[]	afterArray;
		public int						exp;
		public int						gameMoney;
		public bool						greatSuccess;

		/// <summary>
		/// Both constructors copy the same five fields and differ only in the response type they
		/// read from.
		/// </summary>
		public TrainingResultData(ResponseData_TrainingQuickTraining data, TeamData team)
		{
			this.team = team;
			afterArray = data.afterArray;
			exp = data.get_exp;
			gameMoney = data.get_game_money;
			greatSuccess = data.great_success_flg;
		}

		public TrainingResultData(ResponseData_TrainingFinishTraining data, TeamData team)
		{
			this.team = team;
			afterArray = data.afterArray;
			exp = data.get_exp;
			gameMoney = data.get_game_money;
			greatSuccess = data.great_success_flg;
		}
	}

	private TrainingController		m_CtrlTop			= null;
	private TeamEditController		m_CtrlTeamEdit		= null;
	private UnitCatalogController	m_CtrlUnitCatalog	= null;
	private UnitDetailView			m_CtrlUnitDetail	= null;
	private ResultExpController		m_CtrlResult		= null;
	private CmnBoostContoroller		m_CtrlBoost			= null;

	private ClubHouseScene.ClubHouseCtrlParam	m_UnitCatalogCtrlParam	= new ClubHouseScene.ClubHouseCtrlParam();

	private TrainingSeverData	m_ServerData	= new TrainingSeverData();
	private TrainingCtrlParam	m_CtrlParam		= new TrainingCtrlParam();

	protected override void Start()
	{
		base.Start();

		// Menu id and selections come from the scene parameters, and a fresh object is registered
		// when none exists, so returns share one instance.
		m_MenuId = GetSceneParamMenuId();
		m_CtrlParam = GetSceneParamCtrl() as TrainingCtrlParam;
		if (m_CtrlParam == null)
		{
			m_CtrlParam = new TrainingCtrlParam();
			SetSceneParamCtrl(m_CtrlParam);
		}

		StartCoroutine(Create(!GetSceneParamBackEnable()));
	}

	protected IEnumerator Create(bool historyEnable = true)
	{
		// Raises m_requestCheck here, and ResponseInit lowers it again on every path.
		RequestInit();

		yield return StartCoroutine(SoundManager.yieldGetSoundData("bgm_002_menu", SoundType.BGM, FinishLoadBGM));
		yield return StartCoroutine(RequestWait());

		// 結果は履歴に残さず一覧の代わりに出すので、一覧を先に開いておく.
		if ((EMenu)m_MenuId == EMenu.eResult)
		{
			OpenMenu((int)EMenu.eTop, m_CtrlParam, historyEnable);
			// historyEnable is false, so the result stays off the stack. OnEndResult depends on
			// this when it reopens eTop itself.
			OpenMenu((int)EMenu.eResult, m_CtrlParam, false);
		}
		else
		{
			// Any other id opens directly with the history setting passed to Create.
			OpenMenu(m_MenuId, m_CtrlParam, historyEnable);
		}
		StartCoroutine(AfterStart());
	}

	private void FinishLoadBGM(SoundData data)
	{
		CMNDebug.Log("FinishLoadBGM");
		float fadeOutTime = 1.0f;
		if (AppSystem.Instance != null)
		{
			fadeOutTime = AppSystem.Instance.FadeOutTime;
		}
		BGMPlayer.Play(data, true, 1.0f, 1.0f, fadeOutTime);
	}

	public override void OpenMenu(int _menuId, AppScene.CtrlParam ctrlParam, bool _historyEnable = true, bool closeEnable = true)
	{
		base.OpenMenu(_menuId, ctrlParam, _historyEnable, closeEnable);

		switch ((EMenu)_menuId)
		{
		case EMenu.eTop:
			AddMenu(OpenTop());
			break;
		case EMenu.eTeamSelect:
			AddMenu(OpenTeamEdit());
			break;
		case EMenu.eTeamEditCatalog:
			AddMenu(OpenUnitCatalog());
			break;
		case EMenu.eUnitDetail:
			AddMenu(OpenUnitDetail());
			break;
		case EMenu.eResult:
			AddMenu(OpenResult());
			break;
		case EMenu.eBoost:
			AddMenu(OpenBoost());
			break;
		}
	}

	public override void CloseMenu(AppScene.SceneParam prm)
	{
		base.CloseMenu(prm);
	}

	private WindowBase OpenTop()
	{
		if (m_CtrlTop == null)
		{
			GameObject gmo = CreateLinkPrefab("[Training]Top");
			m_CtrlTop = gmo.GetComponent<TrainingController>();
		}
		if (m_CtrlTop != null)
		{
			m_CtrlTop.Open();
			// The list controller gets the shared dictionaries and the same parameter object, so
			// its selections reach the other menus.
			m_CtrlTop.SetData(m_ServerData.dictTeam, m_ServerData.dictTraining, m_ServerData.dictTrainingItem, m_ServerData.teamMenuCost, m_CtrlParam);
		}
		return m_CtrlTop;
	}

	//-------------------------------------------------------
	// チーム選択(編成)
	//-------------------------------------------------------
	private void OnFormationChangeUnit(Dictionary<int, TeamData> editDictTeam, TeamData selTeam, UnitData unit, int position)
	{
		// A null unit means an empty position was chosen, so the team's blank slot is used.
		// Otherwise the slot that holds the unit is used.
		m_UnitCatalogCtrlParam.selSlot = (unit == null) ? selTeam.GetBlankSlot() : selTeam.GetSlot(unit);
		m_UnitCatalogCtrlParam.editDictTeam = editDictTeam;
		m_UnitCatalogCtrlParam.selTeam = selTeam;
		m_UnitCatalogCtrlParam.selUnit = unit;
		m_UnitCatalogCtrlParam.selPosition = position;
		// The catalog reads the selection from m_UnitCatalogCtrlParam, so these fields must be
		// filled before it opens.
		OpenMenu((int)EMenu.eTeamEditCatalog);
	}

	private WindowBase OpenTeamEdit()
	{
		if (m_CtrlTeamEdit == null)
		{
			GameObject gmo = CreateLinkPrefab("CmnTeamEdit");
			m_CtrlTeamEdit = gmo.GetComponent<TeamEditController>();
			m_CtrlTeamEdit.ChangeUnitAction = OnFormationChangeUnit;
			m_CtrlTeamEdit.OpenUnitDetailAction = OpenUnitDetailAction;
		}
		if (m_CtrlTeamEdit != null)
		{
			TeamMenuWidget widget = WidgetEngine.GetWidget<TeamMenuWidget>();
			// When there is no team menu widget, this falls back to the team stored by
			// OnClickTeamMenu.
			TeamData team = (widget != null) ? widget.CurrentTeam : m_CtrlParam.selTeam;

			m_CtrlTeamEdit.Open();
			m_CtrlTeamEdit.SetData(team, m_ServerData.dictUnit, m_UnitCatalogCtrlParam.selPosition);
			// The position is used once and then reset to -1, so a later open does not reuse a
			// stale position.
			m_UnitCatalogCtrlParam.selPosition = -1;
			// 出撃ボタンで修行に出す.
			m_CtrlTeamEdit.SortieAction = (m_CtrlTop != null) ? m_CtrlTop.OnClickSortieButton : null;
			// Without a list controller the sortie callback is null, but the editor still opens in
			// training mode.
			m_CtrlTeamEdit.SetMode(TeamEditController.EMode.Training, TeamEditController.EStatus.StatusNone);
		}
		return m_CtrlTeamEdit;
	}

	private WindowBase OpenUnitCatalog()
	{
		if (m_CtrlUnitCatalog == null)
		{
			GameObject gmo = CreateLinkPrefab("[ClubHouse]UnitCatalog");
			m_CtrlUnitCatalog = gmo.GetComponent<UnitCatalogController>();
			m_CtrlUnitCatalog.OpenUnitDetailAction = OpenUnitDetailAction;
		}
		if (m_CtrlUnitCatalog != null)
		{
			m_CtrlUnitCatalog.Open();
			// The catalog shares m_UnitCatalogCtrlParam with OnFormationChangeUnit, which is how
			// it knows the team, slot and unit being edited.
			m_CtrlUnitCatalog.SetData(UnitCatalogController.Conduct.Edit, m_ServerData.dictUnit, m_ServerData.unitLimit, m_UnitCatalogCtrlParam, null, false);
		}
		return m_CtrlUnitCatalog;
	}

	private WindowBase OpenUnitDetail()
	{
		if (m_CtrlUnitDetail == null)
		{
			GameObject gmo = CreateLinkPrefab("CmnUnitDetail");
			m_CtrlUnitDetail = gmo.GetComponent<UnitDetailView>();
		}
		m_CtrlUnitDetail.Open();
		// Shows the unit stored by OpenUnitDetailAction just before this menu was opened.
		m_CtrlUnitDetail.SetData(m_CtrlParam.selUnit, UnitDetailWindow.EControllMode.FromEditView, UnitDetailWindow.EStatusPickupOutput.Nothing, true);
		return m_CtrlUnitDetail.WindowBase;
	}

	private void OpenUnitDetailAction(UnitData unit)
	{
		m_CtrlParam.selUnit = unit;
		OpenMenu((int)EMenu.eUnitDetail);
	}

	//-------------------------------------------------------
	// ブースト選択
	//-------------------------------------------------------
	private WindowBase OpenBoost()
	{
		if (m_CtrlBoost == null)
		{
			GameObject gmo = CreateLinkPrefab("CmnBoostDialog");
			m_CtrlBoost = gmo.GetComponent<CmnBoostContoroller>();
		}
		if (m_CtrlBoost != null)
		{
			m_CtrlBoost.Open();
			// 決定で選んだブーストを付けて修行を始める. ×は選択に戻る.
			m_CtrlBoost.SetData(m_ServerData.boostArray, RuntimeData.GameMoney,
				(int[] ids) => { if (m_CtrlTop != null) m_CtrlTop.RequestGoTraining(ids, false); },
				(bool close) => { BackMenu(); });
		}
		return m_CtrlBoost;
	}

	//-------------------------------------------------------
	// 修行結果
	//-------------------------------------------------------
	private WindowBase OpenResult()
	{
		TrainingResultData result = m_CtrlParam.trainingResult;
		// Without a result or its team, a warning is logged and no window is returned.
		if (result == null || result.team == null)
		{
			CMNDebug.LogWarning("TrainingScene: no training result");
			return null;
		}

		if (m_CtrlResult == null)
		{
			GameObject gmo = CreateLinkPrefab("ResultTraining");
			m_CtrlResult = gmo.GetComponent<ResultExpController>();
		}
		if (m_CtrlResult != null)
		{
			m_CtrlResult.Open();
			// OnEndResult is passed in as the close callback. That is the only way this menu hands
			// back to the list.
			m_CtrlResult.SetData(result.team, result.afterArray, OnEndResult, result.exp, 0, null, 0, -1, result.greatSuccess);
		}
		return m_CtrlResult;
	}

	/// <summary>
	/// 結果を閉じたら修行一覧に戻る(結果は履歴に積んでいないので一覧を開き直す).
	/// 修行後のユニットは結果の演出(修行前の値から)が済んでから手持ちに反映する.
	/// </summary>
	private void OnEndResult()
	{
		TrainingResultData result = m_CtrlParam.trainingResult;
		// Units missing from the cache are skipped. For example, an entry for unit 7 is applied
		// only if key 7 exists in the cache.
		if (result != null && result.afterArray != null && RuntimeData.dictUnitDataCache != null)
		{
			foreach (ResultAfterUnitData after in result.afterArray)
			{
				if (after != null && RuntimeData.dictUnitDataCache.ContainsKey(after.unit_id))
				{
					RuntimeData.dictUnitDataCache[after.unit_id].UpdateTraining(after);
				}
			}
		}
		// Cleared so a later eResult open cannot show a result that has already been applied.
		m_CtrlParam.trainingResult = null;
		// Opened without history, because the result had no history entry to return through.
		OpenMenuAnimWait((int)EMenu.eTop, m_CtrlParam, false, true);
	}

	/// <summary>
	/// シーン内で修行結果を開く(チームメニューから).
	/// </summary>
	public void ToTrainingResult(TrainingCtrlParam ctrlParam)
	{
		// Copies only the training id and the result into this scene's parameters, and leaves the
		// other selections as they are.
		m_CtrlParam.selectTrainingId = ctrlParam.selectTrainingId;
		m_CtrlParam.trainingResult = ctrlParam.trainingResult;
		OpenMenuAnimWait((int)EMenu.eResult, m_CtrlParam, false, true);
	}

	/// <summary>
	/// チームメニューのチーム選択: そのチームで修行に出すチーム選択を開く.
	/// </summary>
	public void OnClickTeamMenu(TeamMenuWidget widget, TeamData team)
	{
		widget.SetSelectTeam(team);
		widget.CloseDrawer();
		// Stored so OpenTeamEdit still has a team when there is no team menu widget.
		m_CtrlParam.selTeam = team;
		m_CtrlParam.selectTeamId = team.team_id;
		OpenMenu((int)EMenu.eTeamSelect);
	}

	/// <summary>
	/// 編成画面が持っているチームの参照を外す(修行開始でチームが変わったため).
	/// </summary>
	public void ResetTeamEditDictData()
	{
		if (m_CtrlTeamEdit != null)
		{
			m_CtrlTeamEdit.ResetTeamDictData();
		}
	}

	//==================================================================================================
	// 修行データ
	//==================================================================================================

	/// <summary>
	/// 修行アイテムを辞書(item_id)に入れる. 同じIDは新しいもので置き換える.
	/// </summary>
	public static void SetTrainingDictItem(Dictionary<int, TrainingItemData> dictItem, TrainingItemData[] itemArray)
	{
		if (dictItem == null || itemArray == null)
		{
			return;
		}
		foreach (TrainingItemData item in itemArray)
		{
			if (item == null) continue;
			// Null entries are skipped. If an item_id repeats, the later entry in the array wins.
			dictItem[item.item_id] = item;
		}
	}

	/// <summary>
	/// 修行を辞書(training_id)に入れ、マップアイテムを所持アイテムの辞書のものに、修行中のチームを紐付ける.
	/// </summary>
	public static void SetTrainingDict(Dictionary<int, TrainingData> dictTraining, TrainingData[] trainingArray,
									   Dictionary<int, TrainingItemData> dictItem, Dictionary<int, TeamData> dictTeam)
	{
		if (dictTraining == null || trainingArray == null)
		{
			return;
		}
		foreach (TrainingData training in trainingArray)
		{
			if (training == null) continue;

			// The training's map item is swapped for the instance from the item dictionary, so
			// both refer to the same object.
			if (training.map_item != null && dictItem != null && dictItem.ContainsKey(training.map_item.item_id))
			{
				training.map_item = dictItem[training.map_item.item_id];
			}

			// The team link is reset first, so a training that no team refers to ends with a null
			// team and team_id 0.
			training.team = null;
			training.team_id = 0;
			if (dictTeam != null)
			{
				foreach (TeamData team in dictTeam.Values)
				{
					// The first team whose training_id matches is linked, and the search stops
					// there.
					if (team != null && team.training_id == training.training_id)
					{
						training.team = team;
						training.team_id = team.team_id;
						break;
					}
				}
			}

			// An entry with the same id is overwritten. Entries missing from the array are never
			// removed from the dictionary.
			dictTraining[training.training_id] = training;
		}
	}

	//==================================================================================================
	// HTTPリクエスト
	//==================================================================================================
	private void RequestInit()
	{
		m_requestCheck++;
		HttpRequestManager.Request(HttpRequestDefine.HOME_INIT, HomeScene.CreateInitRequest(), ResponseInit);
	}

	private void ResponseInit(HttpMsgPackRequest response)
	{
		if (response.isSuccess)
		{
			ResponseData_HomeInit resData = response.GetResponseData<ResponseData_HomeInit>();
			if (resData != null && resData.isSuccess)
			{
				CMNDebug.Log("成功 home/Init");
				HomeScene.SetInitData(resData);

				m_ServerData.dictTeam = RuntimeData.dictTeamDataCache;
				m_ServerData.dictUnit = RuntimeData.dictUnitDataCache;
				m_ServerData.teamMenuCost = resData.teamMenuCost;
				m_ServerData.boostArray = resData.boostArray;
				m_ServerData.unitLimit = resData.unitLimit;

				// アイテムを先に入れる(修行がアイテムを参照するため).
				SetTrainingDictItem(m_ServerData.dictTrainingItem, resData.trainingItemArray);
				// Gets the team dictionary that was just assigned, so trainings link to the
				// current teams.
				SetTrainingDict(m_ServerData.dictTraining, resData.trainingArray, m_ServerData.dictTrainingItem, m_ServerData.dictTeam);
			}
		}

		// Lowered even when the request fails, which leaves the dictionaries as they were before.
		m_requestCheck--;
	}
}
