using System;
using System.Collections.Generic;
using System.Linq;
using Battle;
using Cosmicball;
using UnityEngine;
using Xunit;

/// <summary>
/// The battle. BattleScene asks the server for its battle (battle/Init), builds stage, teams and UI, sends
/// battle/Ready and runs turns: input phases, the AI's commands, shots, damage, knock-outs, the end.
/// </summary>
public class BattleTests : GameTest
{
	[Fact]
	public void BattleStartsFromItsInitResponseAndStepsTurnsToTheResult()
	{
		StartBattle(init => {	// a stronger team against a weaker one, with shots that land
			init.random_seed = 2024;
			foreach (var u in init.my_team_unit_list) { u.str = 400; u.dex = 300; }
			foreach (var u in init.op_team_unit_list) { u.hp = 600; u.str = 200; u.dex = 300; }
		}, turnMax: 6);
		Assert.Equal(new[] { "battle/Init", "battle/Ready" }, Server.Posts.Select(p => p.Split(' ')[0]));
		Assert.Equal(5, BattleData.battleID);
		Assert.Equal(8, BattleManager.GetUnit(1, 2).M_HomePanel);
		Assert.Equal(600, BattleManager.GetUnit(1, 2).hpNow);
		Assert.Equal(1, BattlePhase.turnNum);

		// both teams played by the AI from here on: each turn's action ends when the ball is held and all units stand
		// idle (a hit unit once its get-up motion has played, a knocked-out one once it has left the court)
		Find<UIToggle>().Set(true);	// the Auto button
		var phases = new List<(int, BattlePhase.Type)>();
		Assert.True(StepUntil(() => {
			if (phases.Count == 0 || phases.Last() != (BattlePhase.turnNum, BattlePhase.NowPhase)) phases.Add((BattlePhase.turnNum, BattlePhase.NowPhase));
			return BattlePhase.NowPhase == BattlePhase.Type.GO_TO_RESULT;
		}, 4000));
		Assert.Equal(Enumerable.Range(1, 6), phases.Select(p => p.Item1).Distinct());
		Assert.Contains((2, BattlePhase.Type.ACTION_BALL), phases);
		Assert.Contains((6, BattlePhase.Type.GAME_SET), phases);
		Assert.Contains(BattleManager.GetUnitList(1), u => u.removed);
		Assert.Equal(BattleResult.WIN, RuntimeData.CurrentBattleResult);
	}

	/// An init answer may list the damage rate of the first team only: the battle starts, the other team at the full rate.
	[Fact]
	public void DamageRateOfOneTeamOnlyLeavesTheOtherAtTheFullRate()
	{
		StartBattle(init => init.damage_rate_list = new[] { 50 });
		Assert.Equal(new[] { 50, 100 }, BattleData.damageRate);
		Assert.Equal(5, BattleData.battleID);
	}

	/// The ball flies from the pitcher to the catcher, who takes the damage of the result and is pushed.
	[Theory]
	[InlineData(1000, ShotResult.IS_HIT, 475, ForceMoveType.HIT_AERIAL_TORNADO_OFF)]
	[InlineData(1, ShotResult.IS_CATCH, 237, ForceMoveType.CATCH_BACK)]
	public void ShotFliesToTheCatcherWhoTakesItsDamageAndIsPushedBack(int pitcherDex, ShotResult result, int damage, ForceMoveType move)
	{
		StartBattle(init => { init.my_team_unit_list[0].dex = pitcherDex; init.op_team_unit_list[2].agi = 1000 - pitcherDex; });
		BattleUnit pitcher = BattleManager.GetUnit(0, 0), catcher = BattleManager.GetUnit(1, 2);
		ShootAt(pitcher, 8);
		var path = new List<Vector3>();
		Assert.True(StepUntil(() => {
			if (BattleBall.state == BallState.InNShot) path.Add(BattleBall.BallShow.position);
			return catcher.hpNow < 1000 && catcher.forceMoveType != ForceMoveType.NONE;
		}));
		Assert.Equal(result, BattleBallShot.M_ShotResult);
		// a normal shot flies straight (no arch) from the pitcher's hand toward the catcher
		Assert.Equal(pitcher.unitPosition.x, path.First().x, 3);
		Assert.All(path.Zip(path.Skip(1)), p => Assert.True(p.Second.x >= p.First.x && p.Second.y == p.First.y && p.Second.z == p.First.z));
		Assert.InRange(path.Last().x, path.First().x + 1f, catcher.unitPosition.x);
		Assert.Equal(1000 - damage, catcher.hpNow);
		Assert.Equal(move, catcher.forceMoveType);
		Assert.Equal(CurbType.NONE, catcher.curbType);
		// then it stands at its home panel again (the hit one once its get-up motion has played)
		Assert.True(StepUntil(() => catcher.state == UnitState.Idle && !catcher.M_IsMoving, 300));
		Assert.Equal(BattleStageManager.GetPanelPosForUnit(1, catcher.M_HomePanel), catcher.unitPosition);
	}

