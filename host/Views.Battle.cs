using System;
using UnityEngine;

// The views table: the battle (its scene, BattleRoot, units, ball, stage, gadgets, effects).
public static partial class Views
{
	static partial void RegisterBattle()
	{
		// The scene: its windows, the UI manager on the UI root (it finds its "UI Camera" below itself), and BattleRoot.
		View scene = Of(SceneName.Battle).Screens("BattleMainGadget", "BattlePowerGadget2", "[Widget]UnitMenuOwn", "[Widget]UnitMenuEnemy",
			"BattleHelpTextGadget", "BattleResultGadget", "BattleSpecialSkillDialog", "TutorialArrow", "[Dialog]ShopAgeConfirm", "[Shop]GoodsList")
			.Child("UI Root", typeof(BattleUiManager)).Ref("UI Root:m_BattleScene", "").Ref("UI Root:m_BattleManager", "BattleRoot");
		BattleRoot(scene, "BattleRoot");
		scene.Ref("m_BattleManager", "BattleRoot");

		// the windows
		View main = new View(typeof(BattleMainGadgetController)).Child("RestTime", typeof(CMNUILabel), typeof(Animation)).Ref("m_RestTime", "RestTime")
			.Asset("m_DropItemAdapter.m_Prefab", "BattleDropItemListItem")
			.Link("BattleTurnButton", "Prefabs/Battle/BattleUI/BattleTurnButton", "ReceiveLinkPrefab", awake: true)
			.Link("BtnAuto", "Prefabs/Battle/BattleUI/BtnAuto", "ReceiveLinkPrefab", awake: true)
			.Link("BtnPlaySpeed", "Prefabs/Battle/BattleUI/BtnPlaySpeed", "ReceiveLinkPrefabPlaySpeed", awake: true)
			.Link("EmblemLeft", "Prefabs/Battle/BattleUI/Emblem", "ReceiveLinkPrefab_Emblem", awake: true, number: 0)
			.Link("EmblemRight", "Prefabs/Battle/BattleUI/Emblem", "ReceiveLinkPrefab_Emblem", awake: true, number: 1)
			.Link("BtnMenu", "Prefabs/Battle/BattleUI/BtnMenu", "ReceiveLinkPrefab_Menu", awake: true)
			.Link("BtnSwitch", "Prefabs/Battle/BattleUI/BtnSwitch", "ReceiveLinkPrefab_Switch", awake: true);
		for (int i = 0; i < 6; i++)	// named "team_slot"
			main.Link("ScorePt" + i, "Prefabs/Battle/BattleUI/ScorePt", "ReceiveLinkPrefabScoreAnimList", awake: true, rename: i / 3 + "_" + i % 3);
		Prefab("BattleMainGadget", main);
		Prefab("Prefabs/Battle/BattleUI/BattleTurnButton", new View(typeof(BattleTurnButton), typeof(BoxCollider)));
		Prefab("Prefabs/Battle/BattleUI/BtnAuto", new View(typeof(UIToggle)).Child("Label", typeof(CMNUILabel)));
		Prefab("Prefabs/Battle/BattleUI/BtnPlaySpeed", new View(typeof(BoxCollider), typeof(UIButton)).Child("ON/x1.0").Child("OFF")
			.Child("[Label]FilterName", typeof(CMNUILabel)));
		Prefab("Prefabs/Battle/BattleUI/Emblem", new View(typeof(DWLoadTexture)));
		Prefab("Prefabs/Battle/BattleUI/BtnMenu", new View(typeof(UIChangeColorTint), typeof(BoxCollider)));
		Prefab("Prefabs/Battle/BattleUI/BtnSwitch", new View(typeof(UIChangeColorTint)));
		Prefab("Prefabs/Battle/BattleUI/ScorePt", new View(typeof(MeshRenderer)).Clips("[Sprite]Pt", "Score"));
		Prefab("BattleDropItemListItem", new View(typeof(BattleDropItemListItem)));
		View power = new View(typeof(BattlePowerGadgetController)).Child("CosmoOFF").Child("CosmoON")
			.Link("PowerRevision", "Prefabs/Battle/BattleUI/PowerRevision", "ReceiveLinkPrefab_PowerRevision", awake: true)
			.Link("HitRevision", "Prefabs/Battle/BattleUI/PowerRevision", "ReceiveLinkPrefab_HitRevision", awake: true);
		foreach (string label in new[] { "DmgText", "HitRateText", "SkillText", "SkillCosmoText", "SkillCosmoInjected" }) power.Child("[Label]" + label, typeof(CMNUILabel));
		Prefab("BattlePowerGadget2", power);
		Prefab("Prefabs/Battle/BattleUI/PowerRevision", new View(typeof(MeshRenderer)).Child("Value/[Label]PlusValue", typeof(CMNUILabel))
			.Child("Value/[Label]MinusValue", typeof(CMNUILabel)).Child("Arrow/UP").Child("Arrow/DOWN"));
		foreach (string menu in new[] { "[Widget]UnitMenuOwn", "[Widget]UnitMenuEnemy" })
			Prefab(menu, new View(typeof(BattleTeamUnitWidget)).Child("FrontSprite", typeof(UISprite), typeof(BoxCollider)).Ref("m_FrontSprite", "FrontSprite")
				.Asset("m_Adapter.m_Prefab", "BattleUnitListItem"));
		Prefab("BattleUnitListItem", new View(typeof(UnitCatalogListItem)).None("m_GadgetUnit").Link("UnitIcon", "[Gadget]UnitTeam", "ReceiveLinkPrefab", awake: true));
		Prefab("BattleHelpTextGadget", Page(typeof(BattleHelpTextGadgetController)));
		Prefab("BattleResultGadget", new View(typeof(BattleResultGadget)).Child("Win/Comment", typeof(CMNUILabel)).Child("Win/Chara", typeof(UITexture)).Ref("m_ObjWin", "Win")
			.Child("Lose/Comment", typeof(CMNUILabel)).Child("Lose/Chara", typeof(UITexture)).Ref("m_ObjLose", "Lose"));
		Prefab("BattleSpecialSkillDialog", Page(typeof(BattleSpecialDialogController)));
		Prefab("TutorialArrow", new View().Child("Arrow", typeof(Animation)));
		Prefab("Prefabs/Battle/BattleUI/BattleTotalDamageGadget", new View(typeof(BattleTotalDamageGadgetController)));
		Prefab("Prefabs/Battle/BattleUI/BattleFireGadget", new View(typeof(BattleDragDropItem)));
		Prefab("Prefabs/Battle/BattleUI/BattleDamagePopup", new View(typeof(DamagePopup)).Child("Label", typeof(UILabel)).Ref("m_UILabel", "Label")
			.Clips("", "DamagePopup").Value("m_clip", Resources.Load("DamagePopup", typeof(AnimationClip))));	// its clip plays on PopupStart

		// the battle objects: units and their models, ball, markers, direction, lines, panels, shadows, stage
		// a unit's collider is on its own object, which is its position (the outer wall and a tap take the BattleUnit from
		// the collider they meet), in the layer the unit rays look for, on a body (Unity sends trigger contacts to bodies);
		// 0.3 wide, so that a loose ball's catch-back step (0.3) from an edge panel stays off the wall, which logs it
		Prefab("BattleUnitBase", new View(typeof(BattleUnit), typeof(BoxCollider), typeof(Rigidbody)).Child("Vertical/Direction")
			.Ref("m_UnitPosition", "").Ref("m_UnitVertical", "Vertical").Ref("m_UnitDirection", "Vertical/Direction")
			.Value("m_Center", new Vector3(0f, 0.5f, 0f)).Value("m_Size", new Vector3(0.3f, 1f, 0.3f)).Layer("", LayerMask.NameToLayer("Unit")));
		// the hit's clip of a blow-off (HitType 2; a bend-back ends by HitStartMotionFinish): its start and get-up
		// (BattleConst MOTION_FRAME_HIT_*) around the loop the unit flies in (IsLooping0), then the get-up's event
		View model = new View(typeof(BattleUnitState), typeof(Animator))
			.ClipEvent("", "HitStart", BattleConst.MOTION_FRAME_HIT_START_TOTAL + BattleConst.MOTION_FRAME_HIT_LANDING_TOTAL, "HitGetUpFinish", "HitType=2", "IsLooping0");
		foreach (string bone in new[] { "Ball_Attach", "Bn_Head", "Bn_Spine", "Bn_HeadNub" }) model.Child(bone);
		Prefab("Characters/UnitModel", model);
		Prefab("BattleBallObject", new View(typeof(MeshRenderer)).Child("Trail", typeof(TrailRenderer)));
		Prefab("BattleSelectMarker", new View(typeof(BattleSelectMarker), typeof(Animation)).Child("outer_frame", typeof(Animator))
			.Child("SpringManager", typeof(Animator), typeof(MeshRenderer), typeof(TextureScroll))
			.Value("SpringManager:m_MatList", new[] { new Material(Shader.Find("Standard")), new Material(Shader.Find("Standard")) }));	// scrolling, stopped
		Prefab("BattleDirection", new View(typeof(MeshRenderer)).Child("BattleReady").Child("BattleFight"));
		Prefab("BattleMoveLine", new View(typeof(BattleMoveLine)));
		Prefab("BattleLine", new View(typeof(BattleLine)));
		// a flat panel (an outfield one takes its place and size from BattlePanel), in the layer the knock-back and touch rays look for
		Prefab("Prefabs/Battle/BattlePanelCollider", new View(typeof(BattlePanel), typeof(BoxCollider)).Value("m_Size", new Vector3(1f, 0f, 1f))
			.Layer("", LayerMask.NameToLayer("Stage")));
		Prefab("Prefabs/Battle/PanelCF", new View(typeof(BattleFieldChangeTexture)));
		Prefab("Prefabs/Battle/PanelCF_number", new View(typeof(UILabelChangeColorGradient)));
		Prefab("Prefabs/Battle/BattleBallShadow", new View(typeof(MeshRenderer)));
		Prefab("Prefabs/Battle/BattleUnitShadow", new View(typeof(MeshRenderer)));
		Prefab("Maps/Stage01/Stage01", new View(typeof(MeshRenderer)));
		for (int i = 0; i < 4; i++) Prefab("Prefabs/Battle/Item/DropItem00" + i, new View(typeof(MeshRenderer)));
		Prefab("Sounds/VOICE/Battle/voice_battle", new View(typeof(BattleVoiceList)));	// the battle's voice list (const_values.voice_resource), no voices

		// the effects the code plays by name
		foreach (string effect in ("PanelBreak00_red PanelBreak10 PanelAbnormal_Green_00 PanelAbnormal_Red_00 PanelAbnormal_Thunder_00 PanelCF_BlueUp PanelCF_RedUp "
			+ "Landing01 Landing02 respawn00 favorable00 fatigue01 fear01 heel01 numbness01 poison01 seal01 swoon00 Barrier00 Fireball_red IntensiveLine01 "
			+ "CosmoGaugeStart CosmoGaugeEnd CosmoGaugeFlame00 CosmoGaugeFlame10 CosmoGaugeFlame20 CosmoGaugeFlame30 GaugeMax01 TimeBurst ScoreAdds00 ScoreAdds10 "
			+ "toucon01 toucon10 toucon50 toucon60 toucon_Time ball_appear ball_vanish chain chain02 chain03 chain50 aura01 aura02 BattleLineEnd LooseBall "
			+ "hit01 hit02 tornado01 catch01 catch02 catchback01 death01 confetti01").Split(' '))
			Prefab("Prefabs/Battle/Effect/ef_btl_" + effect, new View(typeof(ParticleSystem), typeof(Animation)));
	}

