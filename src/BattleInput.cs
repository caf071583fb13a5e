/*
 * Turns mouse presses, drags and releases into battle commands for the attack and defense
 * operation phases. Awake builds one press, drag and release handler per phase, and Update
 * dispatches to them. In attack, pressing the ball owner starts a pass chain in
 * BattleBallSequence, dragging over ally panels adds passes or over enemy infield panels locks on
 * with a damage and hit forecast, and releasing commits the shot panel. In defense, pressing an
 * own unit and dragging prices the shortest path in cosmo, and releasing starts a movement
 * coroutine, possibly swapping with the unit on the target panel. The budget shared by both phases
 * is m_TurnStartFsValue plus RentalFsValue, measured against the home panels that SetHomePanelInfo
 * snapshots. CreateLinkPrefabDefMoveLine has to supply all six move lines before Initialize runs.
 */
using ElveVia;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 入力処理のクラス
/// </summary>
public class BattleInput : CMNBehaviour<BattleInput> {
	/// <summary>
	/// 移動に有効なライン用のテクスチャ
	/// </summary>
	[SerializeField, DisplayName("移動時有効ラインテクスチャ")] Texture m_MoveTexValid;
	/// <summary>
	/// Static access to the texture for an invalid move line; the valid one is only used inside
	/// this class.
	/// </summary>
	public static Texture moveTexInvalid {
		get { return Instance.m_MoveTexInvalid; }
	}
	/// <summary>
	/// 移動時に無効なライン用のテクスチャ
	/// </summary>
	[SerializeField, DisplayName("移動時無効ラインテクスチャ")] Texture m_MoveTexInvalid;
	/// <summary>
	/// Starts true and is raised again by SetTurnStartFsValue; a press that opens a valid command
	/// in either phase lowers it.
	/// </summary>
	public static bool needToUpdateCosmoUi {
		get {
			return Instance.m_NeedToUpdateCosmoUi;
		}
	}

	/// <summary>
	/// Enemy unit that the current shot forecast is drawn for, or null when no enemy is targeted.
	/// </summary>
	public static BattleUnit lastTouchOpUnit {
		get { return Instance.m_LastTouchOpUnit; }
	}
	
	/// <summary>
	/// Ally thrower picked by the most recent SetEnemyInfieldTarget call.
	/// </summary>
	public static BattleUnit lastTouchMyUnit {
		get { return Instance.m_LastTouchMyUnit; }
	}
	
	/// <summary>
	/// Passed to SetShortestPanelEffect, which recolours the panel and the line only for the two
	/// CHANGE_ values. NO_NEED_TO_UPDATE keeps the current colour while the line follows the
	/// finger.
	/// </summary>
	enum DefLineChangeColorType { //防衛のとき,指で部分点を通ったときに元の線を変えるかどうか
		NO_NEED_TO_UPDATE = 0,
		CHANGE_TO_VALID_COLOR = 1,
		CHANGE_TO_INVALID_COLOR = 2,
	}

	#region values

	/// <summary>
	/// One move line per ally unit number 0 to 5, filled in arrival order by
	/// CreateLinkPrefabDefMoveLine.
	/// </summary>
	BattleMoveLine[]                            m_MoveLineCurveList;
	/// <summary>
	/// End-point particle effects indexed [unitNo, whichPt], each with two slots; null means no
	/// effect is playing in that slot.
	/// </summary>
	ParticleEffectManager.EffectData[,]        m_MoveLineEndPtsEffect;
	/// <summary> ロックされているかどうか </summary>
	bool                                        m_IsLocked;
	/// <summary> 有効なタッチを行ったかどうか </summary>
	bool                                        m_IsValidCommandInput;
	/// <summary> 画面がUnityちゃんのスケールに合わせて、大きくなっている場合縮小したscreenRateを保持しいます。（０除算防止） </summary>
	Vector3                                     m_ScreenRate;
	/// <summary> タッチしている場所のトランスフォーム </summary>
	Transform									m_TouchPointTf;
	/// <summary> 最後に触れた敵ユニット </summary>
	BattleUnit                                  m_LastTouchOpUnit;
	/// <summary>  最後に触れた味方ユニット </summary>
	BattleUnit                                  m_LastTouchMyUnit;
	/// <summary> ロック対象を示すマーカーのトランスフォーム </summary>
	Transform									m_AttackTarget;
	/// <summary> 防御側移動時の指を離した位置のパネル </summary>
	int                                         m_MoveIgnorePanelNo;
	/// <summary> ターン開始時コズモ値 </summary>
	int                                         m_TurnStartFsValue;
	/// <summary>
	/// パネルに置いている現在の番号
	/// [teamkey][unitNo]
	/// </summary>
	int[,]                                      m_HomePanelList;
	/// <summary> ユニットステータスのウィンドウ </summary>
	bool                                        m_UnitStatusWindowActive;
	/// <summary> 現在選択している野手側のクロッグスNo </summary>
	int                                         m_NowSelectUnitClogsNo = -1;
	/// <summary> 現在選択しているパネルのクロッグスNo </summary>
	int                                         m_NowSelectPanelClogsNo = -1;
	/// <summary> 防衛側行動入力段階で,外野ユニット移動セット完了かどうか </summary>
	bool                                        m_DefTouchOutfielfUnit;
	/// <summary> 防衛側行動入力段階で,動いているユニット </summary>
	BattleUnit									m_MoveUnit;
	/// <summary> Rayの情報 </summary>
	Ray ray;
	/// <summary> 何にRayが当たったか </summary>
	RaycastHit                                  hit;
	/// <summary> 指を離したときの処理の辞書型配列 </summary>
	Dictionary<BattlePhase.Type, Action>        m_TouchUpFunc;
	/// <summary> 指を触れたときの処理の辞書型配列 </summary>
	Dictionary<BattlePhase.Type, Action>        m_TouchDownFunc;
	/// <summary> タッチ中の処理の辞書型配列 </summary>
	Dictionary<BattlePhase.Type, Action>        m_TouchingFunc;

	/// <summary>
	/// Scratch vector that TranslateScreenRate writes into and returns by value.
	/// </summary>
	Vector3                                     tmpVec;
	/// <summary>
	/// Holds the useSpecialSkill flag from the last UpdateShotResultInfo call that passed
	/// validation; while it and the new flag are both false, that method does nothing.
	/// </summary>
	bool                                        m_SpecialSkillShotEstimate;
	/// <summary>
	/// コルーチンの機能を利用した防衛側でユニットが移動する挙動の管理のリスト
	/// ユニット毎に持つ
	/// </summary>
	System.Collections.IEnumerator[]           m_DefUnitMoveCoroutineList;
	/// <summary>
	/// ベースへの最短距離を計算したものを保存するリスト
	/// </summary>
	int[,,]                                     m_ShortestPathList;
	/// <summary>
	/// Cosmo predicted to remain once the dragged defense move, and any swap it causes, has been
	/// paid for. It is set during the drag, checked on release and then compared with the actual
	/// value.
	/// </summary>
	int                                         m_DefRestCosmoValue;
	/// <summary>
	/// Panel under the finger during a defense drag; set to the pressed unit's home panel on press
	/// and cleared to 0 when a move is cancelled.
	/// </summary>
	int                                         m_DefTouchingPanelNo;
	/// <summary>
	/// Ally on the target panel that would trade places with the dragged unit; null when the target
	/// panel is empty.
	/// </summary>
	BattleUnit                                  m_DefExchangeUnit;
	/// <summary>
	/// Starts true so the cosmo UI is refreshed before any input has been made.
	/// </summary>
	bool                                        m_NeedToUpdateCosmoUi = true;

	#endregion

	/// <summary>
	/// Base Awake runs first so the singleton Instance is in place before the tables are built.
	/// </summary>
	protected override void Awake() {
		base.Awake();
		// The handler tables have only ATK_OPERATION and DEF_OPERATION keys, so Update would throw
		// KeyNotFoundException in any other phase that reports itself inputtable.
		m_TouchDownFunc = new Dictionary<BattlePhase.Type, Action>();
		m_TouchingFunc = new Dictionary<BattlePhase.Type, Action>();
		m_TouchUpFunc = new Dictionary<BattlePhase.Type, Action>();
		
		// One movement coroutine slot per ally unit number; DefUnitMoveStart stops the old
		// coroutine in a slot before replacing it.
		m_DefUnitMoveCoroutineList = new System.Collections.IEnumerator[6];
		
		m_TouchDownFunc[BattlePhase.Type.ATK_OPERATION] = AtkTouchDown;
		m_TouchingFunc[BattlePhase.Type.ATK_OPERATION] = AtkTouchingPanelTarget;
		m_TouchUpFunc[BattlePhase.Type.ATK_OPERATION] = AtkTouchUpPanelTarget;
		
		m_TouchDownFunc[BattlePhase.Type.DEF_OPERATION] = DefTouchDownPanelTarget;
		m_TouchingFunc[BattlePhase.Type.DEF_OPERATION] = DefTouchingPanelTarget;
		m_TouchUpFunc[BattlePhase.Type.DEF_OPERATION] = DefTouchUpPanelTarget;

		m_NowSelectUnitClogsNo = -1;
		m_NowSelectPanelClogsNo = -1;
		
		// First index is the team key as an int, second is the unit number 0 to 5.
		m_HomePanelList = new int[2, 6];
		m_MoveLineEndPtsEffect = new ParticleEffectManager.EffectData[6,2];
		
		// Marker object that follows the finger while a drag is valid and is parked 100 units up
		// while idle.
		GameObject lineEndEffectRoot = new GameObject();
		lineEndEffectRoot.name = "LineEndEffectRoot";
		m_TouchPointTf = lineEndEffectRoot.transform;
		
		//カメラの子オブジェクトに追加
		m_TouchPointTf.parent        = transform;
		//transformを初期化
		m_TouchPointTf.localPosition = Vector3.zero;
		//画面外に移動
		m_TouchPointTf.localPosition = Vector3.up * 100f;
	}

	/// <summary>
	/// 初期化時に行う処理
	/// </summary>
	public static void Initialize() {
		//指を離した時のユニットのステータスを出すための比率変換（０除算防止）
		Instance.m_ScreenRate = (
			null != BattleStageManager.Instance &&
			null != BattleStageManager.Instance.transform
		) ? BattleStageManager.Instance.transform.localScale : new Vector3(1.0f, 1.0f, 1.0f);

		// The stage scale is read here so TranslateScreenRate can map hit points into stage space.
		// Any component that is zero or negative becomes 1 so that the division there stays
		// finite. Example: a scale of (0, 2, 1) becomes (1, 2, 1), and a hit point of (4, 6, 3)
		// then maps to (4, 3, 3).
		for (int i = 0; i < 3; i++) {
			if (Instance.m_ScreenRate[i] <= 0.0f)
				Instance.m_ScreenRate[i] = 1.0f;
		}

		// Needs all six move lines to exist already; a slot that CreateLinkPrefabDefMoveLine has
		// not filled gives a null reference here.
		for (int unitNo = 0; unitNo < 6; unitNo++) {
			Instance.m_MoveLineCurveList[unitNo].Initialize(BattleManager.GetUnit(UNIT_TEAMKEY.ALLY, unitNo));
		}
	}

	/// <summary>
	/// 味方ユニットと敵ユニットの内野パネルをセットする.
	/// </summary>
	public static void SetHomePanelInfo() {
		// Snapshots where each unit of both teams stands. Later code compares this snapshot with
		// M_HomePanel to find moved units and to price moves, and a stored 0 counts as no recorded
		// panel. It also fetches the shortest-path table: [unitNo, panel, 0] holds the step count
		// (negative for special cases), and entries 1 onward hold the route's panels.
		BattleUnit unit;
		
		//内野味方の現在の位置を保存しているものにいれる
		for (int unitNo = 0; unitNo < 6; unitNo++) {
			unit                                            = BattleManager.GetUnit(UNIT_TEAMKEY.ALLY, unitNo);
			Instance.m_HomePanelList[UNIT_TEAMKEY.ALLY, unitNo] = unit.M_HomePanel;
		}
		
		//内野敵の現在の位置を保存しているものにいれる
		for (int unitNo = 0; unitNo < 6; unitNo++) {
			unit                                             = BattleManager.GetUnit(UNIT_TEAMKEY.ENEMY, unitNo);
			Instance.m_HomePanelList[UNIT_TEAMKEY.ENEMY, unitNo] = unit.M_HomePanel;
		}

		//各パネルの最短距離を取得(全ユニット共通なのでunitNoは0を指定（bool型はあくまでダメージが発生するかどうかをここでは使ってない。なので無駄にアクセスしてない。）
		Instance.m_ShortestPathList = BattleStageManager.GetShortestPathList(0, true);
	}

    /// <summary>
    /// The stored value is scaled by BattleLogicConst.MULTIPLIER, as every cosmo value in this
    /// class is. Help texts divide it back down before showing it.
    /// </summary>
    public static void SetTurnStartFsValue(int _fsValue) {
		Instance.m_NeedToUpdateCosmoUi = true;
        // The upper bound uses the first entry of FS_POINT_MAX; any value outside the range is
        // pulled to the nearest bound.
        Instance.m_TurnStartFsValue = Mathf.Clamp(_fsValue, BattleConst.FS_POINT_MIN * BattleLogicConst.MULTIPLIER, BattleConst.FS_POINT_MAX[0] * BattleLogicConst.MULTIPLIER);
    }

