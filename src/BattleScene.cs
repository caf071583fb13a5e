/*
 * Drives one battle scene from setup to hand-off. It loads saved or server init data, seeds the
 * shared random generators, loads stage, unit, voice and AI assets, plays the entrance sequence,
 * then sends the ready request. After that, the three turn events (ready response, input finished,
 * turn finished) go through m_SwitchFunc. In single play that table calls BattleManager directly;
 * in multiplayer it sends a server request and then polls until the opponent catches up.
 * m_CurrentPhase tracks that handshake: a REQUEST phase, a WAIT phase in which Update asks
 * BattlePolling whether to poll, a WAIT_POLLING phase while a poll is in flight, and back.
 * Timeouts, opponent exits, app pauses and the continue purchase flow each end in a dialog, a
 * BattlePhase change or a scene change.
 */
using ElveVia;
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using Cosmicball;
using Battle;
using AI;


public class BattleScene : AppScene
{
	/// <summary>
	/// These static accessors cast SceneBase.Instance to BattleScene, so they can only be used
	/// while this scene is the current one; any other scene type makes the cast throw.
	/// </summary>
	public static bool PhaseIsNone
	{
		get
		{
			return ((BattleScene)SceneBase.Instance).m_CurrentPhase == BattleScene.Phase.NONE;
		}
	}

	/// <summary>
	/// True in COMMAND_WAIT and also in COMMAND_WAIT_POLLING, so a poll request still in flight
	/// counts as waiting for the opponent's command.
	/// </summary>
	public static bool isCommandWaiting
	{
		get
		{
			return ((BattleScene)SceneBase.Instance).m_CurrentPhase == BattleScene.Phase.COMMAND_WAIT || ((BattleScene)SceneBase.Instance).m_CurrentPhase == BattleScene.Phase.COMMAND_WAIT_POLLING;
		}
	}

	/// <summary>
	/// RequestBattleInit sets this to true when it reuses saved init data for the same battle id
	/// instead of asking the server.
	/// </summary>
	public static bool ComebackBattle
	{
		get
		{
			return ((BattleScene)SceneBase.Instance).m_ComebackBattle;
		}
		set
		{
			((BattleScene)SceneBase.Instance).m_ComebackBattle = value;
		}
	}