	/// The player's attack by touch (BattleInput): a drag from the ball holder to an enemy's panel, seen through the unit
	/// camera, locks the shot on that panel; the decide button sends it and it lands on the unit there.
	[Fact]
	public void TouchDragFromTheBallHolderToAnEnemyPanelShootsAtIt()
	{
		StartBattle();
		EngineLoop.Step(30);	// the camera's move to its input place
		BattleUnit catcher = BattleManager.GetUnit(1, 2);
		Camera camera = BattleCameraManager.unitCamera;
		Vector3 from = camera.WorldToScreenPoint(BattleManager.GetUnit(0, 0).unitPosition), to = camera.WorldToScreenPoint(catcher.unitPosition);
		Input.SetMouseButton(0, true);
		for (int f = 0; f <= 6; f++) {
			Input.SetMousePosition(Vector3.Lerp(from, to, f / 6f));
			EngineLoop.Step();
		}
		Input.SetMouseButton(0, false);
		EngineLoop.Step();
		Assert.Equal(8, BattleBallSequence.lockOnPanelNo);
		Find<BattleMainGadgetController>().OnClickButton_OK();
		Assert.True(StepUntil(() => catcher.hpNow < 1000));
	}

	/// A hit that empties the HP knocks the unit out: it flies toward the court's edge (x = 3) and leaves at the outer
	/// wall there, which lets the outfielder standing at it be.
	[Fact]
	public void KnockedOutUnitLeavesTheCourtAtTheOuterWall()
	{
		StartBattle(init => { init.my_team_unit_list[0].dex = 1000; init.op_team_unit_list[2].agi = 0; init.op_team_unit_list[2].hp = 300; });
		BattleUnit catcher = BattleManager.GetUnit(1, 2), outfielder = BattleManager.GetUnit(0, 4);
		ShootAt(BattleManager.GetUnit(0, 0), 8);
		Assert.True(StepUntil(() => catcher.hpNow == 0));
		Assert.Equal(CurbType.HIT_BACK, catcher.curbType);
		Assert.True(catcher.infield && !catcher.removed);
		float x = 0f;
		Assert.True(StepUntil(() => { if (!catcher.removed) x = catcher.unitPosition.x; return catcher.removed; }, 300));
		Assert.InRange(x, 2.5f, 3f);	// in flight past the edge, met by the wall there
		Assert.Equal(3.5f, outfielder.unitPosition.x);
		Assert.False(outfielder.removed);
		Assert.Equal(0, catcher.hpNow);
	}

	/// The default AI in defence moves a unit at half HP or less to a free neighbouring panel and leaves the others.
	[Theory]
	[InlineData(400, true)]
	[InlineData(600, false)]
	public void DefenceAiMovesTheWoundedUnitToANeighbourPanel(int hp, bool moves)
	{
		StartBattle();
		BattleManager.GetUnit(1, 2).hpNow = hp;
		BattleCommand cmd = new AI.AIControl().Run(BattlePhase.Type.DEF_OPERATION, 0,
			BattleManager.GetUnitList(1).ToList(), BattleManager.GetUnitList(0).ToList());
		Assert.Equal(4, cmd.phase_id);
		Assert.Equal(new[] { 2, 4 }, cmd.home_panel_list.Take(2));
		if (moves) Assert.Contains(cmd.home_panel_list[2], new[] { 5, 7, 9 });
		else Assert.Equal(8, cmd.home_panel_list[2]);
	}