	/// <summary>
	/// 味方ユニットか相手ユニットが内野パネルにいるかどうかをリセット.
	/// </summary>
	public static void ClearHomePanelInfo() {
		// Zeroes both teams' snapshots and stops both end-point effects for every unit;
		// RentalFsValue charges nothing for units whose snapshot is 0.
		for (int unitNo = 0; unitNo < 6; unitNo++) {
			Instance.m_HomePanelList[UNIT_TEAMKEY.ALLY, unitNo] = 0;
			Instance.m_HomePanelList[UNIT_TEAMKEY.ENEMY, unitNo] = 0;
			for (int whichPt = 0; whichPt < 2; whichPt++) {
				ElaseMoveLineEffect(unitNo, whichPt);
			}
		}
	}

	/// <summary>
	/// 位置のスケール変換を行うための関数
	/// </summary>
	/// <returns></returns>
	Vector3 TranslateScreenRate(Vector3 _pos) {
		// Divides each axis by m_ScreenRate, which Initialize keeps positive. Example: with a rate
		// of (2, 2, 1), the point (4, 0, 6) becomes (2, 0, 6).
		for (int i = 0; i < 3; i++) {
			tmpVec[i] = _pos[i] / m_ScreenRate[i];
		}
		return tmpVec;
	}
	
	/// <summary>
	/// The phase gate and the raid time check both come before any handler, so no input is read
	/// while either one blocks.
	/// </summary>
	void Update() {
		if (!BattlePhase.IsInputtablePhase) {
			return;
		}
		
		if (BattleManager.RaidBossLimitTimeCheck()) {
			return;
		}
		
		//左クリックボタンを離したなら
		if (Input.GetMouseButtonUp(0)) {
			m_TouchUpFunc[BattlePhase.NowPhase]();
			
			//左クリックをしたなら
		} else if (Input.GetMouseButtonDown(0)) {
			m_TouchDownFunc[BattlePhase.NowPhase]();
			
			//左クリック中なら
		} else if (Input.GetMouseButton(0)) {
			m_TouchingFunc[BattlePhase.NowPhase]();
		}
	}

	/// <summary>
	/// Writes the unit's name and up to four skills to the error log, stopping at the first empty
	/// skill slot.
	/// </summary>
	void ShowUnitStatus(BattleUnit _unit) {
		UnityEngine.Debug.LogError("ヒーロー名: " + _unit.unitParam.unit_name);
		
		for (int skillNo = 0; skillNo < 4; skillNo++) {
			BattleSpecialSkillData skill = _unit.GetPropertySkillDataIndex(skillNo);
			if (null == skill) {
				break;
			}
			// The second value shown is whatever colour BattleUiManager reports for that skill
			// slot.
			UnityEngine.Debug.LogError("必殺技名: " + skill.skill_name + "  発動中か:" + BattleUiManager.GetSkillColor(_unit.M_TeamKey, _unit.M_UnitNo, skillNo));
			UnityEngine.Debug.LogError("説明文: " + skill.long_description);
		}
	}

	/// <summary>
	/// 投手のコズモ攻撃を明示して、コズモを打つのかそうでないのか表示する
	/// </summary>
	public static void SwitchInjectCosmoStatus(bool enable, bool touchUpMoment) {
		// While injected cosmo is in flight, neither the help text nor the target is touched.
		if (BattleUiManager.cosmoIsFlying) {
			return;
		}

		if (enable) {
			//コズモ必殺技を使う瞬間だったら
			if (BattleBallSequence.InjectSpecialSkillShot() == Battle.InjectStatus.NOW_INJECT && !BattleData.isTutorial) {
                BattleUiManager.OpenHelpText(new string[] { TextData.GetText("Battle", 22104)}, 0.0f, false);
			}
		} else {
			BattleUiManager.CollectInjectedCosmo();
            // Frame parity picks one of two help texts, which spreads them roughly evenly.
            BattleUiManager.OpenHelpText(new string[] { TextData.GetText("Battle", (BattleTime.currentBattleFrame % 2 == 0) ? 21051 : 21052)}, 0.0f, false);
			//ヒットキャッチ判定
			if (BattleUtil.Included(BattleBallSequence.lockOnPanelNo, 1, 9)) {
				SetEnemyInfieldTarget(
					BattleBallSequence.lockOnPanelNo,
					Instance.m_LastTouchOpUnit,
					touchUpMoment
				);
			}
		}
	}

	/// <summary>
	/// touchUpMoment is true, so the thrower is read as the second-to-last order entry and the
	/// special skill power may enter the forecast.
	/// </summary>
	public static void SetSpecialShotTarget() {
		SetEnemyInfieldTarget(
			BattleBallSequence.lockOnPanelNo,
			Instance.m_LastTouchOpUnit,
			true
		);
	}

	/// <summary>
	/// 指を触れた時の処理
	/// </summary>
	void AtkTouchDown() {
		// Cleared first so that every early return below leaves no drag active.
		m_IsValidCommandInput = false;

		if (BattleUiManager.cosmoIsFlying) {
			return;
		}

		// Panel clogs numbers carry the team in the hundreds (value / 100) and the panel in the
		// rest (value % 100). Unit clogs numbers carry the team in the tens (value / 10) and the
		// unit in the ones (value % 10).
		int nowTouchingPanelClogsNo	= TouchingPanelClogsNo();
		int nowTouchingUnitClogsNo	= BattleManager.GetAssignedPanelUnitClogsNo(nowTouchingPanelClogsNo);
		BattleUnit	nowTouchingUnit	= BattleManager.GetUnit(nowTouchingUnitClogsNo / 10, nowTouchingUnitClogsNo % 10);

		// During the tutorial, once a pass order exists a new press is ignored, so the guided
		// chain cannot be restarted.
		if (BattleData.isTutorial) {
			if (null != BattleBallSequence.M_Order && 0 < BattleBallSequence.M_Order.Count) {
				return;
			}
		}
		
		// Pressing the enemy panel that is already locked on resumes the command. The last
		// sequence entry is dropped and the drag is marked valid without going through the unit
		// checks below.
		if (BattleBallSequence.lockOnPanelNo + BattleLogicConst.HIT_CATCH_PANEL_ADD == nowTouchingPanelClogsNo) { //ヒットキャッチ
			SetTargetMarker(BattleBallSequence.lockOnPanelNo); //ターゲットマーカーを表示
			
			BattleBallSequence.ClearLast();
			m_IsValidCommandInput = true;
			
			m_NowSelectUnitClogsNo = nowTouchingPanelClogsNo;
			m_TouchPointTf.localPosition = hit.point;
			
			BattleUiManager.SetUiOnOff(false, true, true);
			BattleStageManager.SetPanelEffect(UNIT_TEAMKEY.ENEMY, BattleBallSequence.lockOnPanelNo, Battle.PanelEffectType.DEFENSE_MOVE);
			return;
		}
		
		// A press on an empty panel, or off the panels, ends here.
		if (null == nowTouchingUnit) {
			return;
		}
		
		// Only SUCCESS lets a tutorial press through; the result that reports a different unit,
		// and every other result, abort.
		if (BattleData.isTutorial) {
            string helpText = string.Empty;
			Battle.TutorialInputResult tmpResult = TutorialBattle.AtkInputCheck(nowTouchingPanelClogsNo, Battle.InputPhaseType.ATK_TOUCH_DOWN, ref helpText);
			if (helpText != string.Empty) {
				BattleUiManager.OpenHelpText(new string[] { helpText }, 0.0f, false);
			}
			switch (tmpResult) {
			case Battle.TutorialInputResult.SUCCESS:
				BattleUiManager.OpenHelpText(new string[] { TextData.GetText("Battle", 24003) }, 0.0f, false);
				break;
				
			case Battle.TutorialInputResult.ERROR_ATK_DOWN_DIFFERENT_UNIT:
				return;
				
			default:
				BattleDebug.LogError("tmpResult");
				return;
			}
		}
		
		// Pressing the ball owner restarts the chain. The order, gauge and lock are reset, and
		// injected cosmo is collected, before SetNextUnit runs with the turn-start value as both
		// budgets. Only a SetInitUnit result makes the drag valid.
		if (BattleBall.IsBallOwner(nowTouchingUnit.clogsNo)) { //ボールを触れた瞬間
			BattleUiManager.SetUiOnOff(false, true, true);
			
			BattleBallSequence.ClearOrder();
			UpdateFsGauge();
			RockOnClear();

            // 計算前に必殺技のコズモを回収する
			BattleUiManager.CollectInjectedCosmo();

            // 計算
            m_IsValidCommandInput = BattleBallSequence.SetNextUnit(nowTouchingUnit, m_TurnStartFsValue, m_TurnStartFsValue, nowTouchingUnit.unitPosition) == BattleBallSequence.SetResult.SetInitUnit;
		} else { //ボールに触れていないなら
			
			// Pressing a unit that is already in the chain clears the whole chain.
			// m_IsValidCommandInput stays false, so the method returns at the check below without
			// starting a drag.
			m_IsValidCommandInput = false;
			
			for (int orderNo = 0 ; orderNo < BattleBallSequence.M_Order.Count ; orderNo++) {
				if (BattleBallSequence.M_Order[orderNo] == nowTouchingUnit.clogsNo) {
					BattleUiManager.SetUiOnOff(false, true, true);
					
					BattleBallSequence.ClearOrder();
					UpdateFsGauge();
					RockOnClear();

                    // 計算前に必殺技のコズモを回収する
					BattleUiManager.CollectInjectedCosmo();
                    
                    BattleUiManager.OpenHelpText(new string[] { TextData.GetText("Battle", (nowTouchingUnit.infield ? 21061 : 21062))}, 0.0f, false);
					
					break;
				}
			}
		}
		
		if (!m_IsValidCommandInput)
			return;

		// From here on the press is valid: the cosmo UI refresh is held back, the marker jumps to
		// the hit point and the pressed panel is lit.
		m_NeedToUpdateCosmoUi = false;
		
		m_TouchPointTf.localPosition = hit.point;
		
		BattleStageManager.SetPanelEffect(nowTouchingPanelClogsNo / 100, nowTouchingPanelClogsNo % 100, Battle.PanelEffectType.DEFENSE_MOVE);
		
		// Stored as team * 10 + unit. Example: team key 0, unit 3 gives 3.
		m_NowSelectUnitClogsNo = nowTouchingUnit.M_TeamKey * 10 + nowTouchingUnit.M_UnitNo;

		if (!BattleData.isTutorial && !BattleTeamManager.IsCosmoSeal(UNIT_TEAMKEY.ALLY))
			BattleUiManager.OpenHelpText(new string[] { TextData.GetText("Battle", (nowTouchingUnit.infield ? 21061 : 21062))}, 0.0f, false);
	}
	
