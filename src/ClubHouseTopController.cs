/*
 * Runs the club house top window. ReceiveLinkPrefab is called once for each linked prefab: it
 * caches the unit badge and labels the menu buttons by object name. SetData then fills the team
 * widget, counts new units for the badge, plays the staff voice, clears the unit filter and
 * re-enables input. Each button handler returns at once while m_LockInput is set, and otherwise
 * sets it so that only one transition starts. The limit break button first fetches material data
 * from the server when it has none, merges the response into m_ServerData and then opens limit
 * break selection.
 */
using UnityEngine;

using Cosmicball;
using ElveVia;

/**
 *	@brief	クラブハウスのトップコントローラ
 */
public class ClubHouseTopController : AppWindowBase 
{
	/// <summary>
	/// Passed to m_BadgeUnit.SetData as the first argument, ahead of the new-unit count.
	/// </summary>
	private const int MAX_BADGE_UNIT = 99;
	private const int MAX_BADGE_TRAINING = 99;

	/// <summary>
	/// Found in ReceiveLinkPrefab under the object named "BadgeUnit"; if no such prefab is linked
	/// it stays null and SetData skips the badge.
	/// </summary>
	private Badge m_BadgeUnit;

	/// <summary>
	/// Stored by SetData; OnClickTeamMenu writes the picked team into its selTeam.
	/// </summary>
	private ClubHouseScene.ClubHouseCtrlParam m_CtrlParam;
	/// <summary>
	/// Stored by SetData; the limit break path reads dictUnit and dictLimitBreakItem from it and
	/// fills its limit break dictionaries when the server responds.
	/// </summary>
	private ClubHouseScene.ClubHouseSeverData m_ServerData;

	// 入力を受け付けるかどうか
	private bool m_LockInput = false;

	/**
	 *	@brief	参照されているリンクプレハブの情報の受け取り
	 */
	public void ReceiveLinkPrefab(LinkPrefab.SendParam param)
	{
		// UnitBadge
		if (param.gmo.name == "BadgeUnit")
		{
			// GetComponentInChildren finds the Badge on the object itself or on any child.
			m_BadgeUnit = param.gmo.GetComponentInChildren<Badge>();
		}

		// 各ボタン
		MenuButton menuBtn = null;
		// Each call checks the object name and fills menuBtn only on a match; the else-if chain
		// labels at most one button per linked prefab.
		if (param.SetComponentToObjectWithNameCheck<MenuButton>(ref menuBtn, "TeamEdit", false))
		{
			menuBtn.SetData(ElveVia.TextData.GetText("ClubHouse", 30001), true);
		}
		else if (param.SetComponentToObjectWithNameCheck<MenuButton>(ref menuBtn, "UnitCatalog", false))
		{
			menuBtn.SetData(ElveVia.TextData.GetText("ClubHouse", 30002), true);
		}
		else if (param.SetComponentToObjectWithNameCheck<MenuButton>(ref menuBtn, "UnitMix", false))
		{
			menuBtn.SetData(ElveVia.TextData.GetText("ClubHouse", 30003), true);
		}
		else if (param.SetComponentToObjectWithNameCheck<MenuButton>(ref menuBtn, "LimitBreak", false))
		{
			menuBtn.SetData(ElveVia.TextData.GetText("ClubHouse", 30004), true);
		}
		else if (param.SetComponentToObjectWithNameCheck<MenuButton>(ref menuBtn, "ClubEdit", false))
		{
			menuBtn.SetData(ElveVia.TextData.GetText("ClubHouse", 30005), true);
		}
		else if (param.SetComponentToObjectWithNameCheck<MenuButton>(ref menuBtn, "Book", false))
		{
			// Book is the only button given false as the second SetData argument.
			menuBtn.SetData(ElveVia.TextData.GetText("ClubHouse", 30006), false);
		}
	}

