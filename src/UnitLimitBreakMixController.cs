/*
 * Runs the unit limit-break screen. SetData stores the server data and control parameters, passes
 * the source unit to both panels, and enables the mix button only for a unit that is set and not
 * at limit-break max. On a mix click, the base panel's unit is checked in a fixed order: max
 * reached or no info, then materials short, then game money short. The first failed check shows a
 * warning; if all pass, a Yes/No confirmation opens. Yes sends the request with input locked. The
 * response updates the shared unit dictionary, game money and material data, shows the
 * before/after result, and reopens the main limit-break menu.
 */
using UnityEngine;

using Cosmicball;
using ElveVia;
using EType = ClubHouseScene.eMenuWindow;

/// <summary>
/// ユニット限界突破素材ベース.
/// </summary>
public class UnitLimitBreakMixController : AppWindowBase
{
	/// <summary>
	/// SetData and OnClickButtonMix call into this panel without a null check.
	/// </summary>
	[SerializeField]
	[DisplayName("ベース部分")]
	UnitLimitBreakMixBaseContents m_BaseContents = null;

	[SerializeField]
	[DisplayName("素材部分")]
	UnitLimitBreakMixMaterialContents m_MaterialContents = null;

	/// <summary>
	/// サーバから受けとったデータ.
	/// </summary>
	ClubHouseScene.ClubHouseSeverData m_ServerData = null;	
	/// <summary>
	/// This class writes selUnit into it before opening the unit detail menu and after a successful
	/// limit break.
	/// </summary>
	ClubHouseScene.ClubHouseCtrlParam m_CtrlParam = null;
	/// <summary>
	/// ユニット限界突破を行うボタン.
	/// </summary>
	CmnButton m_ButtonMix;
	/// <summary>
	/// ユニット選択に戻るフラグ.
	/// </summary>
	bool m_IsBackToSelectUnit = false;
	
	public void SetData(ClubHouseScene.ClubHouseSeverData data,ClubHouseScene.ClubHouseCtrlParam param)
	{
		SettingWidget(TextData.GetText("Caption",400214),string.Empty);
		// The caption's back button is rerouted to OnBackButton so the flag set by ResetData can
		// change where back leads.
		var caption = WidgetEngine.GetWidget<CaptionWidget> ();
		if (caption != null) {
			caption.FuncButtonBack = OnBackButton;
		}

		m_ServerData = data;
		m_CtrlParam = param;

		// Both panels get the same source unit; the material panel clears its own icons when the
		// unit is null, has no info, or is at max.
		m_BaseContents.SetData(param.srcUnit);
		m_MaterialContents.SetData(param.srcUnit);
		if (m_ButtonMix != null) 
		{
			// The null test comes first, so IsLimitBreakMax is never read on a missing unit.
			if(param.srcUnit == null || param.srcUnit.IsLimitBreakMax)
			{
				// 未設定 or MAXの場合は何もしない.
				m_ButtonMix.Disable();
			}else
			{
				m_ButtonMix.Enable();
			}
		}
	}
	
	public void ResetData()
	{
		m_IsBackToSelectUnit = true;
	}
	
	public void ReceiveLinkPrefabButton(LinkPrefab.SendParam param)
	{
		CMNUILabel labelButtonSelect = null;
		// Each call wires at most one element: a part named ButtonMix is stored and labelled,
		// otherwise a ButtonSelect label is only given its text.
		if (param.SetComponentToObjectWithNameCheck<CmnButton>(ref m_ButtonMix, "ButtonMix", true))
		{
			m_ButtonMix.SetText(TextData.GetText("ClubHouse",33007));
		}else
		if (param.SetComponentToObjectWithNameCheck<CMNUILabel>(ref labelButtonSelect, "ButtonSelect", true))
		{
			labelButtonSelect.text = TextData.GetText("ClubHouse",33006);
		}
		
	}
	
	/// <summary>
	/// ミックスボタンクリックイベント.
	/// </summary>
	public void OnClickButtonMix()
	{
		//リクエストに投げるのはベースに指定しているユニットの情報
		var target = m_BaseContents.CurrentUnit;
		
		AppDialog dialog;//ダイアログ.
		GameObject parent = SceneBase.Instance.Panel2D();

		string title=null;
		string message=null;

		// The request uses the base panel's unit, not m_CtrlParam.srcUnit; with no unit chosen the
		// click does nothing.
		if (target == null)
		{
			return;
		}

		// A null limit_break_info counts as maxed, which also keeps the later gmoney_cost reads
		// off null. Example: limitbreak_num 3 with limitbreak_max 3 shows this error and stops.
		if (target.limitbreak_num >= target.limitbreak_max || target.limit_break_info == null)
		{
			// これ以上限界突破できないメッセージのダイアログを出す.
			dialog = AppDialog.GetDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eClose, "LimitBreakMaxError", parent.transform);
			if (dialog != null)
			{
				title = TextData.GetText("ClubHouse", 33020);
				message = TextData.GetText("ClubHouse", 33021);
				dialog.SetData(title, message);
				dialog.Open();
				SEPlayer.PlayOneShot("se_062_warning");
			}
			return;
		}