	/// <summary>
	/// 指が動いていたときの処理
	/// </summary>
	void AtkTouchingPanelTarget() {

        // Runs only while a press has been accepted; after a release or a rejected press nothing
        // happens.
        if (!m_IsValidCommandInput) {
			return;
		}
		
		// TouchingPanelClogsNo refreshes the shared hit, which the lines below read through
		// hit.point.
		int nowTouchingPanelClogsNo = TouchingPanelClogsNo();
		
		//ピッチャーの時だけ,外野か内野にカーソルが当たったならそのパネルのクロッグスNoを保存する残りはパネルに当たってないのに保存しているから
		if (nowTouchingPanelClogsNo <= 0) { 
			return;
		}
		
		//移動ラインの終点設定
		Vector3 tmp = TranslateScreenRate(hit.point);
        BattleBallSequence.SetTouchingPosition(tmp);
		m_TouchPointTf.localPosition = hit.point;
		
		if(m_NowSelectPanelClogsNo == nowTouchingPanelClogsNo) { 
			//パネルが以前とは違っていなかったら何もしない
			return;
		}
		m_NowSelectPanelClogsNo = nowTouchingPanelClogsNo;

		// The previous enemy's forecast bar is restored before the new panel is judged, so at most
		// one bar shows a forecast.
		RevertForcastHp();
		
		
		BattleUnit nowTouchingUnit = null;
        int nowTouchingUnitClogsNo = BattleManager.GetAssignedPanelUnitClogsNo(m_NowSelectPanelClogsNo);
		
		// A negative clogs number means no unit stands on the panel.
		if (0 <= nowTouchingUnitClogsNo) {
			nowTouchingUnit = BattleManager.GetUnit(nowTouchingUnitClogsNo / 10, nowTouchingUnitClogsNo % 10);
		}

		Battle.PanelClass nowTouchingPanelClass = BattleUtil.GetPanelClass(m_NowSelectPanelClogsNo);
		
		// The tutorial handles the drag here and always returns. The final SetSegTexture call is
		// chosen from tmpPanelEffectType, so it replaces any texture set inside the switch.
		if (BattleData.isTutorial) {
            RockOnClear();
            string helpText = string.Empty;
			Battle.PanelEffectType tmpPanelEffectType = Battle.PanelEffectType.DEFENSE_MOVE;
			switch (TutorialBattle.AtkInputCheck(m_NowSelectPanelClogsNo, Battle.InputPhaseType.ATK_TOUCHING, ref helpText)) {
			case Battle.TutorialInputResult.SUCCESS_SHOT_PANEL:
				BattleBallSequence.SetSegTexture(BattleBallSequence.SetResult.SetShotUnit);
				SetTargetMarker(m_NowSelectPanelClogsNo - BattleLogicConst.HIT_CATCH_PANEL_ADD);
				if (null != nowTouchingUnit) {
					SetEnemyInfieldTarget(nowTouchingUnit.M_HomePanel, nowTouchingUnit, false);
				}
				break;
				
			case Battle.TutorialInputResult.SUCCESS_PASS_UNIT:
				if (null == nowTouchingUnit) {
					BattleDebug.LogError("SUCCESS_PASS_UNITなのに,そのパネルにユニットが乗っていません");
					return;
				}
				// A guided pass has to produce SetPassUnit. Any other result invalidates the drag
				// and clears the order.
				BattleBallSequence.SetResult setResult = BattleBallSequence.SetNextUnit(nowTouchingUnit, m_TurnStartFsValue, m_TurnStartFsValue + RentalFsValue(), TranslateScreenRate(hit.point));
				if (setResult != BattleBallSequence.SetResult.SetPassUnit) {
					m_IsValidCommandInput = false;
					BattleBallSequence.ClearOrder();
					BattleDebug.LogError("SetNextUnitの返り値がSetPassUnitではありませんでした. [result:" + setResult + "]");
					return;
				}
				TutorialBattle.SetArrowRoot(BattlePhase.turnNum);
				break;
				
			case Battle.TutorialInputResult.ERROR_ATK_NEXT_PASS_UNIT_DIFF:
			case Battle.TutorialInputResult.ERROR_ATK_SHOT_PANEL_IS_DIFF:
				// Pointing at the wrong unit shows the panel as invalid; pointing at a wrong empty
				// panel still shows it as movable.
				tmpPanelEffectType = (null != nowTouchingUnit) ? Battle.PanelEffectType.INVALID : Battle.PanelEffectType.DEFENSE_MOVE;
				BattleBallSequence.SetSegTexture(BattleBallSequence.SetResult.ErrorTutorial);
				break;
				
			default:
				BattleDebug.LogError("tmpResult");
				break;
			}
			if (helpText != string.Empty) {
				BattleUiManager.OpenHelpText(new string[] { helpText }, 0.0f, false);
			}

			UpdateFsGauge();

			BattleBallSequence.SetSegTexture((tmpPanelEffectType == Battle.PanelEffectType.DEFENSE_MOVE) ? BattleBallSequence.SetResult.SetPassUnit : BattleBallSequence.SetResult.ErrorInfieldPass);
			BattleStageManager.SetPanelEffect(
				m_NowSelectPanelClogsNo / 100,
				m_NowSelectPanelClogsNo % 100,
				tmpPanelEffectType
				);
			
			return;
		}
		
		// Enemy infield panels set the lock-on target instead of adding a pass.
		if (nowTouchingPanelClass == Battle.PanelClass.OP_INFIELD) {
			// A panel whose status check (team 1, status 1) passes refuses the lock: the lock is
			// cleared and the line and panel are drawn as invalid.
			if (BattleStageManager.IsStatus(1, m_NowSelectPanelClogsNo % 100, 1)) {
				RockOnClear();
				BattleUiManager.OpenHelpText(new string[] { TextData.GetText("Battle", 21064) }, 0.0f, false);
				BattleBallSequence.SetSegTexture(BattleBallSequence.SetResult.ErrorPassOver);
				BattleStageManager.SetPanelEffect(m_NowSelectPanelClogsNo / 100, m_NowSelectPanelClogsNo % 100, Battle.PanelEffectType.INVALID);
				return;
			}
			
			//動かしてるユニットに置き換える
			BattleStageManager.SetPanelEffect(
				m_NowSelectPanelClogsNo / 100,
				m_NowSelectPanelClogsNo % 100,
				Battle.PanelEffectType.DEFENSE_MOVE
				);
			
			BattleBallSequence.SetSegTexture(BattleBallSequence.SetResult.SetShotUnit);

			// Subtracting HIT_CATCH_PANEL_ADD turns the panel clogs number back into the enemy
			// panel number that SetTargetMarker and the forecast use.
			SetTargetMarker(m_NowSelectPanelClogsNo - BattleLogicConst.HIT_CATCH_PANEL_ADD);
			
			// An empty enemy panel still gets a forecast, with the distance corrections shown and
			// the damage shown as zero.
			if (null == nowTouchingUnit) {
				BattleUiManager.OpenHelpText(new string[] { TextData.GetText("Battle", 24290)}, 0.0f, false);
				SetEnemyInfieldTarget(m_NowSelectPanelClogsNo - BattleLogicConst.HIT_CATCH_PANEL_ADD, null);
			} else {
				// Seeing any unit other than an enemy infielder here is treated as inconsistent
				// data and the drag is ignored.
				if (nowTouchingUnit.M_TeamKey != UNIT_TEAMKEY.ENEMY || !nowTouchingUnit.infield) {
					BattleDebug.LogError("敵内野パネルに,敵内野以外のユニットが居ました\n  team:" + nowTouchingUnit.M_TeamKey + " no:" + nowTouchingUnit.M_UnitNo + " infield:" + nowTouchingUnit.infield + " 選択パネル:" + m_NowSelectPanelClogsNo);
					return;
				}
				BattleUiManager.OpenHelpText(new string[ ] { TextData.GetText("Battle", 21050) }, 0.0f, false);
				SetEnemyInfieldTarget(nowTouchingUnit.M_HomePanel, nowTouchingUnit, false);
			}
			return;
		}
		
		// An empty non-enemy panel is shown as a valid place to pass through, but nothing is added
		// to the sequence.
		if (null == nowTouchingUnit) { // パネルの上にユニットがいなかったら
			BattleBallSequence.SetSegTexture(BattleBallSequence.SetResult.SetShotUnit);
			
			//色をパネル有効と表すものに変更 動かしてるユニットに置き換える
			BattleStageManager.SetPanelEffect(
				m_NowSelectPanelClogsNo / 100,
				m_NowSelectPanelClogsNo % 100,
				Battle.PanelEffectType.DEFENSE_MOVE
				);
			
			return;
		}

		// An enemy infielder on a non-enemy panel is likewise logged and ignored.
		if (nowTouchingUnit.M_TeamKey == UNIT_TEAMKEY.ENEMY && nowTouchingUnit.infield) {
			BattleDebug.LogError("敵内野以外のパネルに,敵内野ユニットが居ました.");
			return;
		}
		
		//ユニットがパネルに乗っている
		RockOnClear();
		
		// 計算前に必殺技のコズモを回収する
		BattleUiManager.CollectInjectedCosmo();
		// 計算
		BattleBallSequence.SetResult setNextUnitResult = BattleBallSequence.SetNextUnit(nowTouchingUnit, m_TurnStartFsValue, m_TurnStartFsValue + RentalFsValue(), TranslateScreenRate(hit.point));

		// Only a successful pass fires the UI action, refreshes the gauge and resets the cosmo
		// injection display.
		if (setNextUnitResult == BattleBallSequence.SetResult.SetPassUnit) {
			BattleUiManager.SetFireAction(0);
			UpdateFsGauge();
			SwitchInjectCosmoStatus(false, false);
		}

		Battle.PanelEffectType	panelEffectType = Battle.PanelEffectType.NONE;
		int						helpTextNo		= 0;
		// panelEffectType stays NONE and helpTextNo stays 0 for results that GetPanelEffectType
		// does not map, so nothing is lit or shown for them.
		GetPanelEffectType(setNextUnitResult, ref panelEffectType, ref helpTextNo);

		if (panelEffectType != Battle.PanelEffectType.NONE) {
			BattleStageManager.SetPanelEffect(nowTouchingUnit.M_TeamKey, nowTouchingUnit.M_HomePanel, panelEffectType);

			BattleBallSequence.SetSegTexture((panelEffectType == Battle.PanelEffectType.DEFENSE_MOVE) ? BattleBallSequence.SetResult.SetPassUnit : BattleBallSequence.SetResult.ErrorInfieldPass);
		}
		if (0 < helpTextNo) {
			BattleUiManager.OpenHelpText(new string[] { TextData.GetText("Battle", helpTextNo)}, 0.0f, false);
		}
	}
	
	/// <summary>
	/// 指から触れるのを止めた時の処理
	/// </summary>
	void AtkTouchUpPanelTarget() {
		
		// A release without an accepted press is ignored; the flag is cleared right after, so one
		// drag is committed at most once.
		if (!m_IsValidCommandInput) {
			return;
		}
		
		m_IsValidCommandInput = false;

		// Panel 0 with NONE switches off the panel highlights before the result is shown.
		BattleStageManager.SetPanelEffect(0, 0, Battle.PanelEffectType.NONE);
		
		m_TouchPointTf.localPosition = Vector3.up * 100f;
		
		// Releasing without a lock-on drops the chain and restores the gauge; the tutorial draws
		// its guide arrow again.
		if (BattleBallSequence.lockOnPanelNo <= 0) {
			BattleBallSequence.ClearOrder();
			UpdateFsGauge();
			BattleUiManager.OpenHelpText(new string[] { TextData.GetText("Battle", 21010)}, 0.0f, false);
			BattleUiManager.SetUiOnOff(false, false, true);
			
			if (BattleData.isTutorial) {
				TutorialBattle.SetArrowRoot(BattlePhase.turnNum);
			}
			return;
		}
		
		if (BattleData.isTutorial) {
			TutorialBattle.ClearArrowRoot();
			TutorialBattle.SetDecideButtonArrow();
			string helpText = string.Empty;
			Battle.TutorialInputResult tmpTutorialResult = TutorialBattle.AtkInputCheck(m_NowSelectPanelClogsNo, Battle.InputPhaseType.ATK_TOUCH_UP, ref helpText);
			if (helpText != string.Empty) {
				BattleUiManager.OpenHelpText(new string[] { helpText }, 0.0f, false);
			}
			// In the tutorial, releasing on the wrong unit or the wrong panel discards the chain
			// and the target marker.
			switch (tmpTutorialResult) {
			case Battle.TutorialInputResult.ERROR_ATK_NEXT_PASS_UNIT_DIFF:
			case Battle.TutorialInputResult.ERROR_ATK_SHOT_PANEL_IS_DIFF:
				BattleBallSequence.ClearOrder();
				UpdateFsGauge();
				BattleUiManager.SetUiOnOff(false, false, false);
				//攻撃側のUIを格納する
				//ロック対象を示すマーカーを非アクティブにする
				SetLastTouchOpUnit(null, 0, 0);
				return;
				
			case Battle.TutorialInputResult.SUCCESS_SHOT_PANEL:
				TutorialBattle.ClearArrowRoot();
				TutorialBattle.ClearLineSequence();
				TutorialBattle.SetDecideButtonArrow();
				break;
				
			default:
				BattleDebug.LogError("tmpResult");
				return;
			}
		}
		
		// Team 1 is used for the marker position, the same team whose panels the lock-on refers
		// to.
		Vector3 targetMarkerPos = BattleStageManager.GetBattlePanelPosition(1, BattleBallSequence.lockOnPanelNo);
		
		//線を消す
		m_TouchPointTf.localPosition = Vector3.up * 100f;
		
		//対象のパネルにユニットがいるのか
		BattleUnit targetUnit = null;
		// The enemy unit is looked up on the locked panel; only the ones digit of its clogs number
		// is used as the unit number.
		int targetPanelUnitNo = BattleManager.GetAssignedPanelUnitClogsNo(BattleLogicConst.HIT_CATCH_PANEL_ADD + BattleBallSequence.lockOnPanelNo);
		if (0 <= targetPanelUnitNo) {
			targetUnit = BattleManager.GetUnit(UNIT_TEAMKEY.ENEMY, targetPanelUnitNo % 10);
		}
		
		string selectSe = string.Empty;
		//位置の出力
		BattleBallSequence.SetShotPanel(BattleBallSequence.lockOnPanelNo, targetMarkerPos);
		
		if (null != targetUnit) {
			SetEnemyInfieldTarget(targetUnit.M_HomePanel, targetUnit, true);
		}
		
		//se決定
		int myUnitNo = BattleBallSequence.M_Order[BattleBallSequence.M_Order.Count - 2];
		BattleUnit myUnit = BattleManager.GetUnit(UNIT_TEAMKEY.ALLY, myUnitNo);
		// selectSe is still empty at this point, so the clip is picked from type compatibility.
		// INF, SAME and SUP each have their own clip, and an empty target panel uses the SAME
		// clip. Any other compatibility value leaves it empty and no sound plays.
		if (selectSe == string.Empty) { //選ばれているseがなかったら
			if (null != targetUnit) { //どのパネルかで決める
				Battle.TypeCompatibility tmpType = BattleUtil.GetTypeCompatibilityCorrection(myUnit, targetUnit);
				switch (tmpType) {
				case Battle.TypeCompatibility.INF:
					selectSe = "se_068_line_connect_inf";
					break;
					
				case Battle.TypeCompatibility.SAME:
					selectSe = "se_069_line_connect_same";
					break;
					
				case Battle.TypeCompatibility.SUP:
					selectSe = "se_070_line_connect_sup";
					break;
				}
			} else {
				selectSe = "se_069_line_connect_same";
			}
		}
		if (selectSe != string.Empty) {
			SEPlayer.PlayOneShot(selectSe, 1f, 1f);
		}
		
		//攻撃チェック
		BattleUiManager.SetUiOnOff(true, false, true);
		UpdateFsGauge();
		if (!BattleData.isTutorial) {
			// The help text depends on whether the thrower has injected cosmo into a special
			// skill.
			if (0 >= myUnit.injectFightingSpirit) {
				BattleUiManager.OpenHelpText(new string[] { TextData.GetText("Battle", ((BattleTime.currentBattleFrame % 2 == 0) ? 21051 : 21052))}, 0.0f, false);
			} else {
				BattleUiManager.OpenHelpText(new string[] { TextData.GetText("Battle", 22104) }, 0.0f, false);
			}
		}
		if (BattleData.isTutorial) {
			if (BattlePhase.turnNum == TutorialBattle.USE_SP_SKILL_TURN) {
				TutorialBattle.UpdateAttackUi(Battle.TutorialAttackUiDisplay.INJECTABLE);
			} else {
				TutorialBattle.UpdateAttackUi(Battle.TutorialAttackUiDisplay.DISABLE_INJECT);
			}
		}
	}