	/**
	 *	@brief	データを設定
	 */
	public void SetData(ClubHouseScene.ClubHouseSeverData data, ClubHouseScene.ClubHouseCtrlParam param)
	{
		SettingWidget(ElveVia.TextData.GetText("Caption", 400200), string.Empty);
		// Besides the two failure returns in ResponseGetLimitBreakMaterial, this is the only place
		// where input is re-enabled after a button press.
		m_LockInput = false;

		// 現在のチームを作る
		TeamMenuWidget widgetTeam = WidgetEngine.GetWidget<TeamMenuWidget>();
		// The widget gets the teams, the current selection from param and the menu cost; clicking
		// a team calls OnClickTeamMenu.
		widgetTeam.SetData(data.dictTeam, param.selTeam, data.teamMenuCost);
		widgetTeam.OnClickTeamAction = OnClickTeamMenu;

		// SetData must run before OnClickButtonLimitBreak, which reads m_ServerData.
		m_CtrlParam = param;
		m_ServerData = data;

		// カウント情報
		int newUnitCount = 0;
		// Null entries are skipped. For example, 10 units of which 3 have IsNew set give a count
		// of 3.
		foreach (UnitData unit in data.dictUnit.Values)
		{
			if (unit != null && unit.IsNew)
			{
				newUnitCount++;
			}
		}
		if (m_BadgeUnit != null)
		{
			m_BadgeUnit.SetData(MAX_BADGE_UNIT, newUnitCount, null);
		}

		// スタッフしゃべる
		if (ElveVia.CMNBehaviour<AppSystem>.Instance != null)
		{
			// Plays the voice array from index 0, and only when an AppSystem instance exists.
			ElveVia.CMNBehaviour<AppSystem>.Instance.PlayVoiceArray(data.voiceArray, 0);
		}

		// ユニットの絞り込みを解除
		RuntimeData.ClearUnitFilter();
	}

