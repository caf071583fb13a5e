/*
 * Drives the unit fusion screen, which pairs a base unit panel with a material list panel, checks
 * a fusion request, asks the player to confirm it and sends it to the server. SetData takes the
 * shared server data and a control parameter from the club house scene. OnSelectDestUnitList
 * refills both panels with the same material list. On confirm, RequestMixUnit locks input and
 * posts the base unit id with the material ids. ResponseMixUnit unlocks input, merges the returned
 * skills, removes consumed units from the shared dictionary, updates money and the base unit, then
 * opens the result window; comparing the unit before and after fusion also writes which status
 * rows the detail view should highlight into the control parameter.
 */
using UnityEngine;
using ElveVia;
using System.Text;
using Cosmicball;
using System.Collections.Generic;

public class UnitMixController : AppWindowBase {

	[SerializeField]
	[DisplayName("Money")]
	private GroupLabel m_GroupMoney = null;

	[SerializeField]
	[DisplayName("ベース")]
	private UnitMixBaseContents m_ContentsSrc = null;
	
	[SerializeField]
	[DisplayName("素材")]
	private UnitMixMaterialContents m_ContentsDest = null;

	// サーバーデータ
	private ClubHouseScene.ClubHouseSeverData m_ServerData;
	
	// 引き継ぎデータ
	private ClubHouseScene.ClubHouseCtrlParam m_CtrlParam;
	
	// ダイヤログ画面
	private AppDialog m_DialogConfirm;

	// ユニット選択シーンに戻るかどうか
	private bool m_IsBackToSelectUnit = false;
	
	/// <summary>
	/// Back goes through OnBackButton. With no title given, the GameObject name is shown instead.
	/// The three current money balances are copied into the user info widget.
	/// </summary>
	protected override void SettingWidget(string caption_title = "", string marquee_text = "") {

		WidgetEngine.Setting( m_WidgetConfig );

		CaptionWidget widget_caption = WidgetEngine.GetWidget<CaptionWidget>();
		if( widget_caption != null ) {

			widget_caption.FuncButtonBack = OnBackButton;
			widget_caption.FuncButtonHome = this.DefaultHomeButton;

			if( string.IsNullOrEmpty( caption_title ) ) {
				widget_caption.Title = this.gameObject.name;
			} else {
				widget_caption.Title = caption_title;
			}
		}

		UserInfoWidget user_info_widget = WidgetEngine.GetWidget<UserInfoWidget>();
		if( user_info_widget != null ) {
			user_info_widget.GameMoney = RuntimeData.GameMoney;
			user_info_widget.RealMoney = RuntimeData.RealMoney;
			user_info_widget.ExchangeMoney = RuntimeData.ExchangeMoney;
		}
	}

	public void SetData(ClubHouseScene.ClubHouseSeverData data,ClubHouseScene.ClubHouseCtrlParam param) {
		this.SettingWidget(TextData.GetText("Caption", 400206));
		
		m_ServerData = data;
		m_CtrlParam = param;

		// Reads srcUnit from the parameter, so param must not be null. The base panel gets the
		// list held by the material panel, which is null until materials are chosen and again
		// after a reset.
		UnitData unit = m_CtrlParam.srcUnit;
		if (m_ContentsSrc != null && m_ContentsDest != null) {
			m_ContentsSrc.SetData (unit, m_ContentsDest.DestUnitList);
		}
    }

	public void ReceiveLinkPrefab(LinkPrefab.SendParam param) {

		// ユニット合成ボタンの上ラベル
		CMNUILabel labelBtnParent = null;
		// The same handler runs for each linked prefab. The object name decides which label gets
		// which text, and only the first matching name is handled.
		if (param.SetComponentToObjectWithNameCheck<CMNUILabel> (ref labelBtnParent, "BtnSelect")) {
			labelBtnParent.SafeText (TextData.GetText ("ClubHouse", 30419));

		// ユニット合成ボタンの下ラベル
		} else if (param.SetComponentToObjectWithNameCheck<CMNUILabel> (ref labelBtnParent, "ButtonMix")) {
			labelBtnParent.SafeText (TextData.GetText ("ClubHouse", 30400));
		} 
	}