    /// <summary>
    /// Converts a SetNextUnit result into a panel highlight and a help-text id. A help-text id of 0
    /// means no text is shown.
    /// </summary>
    void GetPanelEffectType(BattleBallSequence.SetResult result, ref Battle.PanelEffectType panelEffectType, ref int helpTextNo) {
        switch (result) {
            case BattleBallSequence.SetResult.SetPassUnit:
                panelEffectType = Battle.PanelEffectType.DEFENSE_MOVE;
                // Outside the tutorial the text alternates with frame parity.
                helpTextNo = (BattleData.isTutorial) ? 24004 : ((BattleTime.currentBattleFrame % 2 == 0) ? 21055 : 21056);
                break;
            
            case BattleBallSequence.SetResult.ErrorRentalOver:
                panelEffectType = Battle.PanelEffectType.INVALID;
                helpTextNo = 22092;
                break;
            
            case BattleBallSequence.SetResult.ErrorCosmoSeal:
                panelEffectType = Battle.PanelEffectType.INVALID;
                helpTextNo = 22091;
                break;
            
            case BattleBallSequence.SetResult.ErrorInfieldPass:
                panelEffectType = Battle.PanelEffectType.INVALID;
                helpTextNo = 21030;
                break;
            
            // Setting the same unit again keeps the valid highlight and shows no help.
            case BattleBallSequence.SetResult.ErrorSameUnitSet:
                panelEffectType = Battle.PanelEffectType.DEFENSE_MOVE;
                helpTextNo = 0;
                break;
            
            case BattleBallSequence.SetResult.ErrorReturnSameUnit:
                panelEffectType = Battle.PanelEffectType.INVALID;
                helpTextNo = 21045;
                break;
            
            case BattleBallSequence.SetResult.ErrorDonPassUnit:
                panelEffectType = Battle.PanelEffectType.INVALID;
                helpTextNo = 21063;
                break;
            
            case BattleBallSequence.SetResult.ErrorOpOutfield:
                panelEffectType = Battle.PanelEffectType.INVALID;
                helpTextNo = 21040;
                break;
            
            // Unmapped results leave both ref values as the caller passed them.
            default:
                BattleDebug.LogError("Invalid");
                break;
        }
    }

	/// <summary>
	/// Recomputes the forecast with or without the special skill power, and only during the attack
	/// operation phase.
	/// </summary>
	public static void UpdateShotResultInfo(bool useSpecialSkill) {
		if (BattlePhase.NowPhase != BattlePhase.Type.ATK_OPERATION) {
			return;
		}
		
		if (!Instance.m_SpecialSkillShotEstimate && !useSpecialSkill) {
			return;
		}
		
		// Needs at least two order entries. The second-to-last must be an ally unit number below
		// 6, and the last must exceed BALL_SEQUENCE_ADD_CLOGS so that subtracting it gives the
		// enemy unit number.
		if (null == BattleBallSequence.M_Order ||
			BattleBallSequence.M_Order.Count < 2 ||
			6 <= BattleBallSequence.M_Order[BattleBallSequence.M_Order.Count - 2] ||
			BattleLogicConst.BALL_SEQUENCE_ADD_CLOGS >= BattleBallSequence.M_Order[BattleBallSequence.M_Order.Count - 1]
		) {
			BattleDebug.LogError("BattleBallSequence.M_Order " + BattleBallSequence.M_Order);
			if (null != BattleBallSequence.M_Order && 2 <= BattleBallSequence.M_Order.Count) {
				BattleDebug.LogError("pitcher " + BattleBallSequence.M_Order[BattleBallSequence.M_Order.Count - 2]);
				BattleDebug.LogError("catcher " + BattleBallSequence.M_Order[BattleBallSequence.M_Order.Count - 1]);
			}
			return;
		}
		
		// The flag is stored only after validation, so a rejected call leaves the previous
		// estimate mode unchanged.
		Instance.m_SpecialSkillShotEstimate = useSpecialSkill;
		
		BattleUnit pitcher = BattleManager.GetUnit(UNIT_TEAMKEY.ALLY, BattleBallSequence.M_Order[BattleBallSequence.M_Order.Count - 2]);
		BattleUnit catcher = BattleManager.GetUnit(UNIT_TEAMKEY.ENEMY, BattleBallSequence.M_Order[BattleBallSequence.M_Order.Count - 1] - BattleLogicConst.BALL_SEQUENCE_ADD_CLOGS);
		
		// Skill power is enabled only while damage and hit chance are computed, then switched off
		// again.
		pitcher.EnableSpecialSkillPower(useSpecialSkill);
		//予測ダメージ
		int damage = BattleUtil.GetShotDamage(pitcher, catcher, Battle.ShotResult.IS_HIT, true);
		//命中率
		int hitProb = BattleUtil.GetHitProb(pitcher, catcher, true);
		SetLastTouchOpUnit(catcher, damage, hitProb);

		pitcher.EnableSpecialSkillPower(false);
	}

	/// <summary>
	/// Uses the last order entry as the thrower and fills damage and hitProb;
	/// shotDistanceCorrection is left as it was passed in.
	/// </summary>
	private void CalcShotInfo(ref int damage, ref int hitProb, ref float shotDistanceCorrection, BattleUnit targetUnit) {
		BattleUnit pitcher = BattleManager.GetUnit(UNIT_TEAMKEY.ALLY, BattleBallSequence.M_Order[BattleBallSequence.M_Order.Count - 1]);
		//減るダメージ量を求める
		damage = BattleUtil.GetShotDamage(pitcher, targetUnit, Battle.ShotResult.IS_HIT, true);
		//命中率
		hitProb = BattleUtil.GetHitProb(pitcher, targetUnit, true);
	}

	/// <summary>
	/// タッチを離したときに初期化する
	/// </summary>
	public static void ClearInputPhaseData() {
		// Parks the finger marker off screen and ends any drag in progress.
		Instance.m_TouchPointTf.localPosition = Vector3.up * 100f;
		Instance.m_IsValidCommandInput = false;
	}

	/// <summary>
	/// 最後にタッチした敵ユニットを格納
	/// </summary>
	public static void SetLastTouchOpUnit(BattleUnit nowTouchUnit, int damage, int hitProb) {
		//もし保存していたユニットがいて,nowTouchUnitが違うものなら
		if (null != Instance.m_LastTouchOpUnit &&
			(
			null == nowTouchUnit ||
			(null != nowTouchUnit && (Instance.m_LastTouchOpUnit.clogsNo != nowTouchUnit.clogsNo))
		)) {
			//保存していたユニットのバーを元に戻す
			Instance.RevertForcastHp();
		}
		
		// The earlier check restores the previous target's bar when it is being replaced by null
		// or by a unit with another clogs number. The new forecast bar is Clamp01((hpNow - damage)
		// / hpMax). Example: hp 80 of 100 with damage 30 gives 0.5, and damage of 100 or more
		// gives 0.
		Instance.m_LastTouchOpUnit = nowTouchUnit;

		// Clearing the target also hides the marker and closes the power panel.
		if (null == nowTouchUnit) {
			Instance.SetTargetMarker(0);
			BattleUiManager.ClosePower();
            return;
		}
		

		BattleUiManager.SetBarValue(
			nowTouchUnit.M_TeamKey,
			nowTouchUnit.M_UnitNo,
			Battle.HpBarType.FORCAST_VALUE,
			Mathf.Clamp01(((float) (nowTouchUnit.hpNow - damage)) / ((float) nowTouchUnit.hpMax))
		);
		
		Instance.SetTargetMarker(nowTouchUnit.M_HomePanel);

        // Opened with zero distance and hit corrections and no skill data.
        BattleUiManager.OpenPower(true, nowTouchUnit.M_HomePanel, damage, hitProb, 0, 0, null);
    }
	
	/// <summary>
	/// Draws the full shot forecast for the target on panelNo, or for an empty panel when
	/// targetUnit is null, and does this only during the attack operation phase.
	/// </summary>
	public static void SetEnemyInfieldTarget(int panelNo, BattleUnit targetUnit, bool touchUpMoment = false) {
		if (BattlePhase.NowPhase != BattlePhase.Type.ATK_OPERATION) {
			return;
		}
		//もし保存していたユニットがいて,targetUnitが違うものなら
		if (null != Instance.m_LastTouchOpUnit &&
			(
			null == targetUnit ||
			(null != targetUnit && (Instance.m_LastTouchOpUnit.clogsNo != targetUnit.clogsNo))
		)) {
			//保存していたユニットのバーを元に戻す
			Instance.RevertForcastHp();
		}

		// Stored before the thrower is looked up, so the previous target's bar has already been
		// restored by this point.
		Instance.m_LastTouchOpUnit = targetUnit;

		// At release the last order entry is the shot target, so the thrower is the
		// second-to-last; while dragging, the last entry is the current ball holder.
		int	pitcherOrderNo = touchUpMoment ? BattleBallSequence.M_Order.Count - 2 : BattleBallSequence.M_Order.Count - 1;
		BattleUnit pitcher = BattleManager.GetUnit(UNIT_TEAMKEY.ALLY, BattleBallSequence.M_Order[pitcherOrderNo]);
		
		//投手と標的パネルの位置関係で,投手がうまく投げれるか決まるので,データを取得しておく
		int	shotDistanceCorrectionRate	= BattleUtil.GetShotDistanceCorrectionRate(pitcher.M_HomePanel, panelNo);
		// Both corrections come from the distance between the thrower's panel and the target
		// panel; the hit correction then gets the bonus that passes have added.
		int	hitProbCorrectionDistance	= BattleUtil.GetHitProbDistanceCorrection(pitcher.M_HomePanel, panelNo);
		
		Instance.m_LastTouchMyUnit = pitcher;
		hitProbCorrectionDistance += BattleBall.addedHitProbByPass;
		// The skill data always uses the first entry of specialSkillLevel.
		BattleSpecialSkillData skillData = BattleSpecialSkill.GetSkillData(pitcher.specialSkillId, pitcher.specialSkillLevel[0]);

		// With no unit on the panel, only the distance corrections are shown, with zero damage and
		// zero hit chance.
		if (null == targetUnit) {
			Instance.m_LastTouchOpUnit = null;
            BattleUiManager.OpenPower(false, panelNo, 0, 0, shotDistanceCorrectionRate, hitProbCorrectionDistance, skillData);
			return;
		}
		
		//プレイヤーの距離、命中率補正値とアクティブスキルの補正値
		shotDistanceCorrectionRate += BattleUtil.GetCompatibilityCorrectionDamage(BattleUtil.GetTypeCompatibilityCorrection(pitcher, targetUnit));

		//投手のアクティブスキルが使われるかどうか
		if (touchUpMoment
			&& 
			!pitcher.IsStatus(Battle.Status.Type.SEAL)
			&& !pitcher.IsStatus(Battle.Status.Type.UNUSABLE_SKILL)
			&& 0 < pitcher.injectFightingSpirit) { //スキルが使われるかどうか
			// The skill power counts only at release, and only when the thrower is not sealed, can
			// use skills and has injected cosmo.
			pitcher.EnableSpecialSkillPower(true);
		}

		//投げたときのダメージ
		int damage = BattleUtil.GetShotDamage(pitcher, targetUnit, Battle.ShotResult.IS_HIT, true);
		
		//命中率
		int hitProb = BattleUtil.GetHitProb(pitcher, targetUnit, true);
		
		// Switched off right after the calculation so the flag does not carry over into later
		// forecasts.
		pitcher.EnableSpecialSkillPower(false);
		BattleUiManager.SetBarValue(
			targetUnit.M_TeamKey,
			targetUnit.M_UnitNo,
			Battle.HpBarType.FORCAST_VALUE,
			Mathf.Clamp01(((float) (targetUnit.hpNow - damage)) / ((float) targetUnit.hpMax))
		);
		
		Instance.SetTargetMarker(targetUnit.M_HomePanel);

        BattleUiManager.OpenPower(true, panelNo, damage, hitProb, shotDistanceCorrectionRate, hitProbCorrectionDistance, skillData);
    }
	
	/// <summary>
	/// ロック情報をクリアする
	/// </summary>
	public static void RockOnClear() {
		// The bar is restored while m_LastTouchOpUnit still names the target; this method does not
		// clear that field.
		Instance.RevertForcastHp();
		Instance.SetTargetMarker(0);
        BattleUiManager.ClosePower();
	}
	