	/**
	 *	@brief	編集できるチームが存在していないエラー時のダイアログ
	 */
	private void OpenNoEditTeamErrorDialog()
	{
		// The dialog is parented to the transform of Panel2D when there is one, and to null
		// otherwise.
		GameObject parent = ElveVia.SceneBase.Instance.Panel2D();
		AppDialog dialog = AppDialog.GetDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eClose, "NoEditTeamError", parent!=null?parent.transform:null);
		string title = ElveVia.TextData.GetText("ClubHouse", 30154);
		string msg = ElveVia.TextData.GetText("ClubHouse", 30155);
		dialog.SetData(title, msg, null);
		ElveVia.SEPlayer.PlayOneShot("se_062_warning");
		dialog.Open();
	}
	
	/**
	 *	@brief	「部室」メニューを開くボタン
	 */
	public void OnClickButtonTeamEdit()
	{
		// 操作を受け付けない
		if (m_LockInput == true)
		{
			return;
		}

		// 編集許可ができているかどうか
		TeamMenuWidget pWidgetTeamMenu = WidgetEngine.GetWidget<TeamMenuWidget>();
		// This check runs before the lock is set, so when no team can be edited the error dialog
		// opens and the buttons still respond.
		if (pWidgetTeamMenu.IsExistsEnableEditTeam() == false)
		{
			OpenNoEditTeamErrorDialog();
			return;
		}

		// 操作を受け付けない
		m_LockInput = true;

		// 部室を開く
		ClubHouseScene pScene = (ClubHouseScene)ElveVia.SceneBase.Instance;
		// Opens menu index 1, the same one OnClickTeamMenu opens. The lock stays set; only SetData
		// clears it.
		pScene.OpenMenuAnimWait(1);
	}
	
	/**
	 *	@brief	「人材一覧」ボタン
	 */
	public void OnClickButtonUnitCatalog()
	{
		// 操作を受け付けない
		if (m_LockInput == true)
		{
			return;
		}

		// 操作を受け付けない
		m_LockInput = true;

		// 人材一覧を開く
		ClubHouseScene pScene = (ClubHouseScene)ElveVia.SceneBase.Instance;
		// Opens menu index 4 with input left locked.
		pScene.OpenMenuAnimWait(4);
	}

	/**
	 *	@brief	「リミットブレイク」ボタン
	 */
	public void OnClickButtonLimitBreak()
	{
		// 操作を受け付けない
		if (m_LockInput == true)
		{
			return;
		}

		// 操作を受け付けない
		m_LockInput = true;

		// リミットブレイクの素材情報を取得してない場合は通信を挟む
		if (m_ServerData.dictLimitBreakItem == null)
		{
			// A null dictLimitBreakItem means the material data has not been fetched yet. Once the
			// response fills it, later presses go straight to selection. The lock stays set during
			// the request.
			RequestGetLimitBreakMaterial();
		}
		else
		{
			((ClubHouseScene)ElveVia.SceneBase.Instance).ToLimitBreakBaseSelect();
		}
	}

	/**
	 *	@brief	「GMモード」ボタン
	 */
	public void OnClickButtonClubEdit()
	{
		// 操作を受け付けない
		if (m_LockInput == true)
		{
			return;
		}

		// 操作を受け付けない
		m_LockInput = true;

		// GMモードを開く
		ClubHouseScene pScene = (ClubHouseScene)ElveVia.SceneBase.Instance;
		// Opens menu index 7 with input left locked.
		pScene.OpenMenuAnimWait(7);
	}

	/**
	 *	@brief	「ユニット合成」ボタン
	 */
	public void OnClickButtonUnitMix()
	{
		// 操作を受け付けない
		if (m_LockInput == true)
		{
			return;
		}

		// 操作を受け付けない
		m_LockInput = true;

		// ユニット固定化シーンを開く
		((ClubHouseScene)ElveVia.SceneBase.Instance).ToMixUnitBaseSelect();
	}

	/// <summary>
	/// Records the picked team in m_CtrlParam.selTeam, opens menu index 1, then shows that team as
	/// selected and closes the drawer. It neither reads nor sets m_LockInput.
	/// </summary>
	private void OnClickTeamMenu(TeamMenuWidget widget, TeamData team)
	{
		m_CtrlParam.selTeam = team;

		// 部室を開く
		AppScene pScene = ElveVia.SceneBase.Instance as AppScene;
		pScene.OpenMenuAnimWait(1);

		// 新しいチームを表示してドロワーを閉じておく
		widget.SetSelectTeam(team);
		widget.CloseDrawer();
	}

	/**
	 *	@brief	「ブック」ボタン
	 */
	public void OnClickButtonBook()
	{
		// 操作を受け付けない
		if (m_LockInput == true)
		{
			return;
		}

	}

	/**
	 *	@brief	リミットブレイクの素材情報を取得する
	 */
	private void RequestGetLimitBreakMaterial()
	{
		// ユーザーが所有しているユニットからリミットブレイクで使用する素材IDリストを生成
		int[] materialIds = TeamUnitCollectionConverter.CollectUserLimitBreakMaterialIds(m_ServerData.dictUnit);

		// 入力をロック
		SceneBase.Instance.LockInput();

		// リクエストを発行
		RequestData_ClubHouseGetLimitbreakMaterial request = new RequestData_ClubHouseGetLimitbreakMaterial(materialIds);
		// The scene-wide input lock set above is released at the start of the
		// ResponseGetLimitBreakMaterial callback, whatever the outcome.
		HttpRequestManager.Request(HttpRequestDefine.CLUBHOUSE_GET_LIMIT_BREAK_MATERIAL, request, ResponseGetLimitBreakMaterial);
	}
	
	/**
	 *	@brief	リミットブレイクの素材情報を取得したのレスポンス
	 */
	private void ResponseGetLimitBreakMaterial(HttpMsgPackRequest response)
	{
		// 入力ロックを解除
		SceneBase.Instance.UnLockInput();
		
		// レスポンスデータが失敗
		if(response.isSuccess == false)
		{
			// On failure m_LockInput is cleared so the club house buttons accept input again.
			m_LockInput = false;
			return;
		}
		
		// レスポンスデータを取得
		ResponseData_ClubHouseGetLimitbreakMaterial responseData = response.GetResponseData<ResponseData_ClubHouseGetLimitbreakMaterial>();
		// Past this check, three conversions run in a fixed order. Items come first because the
		// material info conversion reads dictLimitBreakItem; the material info is then attached to
		// the units in dictUnit.
		if(responseData == null)
		{
			m_LockInput = false;
			return;
		}

		// 辞書にサーバーから受け取った拡張素材情報を格納
		TeamUnitCollectionConverter.ConvertLimitBreakItemInfoDictionary(ref m_ServerData.dictLimitBreakItem, responseData.item_list);

		// 辞書にサーバーから受け取ったリミットブレイク素材情報を格納
		TeamUnitCollectionConverter.ConvertLimitBreakMaterialInfoDictionary(ref m_ServerData.dictLimitBreakInfo, responseData.material_info_list, m_ServerData.dictLimitBreakItem);

		// ユーザーの人材情報にリミットブレイク素材情報をくっつける
		TeamUnitCollectionConverter.AttachMaterialInfoToUnit(m_ServerData.dictUnit, m_ServerData.dictLimitBreakInfo);

		// リミットブレイクを開く
		((ClubHouseScene)ElveVia.SceneBase.Instance).ToLimitBreakBaseSelect();
	}
}