	/// <summary>BattleRoot at the path of the scene: the manager, stage, teams, cameras, ball, phase, input, time, walls, sequence and lines.</summary>
	static void BattleRoot(View v, string root)
	{
		v.Child(root, typeof(BattleManager), typeof(BattleUnitUiManager)).Child(root + "/DefaultEffectRoot")
			.Ref(root + ":m_BattleScene", "").Ref(root + ":m_TeamManager", root + "/Teams").Ref(root + ":m_UIManager", "UI Root")
			.Child(root + "/Continue", typeof(BattleContinue)).Ref(root + ":m_Continue", root + "/Continue")
			.Child(root + "/Stage", typeof(BattleStageManager)).Child(root + "/Stage/Panels/Team0").Child(root + "/Stage/Panels/Team1")
			.Child(root + "/Teams", typeof(BattleTeamManager)).Asset(root + "/Teams:m_UnitPrefabBase", "BattleUnitBase")
			.Child(root + "/Teams/Team0", typeof(BattleTeam)).Child(root + "/Teams/Team1", typeof(BattleTeam)).Value(root + "/Teams/Team1:m_TeamKey", 1)
			.Ref(root + "/Teams:m_TeamList", root + "/Teams/Team0", root + "/Teams/Team1")
			.Child(root + "/Camera", typeof(BattleCameraManager)).Child(root + "/Camera/Aim", typeof(DWAimCamera)).Ref(root + "/Camera:m_AimCamera", root + "/Camera/Aim")
			.Child(root + "/Camera/Aim/CameraRoot/UnitCamera", typeof(Camera)).Ref(root + "/Camera/Aim:cameraTransform", root + "/Camera/Aim/CameraRoot")
			// the unit camera (normal, input, focus) behind the player's court (team 0, x < 0), above it, aiming past the
			// centre line: both courts and their outfields stand on the portrait screen, the player's court below
			.Value(root + "/Camera:m_CameraPosList", new[] { new Vector3(-8f, 9f, 0f), new Vector3(-8f, 9f, 0f), new Vector3(-8f, 9f, 0f) })
			.Value(root + "/Camera:m_TargetPosList", new[] { new Vector3(0.5f, 0f, 0f), new Vector3(0.5f, 0f, 0f), new Vector3(0.5f, 0f, 0f) })
			.Child(root + "/Ball", typeof(BattleBall)).Child(root + "/Phase", typeof(BattlePhase)).Child(root + "/Input", typeof(BattleInput))
			.Child(root + "/Time", typeof(BattleTime)).Child(root + "/EffectClose", typeof(BattleEffectClose))
			.Child(root + "/LoseBall", typeof(BattleCurveHermite), typeof(BattleLoseBall))
			.Child(root + "/Sequence", typeof(BattleBallSequence)).Child(root + "/Sequence/Line", typeof(BattleLineManager))
			.Ref(root + "/Sequence:m_BallTransitionLine", root + "/Sequence/Line").Asset(root + "/Sequence/Line:m_LinePrefab", "BattleLine")
			// the parts made when BattleRoot wakes, each handed to its owner
			.Link(root + "/BallObject", "BattleBallObject", "CreateLinkPrefabBall", root + "/Ball", awake: true)
			.Link(root + "/BallOwnerMarker", "BattleSelectMarker", "CreateLinkPrefabBallOwnerMarker", root + "/Ball", awake: true)
			.Link(root + "/PanelMarker", "BattleSelectMarker", "CreateLinkPrefabPanelMarker", root + "/Stage", awake: true)
			.Link(root + "/TargetLock", "BattleSelectMarker", "CreateLinkPrefabTargetLock", root + "/Input", awake: true);
		foreach (string receiver in new[] { "BattleStart", "ResultGameSet", "BattleAttackTurn", "BattleDefenseTurn", "BattleExtraAttackTurn" })
			v.Link(root + "/" + receiver, "BattleDirection", "CreateLinkPrefab" + receiver, root + "/Phase", awake: true);
		for (int i = 0; i < 6; i++) v.Link(root + "/MoveLine" + i, "BattleMoveLine", "CreateLinkPrefabDefMoveLine", root + "/Input", awake: true);
		// the outer walls: triggers along the courts' outer edges (back x = ±3, sides z = ±1.5: BattlePanel's infield)
		foreach (var (wall, x, z, w, d) in new[] { ("Back0", -3.5f, 0f, 1f, 5f), ("Back1", 3.5f, 0f, 1f, 5f), ("Side0", 0f, -2f, 8f, 1f), ("Side1", 0f, 2f, 8f, 1f) })
			v.Child(root + "/OuterWall/" + wall, typeof(BoxCollider), typeof(BattleOuterWall)).Value(root + "/OuterWall/" + wall + ":m_IsTrigger", true)
				.Value(root + "/OuterWall/" + wall + ":m_Center", new Vector3(x, 1f, z)).Value(root + "/OuterWall/" + wall + ":m_Size", new Vector3(w, 2f, d));
	}
}