	/// <summary>
	/// ユニットのHPバーを元に戻す
	/// </summary>
	void RevertForcastHp() {
		// restHpRate is the unit's real remaining share, so the forecast part of the bar
		// disappears.
		if (null == m_LastTouchOpUnit) {
			return;
		}
		
		BattleUiManager.SetBarValue(
			m_LastTouchOpUnit.M_TeamKey,
			m_LastTouchOpUnit.M_UnitNo,
			Battle.HpBarType.FORCAST_VALUE,
			m_LastTouchOpUnit.restHpRate
		);
	}
	
	/// <summary>
	/// ユニットのHPバーを元に戻す
	/// </summary>
	void RevertAllUnitsForcastHp() {
		// Restores the bar of each enemy that is neither removed nor out of the infield,
		// regardless of which one was targeted.
		BattleUnit[] units = BattleManager.GetUnitList(UNIT_TEAMKEY.ENEMY);
		for (int unitNo = 0; unitNo < 6; unitNo++) {
			if (!units[unitNo].removed && units[unitNo].infield) {
				BattleUiManager.SetBarValue(
					units[unitNo].M_TeamKey,
					units[unitNo].M_UnitNo,
					Battle.HpBarType.FORCAST_VALUE,
					units[unitNo].restHpRate
				);
			}
		}
	}
	
	/// <summary>
	/// Accepts panel numbers 0 to 9 and logs anything else. The lock-on is stored in
	/// BattleBallSequence and read back from there, and 0 hides the marker.
	/// </summary>
	void SetTargetMarker(int panelNo) {
		if (panelNo < 0 || 9 < panelNo) {
			BattleDebug.LogError("panelNo: " + panelNo);
			return;
		}

		BattleBallSequence.SetLockOnPanelNo(panelNo);
		
		if (BattleBallSequence.lockOnPanelNo == 0) {
			m_AttackTarget.gameObject.SetActive(false);
			return;
		}
		
		Vector3 nowPos = BattleStageManager.GetBattlePanelWorldPosition(UNIT_TEAMKEY.ENEMY, BattleBallSequence.lockOnPanelNo);
		// The panel's world position goes through the unit camera into screen space and back
		// through the UI camera, so the UI marker sits over the 3D panel.
		Instance.m_AttackTarget.position = BattleUiManager.uiCamera.ScreenToWorldPoint(BattleCameraManager.unitCamera.WorldToScreenPoint(nowPos));
		Instance.m_AttackTarget.gameObject.SetActive(true);
		Instance.m_AttackTarget.gameObject.animation.Play();
	}
	
	/// <summary>
	/// 引数のユニットを元いた内野パネルに戻す
	/// </summary>
	bool ReturnMoveUnit(BattleUnit _unit) {
		
		// Returns false, and does nothing, when the unit already stands on its snapshot home
		// panel.
		if (m_HomePanelList[_unit.M_TeamKey, _unit.M_UnitNo] == _unit.M_HomePanel) {
			return false;
		}
		
		int setPanelNo = m_HomePanelList[_unit.M_TeamKey, _unit.M_UnitNo];
		
		//制御点の情報を保存
		Vector3[] tmpPts = new Vector3[m_MoveLineCurveList[_unit.M_UnitNo].ctrlPtList.Length];
		for (int i = 0; i < tmpPts.Length; i++) {
			tmpPts[i] = m_MoveLineCurveList[_unit.M_UnitNo].ctrlPtList[i];
		}
		
		//線を削除
		m_MoveLineCurveList[_unit.M_UnitNo].Clear();
		
		// With no running move coroutine, the unit's home panel is reset and it moves back in a
		// straight line.
		if (null == m_DefUnitMoveCoroutineList[_unit.M_UnitNo]) {
			//コルーチンがセットされてなかったらユニットを直線で引き戻します
			_unit.SetHomePanel(setPanelNo);
			_unit.ForceMoveBegin(8, BattleStageManager.GetBattlePanelPosition(0, setPanelNo % 100), Battle.ForceMoveType.MOVE_RETURN);
            BattleDebug.LogError("コルーチンがセットされてなかったから直線で戻します");
		} else {
			//コルーチンが設定されていたら保存していた制御点を使って戻します
			StopCoroutine(m_DefUnitMoveCoroutineList[_unit.M_UnitNo]);
			m_DefUnitMoveCoroutineList[_unit.M_UnitNo] = null;
			// The return coroutine is not stored in the slot, so a later DefUnitMoveStart for this
			// unit does not stop it.
			StartCoroutine(_unit.DefenseMoveReturn(setPanelNo, tmpPts));
		}
		
		// 戻したパネルにいる味方ユニットを呼び戻す
		
		for (int unitNo = 0 ; unitNo < 6 ; unitNo++) {
			if (unitNo == _unit.M_UnitNo) {
				continue;
			}
			
			BattleUnit tmpUnit = BattleManager.GetUnit(UNIT_TEAMKEY.ALLY, unitNo);
			if (tmpUnit.removed) {
				continue;
			}
			
			if (tmpUnit.M_HomePanel != setPanelNo) {
				continue;
			}
			
			//他のユニットを呼び戻す
			ReturnMoveUnit(tmpUnit);
		}
		
		return true;
	}
	
	/// <summary>
	/// Allowed only in the two operation phases; in other phases the call is logged and does
	/// nothing.
	/// </summary>
	public static void ReturnAllUnit(int teamKey) {
		if (BattlePhase.NowPhase != BattlePhase.Type.ATK_OPERATION && BattlePhase.NowPhase != BattlePhase.Type.DEF_OPERATION) {
			BattleDebug.LogError("BattlePhase.NowPhase: " + BattlePhase.NowPhase);
			return;
		}
		
		BattleUnit[] units = BattleManager.GetUnitList(teamKey);
		
		// Removed units and units outside the infield are skipped.
		for (int unitNo = 0; unitNo < 3 /*外野はリターン出来ない*/; unitNo++) {
			if (units[unitNo].removed || !units[unitNo].infield) {
				continue;
			}
			
			Instance.ReturnMoveUnit(units[unitNo]);
		}
	}
	
	
	/// <summary>
	/// A slot that is already empty is a no-op; otherwise the effect is stopped and its slot freed.
	/// </summary>
	public static void ElaseMoveLineEffect(int _unitNo, int _whichPt) {
		
		if (null == Instance.m_MoveLineEndPtsEffect[_unitNo, _whichPt]) {
			return;
		}
		
		Instance.m_MoveLineEndPtsEffect[_unitNo, _whichPt].Stop();
		Instance.m_MoveLineEndPtsEffect[_unitNo, _whichPt] = null;
		return;
	}
	
	public static void CreateMoveLineEffect(int _unitNo, int _whichPt) {
		
		// At most one effect per slot; a second create is ignored.
		if (null != Instance.m_MoveLineEndPtsEffect[_unitNo, _whichPt]) {
			return;
		}
		//ライン終点のパーティクル発生
		Vector3 nowPanelPos = BattleStageManager.GetBattlePanelPosition(0, Instance.m_HomePanelList[0, _unitNo]);
		
		Instance.m_MoveLineEndPtsEffect[_unitNo, _whichPt] = BattleManager.Instance.PlayEffect("ef_btl_BattleLineEnd", null, nowPanelPos, Quaternion.identity);
	}

    /// <summary>
    /// Shows the turn-start cosmo plus RentalFsValue as the live gauge. If the sum is under the
    /// scaled minimum, the gauge is left untouched and the error is logged.
    /// </summary>
    public static void UpdateFsGauge() {
        int renTalFsValue = RentalFsValue();
        // ゲームゲージの更新
        if (Instance.m_TurnStartFsValue + renTalFsValue < BattleConst.FS_POINT_MIN * BattleLogicConst.MULTIPLIER) {
            BattleDebug.LogError("本来なら借りれない量のコズモを借りました...");
            return;
        }

        BattleUiManager.PreserveChangeFightingSpirit(
            UNIT_TEAMKEY.ALLY,
            Instance.m_TurnStartFsValue + renTalFsValue,
            0.0f,
            Battle.CosmoChangeType.NORMAL_SET
        );

        // コズモの消費状態を表示するアイコンの表示更新
        BattleUiManager.UpdateCosmoInjectStateList(UNIT_TEAMKEY.ALLY);
    }

    /// <summary>
    /// Counts ally units that are not removed, stand outside the infield and have moved from their
    /// snapshot panel. The outfield move fee is charged only while this count is 0.
    /// </summary>
    int outfieldMoveUnitNum {
        get {
            int returnValue = 0;
            BattleUnit[] pitchers = BattleManager.GetUnitList(UNIT_TEAMKEY.ALLY);
            for (int pitcherNo = 0; pitcherNo < 6; pitcherNo++) {
                if (!pitchers[pitcherNo].removed && !pitchers[pitcherNo].infield && pitchers[pitcherNo].M_HomePanel != m_HomePanelList[UNIT_TEAMKEY.ALLY, pitcherNo]) {
                    returnValue++;
                }
            }
            return returnValue;
        }
    }
	/// <summary>
	/// 借りられたコズモ量を計算して返す
	/// </summary>
	public static int RentalFsValue() {
		// Starts by subtracting every ally's injected cosmo, so the result is a change to add to
		// the turn-start value.
		int returnValue = 0;

		for (int i = 0; i < 6;i ++) {
			returnValue -= BattleManager.GetUnit(UNIT_TEAMKEY.ALLY, i).injectFightingSpirit;
		}
		
		switch (BattlePhase.NowPhase) {
		case BattlePhase.Type.ATK_OPERATION:
			//ベースに入っていないユニットの数だけ減らす
			for (int orderNo = 1; orderNo < BattleBallSequence.M_Order.Count; orderNo++) {
				//bsが小さいのは味方ピッチャーのみ
				if (BattleBallSequence.M_Order[orderNo] < BattleLogicConst.BALL_SEQUENCE_ADD_CLOGS) {
					returnValue += - 1 * BattleLogicConst.MULTIPLIER;
				}
			}
			break;
			
		case BattlePhase.Type.DEF_OPERATION:
			//外野から移動していて
			bool moveUnitOutToIn = false;
			// Each infield unit that has left a non-zero snapshot panel pays cost × steps ×
			// MULTIPLIER, where steps is the path length stored for its current panel. Example:
			// cost 2 and 3 steps give -6 * MULTIPLIER.
			for (int unitNo = 0; unitNo < 6; unitNo++) {
				
				BattleUnit unit = BattleManager.GetUnit(UNIT_TEAMKEY.ALLY, unitNo);
				
				if (unit.removed) {
					continue;
				}
				
				//ベースにいないなら
				if (!unit.infield) {
					if (unit.M_HomePanel != Instance.m_HomePanelList[UNIT_TEAMKEY.ALLY, unitNo]) {
						moveUnitOutToIn = true;
					}
					continue;
				}
				
				//内戻りしています
				if (0 < Instance.m_HomePanelList[UNIT_TEAMKEY.ALLY, unitNo] && 
					unit.M_HomePanel != Instance.m_HomePanelList[UNIT_TEAMKEY.ALLY, unitNo] &&
					0 < Instance.m_ShortestPathList[unitNo, unit.M_HomePanel, 0]) {
					returnValue -= BattleLogicConst.MULTIPLIER * unit.cost * Instance.m_ShortestPathList[unitNo, unit.M_HomePanel, 0];
				}
			}
			
			//もし1ユニットでも外野から動かしていたら1ユニット分減らす
			if (moveUnitOutToIn) {
				returnValue += - 1 * BattleLogicConst.MULTIPLIER;
			}
			break;
			
		// Other phases have no rental and return 0 after logging.
		default:
			BattleDebug.LogError("BattlePhase.NowPhase: " + BattlePhase.NowPhase);
			return 0;
		}
		
		return returnValue;
	}
	
	/// <summary>
	/// 指が触れているユニットを返す
	/// </summary>
	/// <returns></returns>
	BattleUnit TouchingUnitManager() {
		
		// Raycasts against layer 17 and returns the BattleUnit on the hit object, or null when
		// nothing is hit or input is locked.
		if (IsHit(1 << 17)) { //カーソルがユニットに当たったのなら
			return hit.transform.GetComponent<BattleUnit>();
			
		} else { //当たってないなら
			return null;
		}
	}
	
	/// <summary>
	/// カーソルが現在指しているパネルのクロッグスNoを返す
	/// </summary>
	int TouchingPanelClogsNo() {
		
		// Raycasts against layer 15 and returns -1 when nothing is hit or input is locked.
		if (IsHit(1 << 15)) { //カーソルがパネルに当たったのなら
			return BattleUtil.GetPanelClogsNo(hit.transform.GetComponent<BattlePanel>());
			
		} else { //当たってないなら
			return -1;
		}
	}
	
	/// <summary>
	/// Rayを出して当たっていたオブジェクトのレイヤーマスクに引数のレイヤーマスクが含まれていたならtrue
	/// そうでないなら,falseを返す
	/// </summary>
	bool IsHit(int _layerMask) {
		//ロック中なら
		if (IsLocked) {
			// While locked, hit is reset to its default so that no handler reads a stale point.
			hit = new RaycastHit();
			return false;
			
		} else {
			// Casts from the unit camera through the mouse position up to 100 units away. The
			// result is stored in the shared hit field that the callers read afterwards.
			ray = BattleCameraManager.unitCamera.ScreenPointToRay(GetTouchPosision());
			
			return Physics.Raycast(ray, out hit, 100f, _layerMask);
		}
	}
	