	/// An area shot that knocks out the one enemy in its area counts the enemy infielders left outside it.
	[Fact]
	public void AnAreaShotCountsTheEnemyInfieldersLeftOutsideItsArea()
	{
		StartBattle(init => { init.my_team_unit_list[0].dex = 1000; init.op_team_unit_list[2].agi = 0; });
		BattleManager.GetUnit(1, 2).hpNow = 1;
		_ = BattleBallShot.pitcherNo;	// the shot's result table is made at its Start
		EngineLoop.Step();
		BattleBallShot.SetAreaAttackInfo(0, 12, 0, 8, false, false);	// only the centre, panel 8, is in the area
		Assert.NotEqual(CurbType.NONE, BattleManager.GetUnit(1, 2).curbType);
		Assert.Equal(2, RuntimeData.BattleHighScoreEventInfo[(int)RuntimeData.BATTLE_HIGH_SCORE_EVENT.IS_LAST_CURB]);
	}

	/// An AI rule whose jobs add a passer and then fail leaves no passer behind: the next rule's shot goes from the holder.
	[Fact]
	public void AFailedAiRuleLeavesNothingInTheNextRulesCommand()
	{
		StartBattle();
		Set(Find<BattleMainGadgetController>(), "m_FightingSpiritLeft", 500);
		var ai = new AI.AIControl();
		ai.SetData(new AI.AIInfo {
			strategyInfos = new[] { null, new AI.AIStrategyInfo { actIndex = 0, actNum = 2 } },
			actInfos = new[] { new AI.AIActInfo { jobIndex = 0 }, new AI.AIActInfo { jobIndex = 1 } },
			judgeInfos = new[] { new AI.AIJudgeInfo() },
			jobs = new[] { new AI.AIJobData { jobNo = 2, jobNext = -1 }, new AI.AIJobData { jobNo = 5, jobParam2 = 1, jobNext = -1 } },	// a passer; the strongest enemy
		});
		BattleCommand cmd = ai.Run(BattlePhase.Type.ATK_OPERATION, 1, BattleManager.GetUnitList(0).ToList(), BattleManager.GetUnitList(1).ToList());
		Assert.Equal(2, cmd.throw_unit_no.Length);
		Assert.InRange(cmd.throw_unit_no[1], 10, 15);
	}

	/// At the end of a turn the ball holder's team attacks next; at the last turn the side with more HP left wins.
	[Theory]
	[InlineData(12, 1, 1000, BattlePhase.Type.DEF_OPERATION, 2)]
	[InlineData(1, 1, 1000, BattlePhase.Type.ATK_OPERATION, 2)]
	[InlineData(12, 20, 400, BattlePhase.Type.GAME_SET, 20)]
	public void TurnEndGivesTheNextPhase(int ballOwner, int turn, int opHp, BattlePhase.Type phase, int nextTurn)
	{
		StartBattle();
		BattlePhase.SetIsInputtablePhase(false);
		BattlePhase.SetTurnNum(turn);
		BattleManager.GetUnit(1, 0).hpNow = opHp;
		BattleBall.ChangeOwnership(ballOwner, true);
		BattleManager.TurnFinish();
		Assert.Equal(phase, BattlePhase.NowPhase);
		Assert.Equal(nextTurn, BattlePhase.turnNum);
		Assert.Equal(phase == BattlePhase.Type.GAME_SET ? BattleResult.WIN : BattleResult.NONE, RuntimeData.CurrentBattleResult);
	}

	/// Both teams out at once: the team whose user held the ball at the first turn loses.
	[Theory]
	[InlineData(0u, BattleResult.LOSE)]
	[InlineData(9u, BattleResult.WIN)]
	public void DoubleKnockOutLosesForTheFirstBallOwner(uint firstOwner, int result)
	{
		StartBattle();
		BattleData.firstBallOwnerUuseId = firstOwner;
		foreach (BattleUnit u in new[] { 0, 1 }.SelectMany(t => BattleManager.GetUnitList(t))) Set(u, "m_Removed", true);
		BattlePhase.SetIsInputtablePhase(false);
		BattleManager.TurnFinish();
		Assert.Equal(BattlePhase.Type.GAME_SET, BattlePhase.NowPhase);
		Assert.Equal(result, RuntimeData.CurrentBattleResult);
	}

