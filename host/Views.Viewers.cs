using System;
using UnityEngine;

// The views table: the viewer scenes (the motion test and the model viewer), started by name; the voice lists.
public static partial class Views
{
	static partial void RegisterViewers()
	{
		// MotionTest makes its unit (an Animator and BattleUnitState, as its Start reads them) two ahead of itself;
		// the unit's state reads the battle clock.
		Of(nameof(MotionTest)).Asset("m_UnitPrefab", "MotionTestUnit").None("m_Animator").None("m_State").Child("BattleTime", typeof(BattleTime));
		Prefab("MotionTestUnit", new View(typeof(Animator), typeof(BattleUnitState)));
		// the model viewer turns the models under its root (ModelRoot, set by its owner) by drags on its collider
		Of(nameof(TestCharaViewerModelController)).Child("", typeof(BoxCollider)).Child("ModelRoot");
		// the voice lists AppSystem and the battle load by path (a unit's by its voice_resource): each list empty,
		// the voices are art, not here
		Prefab("Sounds/VOICE/System/voice_app", new View(typeof(AppVoiceList)).Value("m_SystemArray", new AppVoiceList.AppVoiceInfo { m_VoiceList = new CmnVoiceList.VoiceData[0] }));
		View chara = new View(typeof(CharaVoiceList));
		foreach (var f in typeof(CharaVoiceList).GetFields())
			if (f.FieldType == typeof(CharaVoiceList.CharaVoiceInfo)) chara.Value(f.Name, new CharaVoiceList.CharaVoiceInfo { m_VoiceList = new CmnVoiceList.VoiceData[0] });
		Prefab("Sounds/VOICE/Character/voice_v", chara);
	}
}
