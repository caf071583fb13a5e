/*
 * Exercises the sound system in the engine loop. It covers a scene's BGM at the volume saved in
 * SDUserData, BGM cross-fades and fade stops, SE muting and pausing, and which clip character and
 * system voice lists play. Voice tests write clips straight into loaded prefabs' voice arrays
 * before instantiating or playing them, so the clips, their lengths and the priorities are known.
 * Assertions are made after a counted number of engine steps, measured against those clip lengths
 * and fade times.
 */
using System;
using ElveVia;
using UnityEngine;
using Xunit;

/// <summary>Sound (SoundManager, SoundSetting, BGM/SE players, voice lists).</summary>
public class SoundTests : GameTest
{
	static AudioClip Clip(string name, float seconds)
	{
		// A silent mono clip at 44100 samples per second, so Clip("damage", 0.5f) is 22050 samples
		// long.
		return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
	}

	static T Voices<T>(int priority, params AudioClip[] clips) where T : CmnVoiceList.VoiceInfo, new()
	{
		// Every entry gets volume 1 and m_ProbabilityPar 100, so the tests vary only the clips,
		// their lengths and the list's priority.
		return new T {
			m_Priority = priority,
			m_VoiceList = Array.ConvertAll(clips, c => new CmnVoiceList.VoiceData { m_Clip = c, m_Volume = 1f, m_ProbabilityPar = 100f })
		};
	}

	[Fact]
	public void MenuSceneBgmLoopsThroughTheSoundManagerAtTheSavedVolume()
	{
		// The volume is saved before the scene loads, so the 0.4 checked below must come from save
		// data.
		SaveDataAccessor<SDUserData>.Load();
		SaveDataAccessor<SDUserData>.Data.user.bgmVolume = 0.4f;
		SaveDataAccessor<SDUserData>.Save();

		Server.Answer("home/Init", new ResponseData_HomeInit { userData = new Cosmicball.UserData(), vmoney_data = new Cosmicball.ShopVMoneyData() });
		LoadScene<EtcMenuScene>(SceneName.EtcMenu);
		EngineLoop.Step(60);

		Assert.Equal("bgm_002_menu", SoundPlayer.BgmName);
		Assert.True(SoundPlayer.IsPlayingBGM);
		Assert.Equal(0.4f, SoundPlayer.BgmObject.audio.volume);
	}

	[Fact]
	public void NewBgmFadesTheOldOutWhileTheSameBgmKeepsPlaying()
	{
		SoundManager.Instance.Init();
		BGMPlayer.Play("bgm_001_maintheme", true);
		SoundObject first = SoundPlayer.BgmObject;
		BGMPlayer.Play("bgm_001_maintheme", true);
		// Playing the BGM that is already playing keeps the same SoundObject rather than
		// restarting it.
		Assert.Same(first, SoundPlayer.BgmObject);

		BGMPlayer.Play("bgm_003_arena", true, 1f, 1f, 0.5f);
		EngineLoop.Step(5);
		// Five steps in, the old track still plays at a volume strictly between 0.01 and 0.99, so
		// it is mid-fade. Twenty steps later it has stopped and dropped its clip.
		Assert.True(first.IsPlaying);
		Assert.InRange(first.audio.volume, 0.01f, 0.99f);
		EngineLoop.Step(20);

		Assert.False(first.IsPlaying);
		Assert.Null(first.audio.clip);
		Assert.Equal("bgm_003_arena", SoundPlayer.BgmName);
		Assert.True(SoundPlayer.IsPlayingBGM);
	}

	[Fact]
	public void BgmStoppedWithAFadeEndsWithoutItsClip()
	{
		SoundManager.Instance.Init();
		BGMPlayer.Play("bgm_002_menu", true);
		SoundObject bgm = SoundPlayer.BgmObject;

		SoundPlayer.StopBgm(0.5f);
		EngineLoop.Step(25);

		Assert.False(bgm.IsPlaying);
		Assert.Null(bgm.audio.clip);
		// Once the fade ends, the stop also clears the clip and resets BgmName to the empty
		// string.
		Assert.Equal(string.Empty, SoundPlayer.BgmName);
	}