	public void ResetData() {

		// Clearing srcUnit makes a later SetData with this parameter start with no base unit. The
		// flag makes the back button reopen the base selection window instead of using the default
		// back handling.
		m_CtrlParam.srcUnit = null;
		m_ContentsSrc.Reset ();
		m_ContentsDest.Reset ();
		m_IsBackToSelectUnit = true;
	}

	public bool IsSetSrcUnit() {


		return !(m_ContentsSrc.CurrentUnit == null);
	}

	public List<int> GetSelectUnitIdList() {

		return m_ContentsDest.GetSelectUnitIdList ();
	}

	// 素材ユニットが選択された
	public void OnSelectDestUnitList(List<UnitData> destList) {

		// The base unit is kept and both panels are refilled with the new list, so the shown cost
		// and the base panel stay in step with the chosen materials.
		UnitData unit = m_ContentsSrc.CurrentUnit;
		m_ContentsSrc.SetData (unit, destList);
		m_ContentsDest.SetData (unit, destList);

		if (SceneBase.Instance != null) {
			SceneBase.Instance.ChangeBackHistory (true);
		}
	}

	// レアリティが 相対的に高い素材ユニットを含んでいるか?
	private bool IsContainHighRarityDest() {
	
		// Returns true at the first non-null material flagged high rarity, and false for a null or
		// empty list. Its result adds a warning line to the confirm dialog.
		List<UnitData> destList = m_ContentsDest.DestUnitList;
		if (destList == null) {
			return false;
		}

		foreach (UnitData destUnit in destList) {
			if (destUnit != null) {
				if (destUnit.IsHighRarity) {
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Builds the result text in up to three blocks: a changed unique skill, added HP, then newly
	/// added normal skills, one per line. It ORs a flag for each block into pickup_target and
	/// stores it in m_CtrlParam.unitDetailPickup. before must still hold the pre-fusion data.
	/// </summary>
	private string GetFusionResultString(ResponseData_ClubHouseMixUnit data, UnitData before, UnitData after) {

		UnitDetailWindow.EStatusPickupOutput pickup_target = UnitDetailWindow.EStatusPickupOutput.Nothing;
		StringBuilder message = new StringBuilder( 256 );

		SkillSlotData before_skill = before.GetUniquePassiveSkillSlot();
		SkillSlotData after_skill = after.GetUniquePassiveSkillSlot();
		if( before_skill != null && after_skill != null ) {
			// The unique skill counts as changed when its level rose or the skill id differs. A
			// level drop on the same skill adds nothing.
			if( before_skill.skill_level < after_skill.skill_level || before_skill.skill_id != after_skill.skill_id ) {

				pickup_target |= UnitDetailWindow.EStatusPickupOutput.UniqueSkill;
				message.Append( TextData.GetText("ClubHouse", 30423) );
				message.Append( System.Environment.NewLine );
				message.Append( CMNUtil.StrFormat( TextData.GetText( "ClubHouse", 30426 ), new string[]{ after_skill.skill.name } ) );
			}
		}

		if( data.hp_fusion_add > 0 ) {

			pickup_target |= UnitDetailWindow.EStatusPickupOutput.HP;
			// A blank line goes between blocks only when an earlier block was written, so the text
			// never starts with empty lines.
			if( message.Length != 0 ) {
				message.Append( System.Environment.NewLine );
				message.Append( System.Environment.NewLine );
			}

			message.Append( CMNUtil.StrFormat( TextData.GetText( "ClubHouse", 30424 ), new string[]{ data.hp_fusion_add.ToString() } ) );
		}

		List<SkillSlotData> before_normal_skill_list = before.GetNormalPassiveSkillSlotList();
		List<SkillSlotData> after_normal_skill_list = after.GetNormalPassiveSkillSlotList();
		List<SkillSlotData> add_skill_list = GetAddSkillList( before_normal_skill_list, after_normal_skill_list );
		if( add_skill_list.Count > 0 ) {
			
			if( message.Length != 0 ) {
				message.Append( System.Environment.NewLine );
				message.Append( System.Environment.NewLine );
			}

			message.Append( TextData.GetText("ClubHouse", 30425) );
			
			foreach( SkillSlotData add_skill in add_skill_list ) {
				message.Append( System.Environment.NewLine );
				message.Append( CMNUtil.StrFormat( TextData.GetText( "ClubHouse", 30426 ), new string[]{ add_skill.skill.name } ) );
			}
		}

		// ベースユニットにノーマルスキルがついていない場合は、追加されたノーマルスキルは 1行目から表示される.
		if( before_normal_skill_list.Count == 0 ) {
			// Example: a base with no normal skills that gains two gets both slot flags. A base
			// with one that gains one only gets the second-slot flag. A third added skill gets no
			// flag.
			if( add_skill_list.Count >= 1 ) {
				pickup_target |= UnitDetailWindow.EStatusPickupOutput.NormalSkill01;
			}

			if( add_skill_list.Count >= 2 ) {
				pickup_target |= UnitDetailWindow.EStatusPickupOutput.NormalSkill02;
			}
		} else {
			if( add_skill_list.Count >= 1 ) {
				pickup_target |= UnitDetailWindow.EStatusPickupOutput.NormalSkill02;
			}
		}

		if( m_CtrlParam != null ) {
			m_CtrlParam.unitDetailPickup = pickup_target;
		}

		return message.ToString();
	}

	/// <summary>
	/// Returns the after slots whose skill_id appears in no before slot, in after order, skipping
	/// slots without a skill object. A same-id skill at a new level is not counted. Both lists must
	/// be non-null.
	/// </summary>
	private List<SkillSlotData> GetAddSkillList(List<SkillSlotData> beforeSkillList, List<SkillSlotData> afterSkillList) {

		List<SkillSlotData> list = new List<SkillSlotData>();
		foreach (SkillSlotData afterSlot in afterSkillList) {
			bool isFind = false;
			foreach (SkillSlotData beforeSlot in beforeSkillList) {
				if (afterSlot.skill_id == beforeSlot.skill_id) {
					isFind = true;
					break;
				}
			}
			if (!isFind) {
				if (afterSlot.skill != null) {
					list.Add(afterSlot);
				}
			}
		}
		
		return list;
	}

	protected void OnBackButton()
	{
		// 戻るとき
		if( m_IsBackToSelectUnit )
		{
			// After a reset, both panels are cleared and the base selection window opens directly.
			// The cast expects the current scene to be a ClubHouseScene.
			m_ContentsSrc.Reset();
			m_ContentsDest.Reset();
			
			ClubHouseScene scene = SceneBase.Instance as ClubHouseScene;
            scene.OpenMenu( ClubHouseScene.eMenuWindow.MixSelectWindow, null, true, true );
			scene.SetSkipBackToCaption();
			
		}
		else{
			DefaultBackButton();
		}	
	}

	public void OnClickButtonUnitBase() {

		// Materials are cleared first, because their cost is computed from the base unit's
		// mix_cost.
		m_ContentsDest.Reset ();
		AppScene scene = SceneBase.Instance as AppScene;
		scene.OpenMenuAnimWait( ClubHouseScene.eMenuWindow.MixSelectWindow );
	}

	public void OnLongPressUnit() {
		AppScene scene = SceneBase.Instance as AppScene;
		if( scene != null ) {
			
			// データ引き継ぎ
			if( m_CtrlParam != null ) {
				// The base unit is put into selUnit on the shared parameter before the detail
				// window opens.
				m_CtrlParam.selUnit = m_ContentsSrc.CurrentUnit;
			}
			scene.OpenMenu( ClubHouseScene.eMenuWindow.SelectUnitDetailWindow );
		}
	}

	public void OnClickButtonUnitMaterial() {

		// ユニット素材が未選択，withマニーの選択画面
		if (m_ContentsSrc.CurrentUnit != null) {
			// Materials can be picked only once a base unit exists; without one, an error dialog
			// opens.
			AppScene scene = SceneBase.Instance as AppScene;
			scene.OpenMenuAnimWait( ClubHouseScene.eMenuWindow.MixWithMoneyWindow );
		} else {
			OpenDialogError(TextData.GetText("System", POPUP_DEPTH), TextData.GetText("ClubHouse", 30414));
		}
	}

    public void OnClickButtonDecide() {

		List<UnitData> unitList = m_ContentsDest.DestUnitList;
		// Cost is 0 with no base unit or no list. Checks run in order: no base, no materials, mix
		// not useful, not enough money. The confirm dialog opens only when all of them pass.
		int useMoney = m_ContentsDest.GetUseMoney (m_ContentsSrc.CurrentUnit, m_ContentsDest.DestUnitList);

		if (m_ContentsSrc.CurrentUnit == null) {
			OpenDialogError(TextData.GetText("System", POPUP_DEPTH), TextData.GetText("ClubHouse", 30413));
		} else if (unitList == null || unitList.Count <= 0) {
			OpenDialogError(TextData.GetText("ClubHouse", 30416), TextData.GetText("ClubHouse", 30417));
		} else if (!m_ContentsSrc.IsUsefulMix) {
			OpenDialogError(TextData.GetText("ClubHouse", 30420), TextData.GetText("ClubHouse", 30421));
		} else if (RuntimeData.GameMoney < useMoney) {
			AppUtil.OpenDialogShortOfGameMoney (null);
		} else {
			OpenDialogConfirm ();
		}
	}
	
	// 確認ダイアログを開く
	private void OpenDialogConfirm() {
	
		// The confirm dialog is created once and reused. Its texts and callback are set again on
		// each open, so the cost matches the current selection.
		if (m_DialogConfirm == null) {
			AppScene scene = SceneBase.Instance as AppScene;
			m_DialogConfirm = AppDialog.CreateDialog (AppDialog.EDialogSize.eL, AppDialog.EDialogType.eYesNo, "DialogMix", scene.Panel2D().transform);
		}
		
		if (m_DialogConfirm != null) {

			int useMoney = m_ContentsDest.GetUseMoney (m_ContentsSrc.CurrentUnit, m_ContentsDest.DestUnitList);
			string title = TextData.GetText ("ClubHouse", 30410);
			string detailMessage = CMNUtil.StrFormat (TextData.GetText ("ClubHouse", 30411), new string[]{ useMoney.ToString () });
			string message = TextData.GetText ("ClubHouse", 30404);
			
			if( IsContainHighRarityDest() ) {
				message += "\n";
				message += TextData.GetText ("ClubHouse", 30412);
			}

			m_DialogConfirm.SetDataNotice(title, detailMessage, message, null );
			m_DialogConfirm.ButtonFunction = OnClickButtonDialogConfirm;
			m_DialogConfirm.Open ();
		}
	}
	
	private void OnClickButtonDialogConfirm(int result) {

		// OK
		if (result == 1) {
			// 必要マニーが未所持
			UnitData src = m_ContentsSrc.CurrentUnit;
			int useMoney = m_ContentsDest.GetUseMoney (src, m_ContentsDest.DestUnitList);
            // Result 1 is yes, and 0 is cancel, which does nothing. Money is checked again against
            // the balance at the moment of confirming.
            if (RuntimeData.GameMoney >= useMoney)
            {
                RequestMixUnit();
            }
            else
            {
                AppUtil.OpenDialogShortOfGameMoney(null);
            }

		// キャンセル
		} else if (result == 0) {
		}
	}

	// 結果ダイアログを開く
	private void OpenDialogResult(string message) {
	
		AppScene scene = SceneBase.Instance as AppScene;
		AppDialog dialog = AppDialog.GetDialog( AppDialog.EDialogSize.eM, AppDialog.EDialogType.eClose, "UnitMixDialogResult", scene.Panel2D().transform );
		
		if (dialog != null) {

			string title = TextData.GetText("ClubHouse", 30422);
			dialog.SetData(title, message, null);
			dialog.ButtonFunction = OnClickButtonDialogResult;
			dialog.Open();
		}
	}

	// result: 0 - close
	private void OnClickButtonDialogResult(int result) {
	}
	
	// エラーダイアログを開く
	private void OpenDialogError(string title, string message) {
	
		AppScene scene = SceneBase.Instance as AppScene;
		AppDialog dialog = AppDialog.GetDialog( AppDialog.EDialogSize.eM, AppDialog.EDialogType.eClose, "DialogUnitMixError", scene.Panel2D().transform );
		
		if (dialog != null) {

			dialog.SetData(title, message, null);
			dialog.Open ();
			// The warning sound plays only when the dialog was obtained.
			SEPlayer.PlayOneShot( "se_062_warning", 1f, 1f );
		}
	}
	
	// 合成リクエスト
	private void RequestMixUnit() {
	
		// Input stays locked until ResponseMixUnit runs. The request carries the base unit id and
		// the material ids in list order.
		SceneBase.Instance.LockInput();
		
		List<int> idList = m_ContentsDest.GetSelectUnitIdList();
		
		RequestData_ClubHouseMixUnit requestData = new RequestData_ClubHouseMixUnit(
			m_ContentsSrc.CurrentUnit.unit_id, idList.ToArray());
		
		HttpRequestManager.Request( 
			HttpRequestDefine.CLUBHOUSE_MIX_UNIT, 
			requestData,
			ResponseMixUnit);
	}
	
	// 合成レスポンス
	private void ResponseMixUnit(HttpMsgPackRequest response) {
	
		// Input is unlocked before any check, so a failed response also releases it.
		SceneBase.Instance.UnLockInput();
		
		if (response.isSuccess) {

			ResponseData_ClubHouseMixUnit responseData = response.GetResponseData<ResponseData_ClubHouseMixUnit>();
			if (responseData != null && responseData.isSuccess == true) {

				UnitData unit = m_ContentsSrc.CurrentUnit;
				UnitData afterUnit = responseData.unit;
				// Returned skills are merged into the shared skill dictionary and then attached to
				// the new unit, so the result text can read skill names.
				TeamUnitCollectionConverter.ConvertSkillData( ref m_ServerData.dictSkill, responseData.skillArray );
				TeamUnitCollectionConverter.SetSkillToUnit( afterUnit, m_ServerData.dictSkill );

				// This must run before UpdateMix changes unit, because unit is the before state
				// being compared.
				string resultString = GetFusionResultString(responseData, unit, afterUnit);

				int[] dstIdArray = responseData.dst_id_array;
				// Consumed materials are removed from the shared unit dictionary by id.
				foreach (int dstId in dstIdArray) {
					m_ServerData.dictUnit.Remove(dstId);
				}

				// マテリアルクリア
				m_ContentsDest.Reset();

				// 更新されたユニットのデータでユニットリストを差し替え
				unit.UpdateMix(afterUnit);

				// ゲームマネーを差し替え
				int gameMoney = RuntimeData.GameMoney;
				// The old balance is kept so the spend sent to analytics is old minus new, e.g.
				// 5000 - 3800 = 1200.
				RuntimeData.GameMoney = responseData.game_money;

				// メタップル解析
				if (CMNBehaviour<AppSystem>.Instance != null && CMNBehaviour<AppSystem>.Instance.CheckMasterMode()) {
					MetapsAnalyticsScript.TrackSpend("gameMoney", "Fusion", gameMoney - RuntimeData.GameMoney);
				}
				
				// 結果ダイアログ
				SEPlayer.PlayOneShot( "se_010_fusion_success", 1f, 1f );
				OpenDialogResult(resultString);

				AppScene scene = SceneBase.Instance as AppScene;
				// The base selection and money windows are removed from navigation history.
				// selUnit points at the fused base unit when the result window opens.
				scene.DeleteHistory( "ClubHouse", ClubHouseScene.eMenuWindow.MixSelectWindow );
				scene.DeleteHistory( "ClubHouse", ClubHouseScene.eMenuWindow.MixWithMoneyWindow );
				m_CtrlParam.selUnit = m_CtrlParam.srcUnit;
				scene.OpenMenuAnimWait( ClubHouseScene.eMenuWindow.MixResultWindow );
			}
		}
	}
}