	/// <summary>
	/// 次の戦闘に持っていかれないように,BattleInput上に作成されているMoveLineを削除するものを作る.
	/// </summary>
	public static void ClearMoveLine() {
		// Empty slots are skipped, so this can run before all lines exist.
		for (int i = 0; i < Instance.m_MoveLineCurveList.Length; i++) {
			if (null != Instance.m_MoveLineCurveList[i]) {
				Instance.m_MoveLineCurveList[i].Clear();
			}
		}
	}

	/// <summary>
	/// 防衛時に指が触れたときの処理
	/// </summary>
	void DefTouchDownPanelTarget() {
		// Cleared first so that every early return leaves no defense drag active.
		m_IsValidCommandInput = false;

		int nowTouchingPanelClogsNo = TouchingPanelClogsNo();
		// Outfield panels 11 to 13 go to their own handler; anything outside 1 to 9 is ignored.
		if (BattleUtil.Included(nowTouchingPanelClogsNo, 11, 13)) {
			DefTouchDownOutfield(nowTouchingPanelClogsNo);
			return;
		} else if (!BattleUtil.Included(nowTouchingPanelClogsNo, 1, 9)) {
			return;
		}
		
		int nowTouchingUnitClogsNo = BattleManager.GetAssignedPanelUnitClogsNo(nowTouchingPanelClogsNo);
		// For team key 0, a unit clogs number (team * 10 + unit) equals the unit number, so it is
		// passed straight to GetUnit.
		BattleUnit nowTouchingUnit = BattleManager.GetUnit(0 /*ALLY*/, nowTouchingUnitClogsNo);
		
		switch (BattleUtil.GetPanelClass(nowTouchingUnit)) {
		case Battle.PanelClass.MY_INFIELD:
			break;
			
		case Battle.PanelClass.UNKNOWN:
		case Battle.PanelClass.MY_OUTFIELD:
		case Battle.PanelClass.OP_INFIELD:
		case Battle.PanelClass.OP_OUTFIELD:
			return;
			
		default:
			BattleDebug.LogError("Invalid panelClass: " + BattleUtil.GetPanelClass(nowTouchingUnit));
			return;
		}

		// A paralysed unit still on its snapshot panel cannot be picked up; which help text
		// appears depends on status 3 of its panel. A paralysed unit away from home can still be
		// pressed and is sent back.
		if (nowTouchingUnit.IsStatus(Battle.Status.Type.PARALYSIS) && homePanelList(nowTouchingUnit.M_TeamKey, nowTouchingUnit.M_UnitNo) == nowTouchingUnit.M_HomePanel) {
			int help_text = BattleStageManager.IsStatus(nowTouchingUnit.M_TeamKey, nowTouchingUnit.M_HomePanel, 3) ? 21130 : 21123;
			BattleUiManager.OpenHelpText(new string[ ] { TextData.GetText("Battle", help_text) }, 0.0f, false);
			return;
		}

		if (BattleData.isTutorial && TutorialBattle.DefInputAllOk()) {
			return;
		}

		m_DefTouchingPanelNo = nowTouchingUnit.M_HomePanel;

		// Pressing a unit that has moved first sends it back. The budget is then recomputed from
		// that state.
		bool moveUnitToBase = ReturnMoveUnit(nowTouchingUnit);

		UpdateFsGauge();
		int rentalFsValue = RentalFsValue();
		int fsValue = m_TurnStartFsValue + rentalFsValue;
		int oneMoveCost = nowTouchingUnit.cost * BattleLogicConst.MULTIPLIER;

		// The press is refused unless some panel 1 to 9 can be reached and still leave at least
		// FS_POINT_MIN. Example: with a step cost of 100 and 2 steps, the check uses fsValue -
		// 200.
		bool existExecutableMove = false;
		for (int p = 1; p <= 9; p++) {
			if (0 < m_ShortestPathList[nowTouchingUnit.M_UnitNo, p, 0] &&
			BattleConst.FS_POINT_MIN <= fsValue - m_ShortestPathList[nowTouchingUnit.M_UnitNo,	p, 0] * oneMoveCost
			) {
				existExecutableMove = true;
				break;
			}
		}

		if (!existExecutableMove) {
			BattleUiManager.OpenHelpText(new string[ ] { TextData.GetText("Battle", 24250) }, 0.0f, false);
			return;
		}

		m_IsValidCommandInput = true;
		m_NeedToUpdateCosmoUi = false;
		
		//動かしたいユニットを初期化
		m_MoveUnit = nowTouchingUnit;

		if (BattleData.isTutorial) {
			string helpText = string.Empty;
			Battle.TutorialInputResult tmpTutorialResult = TutorialBattle.DefInputCheck(m_MoveUnit, m_MoveUnit.M_HomePanel, Battle.InputPhaseType.DEF_TOUCH_DOWN, ref helpText);
			if (helpText != string.Empty) {
				BattleUiManager.OpenHelpText(new string[] { helpText }, 0.0f, false);
			}
			switch (tmpTutorialResult) {
			case Battle.TutorialInputResult.ERROR_DEF_DOWN_DIFFERENT_UNIT:
				m_IsValidCommandInput = false;
				return;

			case Battle.TutorialInputResult.SUCCESS:
				break;

			default:
				BattleDebug.LogError("tmpResult");
				return;
			}
		}
		
		//戻さなかった場合は,線を削除する
		if (!moveUnitToBase) {
			m_MoveLineCurveList[m_MoveUnit.M_UnitNo].Clear();
		}
		
		//解説のヘルプ
		if (!BattleData.isTutorial) {
			if (!moveUnitToBase) {
				BattleUiManager.OpenHelpText(new string[ ] { TextData.GetText("Battle", (BattleData.isTutorial ? 24102 : 21100)) }, 0.0f, false);
			} else {
				BattleUiManager.CloseHelpText();
			}
		}

		//内野に戻さない場合は,戻したパネルは無視しない
		m_MoveIgnorePanelNo = moveUnitToBase ? m_DefTouchingPanelNo : 0;
		
		//演出を内野に戻すの場合は別に
		Battle.PanelEffectType tmpPanelEffectType = (0 < m_MoveIgnorePanelNo) ? Battle.PanelEffectType.INVALID : Battle.PanelEffectType.DEFENSE_MOVE;
		BattleStageManager.SetPanelEffect(
			0,
			m_DefTouchingPanelNo, tmpPanelEffectType
			);
		
		m_TouchPointTf.localPosition = hit.point;
		
		// Draws the first line from the unit toward the finger, coloured by whether the unit was
		// just sent back.
		SetShortestPanelEffect(m_DefTouchingPanelNo, true, m_MoveUnit,
		                       ((0 < m_MoveIgnorePanelNo) ?
		                        DefLineChangeColorType.CHANGE_TO_INVALID_COLOR : DefLineChangeColorType.CHANGE_TO_VALID_COLOR),
		                       true);
	}
	
	/// <summary>
	/// 防衛時に,外野に指が触れたときの処理
	/// </summary>
	void DefTouchDownOutfield(int nowTouchingPanelClogsNo) {
		// Same flow as the infield press. Differences: a paralysed outfield unit can never be
		// moved, and the cost is the one-time outfield fee instead of path steps.
		int nowTouchingUnitClogsNo = BattleManager.GetAssignedPanelUnitClogsNo(nowTouchingPanelClogsNo);
		BattleUnit nowTouchingUnit = BattleManager.GetUnit(UNIT_TEAMKEY.ALLY, nowTouchingUnitClogsNo);
		
		// Any unit on panels 11 to 13 that is not an own outfielder is treated as inconsistent and
		// ignored.
		if (BattleUtil.GetPanelClass(nowTouchingUnit) != Battle.PanelClass.MY_OUTFIELD) {
			BattleDebug.LogError("味方外野パネル味方外野以外のユニットが居ます.");
			return;
		}

		if (nowTouchingUnit.IsStatus(Battle.Status.Type.PARALYSIS)) {
			BattleUiManager.OpenHelpText(new string[ ] { TextData.GetText("Battle", 21130) }, 0.0f, false);
			return;
		}

		if (BattleData.isTutorial && TutorialBattle.DefInputAllOk()) {
			return;
		}

		m_DefTouchingPanelNo = nowTouchingUnit.M_HomePanel;

		bool moveUnitToBase = ReturnMoveUnit(nowTouchingUnit);

		UpdateFsGauge();

		int rentalFsValue = RentalFsValue();
		int fsValue = m_TurnStartFsValue + rentalFsValue;
		
		// 外野から動かすコズモが足りなかったらリターン
		if (outfieldMoveUnitNum < 1 && fsValue - 1 * BattleLogicConst.MULTIPLIER < BattleConst.FS_POINT_MIN) {
			BattleUiManager.OpenHelpText(new string[ ] { TextData.GetText("Battle", 24250) }, 0.0f, false);
			return;
		}

		m_IsValidCommandInput = true;
		m_NeedToUpdateCosmoUi = false;

		// 動かしたいユニットを初期化
		m_MoveUnit = nowTouchingUnit;
		if (BattleData.isTutorial) {
			string helpText = string.Empty;
			Battle.TutorialInputResult tmpTutuorialInputResult = TutorialBattle.DefInputCheck(m_MoveUnit, m_MoveUnit.M_HomePanel, Battle.InputPhaseType.DEF_TOUCH_DOWN, ref helpText);
			if (helpText != string.Empty) {
				BattleUiManager.OpenHelpText(new string[] { helpText }, 0.0f, false);
			}
			switch (tmpTutuorialInputResult) {
			case Battle.TutorialInputResult.ERROR_DEF_DOWN_DIFFERENT_UNIT:
				m_IsValidCommandInput = false;
				return;

			case Battle.TutorialInputResult.SUCCESS:
				break;

			default:
				BattleDebug.LogError("tmpResult");
				return;
			}
		}
		
		//戻さなかった場合は,線を削除する
		if (!moveUnitToBase) {
			m_MoveLineCurveList[m_MoveUnit.M_UnitNo].Clear();
		}
		
		//解説のヘルプ
		if (!BattleData.isTutorial) {
			if (!moveUnitToBase) {
				BattleUiManager.OpenHelpText(new string[ ] { TextData.GetText("Battle", (BattleData.isTutorial ? 24102 : 21100)) }, 0.0f, false);
			} else {
				BattleUiManager.CloseHelpText();
			}
		}

		//内野に戻さない場合は,戻したパネルは無視しない
		m_MoveIgnorePanelNo = moveUnitToBase ? m_DefTouchingPanelNo : 0;
		
		//演出を内野に戻すの場合は別に
		Battle.PanelEffectType tmpPanelEffectType = (0 < m_MoveIgnorePanelNo) ? Battle.PanelEffectType.INVALID : Battle.PanelEffectType.DEFENSE_MOVE;
		BattleStageManager.SetPanelEffect(0,
		                                  m_DefTouchingPanelNo, tmpPanelEffectType
			);
		
		m_TouchPointTf.localPosition = hit.point;
		// This flag makes the drag and release handlers apply outfield rules until
		// DefTouchUpOutfield clears it.
		m_DefTouchOutfielfUnit       = true;
		
		SetShortestPanelEffect(m_DefTouchingPanelNo, true, m_MoveUnit,
		                       ((0 < m_MoveIgnorePanelNo) ?
		                        DefLineChangeColorType.CHANGE_TO_INVALID_COLOR : DefLineChangeColorType.CHANGE_TO_VALID_COLOR),
		                       true);
	}