		// Runs only after the max check passes, so each click shows at most one warning dialog.
		if (target.IsEnoughLimitBreakMaterial == false)
		{
			// 素材が足りないダイアログを出す.
			dialog = AppDialog.GetDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eClose, "NotEnoughLimitBreakMaterial", parent.transform);
			if (dialog != null)
			{
				title = TextData.GetText("ClubHouse", 33018);
				message = TextData.GetText("ClubHouse", 33014);
				dialog.SetData(title, message);
				dialog.Open();
				SEPlayer.PlayOneShot("se_062_warning");
			}
			return;
		}
		
		//ゲームマネーが足りない場合.
		if(target.limit_break_info.gmoney_cost > RuntimeData.GameMoney)
		{
			// Holding exactly the cost passes; for example, a cost of 500 with 500 held goes on to
			// the confirmation.
			AppUtil.OpenDialogShortOfGameMoney(null);
			return;
		}

		
		// The confirmation shows the cost and the current money. Only result 1 sends the request,
		// using the target captured after all checks passed.
		dialog = AppDialog.GetDialog(AppDialog.EDialogSize.eM, AppDialog.EDialogType.eYesNo, "ConfirmLimitBreak", parent.transform);
		if (dialog != null)
		{
			title = TextData.GetText("ClubHouse", 33009);
			message = CMNUtil.StrFormat(TextData.GetText("ClubHouse", 33010), 
			                            target.limit_break_info.gmoney_cost.ToString(),
			                            RuntimeData.GameMoney.ToString());
			
			dialog.SetDataNotice(title, message, TextData.GetText("ClubHouse", 33011));
			dialog.ButtonFunction = (int result) => { 
				if (result == 1) 
				{
					RequestUnitLimitBreak(target);				
				} 
			};
			dialog.Open();
		}		
	}
	
	/// <summary>
	/// 限界突破後ダイアログ.
	/// </summary>
	void OpenResultDialog(int before,int after)
	{
		// before and after are the unit's level_limitbreak_max values read in
		// ResponseUnitLimitBreak; both stay 0 if the unit was not found there.
		GameObject parent = SceneBase.Instance.Panel2D();
		
		AppDialog dialog = AppDialog.GetDialog(AppDialog.EDialogSize.eM, AppDialog.EDialogType.eClose, "LimitBreakResult", parent.transform);
		
		string title = TextData.GetText("ClubHouse", 33012);
		string message = CMNUtil.StrFormat(TextData.GetText("ClubHouse", 33013),
		  before.ToString(),
		  after.ToString());
		dialog.SetData(title, message);
		
		dialog.Open();
	}


	/// <summary>
	/// 戻るボタン.
	/// </summary>
	protected void OnBackButton()
	{
		// m_IsBackToSelectUnit is true only after ResetData; the menu opened here is the same unit
		// selection menu as OnClickButtonUnitSelect.
		if (m_IsBackToSelectUnit) 
		{
			ClubHouseScene scene = SceneBase.Instance as ClubHouseScene;
			scene.OpenMenu(EType.LimitBreak_UnitSelect,null, true, true);
			scene.SetSkipBackToCaption();
		}
		else
		{
			DefaultBackButton();
		}
	}
	
	
	/// <summary>
	/// ユニット選択画面を開く
	/// </summary>
	public void OnClickButtonUnitSelect()
	{
		// The as-cast leaves scene null for other scene types, in which case no menu opens.
		AppScene scene = SceneBase.Instance as AppScene;
		if(scene != null)
		{
			// 選択画面.
			scene.OpenMenu(EType.LimitBreak_UnitSelect,true,true);
		}
	}

	/// <summary>
	/// ユニットのアイコンを長押ししたときの処理。
	/// </summary>
	public void OnLongPressUnit()
	{
		AppScene scene = SceneBase.Instance as AppScene;
		if(scene != null)
		{
			if (m_CtrlParam != null)
			{
				// The base unit is handed over through the shared control parameter before the
				// detail menu opens.
				m_CtrlParam.selUnit = m_BaseContents.CurrentUnit;
			}
			
			scene.OpenMenu(EType.Roturret,true,true);
		}
	}
	
	/// <summary>
	/// 素材選択.
	/// </summary>
	public void OnClickButtonSelect()
	{
		AppScene scene = SceneBase.Instance as AppScene;
		if(scene != null)
		{
			scene.OpenMenu(EType.LimitBreak_MaterialSelect,true,true);
		}
	}
	
	/// <summary>
	/// ユニットの限界突破リクエスト.
	/// </summary>
	void RequestUnitLimitBreak(UnitData target)
	{
		if(target == null) return;
		
		//画面全体にタップ推さえ禁止.
		SceneBase.Instance.LockInput();
		
		// Input is locked just above, before the request goes out; ResponseUnitLimitBreak is the
		// callback.
		RequestData_ClubHouseUnitLimitbreak param = new RequestData_ClubHouseUnitLimitbreak(target.unit_id);
		
		HttpRequestManager.Request( HttpRequestDefine.CLUBHOUSE_UNIT_LIMIT_BREAK, param, ResponseUnitLimitBreak );
	}
	
	/// <summary>
	/// ユニットの限界突破リクエストコールバック.
	/// </summary>
	void ResponseUnitLimitBreak( HttpMsgPackRequest response )
	{
		// There are two failure levels, the transport result and the response's own isSuccess;
		// either one returns before any local data changes.
		if (response.isSuccess == false)
		{
			return;
		}
		
		ResponseData_ClubHouseUnitLimitbreak requestData = response.GetResponseData<ResponseData_ClubHouseUnitLimitbreak>();
		
		if (requestData == null || requestData.isSuccess == false)
		{
			return;
		}

		int levelBefore = 0;
		int levelAfter = 0;

		// 指定ユニットの限界突破.
		UnitData dataUnit = null;
		// Only a unit already in dictUnit is updated. Its old value is read before
		// UpdateLimitBreak overwrites it; for example, 50 and 55 become the result dialog's before
		// and after.
		if (requestData.unit != null
			&& m_ServerData.dictUnit.ContainsKey(requestData.unit.unit_id))
		{
			dataUnit = m_ServerData.dictUnit[requestData.unit.unit_id];
			if(dataUnit != null)
			{
				levelBefore = dataUnit.level_limitbreak_max;
				levelAfter = requestData.unit.level_limitbreak_max;

				dataUnit.UpdateLimitBreak(requestData.unit);
			}
		}

		
		// ゲームマネー.
		int beforeMoney = RuntimeData.GameMoney; 
		// The server's money replaces the local value. beforeMoney minus the new value is the
		// amount spent; for example, 12000 to 10000 records 2000.
		RuntimeData.GameMoney = requestData.game_money;
		
		//分析.
		//ゲームタグ //GAMEMONEYのゴールド消費.
		if (CMNBehaviour<AppSystem>.Instance != null && //Null避け.
			CMNBehaviour<AppSystem>.Instance.CheckMasterMode()) //マスターモード.
		{
			// The spend is recorded only when the AppSystem instance exists and reports master
			// mode.
			MetapsAnalyticsScript.TrackSpend("gameMoney", 
			                                 "LimitBreak",
			                                 beforeMoney-RuntimeData.GameMoney);
		}
		
		// アイテムリスト.
		TeamUnitCollectionConverter.ConvertLimitBreakItemInfoDictionary(ref m_ServerData.dictLimitBreakItem, requestData.item_list);
		
		// 素材情報リスト.
		TeamUnitCollectionConverter.ConvertLimitBreakMaterialInfoDictionary(ref m_ServerData.dictLimitBreakInfo, requestData.material_info_list, m_ServerData.dictLimitBreakItem);
		// The item dictionary is rebuilt first because the material conversion takes it as input.
		// The material info is then reattached to the units so limit_break_info and the material
		// checks reflect the new counts.
		TeamUnitCollectionConverter.AttachMaterialInfoToUnit(m_ServerData.dictUnit, m_ServerData.dictLimitBreakInfo);

		OpenResultDialog(levelBefore, levelAfter);

		// メニュー遷移.
		m_CtrlParam.selUnit = dataUnit;
		// selUnit gets the updated unit, or null if it was not in dictUnit, before the main
		// limit-break menu reopens.
		ClubHouseScene scene = (ClubHouseScene)SceneBase.Instance;
		scene.OpenMenu(EType.LimitBreak_Main,null, true, true);
	}
}