	/// A skill that fires at battle start reads the first attacking team, here that of unit 3 holding the ball first.
	[Fact]
	public void BattleStartSkillRunsWhenUnit3HoldsTheBallFirst()
	{
		StartBattle(init => {
			init.first_ball_owner_unit_no = 3;
			init.special_skills = init.special_skills.Append(new BattleSpecialSkillData { special_skill_id = 2, special_skill_level = 1, activate_timing = (int)FightingSpiritActivateTiming.BATTLE_START, condition_id = 1 }).ToArray();
			init.special_skill_conditions = new[] { new BattleSpecialSkillConditionData { condition_id = 1, condition_type = (int)SkillConditionType.TRUE } };
			init.my_team_unit_list[0].property_skill_ids = new[] { 2 };
			init.my_team_unit_list[0].unique_flag_list = new[] { false };
			init.my_team_unit_list[0].special_skill_level = new[] { 1, 1 };
		});
		Assert.Equal(3, BattleBall.ownershipUnitClogsNo);
		Assert.True(BattleManager.GetUnit(0, 0).GetPropertySkillEnable(0, 1));
	}

	/// A skill whose condition is the attack turn is weighed at battle start like any other: the battle starts, the skill stays off.
	[Fact]
	public void BattleStartSkillOnAnAttackTurnConditionLetsTheBattleStart()
	{
		StartBattle(init => {
			init.special_skills = init.special_skills.Append(new BattleSpecialSkillData { special_skill_id = 2, special_skill_level = 1, activate_timing = (int)FightingSpiritActivateTiming.BATTLE_START, condition_id = 1 }).ToArray();
			init.special_skill_conditions = new[] { new BattleSpecialSkillConditionData { condition_id = 1, condition_type = (int)SkillConditionType.AT_TURN } };
			init.my_team_unit_list[0].property_skill_ids = new[] { 2 };
			init.my_team_unit_list[0].unique_flag_list = new[] { false };
			init.my_team_unit_list[0].special_skill_level = new[] { 1, 1 };
		});
		Assert.False(BattleManager.GetUnit(0, 0).GetPropertySkillEnable(0, 1));
	}

	/// Each battle counts the random draws it saves for a resume from its own seed: a second battle of the run counts as the first did.
	[Fact]
	public void SecondBattleCountsItsDrawsFromZero()
	{
		StartBattle();
		var first = (BattleUtil.useRandomValue, BattleUtil.useRandomAIValue);
		Find<UIToggle>().Set(true);	// the Auto button
		Assert.True(StepUntil(() => BattlePhase.turnNum == 3, 2000));
		StartBattle();
		Assert.Equal(first, (BattleUtil.useRandomValue, BattleUtil.useRandomAIValue));
	}

	/// A multi play turn: the player's command goes to battle/Command; the polling answer hands back both players'
	/// commands (the other player's first, told apart by user_id), which the two teams take before the action starts.
	[Fact]
	public void MultiPlayTurnAppliesBothPolledCommandsAndStartsTheAction()
	{
		RuntimeData.UserId = 7;
		var other = new BattleCommand { user_id = 2, phase_id = 4, turn_start_fs_for_op = 200, home_panel_list = new[] { 2, 4, 7, 11, 12, 13 } };
		Server.Answer("battle/WaitReadyPolling", new ResponseData_BattleWaitReadyPolling { is_start = true });
		Server.Answer("battle/WaitCommandPolling", () => new ResponseData_BattleWaitCommandPolling { get_data = true, commands = new[] { other,
			new MsgPack.ObjectPacker().Unpack<RequestData_BattleCommand>(MessagePack.MessagePackSerializer.ConvertFromJson(Server.Sent("battle/Command").Last())).command } });
		StartBattle(init => { init.is_multi_play = true; init.first_ball_owner_user_id = 7; });
		Assert.Equal(1, Server.Count("battle/WaitReadyPolling"));

		ShootAt(BattleManager.GetUnit(0, 0), 8);
		Assert.StartsWith("{\"battle_id\":5,\"command\":{\"user_id\":7,\"phase_id\":3,", Posted("battle/Command"));
		Assert.True(StepUntil(() => BattlePhase.NowPhase == BattlePhase.Type.ACTION_BALL, 300));
		Assert.Equal(1, Server.Count("battle/WaitCommandPolling"));
		Assert.Equal(7, BattleManager.GetUnit(1, 2).M_HomePanel);	// the other player's defender moved as it chose
	}