	/// <summary>
	/// Builds the two phase-keyed tables behind multiplayer polling. m_PhaseUpdateFunc decides in
	/// which phases Update polls, and m_PollingRequestFunc picks the poll request for that phase.
	/// Only the three WAIT phases appear in either table, so the WAIT_POLLING phases set while a
	/// request is in flight are never polled again from Update.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		this.m_PhaseUpdateFunc = new Dictionary<BattleScene.Phase, Action>();
		this.m_PhaseUpdateFunc[BattleScene.Phase.READY_WAIT] = new Action(this.Update_PhasePollingWait);
		this.m_PhaseUpdateFunc[BattleScene.Phase.COMMAND_WAIT] = new Action(this.Update_PhasePollingWait);
		this.m_PhaseUpdateFunc[BattleScene.Phase.TURN_FINISH_WAIT] = new Action(this.Update_PhasePollingWait);
		this.m_PollingRequestFunc = new Dictionary<BattleScene.Phase, Action>();
		this.m_PollingRequestFunc[BattleScene.Phase.READY_WAIT] = new Action(this.RequestBattleWaitReadyPolling);
		this.m_PollingRequestFunc[BattleScene.Phase.COMMAND_WAIT] = new Action(this.RequestBattleWaitCommandPolling);
		this.m_PollingRequestFunc[BattleScene.Phase.TURN_FINISH_WAIT] = new Action(this.RequestBattleWaitTurnFinishPolling);
		// Routes the initial state through ChangePhase; with NONE this only sets the field,
		// because NONE has no case in its switch.
		this.ChangePhase(BattleScene.Phase.NONE);
	}

	/// <summary>
	/// The BGM fades out over the AppSystem fade time, or over 1 second when no AppSystem exists.
	/// Runtime battle data is reset before RequestBattleInit starts reading battle ids.
	/// </summary>
	protected override void Start()
	{
		base.Start();
		float second = 1f;
		if (CMNBehaviour<AppSystem>.Instance != null)
		{
			second = CMNBehaviour<AppSystem>.Instance.FadeOutTime;
		}
		this.m_Caption = WidgetEngine.GetWidget<CaptionWidget>();
		this.m_UserInfo = WidgetEngine.GetWidget<UserInfoWidget>();
		this.m_CtrlParam = new ShopScene.ShopCtrlParam();
		// One input-timeout counter per side: index 0 for this user, index 1 for the opponent.
		// BattleCommandInputTimeOutCountCheck increments them.
		this.m_InputTimeOutCount = new int[2];
		SoundPlayer.StopBgm(second);
		RuntimeData.ResetBattleRuntimeData();
		base.SetSideActive(false);
		base.StartCoroutine(this.RequestBattleInit(RuntimeData.CurrentBattleId));
	}

	/// <summary>
	/// Callback for the stage BGM load started in InitializeBattle; it hands the loaded data to
	/// BattleManager rather than playing it.
	/// </summary>
	private void FinishLoadBGM(ElveVia.SoundData data)
	{
		BattleDebug.Log("FinishLoadBGM");
		BattleManager.SetBgmData(data);
	}

	public override void Update()
	{
		base.Update();
		// A tap during GO_TO_RESULT leaves for the Result scene. The phase is moved off
		// GO_TO_RESULT first, so later taps no longer match this branch.
		if (Input.GetMouseButtonDown(0) && BattlePhase.NowPhase == BattlePhase.Type.GO_TO_RESULT)
		{
			BattlePhase.ChangePhase(BattlePhase.Type.NOW_CHANGING_SCENE);
			// The BGM volume is restored to its default before the BGM stops, and recording is
			// stopped. This is the same teardown BattleReadyResponseErrorDialog uses before going
			// Home.
			SoundPlayer.BgmVolume = 1f * BattleManager.defaultBgmVolume;
			BattleManager.StopBgm();
			SoundPlayer.StopBgm(1f);
			SEPlayer.StopAll();
			LobiManager.RecStop();
			base.ChangeScene("Result", null, true, true);
		}
		else if (BattleData.multiPlay && this.m_PhaseUpdateFunc.ContainsKey(this.m_CurrentPhase))
		{
			// Reached only in multiplayer and only in one of the three WAIT phases registered in
			// Awake.
			this.m_PhaseUpdateFunc[this.m_CurrentPhase]();
		}
	}

	/// <summary>
	/// Runs every frame while in a WAIT phase. BattlePolling decides from its own timing whether a
	/// poll is due, whether the opponent counts as gone after this phase's exit time, or whether
	/// the wait has timed out.
	/// </summary>
	private void Update_PhasePollingWait()
	{
		float opUserExitTime = this.GetOpUserExitTime(this.m_CurrentPhase);
		Battle.PollingCheckResult pollingCheckResult = BattlePolling.CheckPolling(opUserExitTime);
		switch (pollingCheckResult)
		{
		// A request is already in flight or no poll is due yet, so nothing happens until a later
		// frame.
		case Battle.PollingCheckResult.NowRequesting:
		case Battle.PollingCheckResult.NothingToDo:
			break;
		case Battle.PollingCheckResult.TimeOutError:
			this.TimeOutError();
			break;
		// The opponent is treated as having left, and the PvP battle is converted to an NPC
		// battle.
		case Battle.PollingCheckResult.OpUserExit:
			this.SwitchFromPvpToNpcBattle();
			break;
		// Sends the poll for the current phase. That moves the phase to its WAIT_POLLING form,
		// which stops this method from running until the response arrives.
		case Battle.PollingCheckResult.PollingRequestOK:
			this.m_PollingRequestFunc[this.m_CurrentPhase]();
			break;
		default:
			BattleDebug.LogError("Invallid result: " + pollingCheckResult);
			break;
		}
	}

	/// <summary>
	/// Exit time passed to BattlePolling.CheckPolling for each WAIT phase: 20 for ready, 10 for
	/// command, 15 for turn finish. Any other phase logs an error and falls back to 20.
	/// </summary>
	private float GetOpUserExitTime(BattleScene.Phase _phase)
	{
		switch (_phase)
		{
		case BattleScene.Phase.READY_WAIT:
			return 20f;
		case BattleScene.Phase.COMMAND_WAIT:
			return 10f;
		case BattleScene.Phase.TURN_FINISH_WAIT:
			return 15f;
		default:
			BattleDebug.LogError("GetOpUserExitTimeで不適切な引数が着ました: " + _phase);
			return 20f;
		}
	}

	/// <summary>
	/// Converts the running PvP battle into an NPC battle. It hides the connection indicator, lets
	/// BattleData switch modes, then rebuilds m_SwitchFunc from the mode BattleData now reports, so
	/// later turn events use matching handlers. m_CurrentPhase is left as it is; SwitchToNpcBattle
	/// reads it to finish the step that was pending.
	/// </summary>
	private void SwitchFromPvpToNpcBattle()
	{
		if (!BattleData.multiPlay)
		{
			BattleDebug.LogError("シングルバトルなのにSwitchFromPvpToNpcBattleが呼ばれました");
			return;
		}
		HttpRequestManager.HideConnecting();
		BattleData.SwitchFromPvpToNpcBattle();
		this.SetSwitchFunctions(BattleData.multiPlay);
		BattleUiManager.CreateDialogSwitchToNpcBattle();
	}

	/// <summary>
	/// Finishes the handshake step that was pending when the opponent left. READY_WAIT runs the
	/// ready-response handler, COMMAND_WAIT the input-finished handler, and TURN_FINISH_WAIT the
	/// turn-finish handler, taken from whatever m_SwitchFunc currently holds. Any other phase only
	/// logs. The phase always ends at NONE.
	/// </summary>
	public void SwitchToNpcBattle()
	{
		switch (this.m_CurrentPhase)
		{
		case BattleScene.Phase.READY_WAIT:
			this.m_SwitchFunc[BattleScene.Ftype.BATTLE_READY_RESPONSE]();
			break;
		case BattleScene.Phase.COMMAND_WAIT:
			this.m_SwitchFunc[BattleScene.Ftype.INPUT_FINISH]();
			break;
		case BattleScene.Phase.TURN_FINISH_WAIT:
			this.m_SwitchFunc[BattleScene.Ftype.TURN_FINISH]();
			break;
		default:
			BattleDebug.LogError("現在フェーズが" + this.m_CurrentPhase + "なのにOpUserExitとなりました");
			break;
		}
		this.ChangePhase(BattleScene.Phase.NONE);
	}

	/// <summary>
	/// Recording stops on both pause and resume. While turnNum is 0, nothing more is done.
	/// </summary>
	private void OnApplicationPause(bool pause)
	{
		LobiManager.RecStop();
		RuntimeData.LobiBreak = true;
		if (this.m_CtrlMain != null)
		{
			this.m_CtrlMain.DisableRecObject();
		}
		if (BattlePhase.turnNum == 0)
		{
			BattleDebug.Log("バトル開始直後のOnApplicationPause");
		}
		else if (BattleData.multiPlay)
		{
			// In PvP the battle time is not paused here. Instead, on suspend a deadline is stored:
			// current real time plus the input time left, or 0 when input is not open. Example:
			// restTime 20 at realtime 100 stores 120; resuming at 125 while input is still open
			// forfeits through PvpResumeTimeOut. A stored 0 never triggers it.
			if (pause)
			{
				this.m_SuspendResumeTimeOut = ((!BattlePhase.IsInputtablePhase) ? 0f : (Time.realtimeSinceStartup + BattlePhase.restTime));
				BattleDebug.Log("PVPプレイでの待機開始 サスペンド可能時間: " + BattlePhase.restTime);
			}
			else if (BattlePhase.IsInputtablePhase && 0f < this.m_SuspendResumeTimeOut && this.m_SuspendResumeTimeOut < Time.realtimeSinceStartup)
			{
				this.PvpResumeTimeOut();
			}
		}
		else if (pause)
		{
			BattleDebug.Log("シングルプレイでの待機開始");
			// Remembers whether BattleTime was already stopped. On resume, only a pause this
			// method set is cleared, and a pause set elsewhere stays in place.
			this.m_AlreadyPause = BattleTime.isStop;
			if (!this.m_AlreadyPause)
			{
				BattleTime.pause = true;
			}
		}
		else
		{
			BattleDebug.Log("シングルプレイでの復帰.");
			if (!this.m_AlreadyPause)
			{
				BattleTime.pause = false;
			}
		}
	}

	private void PvpResumeTimeOut()
	{
		base.StartCoroutine(this.PvpResumeTimeOutProc());
	}

	/// <summary>
	/// Forfeits the PvP battle after a late resume. Menus, input, the switch and the cosmo gauge
	/// are disabled before the dialog opens. Once the dialog has fully closed, the attack unit is
	/// reset, the result is set to 0 with the timeout flag, and BattlePhase moves to GAME_SET.
	/// </summary>
	private IEnumerator PvpResumeTimeOutProc()
	{
		BattleDebug.LogError("Pvpバトルでのサスペンド明け時,入力制限時間を過ぎていたので敗北");
		BattleUiManager.CloseMenuUI();
		BattleUiManager.SetUiOnOff(false, false, false);
		BattleUiManager.EnableSwitch(false);
		BattleUiManager.SetCosmoGaugeEnable(0, false);
		BattlePhase.SetIsInputtablePhase(false);
		AppDialog dialog = AppDialog.CreateDialog(AppDialog.EDialogSize.eM, AppDialog.EDialogType.eOk, "pvp_resume_time_out", base.Panel2D().transform);
		dialog.SetButtonText(TextData.GetText("Battle", 22202), null);
		dialog.CloseFunction = null;
		dialog.SetData(TextData.GetText("Battle", 24200), TextData.GetText("Battle", 24201), null);
		dialog.Open();
		while (dialog.IsOpen || dialog.IsClosing)
		{
			yield return null;
		}
		BattleManager.ResetAttackUnit();
		RuntimeData.CurrentBattleResult = 0;
		RuntimeData.CurrentBattleIsTimeOut = true;
		BattlePhase.ChangePhase(BattlePhase.Type.GAME_SET);
		yield break;
	}

	/// <summary>
	/// Forwards to the main gadget, which OpenMainUI must already have created.
	/// </summary>
	public void SetCosmoSealInfo(bool myTeamIsSeal, bool opTeamIsSeal)
	{
		this.m_CtrlMain.SetCosmoSealInfo(myTeamIsSeal, opTeamIsSeal);
	}

	/// <summary>
	/// Every phase change goes through here. Moving from a WAIT_POLLING phase to NONE hides the
	/// connection indicator in both modes; everything else applies only in multiplayer. REQUEST
	/// phases show the indicator and give BattlePolling a starting value. WAIT_POLLING phases mark
	/// a poll request as in flight, and each poll response clears that mark with
	/// SetRequestInfo(false).
	/// </summary>
	private void ChangePhase(BattleScene.Phase phase)
	{
		if (phase == BattleScene.Phase.NONE && (this.m_CurrentPhase == BattleScene.Phase.READY_WAIT_POLLING || this.m_CurrentPhase == BattleScene.Phase.COMMAND_WAIT_POLLING || this.m_CurrentPhase == BattleScene.Phase.TURN_FINISH_WAIT_POLLING))
		{
			// This is the only hide in the handshake itself, so the indicator shown for a REQUEST
			// phase stays up through the WAIT phase that follows, until polling ends in NONE.
			HttpRequestManager.HideConnecting();
		}
		this.m_CurrentPhase = phase;
		if (!BattleData.multiPlay)
		{
			return;
		}
		switch (phase)
		{
		case BattleScene.Phase.READY_REQUEST:
		case BattleScene.Phase.COMMAND_REQUEST:
		case BattleScene.Phase.TURN_FINISH_REQUEST:
		{
			HttpRequestManager.ShowConnecting(IndicatorType.Small, TextData.GetText("System", 10003));
			// COMMAND_REQUEST records the remaining input time; ready and turn-finish requests
			// record 0. Example: a command sent with restTime 7 records 7.
			float lastPollingPairRequestTime = (phase != BattleScene.Phase.COMMAND_REQUEST) ? 0f : BattlePhase.restTime;
			BattlePolling.SetLastPollingPairRequestTime(lastPollingPairRequestTime);
			break;
		}
		case BattleScene.Phase.READY_WAIT_POLLING:
		case BattleScene.Phase.COMMAND_WAIT_POLLING:
		case BattleScene.Phase.TURN_FINISH_WAIT_POLLING:
			BattlePolling.SetRequestInfo(true);
			break;
		}
	}

	protected override void OnDirectStart()
	{
		base.OnDirectStart();
	}

	/// <summary>
	/// Tutorial only. The server step id combines the progress id with the turn: progressId 99 on
	/// turn 2 gives 99 + 200 = 299. The response handler ignores the reply.
	/// </summary>
	public void RequestTutorialPhase(int progressId)
	{
		if (!BattleData.isTutorial)
		{
			return;
		}
		RequestData_BattleTutorialStep requestData_BattleTutorialStep = new RequestData_BattleTutorialStep();
		requestData_BattleTutorialStep.battle_progress_id = progressId + BattlePhase.turnNum * 100;
		HttpRequestManager.Request(HttpRequestDefine.BATTLE_TUTORIAL_PHASE, requestData_BattleTutorialStep, new Action<HttpMsgPackRequest>(this.ResponseTutorialPhase));
	}

	private void ResponseTutorialPhase(HttpMsgPackRequest response)
	{
	}

	/// <summary>
	/// Waits one frame, then chooses where the init data comes from. A saved SDBattleInitData whose
	/// battle id equals the requested positive id is reused as a comeback battle; otherwise
	/// BATTLE_INIT is requested from the server. Both paths end in InitializeBattle.
	/// </summary>
	private IEnumerator RequestBattleInit(int battleId)
	{
		yield return 0;
		if (!SaveDataAccessor<SDBattleInitData>.IsLoaded)
		{
			SaveDataAccessor<SDBattleInitData>.Load();
		}
		SDBattleInitData btlInitData = SaveDataAccessor<SDBattleInitData>.Data;
		if (btlInitData.initData != null && battleId == btlInitData.initData.battle_id && 0 < battleId)
		{
			this.m_ComebackBattle = true;
			base.StartCoroutine(this.InitializeBattle(btlInitData.initData));
		}
		else
		{
			this.m_ComebackBattle = false;
			RequestData_BattleInit requestData_BattleInit = new RequestData_BattleInit();
			requestData_BattleInit.battle_id = battleId;
			HttpRequestManager.Request(HttpRequestDefine.BATTLE_INIT, requestData_BattleInit, new Action<HttpMsgPackRequest>(this.ResponseBattleInit));
		}
		yield break;
	}

	private void ResponseBattleInit(HttpMsgPackRequest response)
	{
		// On failure only a warning is logged, and InitializeBattle is not started.
		if (response.isSuccess)
		{
			ResponseData_BattleInit responseData_BattleInit = response.GetResponseData<ResponseData_BattleInit>();
			base.StartCoroutine(this.InitializeBattle(responseData_BattleInit));
		}
		else
		{
			BattleDebug.LogWarning("バトルの初期化に失敗しました。 battle_id=" + BattleData.stageID);
		}
	}

	/// <summary>
	/// Applies the init data in a fixed order. BattleData comes first because later steps read
	/// comebackOkBattle, multiPlay and battleID from it. Then constants, skills and the
	/// BattleManager teams are set up before the team unit widgets open and one frame passes. Asset
	/// loading starts at the end and runs on its own; this coroutine does not wait for it.
	/// </summary>
	private IEnumerator InitializeBattle(ResponseData_BattleInit _initData)
	{
		BattleData.Initialize(_initData);
		if (_initData.stage_data != null)
		{
			base.StartCoroutine(SoundManager.yieldGetSoundData(_initData.stage_data.bgm, SoundType.BGM, new Action<ElveVia.SoundData>(this.FinishLoadBGM)));
		}
		SDBattleInitData btlInitData = null;
		// For battles that allow coming back, the init data is saved so RequestBattleInit can
		// restore it. Saved data for another battle id is dropped and replaced. Saved data for the
		// same id is kept unchanged, including any battleData it holds.
		if (BattleData.comebackOkBattle)
		{
			bool needSave = true;
			if (SaveDataAccessor<SDBattleInitData>.IsLoaded)
			{
				btlInitData = SaveDataAccessor<SDBattleInitData>.Data;
				if (btlInitData.initData != null)
				{
					if (btlInitData.initData.battle_id != _initData.battle_id)
					{
						BattleDebug.Log("前回のバトルデータが端末内に残っていたので削除");
						btlInitData = null;
					}
					else
					{
						BattleDebug.Log("端末内に前回のバトルデータが残っていたので保存する必要はない");
						needSave = false;
					}
				}
			}
			if (needSave)
			{
				if (btlInitData == null)
				{
					btlInitData = new SDBattleInitData();
				}
				btlInitData.appVersion = ApplicationSetting.Version;
				btlInitData.initData = _initData;
				SaveDataAccessor<SDBattleInitData>.Data = btlInitData;
				SaveDataAccessor.Save(typeof(SDBattleInitData));
				BattleDebug.Log("端末内にバトルデータをセーブしました");
			}
		}
		BattleConst.Initialize(_initData.const_values);
		BattleUiManager.SetStageMissionData(_initData.stage_mission_data);
		// Reset to -1 here. TimeOutErrorProc, PvpResumeTimeOutProc and OpponentRetireProc later
		// store 0 or 1.
		RuntimeData.CurrentBattleResult = -1;
		if (_initData.vmoney_data != null)
		{
			RuntimeData.RealMoney = _initData.vmoney_data.vmoney_total;
			this.m_ReamMoneyCharge = _initData.vmoney_data.vmoney_charge;
			this.m_ReamMoneyFree = _initData.vmoney_data.vmoney_free;
		}
		BattleSpecialSkill.Initialize(_initData.special_skills, _initData.special_skill_scenes, _initData.special_skill_conditions, _initData.special_skill_targets, _initData.special_skill_effects, _initData.special_skill_params);
		this.m_BattleManager.Initialize(_initData.stage_data, _initData.my_team_unit_list, _initData.op_team_unit_list);
		this.OpenTeamUnitUI(0);
		this.OpenTeamUnitUI(1);
		yield return 0;
		// Both generators are seeded from the server's random_seed: the first directly, the second
		// from the first's first draw. BattleUtil's random count is also reset, so the same seed
		// and call order give the same draws.
		mt19937.sgenrand(_initData.random_seed);
		mt19937b.sgenrand((uint)mt19937.irand());
		BattleUtil.ResetRandomCount();
		// In single play, a saved SDBattleData with the same non-zero battle id is resumed through
		// BattleResume, and this coroutine waits for that to finish.
		if (!BattleData.multiPlay)
		{
			if (!SaveDataAccessor<SDBattleData>.IsLoaded)
			{
				SaveDataAccessor<SDBattleData>.Load();
			}
			SDBattleData btlData = SaveDataAccessor<SDBattleData>.Data;
			if (BattleData.battleID == btlData.battleId && BattleData.battleID != 0)
			{
				yield return base.StartCoroutine(BattleManager.Instance.BattleResume());
			}
		}
		// Runs only after BattleData.Initialize, because the handler set depends on multiPlay.
		this.SetSwitchFunctions(BattleData.multiPlay);
		if (0 < _initData.event_battle_retire_text_id)
		{
			BattleUiManager.SetEventRetireTextId(_initData.event_battle_retire_text_id);
		}
		BattleBall.Initialize();
		BattleCameraManager.MoveStart(0);
		// Turn-start data is passed only when the saved init data holds a battleData; otherwise
		// null is passed and the normal start path is taken.
		base.StartCoroutine(this.LoadBattleInitAssetBundle(_initData.stage_data, _initData.my_team_unit_list, _initData.op_team_unit_list, BattleConst.VOICE_RESOURCE, (btlInitData != null && btlInitData.battleData != null) ? btlInitData.battleData : null));
		yield break;
	}

	/// <summary>
	/// Chooses the handlers for the three turn events. Multiplayer sends each event to the server
	/// and then waits or polls; single play acts at once through BattleManager or starts the battle
	/// directly. The whole dictionary is replaced, so SwitchFromPvpToNpcBattle can call this again
	/// mid-battle.
	/// </summary>
	private void SetSwitchFunctions(bool _isMultiPlay)
	{
		this.m_SwitchFunc = new Dictionary<BattleScene.Ftype, Action>();
		if (_isMultiPlay)
		{
			this.m_SwitchFunc[BattleScene.Ftype.BATTLE_READY_RESPONSE] = new Action(this.RequestBattleReadyResponseMulti);
			this.m_SwitchFunc[BattleScene.Ftype.INPUT_FINISH] = new Action(this.RequestBattleCommand);
			this.m_SwitchFunc[BattleScene.Ftype.TURN_FINISH] = new Action(this.RequestBattleTurnFinish);
		}
		else
		{
			this.m_SwitchFunc[BattleScene.Ftype.BATTLE_READY_RESPONSE] = new Action(this.RequestBattleReadyResponseSingle);
			this.m_SwitchFunc[BattleScene.Ftype.INPUT_FINISH] = new Action(BattleManager.ActionStart);
			this.m_SwitchFunc[BattleScene.Ftype.TURN_FINISH] = new Action(BattleManager.TurnFinish);
		}
	}

	/// <summary>
	/// Loads everything the battle needs while PreBattle plays the intro, syncing with it through
	/// m_ReadOK and m_InstanceMode. This coroutine sets NON and starts PreBattle, sets m_ReadOK
	/// once all assets are loaded, and waits until PreBattle sets RUN. It then instantiates the
	/// loaded assets and finally sets OK, which lets PreBattle continue to the unit entrance. The
	/// connection indicator shown here stays up until that final step.
	/// </summary>
	private IEnumerator LoadBattleInitAssetBundle(BattleStageData _stageData, BattleUnitParamData[] _myTeamUnitList, BattleUnitParamData[] _opTeamUnitList, string voice_resource, SDBattleInitData.TurnStartBattleData turnStartBattleData)
	{
		HttpRequestManager.ShowConnecting(IndicatorType.Small, string.Empty);
		BattleDebug.Log("インジケータ表示");
		UnityEngine.GameObject stagePrefab = null;
		yield return base.StartCoroutine(CMNResources.yieldLoad(this, AppUtil.GetPathBattleStage(_stageData.resource), typeof(UnityEngine.GameObject), delegate(CMNResources.ReadData rd)
		{
			stagePrefab = rd.obj as UnityEngine.GameObject;
		}));
		// A missing or already created stage only logs, and loading continues.
		if (stagePrefab == null)
		{
			BattleDebug.LogError("stagePrefab == null");
		}
		else if (!BattleStageManager.CreateStagePrefab(stagePrefab))
		{
			BattleDebug.LogError("ステージは作成済みです.");
		}
		BattleDebug.Log("ステージ作成");
		UnityEngine.AnimationClip resAnim = null;
		// Both camera clips are optional and are used as instantiated copies. The loop clip goes
		// to slot 2, which PreBattle plays while loading; the start clip goes to slot 3, played
		// after loading.
		yield return base.StartCoroutine(CMNResources.yieldLoad(this, AppUtil.GetPathBattleStage(_stageData.resource) + "_Loop_Camera", typeof(UnityEngine.AnimationClip), delegate(CMNResources.ReadData rd)
		{
			resAnim = rd.obj as UnityEngine.AnimationClip;
		}));
		if (resAnim != null)
		{
			UnityEngine.AnimationClip anim = UnityEngine.Object.Instantiate(resAnim) as UnityEngine.AnimationClip;
			BattleCameraManager.SetCameraAnimation(2, anim);
		}
		resAnim = null;
		yield return base.StartCoroutine(CMNResources.yieldLoad(this, AppUtil.GetPathBattleStage(_stageData.resource) + "_Start_Camera", typeof(UnityEngine.AnimationClip), delegate(CMNResources.ReadData rd)
		{
			resAnim = rd.obj as UnityEngine.AnimationClip;
		}));
		if (resAnim != null)
		{
			UnityEngine.AnimationClip anim = UnityEngine.Object.Instantiate(resAnim) as UnityEngine.AnimationClip;
			BattleCameraManager.SetCameraAnimation(3, anim);
		}
		BattleBall.SetActive(false);
		BattleUiManager.CloseDrawer(false);
		// A returning battle restores the ball owner saved at turn start. Otherwise the owner
		// comes from BattleData, and its tens digit picks the first attacking team: 13 / 10 = team
		// 1, 3 / 10 = team 0.
		if (turnStartBattleData != null && turnStartBattleData.m_BattleReturn)
		{
			BattleBall.SetBattleStartBallOwnerShip(turnStartBattleData.m_BallOwnerUnitClogsNo);
		}
		else
		{
			int ballOwnerUnitClogsNo = BattleData.firstBallOwnerUnitNo;
			// If the first owner is not this user, 10 is added, so unit 3 becomes 13 (team 1).
			if (BattleData.firstBallOwnerUuseId != RuntimeData.UserId)
			{
				ballOwnerUnitClogsNo += 10;
			}
			BattlePhase.SetFirstAttackTeamKey(ballOwnerUnitClogsNo / 10);
			BattleBall.SetBattleStartBallOwnerShip(ballOwnerUnitClogsNo);
		}
		// Collect, wait for finalizers, then collect again, so objects released by finalizers are
		// freed in the second pass. The same sequence follows instantiation and the unit entrance.
		GC.Collect();
		GC.WaitForPendingFinalizers();
		GC.Collect();
		// Reset before PreBattle starts, so PreBattle waits for this run's loads and handshake.
		this.m_ReadOK = false;
		this.m_InstanceMode = BattleScene.EInstanceMode.NON;
		base.StartCoroutine(this.PreBattle(_stageData));
		UnityEngine.GameObject ballShadowPrefab = null;
		yield return base.StartCoroutine(CMNResources.yieldLoad(this, "Prefabs/Battle/BattleBallShadow", typeof(UnityEngine.GameObject), delegate(CMNResources.ReadData rd)
		{
			ballShadowPrefab = rd.obj as UnityEngine.GameObject;
		}));
		BattleDebug.Log("ボールの影");
		BattleUnitParamData tmpData = new BattleUnitParamData();
		UnityEngine.GameObject voiceParentObj = new UnityEngine.GameObject("voiceList");
		voiceParentObj.transform.parent = base.transform;
		BattleDebug.Log("ボイス読み込み");
		// Per-team, per-slot arrays. Index 0 is this user's team from _myTeamUnitList and index 1
		// is the opponent's, so both unit lists must hold at least 6 entries.
		UnityEngine.GameObject[,] unitPrefabList = new UnityEngine.GameObject[2, 6];
		UnityEngine.Texture2D[,] cutInTexList = new UnityEngine.Texture2D[2, 6];
		UnityEngine.Texture2D[,] cutInTex_alphaList = new UnityEngine.Texture2D[2, 6];
		UnityEngine.GameObject[,] voicePrefabList = new UnityEngine.GameObject[2, 6];
		float tmpSt = Time.realtimeSinceStartup;
		UnityEngine.GameObject gmoLoadParent = new UnityEngine.GameObject();
		gmoLoadParent.transform.parent = base.transform;
		// One BattleUnitConcurrentLoad per unit lets all twelve loads run at once. This coroutine
		// polls them every frame and copies their results out before destroying their shared
		// parent.
		BattleUnitConcurrentLoad[,] loadObj = this.CreateConcurrentLoadArray(gmoLoadParent);
		for (int ii = 0; ii < 2; ii++)
		{
			for (int jj = 0; jj < 6; jj++)
			{
				tmpData = ((ii != 0) ? _opTeamUnitList[jj] : _myTeamUnitList[jj]);
				BattleUnit unit = BattleManager.GetUnit(ii, jj);
				loadObj[ii, jj].StartLoad(tmpData, unit);
			}
		}
		while (!this.IsLoadComplete(loadObj))
		{
			yield return 1;
		}
		for (int ii = 0; ii < 2; ii++)
		{
			for (int jj = 0; jj < 6; jj++)
			{
				unitPrefabList[ii, jj] = loadObj[ii, jj].UnitPrefab;
				cutInTexList[ii, jj] = loadObj[ii, jj].CutInTex;
				cutInTex_alphaList[ii, jj] = loadObj[ii, jj].CutInTexAlpha;
				voicePrefabList[ii, jj] = loadObj[ii, jj].VoicePrefab;
			}
		}
		UnityEngine.Object.Destroy(gmoLoadParent);
		BattleDebug.Log("load Chara " + (Time.realtimeSinceStartup - tmpSt));
		UnityEngine.GameObject shadowPrefab = null;
		yield return base.StartCoroutine(CMNResources.yieldLoad(this, "Prefabs/Battle/BattleUnitShadow", typeof(UnityEngine.GameObject), delegate(CMNResources.ReadData rd)
		{
			shadowPrefab = rd.obj as UnityEngine.GameObject;
		}));
		// The AI file name comes from the opponent's user data at index 1.
		yield return base.StartCoroutine(this.ReadAI(BattleData.userDatas[1].ai_resource));
		UnityEngine.GameObject battleVoicePrefab = null;
		yield return base.StartCoroutine(CMNResources.yieldLoad(this, "Sounds/VOICE/Battle/" + voice_resource, typeof(UnityEngine.GameObject), delegate(CMNResources.ReadData rd)
		{
			battleVoicePrefab = rd.obj as UnityEngine.GameObject;
		}));
		// Tells PreBattle that loading is done. Instantiation still waits until PreBattle has also
		// spent its minimum time and set RUN.
		this.m_ReadOK = true;
		while (this.m_InstanceMode == BattleScene.EInstanceMode.NON)
		{
			yield return 0;
		}
		// The ball shadow is instantiated and handed to BattleBall but kept hidden.
		if (ballShadowPrefab != null)
		{
			ballShadowPrefab = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(ballShadowPrefab);
			if (ballShadowPrefab != null)
			{
				BattleBall.SetShadow(ballShadowPrefab, base.transform);
				ballShadowPrefab.SetActive(false);
			}
			else
			{
				BattleDebug.LogError("1ballShadowPrefab == null");
			}
		}
		else
		{
			BattleDebug.LogError("2ballShadowPrefab == null");
		}
		for (int ii = 0; ii < 2; ii++)
		{
			for (int jj = 0; jj < 6; jj++)
			{
				BattleUnit unit = BattleManager.GetUnit(ii, jj);
				// Absent units get no model, cut-in, shadow or voice. Each model is created
				// hidden, and PreBattle activates it during the entrance. Missing cut-in textures
				// or voices only log and leave those parts null.
				if (!unit.absent)
				{
					if (!unit.CreateUnitPrefab(unitPrefabList[ii, jj], BattleData.userDatas[ii].color))
					{
						BattleDebug.LogError("キャラは作成済みです.");
					}
					unit.gameObject.SetActive(false);
					UnityEngine.Texture2D cutInTex = null;
					if (cutInTexList[ii, jj] != null)
					{
						cutInTex = (UnityEngine.Texture2D)UnityEngine.Object.Instantiate(cutInTexList[ii, jj]);
					}
					else
					{
						BattleDebug.LogError(string.Concat(new object[]
						{
							"カットインテクスチャがありません。Unit[",
							ii,
							",",
							jj,
							"]"
						}));
					}
					UnityEngine.Texture2D cutInTex_Alpha = null;
					if (cutInTex_alphaList[ii, jj] != null)
					{
						cutInTex_Alpha = (UnityEngine.Texture2D)UnityEngine.Object.Instantiate(cutInTex_alphaList[ii, jj]);
					}
					else
					{
						BattleDebug.LogError(string.Concat(new object[]
						{
							"カットインテクスチャのアルファファイルがありません。Unit[",
							ii,
							",",
							jj,
							"]"
						}));
					}
					unit.SetCutIntexture(cutInTex, cutInTex_Alpha);
					UnityEngine.GameObject shadowObj = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(shadowPrefab);
					unit.SetShadow(shadowObj, unit.unitPosTf);
					if (voicePrefabList[ii, jj] != null)
					{
						UnityEngine.GameObject charaVoiceObj = CMNUtil.InstantiatePrefub(voicePrefabList[ii, jj], tmpData.voice_resource, voiceParentObj.transform);
						if (charaVoiceObj != null)
						{
							unit.SetVoiceList(charaVoiceObj.GetComponent<CharaVoiceList>());
						}
					}
					else
					{
						BattleDebug.LogError(string.Concat(new object[]
						{
							"キャラのボイスファイルがありません。Unit[",
							ii,
							",",
							jj,
							"]"
						}));
					}
				}
			}
		}
		if (battleVoicePrefab != null)
		{
			UnityEngine.GameObject battleVoiceObj = CMNUtil.InstantiatePrefub(battleVoicePrefab, voice_resource, voiceParentObj.transform);
			if (battleVoiceObj != null)
			{
				BattleManager.SetVoiceList(battleVoiceObj.GetComponent<BattleVoiceList>());
			}
		}
		else
		{
			BattleDebug.LogError("バトルのボイスファイルがありません");
		}
		// Final battle setup runs only after all units exist: drop timing, idle motions, input,
		// hidden UI, battle-start properties and max HP.
		BattleManager.SetDropTimeInfo();
		BattlePhase.SetIdleMotions();
		BattleInput.Initialize();
		BattleUiManager.SetUiOnOff(false, false, false);
		BattleManager.CreatePropertyList(FightingSpiritActivateTiming.BATTLE_START, null, false, false);
		BattleManager.RunPropertyMaxHp();
		// Cleared first so a fresh start carries no turn-start data. It is set again only for a
		// returning battle, and PreBattle reads it to skip units that were removed when the save
		// was made.
		BattleManager.turnStartBattleData = null;
		if (turnStartBattleData != null && turnStartBattleData.m_BattleReturn)
		{
			BattleManager.turnStartBattleData = turnStartBattleData;
			this.m_BattleManager.BattleReturnInit(turnStartBattleData);
		}
		HttpRequestManager.HideConnecting();
		GC.Collect();
		GC.WaitForPendingFinalizers();
		GC.Collect();
		// Releases PreBattle from its RUN wait.
		this.m_InstanceMode = BattleScene.EInstanceMode.OK;
		yield break;
	}

	/// <summary>
	/// Creates the 2×6 loaders, each on its own child of parentGmo, so destroying parentGmo removes
	/// all of them.
	/// </summary>
	private BattleUnitConcurrentLoad[,] CreateConcurrentLoadArray(UnityEngine.GameObject parentGmo)
	{
		BattleUnitConcurrentLoad[,] array = new BattleUnitConcurrentLoad[2, 6];
		for (int i = 0; i < 2; i++)
		{
			for (int j = 0; j < 6; j++)
			{
				UnityEngine.GameObject gameObject = new UnityEngine.GameObject();
				gameObject.transform.parent = parentGmo.transform;
				BattleUnitConcurrentLoad battleUnitConcurrentLoad = gameObject.AddComponent<BattleUnitConcurrentLoad>();
				array[i, j] = battleUnitConcurrentLoad;
			}
		}
		return array;
	}

	/// <summary>
	/// True only when all twelve loaders report IsCompleteLoad; returns false at the first one
	/// still loading.
	/// </summary>
	private bool IsLoadComplete(BattleUnitConcurrentLoad[,] loadArray)
	{
		for (int i = 0; i < 2; i++)
		{
			for (int j = 0; j < 6; j++)
			{
				if (!loadArray[i, j].IsCompleteLoad)
				{
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Intro half of the load handshake. It plays the loop camera and the crowd loop and runs
	/// AfterStart. It then waits for m_ReadOK and for at least APPEARANCE_LOAD_MIN_TIME after
	/// AfterStart finished, sets RUN, and waits until the loader sets OK. Only then does it switch
	/// camera, pause for APPEARANCE_LOAD_OK_NEXT_TIME and bring the units in one by one.
	/// </summary>
	public IEnumerator PreBattle(BattleStageData _stageData)
	{
		BattleCameraManager.PlayCamera(2, UnityEngine.Vector3.zero);
		SoundObject gayaLoopSe = SEPlayer.Play("se_066_battle_gaya_loop", 1f, 1f, true);
		yield return base.StartCoroutine(this.AfterStart());
		float tm = Time.time;
		while (!this.m_ReadOK)
		{
			yield return 0;
		}
		// Example: AfterStart ends at time 10 and loading ends at 11; with the default 4 the wait
		// lasts until 14. Time.time is scaled time, so this wait does not advance while timeScale
		// is 0.
		while (Time.time < tm + this.APPEARANCE_LOAD_MIN_TIME)
		{
			yield return 0;
		}
		// RUN tells LoadBattleInitAssetBundle to instantiate; it sets OK when done, which ends
		// this wait.
		this.m_InstanceMode = BattleScene.EInstanceMode.RUN;
		while (this.m_InstanceMode == BattleScene.EInstanceMode.RUN)
		{
			yield return 0;
		}
		BattleCameraManager.PlayCamera(3, UnityEngine.Vector3.zero);
		yield return new WaitForSeconds(this.APPEARANCE_LOAD_OK_NEXT_TIME);
		for (int ii = 0; ii < 2; ii++)
		{
			for (int jj = 0; jj < 6; jj++)
			{
				BattleUnit unit = BattleManager.GetUnit(ii, jj);
				if (!unit.removed)
				{
					if (!unit.absent)
					{
						// A unit enters only if it is not removed, not absent, and not marked
						// removed in saved turn-start data for the same team and slot. A null at
						// any level of that saved data counts as not removed.
						if (BattleManager.turnStartBattleData == null || BattleManager.turnStartBattleData.m_TeamData == null || BattleManager.turnStartBattleData.m_TeamData[ii].m_UnitData == null || !BattleManager.turnStartBattleData.m_TeamData[ii].m_UnitData[jj].m_Removed)
						{
							SEPlayer.PlayOneShot("se_sp_028_support_reset", 1f, 1f);
							// The jump spans twice APPEARANCE_JUMP_FRAME (24 frames by default)
							// and peaks at APPEARANCE_JUMP_POSY, where the respawn effect is
							// placed. Each unit that enters adds APPEARANCE_NEXT_UNIT_WAIT; each
							// team, whether or not any unit entered, adds
							// APPEARANCE_NEXT_TEAM_WAIT.
							unit.SetJumpInfo(BattleTime.currentBattleFrame, 0, 0, this.APPEARANCE_JUMP_FRAME * 2, this.APPEARANCE_JUMP_POSY, AerialStatus.JUMP_PREPARE, this.APPEARANCE_JUMP_FRAME);
							unit.gameObject.SetActive(true);
							CMNBehaviour<BattleManager>.Instance.PlayEffect("ef_btl_respawn00", null, new Vector3(unit.unitPosition.x, unit.unitPosition.y + this.APPEARANCE_JUMP_POSY, unit.unitPosition.z), Quaternion.identity, 0f);
							yield return new WaitForSeconds(this.APPEARANCE_NEXT_UNIT_WAIT);
						}
					}
				}
			}
			yield return new WaitForSeconds(this.APPEARANCE_NEXT_TEAM_WAIT);
		}
		// After both teams: the ball is shown, the main UI and drawer open, start possession is
		// given, and the crowd loop fades out over 0.5. WaitFadeIn then sends the ready request.
		BattleBall.SetActive(true);
		this.m_CtrlMain.Open();
		BattleUiManager.OpenDrawer();
		BattleBall.BattleStartBallPoccess();
		GC.Collect();
		GC.WaitForPendingFinalizers();
		GC.Collect();
		if (gayaLoopSe != null)
		{
			gayaLoopSe.FadeOut(0.5f, null);
		}
		base.StartCoroutine(this.WaitFadeIn());
        yield break;
	}

	/// <summary>
	/// Loads an AI definition and passes it to BattleManager.SetAI. A null name, a missing
	/// download, a file that reads as null, or a NullReferenceException while reading only logs,
	/// and SetAI is not called.
	/// </summary>
	public IEnumerator ReadAI(string ai_resource)
	{
		if (ai_resource == null)
		{
			BattleDebug.Log("AIファイルが指定されていません、defaultで動作させます。");
		}
		else
		{
			AIReader aiReader = new AIReader();
            yield return base.StartCoroutine(FileAccessor.DownloadFile(this, "AI/" + ai_resource, "bytes", 0));
			if (FileAccessor.GetDataBytes() != null)
			{
				try
				{
					AIInfo aiData = aiReader.ReadAI(FileAccessor.GetDataBytes());
					if (aiData == null)
					{
						BattleDebug.Log("AIファイルではありません。 : " + ai_resource);
					}
					else
					{
						BattleManager.SetAI(aiData);
					}
				}
				catch (NullReferenceException)
				{
					BattleDebug.Log("AIファイルの解凍に失敗しました。zip形式のファイルではありません。 : " + ai_resource);
				}
			}
			else
			{
				BattleDebug.Log("AIファイルがありません、defaultで動作させます。 : " + ai_resource);
			}
		}
        yield break;
	}

	/// <summary>
	/// Tutorial battles first attach the tutorial arrow. A single-play battle resumed from save
	/// waits one extra frame before RequestBattleReady, which only sends while m_CurrentPhase is
	/// NONE.
	/// </summary>
	private IEnumerator WaitFadeIn()
	{
		if (BattleData.isTutorial)
		{
			LinkPrefab linkPrefab = this.GetLinkPrefab("TutorialArrow");
			if (linkPrefab != null)
			{
				UnityEngine.GameObject obj = linkPrefab.Create();
				TutorialBattle.SetTutorialArrow(obj.transform);
			}
			else
			{
				BattleDebug.LogError("PrefabName.TutorialArrowがありません.");
			}
		}
		SDBattleData btlData = SaveDataAccessor<SDBattleData>.Data;
		if (!BattleData.multiPlay && BattleData.battleID == btlData.battleId && BattleData.battleID != 0)
		{
			yield return null;
		}
		this.RequestBattleReady();
		yield break;
	}

	/// <summary>
	/// Shared failure exit for ready and continue errors. Once the dialog has fully closed, it
	/// deletes the saved init data and clears CurrentBattleId, so a later battle start will not
	/// restore this battle. It then stops sound and recording and returns to Home.
	/// </summary>
	private IEnumerator BattleReadyResponseErrorDialog()
	{
		this.m_ReadyErrorDialog = AppDialog.CreateDialog(AppDialog.EDialogSize.eM, AppDialog.EDialogType.eClose, "battle_ready_error_window", base.Panel2D().transform);
		this.m_ReadyErrorDialog.ButtonFunction = new Action<int>(this.BattleReadyResponseErrorButton);
		this.m_ReadyErrorDialog.SetButtonText(TextData.GetText("Battle", 24312), null);
		string[] texts = new string[]
		{
			TextData.GetText("Battle", 24310),
			TextData.GetText("Battle", 24311)
		};
		this.m_ReadyErrorDialog.SetData(texts[0], texts[1], null);
		SEPlayer.PlayOneShot("se_062_warning", 1f, 1f);
		this.m_ReadyErrorDialog.Open();
		while (this.m_ReadyErrorDialog.IsOpen || this.m_ReadyErrorDialog.IsClosing)
		{
			yield return null;
		}
		SaveDataAccessor<SDBattleInitData>.Delete();
		RuntimeData.CurrentBattleId = 0;
		BattlePhase.ChangePhase(BattlePhase.Type.NOW_CHANGING_SCENE);
		SoundPlayer.BgmVolume = 1f * BattleManager.defaultBgmVolume;
		BattleManager.StopBgm();
		SoundPlayer.StopBgm(1f);
		SEPlayer.StopAll();
		LobiManager.RecStop();
		base.ChangeScene("Home", null, true, true);
		yield break;
	}

	/// <summary>
	/// Closes the error dialog when its button is pressed; BattleReadyResponseErrorDialog sees the
	/// close and continues.
	/// </summary>
	private void BattleReadyResponseErrorButton(int result)
	{
		if (this.m_ReadyErrorDialog == null)
		{
			BattleDebug.LogError("this.m_ReadyErrorDialog == null なのに BattleReadyResponseErrorButton が呼ばれました.");
			return;
		}
		this.m_ReadyErrorDialog.Close(false);
	}

	/// <summary>
	/// Sent only from NONE. It moves to READY_REQUEST, which shows the indicator in multiplayer.
	/// </summary>
	private void RequestBattleReady()
	{
		if (!this.CheckServerConnection(BattleScene.Phase.NONE))
		{
			return;
		}
		RequestData_BattleReady requestData_BattleReady = new RequestData_BattleReady();
		requestData_BattleReady.battle_id = BattleData.battleID;
		this.ChangePhase(BattleScene.Phase.READY_REQUEST);
		HttpRequestManager.Request(HttpRequestDefine.BATTLE_READY, requestData_BattleReady, new Action<HttpMsgPackRequest>(this.ResponseBattleReady));
	}

	/// <summary>
	/// A failed request, or a response without isSuccess, opens the error dialog. Otherwise, in
	/// master mode, a drop in game money is tracked, and money and stamina are updated. The
	/// continue count is checked: PARAM_RESET_BATTLE_START restarts the battle first,
	/// INVALID_BATTLE opens the error dialog. The ready-response handler then starts the battle in
	/// single play or enters READY_WAIT to poll in multiplayer.
	/// </summary>
	private void ResponseBattleReady(HttpMsgPackRequest response)
	{
		if (!response.isSuccess)
		{
			base.StartCoroutine(this.BattleReadyResponseErrorDialog());
			return;
		}
		ResponseData_BattleReady responseData_BattleReady = response.GetResponseData<ResponseData_BattleReady>();
		if (responseData_BattleReady != null && responseData_BattleReady.isSuccess)
		{
			if (CMNBehaviour<AppSystem>.Instance != null && CMNBehaviour<AppSystem>.Instance.CheckMasterMode())
			{
				int gameMoney = RuntimeData.GameMoney;
				if (gameMoney > responseData_BattleReady.game_money)
				{
					MetapsAnalyticsScript.TrackSpend("gameMoney", "Boost", gameMoney - responseData_BattleReady.game_money);
				}
			}
		}
		else
		{
			base.StartCoroutine(this.BattleReadyResponseErrorDialog());
			return;
		}
		if (responseData_BattleReady.vmoney_data != null)
		{
			RuntimeData.RealMoney = responseData_BattleReady.vmoney_data.vmoney_total;
			this.m_ReamMoneyCharge = responseData_BattleReady.vmoney_data.vmoney_charge;
			this.m_ReamMoneyFree = responseData_BattleReady.vmoney_data.vmoney_free;
		}
		if (responseData_BattleReady.stamina_data != null)
		{
			RuntimeData.Stamina = responseData_BattleReady.stamina_data;
		}
		switch (BattleManager.CheckBattleReadyContinueNum(responseData_BattleReady.continue_num))
		{
		case Battle.ContinueNumCheckResult.BATTLE_START_OK:
			break;
		case Battle.ContinueNumCheckResult.PARAM_RESET_BATTLE_START:
			this.m_BattleManager.ContinueBattleRestart();
			break;
		case Battle.ContinueNumCheckResult.INVALID_BATTLE:
			base.StartCoroutine(this.BattleReadyResponseErrorDialog());
			return;
		}
		// Only logs if the phase is no longer READY_REQUEST; the handler runs either way.
		this.CheckServerConnection(BattleScene.Phase.READY_REQUEST);
		this.m_SwitchFunc[BattleScene.Ftype.BATTLE_READY_RESPONSE]();
	}

	private void RequestBattleReadyResponseMulti()
	{
		// Multiplayer cannot start yet; READY_WAIT makes Update poll until the opponent is ready.
		this.ChangePhase(BattleScene.Phase.READY_WAIT);
	}

	private void RequestBattleReadyResponseSingle()
	{
		// Single play has no opponent to wait for, so the battle starts right after the ready
		// response.
		this.ChangePhase(BattleScene.Phase.NONE);
		BattleManager.BattleStartDirection();
	}

	/// <summary>
	/// Polls for the opponent being ready, only from READY_WAIT. It moves to READY_WAIT_POLLING so
	/// Update stops polling until the reply arrives.
	/// </summary>
	private void RequestBattleWaitReadyPolling()
	{
		if (!this.CheckServerConnection(BattleScene.Phase.READY_WAIT))
		{
			return;
		}
		RequestData_BattleWaitReadyPolling requestData_BattleWaitReadyPolling = new RequestData_BattleWaitReadyPolling();
		requestData_BattleWaitReadyPolling.battle_id = BattleData.battleID;
		this.ChangePhase(BattleScene.Phase.READY_WAIT_POLLING);
		HttpRequestManager.Request(HttpRequestDefine.BATTLE_WAIT_READY_POLLING, requestData_BattleWaitReadyPolling, new Action<HttpMsgPackRequest>(this.ResponseBattleWaitReadyPolling));
	}

	private void ResponseBattleWaitReadyPolling(HttpMsgPackRequest response)
	{
		// Clears BattlePolling's in-flight flag before anything else. A failed request then
		// returns with the phase left unchanged.
		BattlePolling.SetRequestInfo(false);
		if (!response.isSuccess)
		{
			return;
		}
		ResponseData_BattleWaitReadyPolling responseData_BattleWaitReadyPolling = response.GetResponseData<ResponseData_BattleWaitReadyPolling>();
		this.CheckServerConnection(BattleScene.Phase.READY_WAIT_POLLING);
		// is_start begins the battle; otherwise the phase goes back to READY_WAIT and Update polls
		// again.
		if (responseData_BattleWaitReadyPolling.is_start)
		{
			this.ChangePhase(BattleScene.Phase.NONE);
			BattleManager.BattleStartDirection();
		}
		else
		{
			this.ChangePhase(BattleScene.Phase.READY_WAIT);
		}
	}

	/// <summary>
	/// Polls for both commands, only from COMMAND_WAIT, moving to COMMAND_WAIT_POLLING while the
	/// request is in flight.
	/// </summary>
	private void RequestBattleWaitCommandPolling()
	{
		if (!this.CheckServerConnection(BattleScene.Phase.COMMAND_WAIT))
		{
			return;
		}
		RequestData_BattleWaitCommandPolling requestData_BattleWaitCommandPolling = new RequestData_BattleWaitCommandPolling();
		requestData_BattleWaitCommandPolling.battle_id = BattleData.battleID;
		this.ChangePhase(BattleScene.Phase.COMMAND_WAIT_POLLING);
		HttpRequestManager.Request(HttpRequestDefine.BATTLE_WAIT_COMMAND_POLLING, requestData_BattleWaitCommandPolling, new Action<HttpMsgPackRequest>(this.ResponseBattleWaitCommandPolling));
	}

	/// <summary>
	/// Handles a command poll. An opponent exit ends the battle through NotifyOpponentExit. When
	/// both commands are present, they are stored with this user's as team 0 and the opponent's as
	/// team 1, then ActionStart runs. Otherwise the phase returns to COMMAND_WAIT to poll again.
	/// </summary>
	private void ResponseBattleWaitCommandPolling(HttpMsgPackRequest response)
	{
		BattlePolling.SetRequestInfo(false);
		if (!response.isSuccess)
		{
			return;
		}
		ResponseData_BattleWaitCommandPolling responseData_BattleWaitCommandPolling = response.GetResponseData<ResponseData_BattleWaitCommandPolling>();
		this.CheckServerConnection(BattleScene.Phase.COMMAND_WAIT_POLLING);
		if (responseData_BattleWaitCommandPolling.op_exited)
		{
			this.ChangePhase(BattleScene.Phase.NONE);
			this.NotifyOpponentExit(responseData_BattleWaitCommandPolling.op_result);
			return;
		}
		if (responseData_BattleWaitCommandPolling.get_data)
		{
			// commands is not ordered by side, so num is the index of this user's command.
			// Example: commands[0] belongs to the opponent, so num = 1 and the opponent's entry is
			// commands[1 - num] = commands[0].
			int num = (responseData_BattleWaitCommandPolling.commands[0].user_id != RuntimeData.UserId) ? 1 : 0;
			// Repeated input timeouts end the battle here instead of running the turn.
			if (this.BattleCommandInputTimeOutCountCheck(num, responseData_BattleWaitCommandPolling.commands))
			{
				return;
			}
			// The opponent's turn-start fighting spirit is applied to team 1 before the commands
			// are stored.
			BattleUiManager.PreserveChangeFightingSpirit(1, responseData_BattleWaitCommandPolling.commands[1 - num].turn_start_fs_for_op, 0f, CosmoChangeType.LIMIT_OVER_SET);
			if (!BattleManager.SetBattleCommand(0, responseData_BattleWaitCommandPolling.commands[num]))
			{
				BattleDebug.LogError("TODO レスポンスで受け取った自分のコマンドがおかしい.");
				return;
			}
			if (!BattleManager.SetBattleCommand(1, responseData_BattleWaitCommandPolling.commands[1 - num]))
			{
				BattleDebug.LogError("TODO レスポンスデータの中身に不備が有った場合の処理.");
				return;
			}
			this.ChangePhase(BattleScene.Phase.NONE);
			BattleManager.ActionStart();
		}
		else
		{
			this.ChangePhase(BattleScene.Phase.COMMAND_WAIT);
		}
	}

	/// <summary>
	/// Counts input timeouts per side: index 0 when this user's command has input_time_out set,
	/// index 1 when the opponent's does. When a side reaches 4, own timeouts end in TimeOutError
	/// and opponent timeouts in NotifyOpponentExit(3), which OpponentRetireProc maps to result 1;
	/// both return true. The timeouts need not be consecutive; apart from Start creating the array,
	/// nothing in this class resets the counts.
	/// </summary>
	private bool BattleCommandInputTimeOutCountCheck(int myCommandKey, BattleCommand[] battleCommands)
	{
		if (!BattleData.multiPlay)
		{
			CMNDebug.LogError("PVPではないのにBattleCommandInputTimeOutCountCheckが呼ばれました.");
			return false;
		}
		for (int i = 0; i < 2; i++)
		{
			// Picks the side for this pass: i = 0 tests this user's command, i = 1 the opponent's.
			if ((i != 0 || battleCommands[myCommandKey].input_time_out) && (i != 1 || battleCommands[1 - myCommandKey].input_time_out))
			{
				this.m_InputTimeOutCount[i]++;
				if (4 <= this.m_InputTimeOutCount[i])
				{
					switch (i)
					{
					case 0:
						this.ChangePhase(BattleScene.Phase.NONE);
						this.TimeOutError();
						return true;
					case 1:
						this.ChangePhase(BattleScene.Phase.NONE);
						this.NotifyOpponentExit(3);
						return true;
					default:
						continue;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// The turn-finish poll sends the turn number as well as the battle id, only from
	/// TURN_FINISH_WAIT.
	/// </summary>
	private void RequestBattleWaitTurnFinishPolling()
	{
		if (!this.CheckServerConnection(BattleScene.Phase.TURN_FINISH_WAIT))
		{
			return;
		}
		RequestData_BattleWaitTurnFinishPolling requestData_BattleWaitTurnFinishPolling = new RequestData_BattleWaitTurnFinishPolling();
		requestData_BattleWaitTurnFinishPolling.battle_id = BattleData.battleID;
		requestData_BattleWaitTurnFinishPolling.turn_num = BattlePhase.turnNum;
		this.ChangePhase(BattleScene.Phase.TURN_FINISH_WAIT_POLLING);
		HttpRequestManager.Request(HttpRequestDefine.BATTLE_WAIT_TURN_FINISH_POLLING, requestData_BattleWaitTurnFinishPolling, new Action<HttpMsgPackRequest>(this.ResponseBattleWaitTurnFinishPolling));
	}

	private void ResponseBattleWaitTurnFinishPolling(HttpMsgPackRequest response)
	{
		// Clears the in-flight flag first; a failed request then leaves the phase unchanged.
		BattlePolling.SetRequestInfo(false);
		if (!response.isSuccess)
		{
			return;
		}
		ResponseData_BattleWaitTurnFinishPolling responseData_BattleWaitTurnFinishPolling = response.GetResponseData<ResponseData_BattleWaitTurnFinishPolling>();
		this.CheckServerConnection(BattleScene.Phase.TURN_FINISH_WAIT_POLLING);
		// An opponent exit takes priority over turn_finished; if neither is set, the phase goes
		// back to TURN_FINISH_WAIT to poll again.
		if (responseData_BattleWaitTurnFinishPolling.op_exited)
		{
			this.ChangePhase(BattleScene.Phase.NONE);
			this.NotifyOpponentExit(responseData_BattleWaitTurnFinishPolling.op_result);
		}
		else if (responseData_BattleWaitTurnFinishPolling.turn_finished)
		{
			this.ChangePhase(BattleScene.Phase.NONE);
			BattleManager.TurnFinish();
		}
		else
		{
			this.ChangePhase(BattleScene.Phase.TURN_FINISH_WAIT);
		}
	}

	/// <summary>
	/// Multiplayer INPUT_FINISH handler. It sends this user's reserved command for the current
	/// turn, only from NONE and while input is open, and hides the UI first. The reply moves to
	/// COMMAND_WAIT, where polling collects both commands.
	/// </summary>
	private void RequestBattleCommand()
	{
		if (!this.CheckServerConnection(BattleScene.Phase.NONE) || !BattlePhase.IsInputtablePhase)
		{
			BattleDebug.Log("リクエストできませんでした.");
			return;
		}
		BattleUiManager.SetUiOnOff(false, false, false);
		RequestData_BattleCommand requestData_BattleCommand = new RequestData_BattleCommand();
		requestData_BattleCommand.battle_id = BattleData.battleID;
		requestData_BattleCommand.command = BattleManager.GetReservationCommand(0);
		requestData_BattleCommand.turn_num = BattlePhase.turnNum;
		this.ChangePhase(BattleScene.Phase.COMMAND_REQUEST);
		HttpRequestManager.Request(HttpRequestDefine.BATTLE_COMMAND, requestData_BattleCommand, new Action<HttpMsgPackRequest>(this.ResponseBattleCommand));
	}

	private void ResponseBattleCommand(HttpMsgPackRequest response)
	{
		if (!response.isSuccess)
		{
			return;
		}
		this.CheckServerConnection(BattleScene.Phase.COMMAND_REQUEST);
		this.ChangePhase(BattleScene.Phase.COMMAND_WAIT);
	}

	/// <summary>
	/// Multiplayer TURN_FINISH handler, only from NONE; the reply moves to TURN_FINISH_WAIT for
	/// polling.
	/// </summary>
	private void RequestBattleTurnFinish()
	{
		if (!this.CheckServerConnection(BattleScene.Phase.NONE))
		{
			return;
		}
		RequestData_BattleTurnFinish requestData_BattleTurnFinish = new RequestData_BattleTurnFinish();
		requestData_BattleTurnFinish.battle_id = BattleData.battleID;
		requestData_BattleTurnFinish.turn_num = BattlePhase.turnNum;
		this.ChangePhase(BattleScene.Phase.TURN_FINISH_REQUEST);
		HttpRequestManager.Request(HttpRequestDefine.BATTLE_TURN_FINISH, requestData_BattleTurnFinish, new Action<HttpMsgPackRequest>(this.ResponseBattleTurnFinish));
	}

	private void ResponseBattleTurnFinish(HttpMsgPackRequest response)
	{
		if (!response.isSuccess)
		{
			return;
		}
		this.CheckServerConnection(BattleScene.Phase.TURN_FINISH_REQUEST);
		this.ChangePhase(BattleScene.Phase.TURN_FINISH_WAIT);
	}

	/// <summary>
	/// Requests a paid continue, only from NONE.
	/// </summary>
	public void RequestBattleContinue()
	{
		if (!this.CheckServerConnection(BattleScene.Phase.NONE))
		{
			return;
		}
		RequestData_BattleContinue requestData_BattleContinue = new RequestData_BattleContinue();
		requestData_BattleContinue.battle_id = BattleData.battleID;
		this.ChangePhase(BattleScene.Phase.CONTINUE_REQUEST);
		HttpRequestManager.Request(HttpRequestDefine.BATTLE_CONTINUE, requestData_BattleContinue, new Action<HttpMsgPackRequest>(this.ResponseBattleContinue));
	}

	/// <summary>
	/// Returns to NONE before checking the result. A failed request, isSuccess false, missing money
	/// data or invalud_battle opens the error dialog. Otherwise money is updated and, in master
	/// mode, any drop in RealMoney is tracked. vmoney_shortage sends the player back into the
	/// continue process; otherwise the battle restarts at BATTLE_START.
	/// </summary>
	private void ResponseBattleContinue(HttpMsgPackRequest response)
	{
		this.CheckServerConnection(BattleScene.Phase.CONTINUE_REQUEST);
		this.ChangePhase(BattleScene.Phase.NONE);
		if (!response.isSuccess)
		{
			base.StartCoroutine(this.BattleReadyResponseErrorDialog());
			return;
		}
		ResponseData_BattleContinue responseData_BattleContinue = response.GetResponseData<ResponseData_BattleContinue>();
		if (!responseData_BattleContinue.isSuccess || responseData_BattleContinue.vmoney_data == null || responseData_BattleContinue.invalud_battle)
		{
			base.StartCoroutine(this.BattleReadyResponseErrorDialog());
			return;
		}
		// Captured before the update so the spend can be tracked: 50 before and 40 after tracks a
		// spend of 10.
		int realMoney = RuntimeData.RealMoney;
		if (responseData_BattleContinue.vmoney_data != null)
		{
			RuntimeData.RealMoney = responseData_BattleContinue.vmoney_data.vmoney_total;
			this.m_ReamMoneyCharge = responseData_BattleContinue.vmoney_data.vmoney_charge;
			this.m_ReamMoneyFree = responseData_BattleContinue.vmoney_data.vmoney_free;
		}
		if (CMNBehaviour<AppSystem>.Instance != null && CMNBehaviour<AppSystem>.Instance.CheckMasterMode() && realMoney > RuntimeData.RealMoney)
		{
			MetapsAnalyticsScript.TrackSpend("crystal", "Continue", realMoney - RuntimeData.RealMoney);
		}
		if (responseData_BattleContinue.vmoney_shortage)
		{
			BattleManager.StartContinueProccess();
		}
		else
		{
			this.m_BattleManager.ContinueBattleRestart();
			BattlePhase.ChangePhase(BattlePhase.Type.BATTLE_START);
		}
	}

	private void TimeOutError()
	{
		base.StartCoroutine(this.TimeOutErrorProc());
	}

	/// <summary>
	/// Exit for this user's input timeout: a dialog, then result 0 with the timeout flag and
	/// GAME_SET once the dialog has closed.
	/// </summary>
	private IEnumerator TimeOutErrorProc()
	{
		BattleUiManager.CloseMenuUI();
		AppDialog dialog = AppDialog.CreateDialog(AppDialog.EDialogSize.eM, AppDialog.EDialogType.eOk, "time_out_error", base.Panel2D().transform);
		dialog.SetButtonText(TextData.GetText("Battle", 22202), null);
		dialog.CloseFunction = null;
		dialog.SetData(TextData.GetText("Battle", 24211), TextData.GetText("Battle", 24212), TextData.GetText("Battle", 24213), null);
		dialog.Open();
		while (dialog.IsOpen || dialog.IsClosing)
		{
			yield return null;
		}
		RuntimeData.CurrentBattleResult = 0;
		RuntimeData.CurrentBattleIsTimeOut = true;
		BattlePhase.ChangePhase(BattlePhase.Type.GAME_SET);
		yield break;
	}

	public void NotifyOpponentExit(int opponentResult)
	{
		base.StartCoroutine(this.OpponentRetireProc(opponentResult));
	}

	/// <summary>
	/// Freezes battle time and the ball, then maps the opponent's result to this user's: 0 and 3
	/// give 1, 1 gives 0, and any other value logs and gives 0. The message text is the same in
	/// every case. BattleData.opExited and GAME_SET are set only after the dialog has closed.
	/// </summary>
	private IEnumerator OpponentRetireProc(int opponentResult)
	{
		this.ChangePhase(BattleScene.Phase.NONE);
		BattleTime.pause = true;
		BattleBall.ChangeBallState(BallState.Null);
		string msg = string.Empty;
		int opResult = opponentResult;
		int myResult = -1;
		switch (opResult)
		{
		case 1:
			msg = TextData.GetText("Battle", 22201);
			myResult = 0;
			break;
		case 3:
			msg = TextData.GetText("Battle", 22201);
			myResult = 1;
			break;
		default:
			BattleDebug.LogError("opResult: " + opResult);
			msg = TextData.GetText("Battle", 22201);
			myResult = 0;
			break;
		case 0:
			msg = TextData.GetText("Battle", 22201);
			myResult = 1;
			break;
		}
		RuntimeData.CurrentBattleResult = myResult;
		BattleUiManager.CloseMenuUI();
		AppDialog dialog = AppDialog.CreateDialog(AppDialog.EDialogSize.eM, AppDialog.EDialogType.eClose, "op_user_retire", base.Panel2D().transform);
		dialog.SetButtonText(TextData.GetText("Battle", 22202), null);
		dialog.CloseFunction = null;
		dialog.SetData(TextData.GetText("Battle", 22200), msg, null);
		dialog.Open();
		while (dialog.IsOpen || dialog.IsClosing)
		{
			yield return null;
		}
		BattleData.opExited = true;
		BattlePhase.ChangePhase(BattlePhase.Type.GAME_SET);
		yield break;
	}

	/// <summary>
	/// Completes the player's input. It disables the speed button, sends tutorial step 99 and
	/// clears leftover move and ball-transition commands. It then builds the command and dispatches
	/// INPUT_FINISH only if building succeeded; otherwise it returns false without dispatching.
	/// </summary>
	public bool SetCompleteInputCommand(bool isTimeOut)
	{
		BattleUiManager.SetPlaySpeedButtonEnable(false);
		BattleManager.UpdateDefaultGameSpeed();
		this.RequestTutorialPhase(99);
		this.SetCompleteInputCommand_Before();
		if (!this.CreateUserCompleteInputCommand(isTimeOut))
		{
			return false;
		}
		this.SetCompleteInputCommand_After();
		return true;
	}

	public void SetCompleteInputCommand_Before()
	{
		BattleManager.ClearBattleCommand(0, Battle.CommandType.MOVE_PANEL);
		BattleManager.ClearBattleCommand(0, Battle.CommandType.BALL_TRANSITION);
		BattleInput.ClearMoveLine();
		BattleStageManager.SetPanelEffect(0, 0, Battle.PanelEffectType.NONE);
	}

	/// <summary>
	/// Builds this user's team 0 command from the current BattlePhase. The turn-start fighting
	/// spirit value is read and reset before the phase is checked, so it is cleared even when false
	/// is returned. Attack needs a ball order of at least 2 entries and sets use_sp_shot when any
	/// unit still on the field has fighting spirit injected. Defence stores the home panel of all 6
	/// units. Any other phase logs and returns false.
	/// </summary>
	public bool CreateUserCompleteInputCommand(bool isTimeOut)
	{
		BattleCommand battleCommand = new BattleCommand();
		battleCommand.turn_start_fs_for_op = BattleInput.turnStartFsValue;
		battleCommand.input_time_out = isTimeOut;
		BattleInput.ResetTurnStartFsValue();
		switch (BattlePhase.NowPhase)
		{
		case BattlePhase.Type.ATK_OPERATION:
		{
			battleCommand.phase_id = 3;
			int[] array = BattleBallSequence.M_Order.ToArray();
			if (array.Length < 2)
			{
				BattleDebug.LogError("ボール回し情報がセットされていません.");
				return false;
			}
			battleCommand.throw_unit_no = array;
			battleCommand.last_throw_assgin_panel = BattleBallSequence.lockOnPanelNo;
			BattleUnit[] unitList = BattleManager.GetUnitList(0);
			for (int i = 0; i < 6; i++)
			{
				if (!unitList[i].removed && 0 < unitList[i].injectFightingSpirit)
				{
					battleCommand.use_sp_shot = true;
				}
			}
			BattleManager.SetBattleCommand(0, battleCommand);
			BattleBallSequence.ClearOrder();
			break;
		}
		case BattlePhase.Type.DEF_OPERATION:
			battleCommand.phase_id = 4;
			battleCommand.home_panel_list = new int[6];
			for (int j = 0; j < 6; j++)
			{
				battleCommand.home_panel_list[j] = BattleManager.GetUnit(0, j).M_HomePanel;
			}
			BattleManager.SetBattleCommand(0, battleCommand);
			break;
		default:
			BattleDebug.LogError("不適切なフェーズでコマンド入力完了しました. NowPhase: " + BattlePhase.NowPhase);
			return false;
		}
		return true;
	}

	public void SetCompleteInputCommand_After()
	{
		this.m_SwitchFunc[BattleScene.Ftype.INPUT_FINISH]();
	}

	/// <summary>
	/// Resets unit facing, then dispatches TURN_FINISH: the server request in multiplayer,
	/// BattleManager.TurnFinish in single play.
	/// </summary>
	public void TurnFinish()
	{
		BattleManager.SetInitialUnitsDirection();
		this.m_SwitchFunc[BattleScene.Ftype.TURN_FINISH]();
	}

	/// <summary>
	/// Returns true only when the current phase equals the expected one; otherwise it logs and
	/// returns false. Request senders return on false; response handlers call it only for the log
	/// and ignore the result.
	/// </summary>
	private bool CheckServerConnection(BattleScene.Phase _checkPhase)
	{
		if (this.m_CurrentPhase == _checkPhase)
		{
			return true;
		}
		BattleDebug.LogError("不適切なフェーズでリクエスト送信orレスポンス受信しました. Phase: " + this.m_CurrentPhase);
		return false;
	}

	/// <summary>
	/// Entry point of the continue purchase. The age-confirm dialog is created once and reused. Its
	/// close action restarts the continue process after a 0.3-second delay, and its data action
	/// opens the goods list.
	/// </summary>
	public void CreateAgeDialog()
	{
		if (this.m_AgeDialog == null)
		{
			UnityEngine.GameObject gameObject = base.CreateLinkPrefab("[Dialog]ShopAgeConfirm");
			this.m_AgeDialog = gameObject.GetComponent<ShopAgeConfirmController>();
		}
		this.m_AgeDialog.SetCloseAction(new Action(this.StartContinueProccessDelay));
		this.m_AgeDialog.BackGround = AppUtil.CreateBackGround(new UnityEngine.Color(0f, 0f, 0f, 0.5f), null);
		this.m_AgeDialog.SetData(new Action(this.CreateContinueGoodsList), this.m_CtrlParam);
		this.m_AgeDialog.Open();
	}

	private void StartContinueProccessDelay()
	{
		base.StartCoroutine(this.StartContinueProccessCoroutine());
	}

	private IEnumerator StartContinueProccessCoroutine()
	{
		yield return new WaitForSeconds(0.3f);
		BattleManager.StartContinueProccess();
		yield break;
	}

	/// <summary>
	/// Creates the goods list once and fills it with money data from GetShopServerData. Back, close
	/// and bought-result all go through CloseProductWindow. Recording stops while the shop is
	/// shown, which needs m_CtrlMain to exist.
	/// </summary>
	public void CreateContinueGoodsList()
	{
		if (this.m_CtrlGoodsList == null)
		{
			UnityEngine.GameObject gameObject = base.CreateLinkPrefab("[Shop]GoodsList");
			this.m_CtrlGoodsList = gameObject.GetComponent<GoodsListController>();
		}
		this.m_CtrlGoodsList.SetData(this.GetShopServerData(), this.m_CtrlParam, GoodsListController.SHOP_MODE.BATTLE, new Action(this.CloseProductWindow));
		this.m_CtrlGoodsList.Open();
		this.m_CtrlGoodsList.CloseBoughtResultWindow = new Action<int>(this.CloseBoughtResultWindow);
		this.m_Caption.FuncButtonBack = new Action(this.CloseProductWindow);
		this.m_Caption.ReturnEnable();
		this.m_Caption.HomeDisable();
		LobiManager.RecStop();
		RuntimeData.LobiBreak = true;
		this.m_CtrlMain.DisableRecObject();
	}

	/// <summary>
	/// Builds shop init data locally from battle data and from the money values stored by the last
	/// init, ready or continue response, rather than sending a shop request.
	/// </summary>
	private ShopScene.ShopServerData GetShopServerData()
	{
		ShopScene.ShopServerData shopServerData = new ShopScene.ShopServerData();
		shopServerData.initData = new ResponseData_ShopInit();
		shopServerData.initData.user_vip_data = BattleData.userDatas[0].user_vip_data;
		shopServerData.initData.vmoney_data = new ShopVMoneyData();
		shopServerData.initData.vmoney_data.vmoney_total = RuntimeData.RealMoney;
		shopServerData.initData.vmoney_data.vmoney_charge = this.m_ReamMoneyCharge;
		shopServerData.initData.vmoney_data.vmoney_free = this.m_ReamMoneyFree;
		shopServerData.initData.billing_amount = BattleData.billingAmount;
		shopServerData.initData.crystal_max = BattleData.crystalMax;
		return shopServerData;
	}

	private void CloseBoughtResultWindow(int result)
	{
		this.CloseProductWindow();
	}

	/// <summary>
	/// Hides the widgets and the goods list, then returns to the continue process.
	/// </summary>
	private void CloseProductWindow()
	{
		this.m_UserInfo.Disable();
		this.m_Caption.Disable();
		this.m_CtrlGoodsList.Close(false);
		BattleManager.StartContinueProccess();
	}

	/// <summary>
	/// Team 0 reads the left value; any other key reads the right one.
	/// </summary>
	public int GetFightingSpiritPoint(int _teamKey)
	{
		return (_teamKey != 0) ? this.m_CtrlMain.fightingSpiritRight : this.m_CtrlMain.fightingSpiritLeft;
	}

	/// <summary>
	/// The main gadget is created once from its link prefab and refilled on every call; it stays
	/// inactive until PreBattle opens it. Starting fighting spirit is scaled by 100: the first ball
	/// owner's side gets FS_POINT_START_FIRST and the other side FS_POINT_START_LAST. Returns null
	/// when the prefab is missing.
	/// </summary>
	public WindowBase OpenMainUI()
	{
		if (this.m_CtrlMain == null)
		{
			LinkPrefab linkPrefab = this.GetLinkPrefab("BattleMainGadget");
			if (linkPrefab != null)
			{
				UnityEngine.GameObject gameObject = linkPrefab.Create();
				this.m_CtrlMain = gameObject.GetComponent<BattleMainGadgetController>();
			}
		}
		if (this.m_CtrlMain != null)
		{
			this.m_CtrlMain.SetData(BattleData.userDatas[0], BattleData.userDatas[1], BattleConst.BATTLE_START_POINT, BattleConst.BATTLE_START_POINT, BattlePhase.turnNum, (BattleData.firstBallOwnerUuseId != RuntimeData.UserId) ? (BattleConst.FS_POINT_START_LAST * 100) : (BattleConst.FS_POINT_START_FIRST * 100), (BattleData.firstBallOwnerUuseId != RuntimeData.UserId) ? (BattleConst.FS_POINT_START_FIRST * 100) : (BattleConst.FS_POINT_START_LAST * 100), BattleUtil.GetTurnStartProvidedFsValue(BattlePhase.turnNum + 1), BattleUiManager.CreateDragFightingSpirit(), null, BattleConst.BATTLE_CLOSE_POINT);
			this.m_CtrlMain.gameObject.SetActive(false);
		}
		return this.m_CtrlMain;
	}

	/// <summary>
	/// Same create-once pattern; the gadget is filled with empty values and left inactive.
	/// </summary>
	public WindowBase OpenPowerUI()
	{
		if (this.m_CtrlPower == null)
		{
			LinkPrefab linkPrefab = this.GetLinkPrefab("BattlePowerGadget2");
			if (linkPrefab != null)
			{
				UnityEngine.GameObject gameObject = linkPrefab.Create();
				this.m_CtrlPower = gameObject.GetComponent<BattlePowerGadgetController>();
			}
		}
		if (this.m_CtrlPower != null)
		{
			this.m_CtrlPower.SetData(false, 0, 0, 0, 0, null);
			this.m_CtrlPower.gameObject.SetActive(false);
		}
		return this.m_CtrlPower;
	}

	/// <summary>
	/// teamKey 0 uses the own-team prefab and any other key the enemy one. The key indexes
	/// m_CtrlTeamUnit, so only 0 and 1 are valid.
	/// </summary>
	public WindowBase OpenTeamUnitUI(int teamKey)
	{
		if (this.m_CtrlTeamUnit[teamKey] == null)
		{
			LinkPrefab prefab;
			if (teamKey == 0)
			{
				prefab = this.GetLinkPrefab("[Widget]UnitMenuOwn");
			}
			else
			{
				prefab = this.GetLinkPrefab("[Widget]UnitMenuEnemy");
			}
			if (prefab != null)
			{
				UnityEngine.GameObject gameObject = prefab.Create();
				this.m_CtrlTeamUnit[teamKey] = gameObject.GetComponent<BattleTeamUnitWidget>();
			}
		}
		if (this.m_CtrlTeamUnit[teamKey] != null)
		{
			this.m_CtrlTeamUnit[teamKey].SetData(BattleManager.GetUnitList(teamKey));
		}
		return this.m_CtrlTeamUnit[teamKey];
	}

	/// <summary>
	/// Created once; each call opens the dialog and then fills it for the given unit.
	/// </summary>
	public WindowBase OpenSpecialUI(BattleUnit unit)
	{
		if (this.m_CtrlSpecial == null)
		{
			LinkPrefab linkPrefab = this.GetLinkPrefab("BattleSpecialSkillDialog");
			if (linkPrefab != null)
			{
				UnityEngine.GameObject gameObject = linkPrefab.Create();
				this.m_CtrlSpecial = gameObject.GetComponent<BattleSpecialDialogController>();
			}
		}
		if (this.m_CtrlSpecial != null)
		{
			this.m_CtrlSpecial.Open();
			this.m_CtrlSpecial.SetData(unit);
		}
		return this.m_CtrlSpecial;
	}

	/// <summary>
	/// Created once; waitTime goes to Open, and the messages and autoCloseEnable go to SetData.
	/// </summary>
	public WindowBase OpenHelpTextUI(string[] messageList, float waitTime = 0f, bool autoCloseEnable = true)
	{
		if (this.m_CtrlHelpText == null)
		{
			LinkPrefab linkPrefab = this.GetLinkPrefab("BattleHelpTextGadget");
			if (linkPrefab != null)
			{
				UnityEngine.GameObject gameObject = linkPrefab.Create();
				this.m_CtrlHelpText = gameObject.GetComponent<BattleHelpTextGadgetController>();
			}
		}
		if (this.m_CtrlHelpText != null)
		{
			this.m_CtrlHelpText.Open(waitTime);
			this.m_CtrlHelpText.SetData(messageList, autoCloseEnable);
		}
		return this.m_CtrlHelpText;
	}

	/// <summary>
	/// Handshake state between LoadBattleInitAssetBundle and PreBattle: NON while assets load, RUN
	/// once PreBattle is ready for instantiation, OK after instantiation.
	/// </summary>
	private enum EInstanceMode
	{
		NON,
		RUN,
		OK
	}

	/// <summary>
	/// Keys of m_SwitchFunc, one per turn event whose handling differs between multiplayer and
	/// single play.
	/// </summary>
	private enum Ftype
	{
		BATTLE_READY_RESPONSE,
		INPUT_FINISH,
		TURN_FINISH
	}

	/// <summary>
	/// Multiplayer handshake state. Each exchange goes from REQUEST (request sent) to WAIT (Update
	/// may poll) to WAIT_POLLING (poll in flight), then back to WAIT or on to NONE.
	/// </summary>
	private enum Phase
	{
		NONE,
		READY_REQUEST,
		READY_WAIT,
		READY_WAIT_POLLING,
		COMMAND_REQUEST,
		COMMAND_WAIT,
		COMMAND_WAIT_POLLING,
		TURN_FINISH_REQUEST,
		TURN_FINISH_WAIT,
		TURN_FINISH_WAIT_POLLING,
		RESULT_REQUEST,
		RESULT_FINISH,
		NEED_TO_RE_REQUEST_RESULT,
		CONTINUE_REQUEST
	}

	/// <summary>
	/// NONE means no exchange is pending; RequestBattleReady, RequestBattleCommand,
	/// RequestBattleTurnFinish and RequestBattleContinue send only from NONE.
	/// </summary>
	[DisplayName("現在のフェーズ"), SerializeField]
	private Phase m_CurrentPhase;

	[SerializeField, DisplayName("バトル管理クラス")]
	private BattleManager m_BattleManager;

	/// <summary>
	/// Entrance timings read by PreBattle. The times are seconds for WaitForSeconds or Time.time;
	/// the jump length is in frames.
	/// </summary>
	[BeginGroup("登場時タイミング"), DisplayName("最低保障待ち時間"), SerializeField]
	private float APPEARANCE_LOAD_MIN_TIME = 4f;

	[DisplayName("引きカメラからキャラが出てくるまでの時間"), SerializeField]
	private float APPEARANCE_LOAD_OK_NEXT_TIME = 1f;

	[SerializeField, DisplayName("ジャンプしているフレーム数")]
	private int APPEARANCE_JUMP_FRAME = 12;

	[SerializeField, DisplayName("ジャンプの最上位置")]
	private float APPEARANCE_JUMP_POSY = 1.8f;

	[SerializeField, DisplayName("次の人が出てくるまでの時間(1.0f=1秒)")]
	private float APPEARANCE_NEXT_UNIT_WAIT = 0.15f;

	[SerializeField, EndGroup, DisplayName("次のチームが出てくるまでの時間(1.0f=1秒)")]
	private float APPEARANCE_NEXT_TEAM_WAIT = 0.25f;

	private int[] m_InputTimeOutCount;

	/// <summary>
	/// Free and charged parts of the virtual money from the latest response, used to build the
	/// continue shop data.
	/// </summary>
	private int m_ReamMoneyFree;

	private int m_ReamMoneyCharge;

	private bool m_AlreadyPause;

	/// <summary>
	/// Deadline in realtimeSinceStartup for a PvP resume; 0 means no deadline.
	/// </summary>
	private float m_SuspendResumeTimeOut;

	private Dictionary<BattleScene.Phase, Action> m_PhaseUpdateFunc;

	private Dictionary<BattleScene.Ftype, Action> m_SwitchFunc;

	private Dictionary<BattleScene.Phase, Action> m_PollingRequestFunc;

	private GoodsListController m_CtrlGoodsList;

	private CaptionWidget m_Caption;

	private UserInfoWidget m_UserInfo;

	private ShopScene.ShopCtrlParam m_CtrlParam;

	/// <summary>
	/// Set by the loader once all assets are in; PreBattle waits for it.
	/// </summary>
	private bool m_ReadOK;

	private BattleScene.EInstanceMode m_InstanceMode;

	private AppDialog m_ReadyErrorDialog;

	private bool m_ComebackBattle;

	private BattleMainGadgetController m_CtrlMain;

	private BattlePowerGadgetController m_CtrlPower;

	private BattleHelpTextGadgetController m_CtrlHelpText;

	/// <summary>
	/// One widget per team: index 0 for the own team, 1 for the opponent.
	/// </summary>
	private BattleTeamUnitWidget[] m_CtrlTeamUnit = new BattleTeamUnitWidget[2];

	private BattleSpecialDialogController m_CtrlSpecial;

	private ShopAgeConfirmController m_AgeDialog;
}