	/// <summary>
	/// 守備時の指が動いていたときの処理
	/// </summary>
	void DefTouchingPanelTarget() {

        // Works only while a defense press has been accepted.
        if (!m_IsValidCommandInput) {
			return;
		}
		
		int nowTouchingPanelClogsNo = TouchingPanelClogsNo();
		
		if (nowTouchingPanelClogsNo <= 0) { //ピッチャーの時だけ,外野か内野にカーソルが当たったならそのパネルのクロッグスNoを保存する残りはパネルに当たってないのに保存しているから
			return;
		}
		
		//線が伸びている終点部分のエフェクトの位置設定
		m_TouchPointTf.localPosition = hit.point;
		
		// Staying on the same panel, or leaving the allowed range (1 to 9 for infield drags, 10 to
		// 20 for outfield drags), only redraws the line to the finger without recolouring.
		if (m_DefTouchingPanelNo == nowTouchingPanelClogsNo || 
			(!m_DefTouchOutfielfUnit && !BattleUtil.Included(nowTouchingPanelClogsNo, 1, 9)) || 
			(m_DefTouchOutfielfUnit && !BattleUtil.Included(nowTouchingPanelClogsNo, 10, 20))
		   ) { //パネルが以前とは違っていなかったら何もしない
			//線が切れていたなら終点を指しているものにする
			SetShortestPanelEffect(m_DefTouchingPanelNo, true, m_MoveUnit,
				                   DefLineChangeColorType.NO_NEED_TO_UPDATE, false);
			return;
		}
		
		
		m_DefTouchingPanelNo = nowTouchingPanelClogsNo;
		// A new panel starts with no swap partner until the checks below find one.
		m_DefExchangeUnit = null;
		
		// The ignore panel is forgotten once the finger reaches any other panel.
		if (0 < m_MoveIgnorePanelNo && m_MoveIgnorePanelNo != m_DefTouchingPanelNo) {
			m_MoveIgnorePanelNo = 0;
		}
		
		// Pointing back at the unit's own panel shows a valid line with a hint and prices nothing.
		if (m_DefTouchingPanelNo == m_MoveUnit.M_HomePanel) { //ベースに指を置いていたのなら
			//線を有効にする
			SetShortestPanelEffect(m_DefTouchingPanelNo, true, m_MoveUnit,
				                   DefLineChangeColorType.CHANGE_TO_VALID_COLOR, true);
			BattleUiManager.OpenHelpText(new string[ ] { TextData.GetText("Battle", 24251) }, 0.0f, false);
			return;
		}
		
		if (BattleData.isTutorial) {
            string helpText = string.Empty;
			Battle.TutorialInputResult tmpTutorialInputResult = TutorialBattle.DefInputCheck(m_MoveUnit, m_DefTouchingPanelNo, Battle.InputPhaseType.DEF_TOUCHING, ref helpText);
			if (helpText != string.Empty) {
				BattleUiManager.OpenHelpText(new string[] { helpText }, 0.0f, false);
			}
			switch (tmpTutorialInputResult) {
			case Battle.TutorialInputResult.ERROR_DEF_DIFFERENT_PANEL:
				SetShortestPanelEffect(m_DefTouchingPanelNo, true, m_MoveUnit, DefLineChangeColorType.CHANGE_TO_INVALID_COLOR, true);
				break;

			case Battle.TutorialInputResult.SUCCESS:
				SetShortestPanelEffect(m_DefTouchingPanelNo, true, m_MoveUnit, DefLineChangeColorType.CHANGE_TO_VALID_COLOR, true);
				break;

			default:
				BattleDebug.LogError("tmpTutorialInputResult: " + tmpTutorialInputResult);
				return;
			}
		}
		
		// A negative step count marks an unreachable target; the line turns invalid and outside
		// the tutorial a help text is shown for the case.
		switch (m_ShortestPathList[m_MoveUnit.M_UnitNo, m_DefTouchingPanelNo, 0]) {
		case -2: //パネルがない
		case -1: //指した点のユニットを選んでいる
			SetShortestPanelEffect(m_DefTouchingPanelNo, true, m_MoveUnit, DefLineChangeColorType.CHANGE_TO_INVALID_COLOR, true);
			if (!BattleData.isTutorial) {
				BattleUiManager.OpenHelpText(new string[ ] { TextData.GetText("Battle", (m_ShortestPathList[m_MoveUnit.M_UnitNo,m_DefTouchingPanelNo, 0] == -2) ? 24252 : 24253) }, 0.0f, false);
			}
			return;
			
		default:
			//なにもしない
			break;
		}
		
		int rentalFsValue = RentalFsValue();
		int fsValue = m_TurnStartFsValue + rentalFsValue;
		int oneMoveCost = m_MoveUnit.cost * BattleLogicConst.MULTIPLIER;
		// Remaining budget = turn start + rental - steps × cost × MULTIPLIER. Example: start 5M,
		// rental -M, 2 steps at cost 1 leave 2M.
		m_DefRestCosmoValue = fsValue - m_ShortestPathList[m_MoveUnit.M_UnitNo, m_DefTouchingPanelNo, 0] * oneMoveCost;

		// Outfield moves ignore path length and pay only the one-time fee, and only while no
		// outfield unit has moved.
		if (m_DefTouchOutfielfUnit) {
			m_DefRestCosmoValue = fsValue;
			if (outfieldMoveUnitNum < 1) {
				m_DefRestCosmoValue += - 1 * BattleLogicConst.MULTIPLIER;
			}
		}

		if (m_DefRestCosmoValue < BattleConst.FS_POINT_MIN) {
			SetShortestPanelEffect(m_DefTouchingPanelNo, true, m_MoveUnit, DefLineChangeColorType.CHANGE_TO_INVALID_COLOR, true);
			BattleUiManager.OpenHelpText(new string[] { TextData.GetText("Battle", 24254) }, 0.0f, false);
			return;
		}

		int nowTouchingUnitClogsNo = BattleManager.GetAssignedPanelUnitClogsNo(m_DefTouchingPanelNo);

		//パネルにユニットがいなかったら
		if (nowTouchingUnitClogsNo < UNIT_TEAMKEY.ALLY) {
			
			// Outfield units can only trade places, so an empty target panel is invalid for them.
			if (m_DefTouchOutfielfUnit) {
				BattleStageManager.SetPanelEffect(0, m_DefTouchingPanelNo, Battle.PanelEffectType.INVALID);
				SetShortestPanelEffect(m_DefTouchingPanelNo, true, m_MoveUnit,
				                       DefLineChangeColorType.CHANGE_TO_INVALID_COLOR, true);
				BattleUiManager.OpenHelpText(new string[ ] { TextData.GetText("Battle", 24400) }, 0.0f, false);
				return;
			}

			if (!BattleData.isTutorial) {
				//色を有効に変更する
				SetShortestPanelEffect(m_DefTouchingPanelNo, true, m_MoveUnit,
					                   DefLineChangeColorType.CHANGE_TO_VALID_COLOR, true);
				// The remaining cosmo is divided by MULTIPLIER for display.
				BattleUiManager.OpenHelpText(new string[ ] { TextData.GetText("Battle", 24255) + m_DefRestCosmoValue/BattleLogicConst.MULTIPLIER + TextData.GetText("Battle", 24256) }, 0.0f, false);
			}
			return;
		} else { //パネルにユニットがいたのなら
			BattleUnit touchingUnit = BattleManager.GetUnit(UNIT_TEAMKEY.ALLY, nowTouchingUnitClogsNo);
			
			// A unit of the wrong class for this drag on the target panel is logged and the panel
			// is marked invalid.
			if (!m_DefTouchOutfielfUnit && BattleUtil.GetPanelClass(touchingUnit) != Battle.PanelClass.MY_INFIELD
			    || m_DefTouchOutfielfUnit && BattleUtil.GetPanelClass(touchingUnit) != Battle.PanelClass.MY_OUTFIELD
			    ) {
				BattleStageManager.SetPanelEffect(0, m_DefTouchingPanelNo, Battle.PanelEffectType.INVALID);
				BattleDebug.LogError("touchingUnitがおかしい." + BattleUtil.GetPanelClass(touchingUnit));
				return;
			}

			// A paralysed unit on the target is kept as the swap partner but drawn invalid, so the
			// release that follows cancels at the paralysis check.
			if (touchingUnit.IsStatus(Battle.Status.Type.PARALYSIS) && !BattleData.isTutorial) {
				m_DefExchangeUnit = touchingUnit;
				BattleUiManager.OpenHelpText(new string[ ] { TextData.GetText("Battle", 21122) }, 0.0f, false);
				SetShortestPanelEffect(m_DefTouchingPanelNo, true, m_MoveUnit,
									   DefLineChangeColorType.CHANGE_TO_INVALID_COLOR, true);
				return;
			}
			
			//外野ユニットの移動でないなら
			if (!m_DefTouchOutfielfUnit) {
				if (touchingUnit.M_HomePanel == m_HomePanelList[touchingUnit.M_TeamKey, touchingUnit.M_UnitNo]) {
					//正しい位置にあるユニットなら外野から戻すコストを減らす
					m_DefRestCosmoValue -= touchingUnit.cost * BattleLogicConst.MULTIPLIER * m_ShortestPathList[m_MoveUnit.M_UnitNo, m_DefTouchingPanelNo, 0];
				} else {
					//間違った位置にあるユニットだったならそのユニットの今いる位置から距離を得る.
					m_DefRestCosmoValue += (m_ShortestPathList[touchingUnit.M_UnitNo, touchingUnit.M_HomePanel, 0] - m_ShortestPathList[touchingUnit.M_UnitNo, m_MoveUnit.M_HomePanel, 0]) * touchingUnit.cost * BattleLogicConst.MULTIPLIER;
				}
			}
			// In the tutorial no swap partner is recorded, so a release there moves only the
			// dragged unit.
			if (BattleData.isTutorial) {
				//何もしない
			} else {
				if (m_DefRestCosmoValue < BattleConst.FS_POINT_MIN) {
					BattleUiManager.OpenHelpText(new string[ ] { TextData.GetText("Battle", 24257) }, 0.0f, false);
					SetShortestPanelEffect(m_DefTouchingPanelNo, true, m_MoveUnit, DefLineChangeColorType.CHANGE_TO_INVALID_COLOR, true);
					return;
				}
				m_DefExchangeUnit = touchingUnit;
				
				SetShortestPanelEffect(m_DefTouchingPanelNo, true, m_MoveUnit,
				                       DefLineChangeColorType.CHANGE_TO_VALID_COLOR, true);
				
				if (m_DefTouchOutfielfUnit) {
					BattleUiManager.OpenHelpText(new string[ ] { TextData.GetText("Battle", 24401) }, 0.0f, false);
				}else {
					//相手がいるから,入れ替えが発生するヘルプテキスト
					BattleUiManager.OpenHelpText(new string[ ] { TextData.GetText("Battle", 24258) + m_DefRestCosmoValue/BattleLogicConst.MULTIPLIER + TextData.GetText("Battle", 24259) }, 0.0f, false);
				}
				return;
			}
		}
	}
	
	/// <summary>
	/// 防衛時の触れているのをやめた時の処理
	/// </summary>
	void DefTouchUpPanelTarget() {

        // Works only while a defense press has been accepted.
        if (!m_IsValidCommandInput) {
			return;
		}
		
		// The finger marker is parked and the panel highlights are switched off before the release
		// is judged.
		m_TouchPointTf.localPosition = Vector3.up * 100f;
		//パネルのスポットライトを消す
		BattleStageManager.SetPanelEffect(0, 0, Battle.PanelEffectType.NONE);
		
		//外野ユニットの移動終了だったのなら
		if (m_DefTouchOutfielfUnit) {
			if (DefTouchUpOutfield()) {
				return;
			}
		}
		
		//移動戻っているなら
		if (m_MoveUnit.M_HomePanel == m_DefTouchingPanelNo || m_MoveIgnorePanelNo == m_DefTouchingPanelNo) {
			m_MoveLineCurveList[m_MoveUnit.M_UnitNo].Clear();
			return;
		}
		
		if (m_DefRestCosmoValue < BattleConst.FS_POINT_MIN) {
			m_MoveLineCurveList[m_MoveUnit.M_UnitNo].Clear();
			BattleUiManager.OpenHelpText(new string[ ] { TextData.GetText("Battle", 24260) }, 0.0f, false);
			return;
		}
		
		//移動パネルのスポットーライトを決定
		SetShortestPanelEffect(m_DefTouchingPanelNo, false, m_MoveUnit,
		                       DefLineChangeColorType.CHANGE_TO_VALID_COLOR, false);
		
		//移動にかかる時間を計算
		float takeSec = m_ShortestPathList[m_MoveUnit.M_UnitNo, m_DefTouchingPanelNo, 0] * 0.27f;
		if (takeSec < 0.0f) {
			m_MoveLineCurveList[m_MoveUnit.M_UnitNo].Clear();
			BattleUiManager.OpenHelpText(new string[ ] { TextData.GetText("Battle", 24261) }, 0.0f, false);
			m_MoveUnit = null;
			m_DefTouchingPanelNo = 0;
			return;
		}

		// A swap partner that is paralysed cancels the whole move.
		if (null != m_DefExchangeUnit && m_DefExchangeUnit.IsStatus(Battle.Status.Type.PARALYSIS)) {
			m_MoveLineCurveList[m_MoveUnit.M_UnitNo].Clear();
			m_MoveUnit = null;
			m_DefExchangeUnit = null;
			m_DefTouchingPanelNo = 0;
			return;
		}

		bool	existExecutableMove = false;
		if (BattleData.isTutorial) {
            string helpText = string.Empty;
			Battle.TutorialInputResult tmpTutorialResult = TutorialBattle.DefInputCheck(m_MoveUnit, m_DefTouchingPanelNo, Battle.InputPhaseType.DEF_TOUCH_UP, ref helpText);
			if (helpText != string.Empty) {
				BattleUiManager.OpenHelpText(new string[] { helpText }, 0.0f, false);
			}
			switch (tmpTutorialResult) {
			case Battle.TutorialInputResult.ERROR_DEF_DIFFERENT_PANEL:
				m_MoveLineCurveList[m_MoveUnit.M_UnitNo].Clear();
				return;
				
			case Battle.TutorialInputResult.SUCCESS:
				existExecutableMove = true;
				break;
				
			default:
				BattleDebug.LogError("tmpResult");
				return;
			}
		}
		
		// The array length is step count + 1, filled from table entries 1 to step count + 1.
		// Example: 2 steps copy entries 1, 2 and 3.
		int[] nowMoveUnitShortestRoute = new int[m_ShortestPathList[m_MoveUnit.M_UnitNo, m_DefTouchingPanelNo, 0] + 1];

		for (int i = 1; i <= nowMoveUnitShortestRoute.Length; i ++) {
			nowMoveUnitShortestRoute[i-1] = m_ShortestPathList[m_MoveUnit.M_UnitNo, m_DefTouchingPanelNo, i];
		}
		
		Vector3[]	ptList	= BattleUtil.GetDefUnitMoveCurveCtrlPtList(0, nowMoveUnitShortestRoute);
		// The mover's old panel is saved before its move starts, because the swap partner is sent
		// there.
		int	oldHomePanelNo	= m_MoveUnit.M_HomePanel;

		//ユニットの移動を開始し,
		//コルーチンに色を取っておく
		DefUnitMoveStart(
			m_MoveUnit,
			m_DefTouchingPanelNo,
			ptList,
			takeSec
		);

		// The gauge is refreshed right after the move starts, so it shows the cost of this move.
		UpdateFsGauge();

		if (BattleData.isTutorial && existExecutableMove) {
			bool existExecutableMoveAfterPass = TutorialBattle.DefInputAllOk();
			BattleUiManager.SetDecideButtonCollider(existExecutableMoveAfterPass);
			if (existExecutableMoveAfterPass) {
				TutorialBattle.ClearArrowRoot();
				TutorialBattle.ClearLineSequence();
				TutorialBattle.SetDecideButtonArrow();
				BattleUiManager.OpenHelpText(new string[ ] { TextData.GetText("Battle", 24106) }, 0.0f, false);
			}
		}

		//入れ替える場合は,動かすユニットを交換して,交換対象のユニットをベースに帰す
		if (null == m_DefExchangeUnit) {
			if (!BattleData.isTutorial) {
				BattleUiManager.OpenHelpText(new string[ ] { TextData.GetText("Battle", 24262) }, 0.0f, false);
			}
			if (m_TurnStartFsValue + RentalFsValue() != m_DefRestCosmoValue) {
				BattleDebug.LogError("予測した値と実際の値が異なります.ターン開始時:" + m_TurnStartFsValue + "  消費コズモ:" + RentalFsValue() + "  予測コズモ:" + m_DefRestCosmoValue);
			}
			return;
		}
		
		//呼び戻すユニットの制御点リストを逆向きにする
		Vector3[] exchangePtList = new Vector3[ptList.Length];
		for (int i = 0; i < ptList.Length; i++) {
			exchangePtList[i] = ptList[ptList.Length - 1 - i];
		}
		
		//呼び戻すユニットの移動を開始する
		DefUnitMoveStart(
			m_DefExchangeUnit,
			oldHomePanelNo,
			exchangePtList,
			takeSec
		);

		UpdateFsGauge();

		//逆向きの制御点リストで線を引くため,曲線を呼び戻すユニット専用に上書きする
		nowMoveUnitShortestRoute = new int[m_ShortestPathList[m_DefExchangeUnit.M_UnitNo, oldHomePanelNo, 0] + 1];

		for (int i = 1; i <= nowMoveUnitShortestRoute.Length; i ++) {
			nowMoveUnitShortestRoute[i-1] = m_ShortestPathList[m_DefExchangeUnit.M_UnitNo, oldHomePanelNo, i];
		}

		ptList = BattleUtil.GetDefUnitMoveCurveCtrlPtList(0, nowMoveUnitShortestRoute);
		m_MoveLineCurveList[m_DefExchangeUnit.M_UnitNo].SetTexture(m_MoveTexValid);
		m_MoveLineCurveList[m_DefExchangeUnit.M_UnitNo].SetControllPointList(ptList, takeSec);

		if (!BattleData.isTutorial) {
			BattleUiManager.OpenHelpText(new string[ ] { TextData.GetText("Battle", 24262) }, 0.0f, false);
		}

		//もしかしたら入れ替え先がヌルになってたかもしれないからリセット
		m_DefExchangeUnit = null;

		if (m_TurnStartFsValue + RentalFsValue() != m_DefRestCosmoValue) {
			BattleDebug.LogError("予測した値と実際の値が異なります.ターン開始時:" + m_TurnStartFsValue + "  消費コズモ:" + RentalFsValue() + "  予測コズモ:" + m_DefRestCosmoValue);
		}
	}