	/// The tutorial battle plays its script: each turn's shot result, damage and knock-out come from TutorialBattle.
	[Theory]
	[InlineData(1, ShotResult.IS_HIT, 500, CurbType.NONE)]
	[InlineData(2, ShotResult.IS_CATCH, 500, CurbType.NONE)]
	[InlineData(7, ShotResult.IS_HIT, 1000, CurbType.HIT_BACK)]
	public void TutorialShotsFollowTheScript(int turn, ShotResult result, int damage, CurbType curb)
	{
		StartBattle();
		BattleData.Initialize(InitData(init => init.is_tutorial = true));
		BattlePhase.SetTurnNum(turn);
		BattleUnit pitcher = BattleManager.GetUnit(0, 0), catcher = BattleManager.GetUnit(1, 2);
		Assert.Equal(result, BattleUtil.CheckShot(pitcher, catcher, 0));
		Assert.Equal(damage, BattleUtil.GetShotDamage(pitcher, catcher, result));
		Assert.Equal(curb, BattleUtil.GetCurbType(1f));
	}

	//-------------------------------------------------------------------------------------------------------------
	// The battle's init answer (two teams of six) and the player's input.
	//-------------------------------------------------------------------------------------------------------------

	static BattleUnitParamData Unit(int panel)
	{
		return new BattleUnitParamData { home_panel = panel, hp = 1000, str = 300, vit = 100, agi = 100, dex = 100, condition = 2, bone_type = 1,
			model_resource = "UnitModel", voice_resource = "v", special_skill_id = 1, special_skill_level = new[] { 1 }, property_skill_ids = new int[0] };
	}

	static ResponseData_BattleInit InitData(Action<ResponseData_BattleInit> edit = null, int turnMax = 20)
	{
		int[] panels = { 2, 4, 8, 11, 12, 13 };
		var init = new ResponseData_BattleInit {
			battle_id = 5, random_seed = 12345, stage_data = new BattleStageData { resource = "Stage01", bgm = "Bgm01" },
			entry_users = new[] { new BattleEntryUserData(), new BattleEntryUserData() },
			const_values = new BattleConstValueData { turn_max = turnMax, input_limit_time = 30, condition_correction_info = new[] { 80, 90, 100 } },
			special_skills = new[] { new BattleSpecialSkillData { special_skill_id = 1, skill_name = "Power Shot", special_skill_level = 1, activate_timing = 4, need_fs_value = 300, special_power = 100, motion_resource = "SkillShot01" } },
			drop_item_list = panels.Select(p => new BattleDropItem()).ToArray(),
			my_team_unit_list = panels.Select(Unit).ToArray(),
			op_team_unit_list = panels.Select(Unit).ToArray(),
		};
		edit?.Invoke(init);
		return init;
	}

	/// Loads the Battle scene against a server answering battle/Init with the battle, and steps to the first input phase.
	void StartBattle(Action<ResponseData_BattleInit> edit = null, int turnMax = 20)
	{
		Server.Answer("battle/Init", InitData(edit, turnMax));
		RuntimeData.CurrentBattleId = 5;
		LoadScene<BattleScene>(SceneName.Battle);
		Assert.True(StepUntil(() => BattlePhase.NowPhase == BattlePhase.Type.ATK_OPERATION, 900));
	}

	/// The player's attack input: the ball holder shoots at the panel (as the input phase's time-out does), then input ends.
	static void ShootAt(BattleUnit holder, int panelNo)
	{
		BattleBallSequence.ClearOrder();
		BattleBallSequence.SetNextUnit(holder, 0);
		BattleBallSequence.SetLockOnPanelNo(panelNo);
		BattleBallSequence.SetShotPanel(panelNo, Vector3.zero);
		Assert.True(BattleManager.SetCompleteInputCommand());
	}
}