	[Theory]
	[InlineData(0f, false)]
	[InlineData(0.5f, true)]
	public void OneShotSePlaysUnlessTheSeVolumeIsMuted(float seVolume, bool plays)
	{
		SoundManager.Instance.Init();
		SoundPlayer.SeVolume = seVolume;

		SoundObject played = SEPlayer.PlayOneShot(SoundName.SE.se_006_ok_light);

		// With SeVolume at 0, PlayOneShot returns null instead of a playing object.
		Assert.Equal(plays, played != null);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void PauseAllHoldsSeAndBgmUnlessSeOnlyAndResumesThem(bool seOnly)
	{
		SoundManager.Instance.Init();
		BGMPlayer.Play("bgm_002_menu", true);
		SoundObject se = SEPlayer.Play(SoundName.SE.se_066_battle_gaya_loop, 1f, 1f, true);

		// With seOnly true, the looping SE pauses but the BGM keeps playing. Resuming with the
		// same flag restores both.
		SoundPlayer.PauseAll(true, seOnly);
		EngineLoop.Step();
		Assert.False(se.IsPlaying);
		Assert.Equal(seOnly, SoundPlayer.IsPlayingBGM);

		SoundPlayer.PauseAll(false, seOnly);
		EngineLoop.Step();
		Assert.True(se.IsPlaying);
		Assert.True(SoundPlayer.IsPlayingBGM);
	}

	[Fact]
	public void VoiceOfLowerPriorityIsDroppedWhileAHigherOneSpeaks()
	{
		SoundManager.Instance.Init();
		var prefab = (GameObject)Resources.Load("Sounds/VOICE/Character/voice_v", typeof(GameObject));
		prefab.GetComponent<CharaVoiceList>().m_ShotArray = Voices<CharaVoiceList.CharaVoiceInfo>(1, Clip("shot", 0.2f));
		prefab.GetComponent<CharaVoiceList>().m_DamageLArray = Voices<CharaVoiceList.CharaVoiceInfo>(5, Clip("damage", 0.5f));
		GameObject go = CMNUtil.InstantiatePrefub(prefab, "v");
		var voices = go.GetComponent<CharaVoiceList>();

		// The damage line (priority 5, 0.5 s) starts and returns 0. The shot line (priority 1) is
		// refused with -1 while damage plays. After 20 steps damage has ended, so shot plays.
		Assert.Equal(0, voices.Play(CharaVoiceList.EVoiceType.eDamageL));
		Assert.Equal(-1, voices.Play(CharaVoiceList.EVoiceType.eShot));
		Assert.Equal("damage", go.GetComponent<AudioSource>().clip.name);
		EngineLoop.Step(20);
		Assert.Equal(0, voices.Play(CharaVoiceList.EVoiceType.eShot));
		Assert.Equal("shot", go.GetComponent<AudioSource>().clip.name);
	}

	[Fact]
	public void SystemVoiceArrayPlaysEachLineAfterTheLastEndsAndItsWait()
	{
		SoundManager.Instance.Init();
		((GameObject)Resources.Load("Sounds/VOICE/System/voice_app", typeof(GameObject))).GetComponent<AppVoiceList>().m_SystemArray
			= Voices<AppVoiceList.AppVoiceInfo>(0, Clip("vo_a", 0.5f), Clip("vo_b", 0.5f));
		AppSystem app = AppSystem.Instance;
		AudioSource source = app.GetComponentInChildren<AppVoiceList>().GetComponent<AudioSource>();

		app.PlayVoiceArray(new[] {
			new Cosmicball.VoiceData { resource = "vo_a" }, new Cosmicball.VoiceData { resource = "vo_b", wait_time = 1f } });
		// vo_b waits for vo_a to end and then for its own 1 s wait_time. Thirty steps in, vo_a is
		// still the clip; twenty more and it is vo_b.
		EngineLoop.Step();
		Assert.Equal("vo_a", source.clip.name);
		EngineLoop.Step(30);
		Assert.Equal("vo_a", source.clip.name);
		EngineLoop.Step(20);
		Assert.Equal("vo_b", source.clip.name);
	}

	[Fact]
	public void SystemVoicePlayedByNameSkipsAnEntryWithoutAClip()
	{
		SoundManager.Instance.Init();
		((GameObject)Resources.Load("Sounds/VOICE/System/voice_app", typeof(GameObject))).GetComponent<AppVoiceList>().m_SystemArray
			= Voices<AppVoiceList.AppVoiceInfo>(0, null, Clip("vo_a", 0.5f));
		AppSystem app = AppSystem.Instance;
		AudioSource source = app.GetComponentInChildren<AppVoiceList>().GetComponent<AudioSource>();

		app.PlayVoiceArray(new[] { new Cosmicball.VoiceData { resource = "vo_a" } });
		EngineLoop.Step();

		Assert.Equal("vo_a", source.clip?.name);
	}
}