	bool DefTouchUpOutfield() {
		
		// The outfield flag is cleared on every release, whatever the outcome.
		m_DefTouchOutfielfUnit = false;
		
		// Released on an outfield panel 11 to 13: returns false so the caller goes on with the
		// normal swap handling.
		if (BattleUtil.Included(m_DefTouchingPanelNo, 11, 13)) {
			return false;
		}
		
		// Anywhere else: the line, the unit, the swap partner and the panel are reset, and true
		// tells the caller to stop.
		if (null != m_MoveUnit) {
			m_MoveLineCurveList[m_MoveUnit.M_UnitNo].Clear();
		}
		m_IsValidCommandInput = false;
		m_MoveUnit = null;
		m_DefExchangeUnit = null;
		
		m_DefTouchingPanelNo = 0;
		
		return true;
	}

	/// <summary>
	/// 防御時にユニットの移動を開始する.
	/// </summary>
	void DefUnitMoveStart(BattleUnit moveUnit, int panelNo, Vector3[] ptList, float takeSec) {
		// Each unit has at most one tracked move coroutine; an earlier one is stopped before the
		// new one starts.
		if (null != m_DefUnitMoveCoroutineList[moveUnit.M_UnitNo]) {
			StopCoroutine(m_DefUnitMoveCoroutineList[moveUnit.M_UnitNo]);
			m_DefUnitMoveCoroutineList[moveUnit.M_UnitNo] = null;
		}
		m_DefUnitMoveCoroutineList[moveUnit.M_UnitNo] = moveUnit.DefenseMoveStart(panelNo, ptList, takeSec);
		StartCoroutine(m_DefUnitMoveCoroutineList[moveUnit.M_UnitNo]);
	}

	/// <summary>
	/// 引数に対応する移動最短距離に使われるパネルの演出を設定する.
	/// </summary>
	void SetShortestPanelEffect(int panelNo, bool lastCtrlPtIsTouchingPoint, BattleUnit moveUnit, DefLineChangeColorType changeType, bool differentPanel) {
		// Redraws the dragged unit's line toward panelNo, and when differentPanel is set also
		// recolours the panel and the line from changeType.
		if (null == moveUnit) {
			BattleDebug.LogError("移動したいユニットがセットされていません");
			return;
		}
		
		//ラインの色の取替
		if (differentPanel) {
			switch (changeType) {
			case DefLineChangeColorType.CHANGE_TO_VALID_COLOR:
				BattleStageManager.SetPanelEffect(
					0,
					panelNo,
					Battle.PanelEffectType.DEFENSE_MOVE
				);
				m_MoveLineCurveList[moveUnit.M_UnitNo].SetTexture(m_MoveTexValid);
				break;
				
			case DefLineChangeColorType.CHANGE_TO_INVALID_COLOR:
				BattleStageManager.SetPanelEffect(
					0,
					panelNo,
					Battle.PanelEffectType.INVALID
				);
				m_MoveLineCurveList[moveUnit.M_UnitNo].SetTexture(m_MoveTexInvalid);
				break;
				
			default:
				break;
			}
		}
		
		//ラインの制御点の決定
		Vector3[] nowPtList = null;
		int[] nowMoveUnitShortestRoute = null;
		
		// 0.2 is passed on a panel change and 0 otherwise, as the second argument of
		// SetControllPointList.
		float	oldTime = differentPanel ? 0.2f : 0.0f;
		
		// パネルが内野・外野以外（不正な値）、または移動先のパネルが行き止まりへの移動（内戻り移動）の場合、直線
		if ( !BattleUtil.Included(panelNo, 1, 20) || m_ShortestPathList[moveUnit.M_UnitNo, panelNo, 0] < 0 )
		{
			nowPtList = new Vector3[2];
			nowPtList[0] = BattleStageManager.GetBattlePanelPosition(0, moveUnit.M_HomePanel);
			nowPtList[1] = TranslateScreenRate(hit.point);

			m_MoveLineCurveList[moveUnit.M_UnitNo].SetControllPointList(
				nowPtList,
				oldTime
			);
		}
		else if (panelNo == moveUnit.M_HomePanel) // 現在の基準パネルから外野へ移動
		{
			nowMoveUnitShortestRoute = new int[2]{ panelNo, panelNo };
			nowPtList = BattleUtil.GetDefUnitMoveCurveCtrlPtList(0, nowMoveUnitShortestRoute);
			if (lastCtrlPtIsTouchingPoint) {
				nowPtList[nowPtList.Length - 1] = TranslateScreenRate(hit.point);
			}
			if (moveUnit.M_UnitNo >= m_MoveLineCurveList.Length) {
				BattleDebug.LogError("aaaaaaaaaa");
				return;
			}
			m_MoveLineCurveList[moveUnit.M_UnitNo].SetControllPointList(nowPtList, oldTime);
		}
		else // 最短経路へ移動
		{	
			// Otherwise the stored shortest route (step count + 1 panels) gives the curve, and its
			// end is optionally moved to the finger.
			nowMoveUnitShortestRoute = new int[m_ShortestPathList[moveUnit.M_UnitNo, panelNo, 0] + 1];
			for (int i = 1; i <= nowMoveUnitShortestRoute.Length; i ++) {
				nowMoveUnitShortestRoute[i-1] = m_ShortestPathList[moveUnit.M_UnitNo, panelNo, i];
			}
			
			nowPtList = BattleUtil.GetDefUnitMoveCurveCtrlPtList(0, nowMoveUnitShortestRoute);
			if (lastCtrlPtIsTouchingPoint) {
				nowPtList[nowPtList.Length - 1] = TranslateScreenRate(hit.point);
			}
			if (moveUnit.M_UnitNo >= m_MoveLineCurveList.Length) {
				BattleDebug.LogError("aaaaaaaaaa");
				return;
			}
			m_MoveLineCurveList[moveUnit.M_UnitNo].SetControllPointList(nowPtList, oldTime);
		}
	}

	public void CreateLinkPrefabDefMoveLine(LinkPrefab.SendParam	_param) {
		
		//もしm_MoveLineCurveListの配列が初期化されていないか要素数が違うなら,初期化.
		if (null == m_MoveLineCurveList || m_MoveLineCurveList.Length != 6) {
			m_MoveLineCurveList = new BattleMoveLine[6];
		}

		//空いている最初の要素にリンクマネージャーから呼び出されたオブジェクトを格納
		for (int i = 0 ; i < 6; i ++) {
			if (null == m_MoveLineCurveList[i]) {
				m_MoveLineCurveList[i] = _param.gmo.transform.GetComponent<BattleMoveLine>();
				break;
			}
		}
	}

	public void CreateLinkPrefabTargetLock(LinkPrefab.SendParam _param) {
		// The marker stays hidden until SetTargetMarker receives a panel other than 0.
		m_AttackTarget = _param.gmo.transform;
		m_AttackTarget.gameObject.SetActive(false);
	}

	/// <summary>
	/// While locked, IsHit reports no hit, so every handler sees no unit and no panel.
	/// </summary>
	public static bool IsLocked {
		get {
			return Instance.m_IsLocked;
		}
	}
	
	public static void SetLock(bool _lock) {
		Instance.m_IsLocked = _lock;
	}

	public static int turnStartFsValue {
		get {
			return Instance.m_TurnStartFsValue;
		}
	}
	
	/// <summary>
	/// Sets 0 directly, without the clamp or the cosmo UI flag used by SetTurnStartFsValue.
	/// </summary>
	public static void ResetTurnStartFsValue() {
		Instance.m_TurnStartFsValue = 0;
	}

	/// <summary>
	/// Reads the snapshot from SetHomePanelInfo; team key and unit number are not range-checked.
	/// </summary>
	public static int homePanelList(int _teamKey, int _unitNo) { return Instance.m_HomePanelList[_teamKey, _unitNo]; }
	
	/// <summary>
	/// 現在選択しているユニットのクロッグスNoを返す.
	/// クロッグスNoが不正なケースではリセットを行う.
	/// </summary>
	public static int NowSelectUnitClogsNo() {
		// Accepts -1 to 10. Outside that range it logs and returns -1 without changing the stored
		// value.
		if (Instance.m_NowSelectUnitClogsNo < -1 || 10 < Instance.m_NowSelectUnitClogsNo) {
			BattleDebug.LogError("コマンドを作成するタイミングで味方内野以外のユニット番号がセットされています." + Instance.m_NowSelectUnitClogsNo);
			return -1;
		}
		return Instance.m_NowSelectUnitClogsNo;
	}
	
	/// <summary>
	/// 現在選択しているパネルのクロッグスNoを返す.
	/// クロッグスNoが不正なケースではリセットを行う.
	/// </summary>
	public static int NowSelectPanelClogsNo() {
		// Accepts 0 to 9. Outside that range it logs and returns -1 without changing the stored
		// value.
		if (Instance.m_NowSelectPanelClogsNo < 0 || 9 < Instance.m_NowSelectPanelClogsNo) {
			BattleDebug.LogError("コマンドを作成するタイミングで相手チームのパネル番号がセットされています." + Instance.m_NowSelectPanelClogsNo);
			return -1;
		}
		return Instance.m_NowSelectPanelClogsNo;
	}

	public static bool IsValidCommandInput {
		get { return Instance.m_IsValidCommandInput; }
	}
	
	/// <summary>
	/// _key is not used; the mouse position stands for the touch position.
	/// </summary>
	public static Vector3 GetTouchPosision(int _key = 0) {
		return Input.mousePosition;
	}
	
	
	#region attack
	/// <summary>
	/// Raycasts against layer 17 from outside the class and gives null when nothing is hit or input
	/// is locked.
	/// </summary>
	public static BattleUnit GetTouchingUnitManager() {
		return Instance.TouchingUnitManager();
	}
	#endregion
}
