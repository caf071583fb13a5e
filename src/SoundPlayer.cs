/*
 * Plays all game audio through static methods that forward to the single instance stored in Awake.
 * Init creates two persistent BGM slots, used alternately so a new track starts while the old one
 * fades, and one persistent one-shot source; SE and voice calls create a new SoundObject each
 * time, and a jingle ducks the active BGM, plays, then raises it again. The SE, BGM and voice
 * levels are global, and each setter pushes its level to the matching objects under this object.
 * LateUpdate measures unscaled frame time for the fades and applies pause requests queued by
 * PauseAll. Awake and Init must have run before the static members are used.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using ElveVia;

/// <summary>
/// サウンドプレイヤ
/// </summary>
public class SoundPlayer : MonoBehaviour
{
	private SoundObject[] bgmObjects;
	private SoundObject oneshotObject;
	private SoundObject jingleObject;

	/// <summary>
	/// A pause or resume request held until the next LateUpdate; seOnly keeps BGM out of it.
	/// </summary>
	public class PauseData
	{
		public bool pause;
		public bool seOnly;
		public PauseData( bool pause, bool seOnly ) { this.pause = pause; this.seOnly = seOnly; }
	}
	/// <summary>ポーズ</summary>
	private PauseData allPause = null;
	//! ワンショットリスト
	public class OneshotData
	{
		public int count;	// 残再生可能回数
		public float time;	// 再生時間を超えると回数がリセットされる。
		public float length;
	}
	/// <summary>
	/// Counters keyed by an int, created empty in Init and wound down in LateUpdate.
	/// </summary>
	private Dictionary<int , OneshotData> oneshotList;

	/// <summary>
	/// Real time at the last LateUpdate; the difference gives realDeltaTime, which ignores
	/// Time.timeScale and drives the fades.
	/// </summary>
	private float oldRealTime;
	private float realDeltaTime;

	//! 参照BGMの番号
	private int avtiveBgmNum = 0;

	//! 設定されているSEの音量
	private float seVolume = 1f;
	//! 設定されているBGMの音量
	private float bgmVolume = 1f;
	private float voiceVolume = 1f;

	//! 自身インスタンス
	static private SoundPlayer instance = null;

	//! 初期化
	void Awake()
	{
		// The static members read this field, so the last SoundPlayer to wake is the one they use.
		instance = this;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	///	bgmPriority : 0が最優先。BGMに設定するPriority。256は優先しない。ハードウェアがサポートするチャンネル数次第で流れない
	///	oneshotPriority : 0が最優先。ワンショットに設定するPriority。256は優先しない。ハードウェアがサポートするチャンネル数次第で流れない
	public void Init( int bgmPriority, int oneshotPriority )
	{
		// BGMオブジェクト設定
		bgmObjects = new SoundObject[ 2 ];
		// Two slots let PlayBGM start the new track on one while StopBgm fades the other.
		for( int i = 0; i < bgmObjects.Length; i++ )
		{
			bgmObjects[ i ] = SoundObject.Create( SoundType.BGM, true, bgmPriority );
		}

		// ワンショットオブジェクト設定
		oneshotObject = SoundObject.Create( SoundType.OneShot, true, oneshotPriority );

		// ジングル初期化
		jingleObject = null;

		// Init must run before the first LateUpdate, which reads both of these.
		oneshotList = new Dictionary<int, OneshotData>();
		oldRealTime = Time.realtimeSinceStartup;
	}

	/// <summary>
	/// 更新
	/// </summary>
	private void LateUpdate()
	{
		realDeltaTime = Time.realtimeSinceStartup - oldRealTime;
		oldRealTime = Time.realtimeSinceStartup;
		
		// ワンショット回数リセット
		foreach( OneshotData data in oneshotList.Values )
		{
			// Only live entries are counted down; once count reaches 0 an entry is left alone.
			if( data.count > 0 )
			{
				data.time -= realDeltaTime;
				
				if( data.time <= 0f )
				{
					data.time = 0f;
				}

				// count is the number of clip lengths left in time, rounded up: time 1.5 and
				// length 1 give 2, time 0 gives 0, and a length of 0 ends the entry at once.
				if( data.length == 0f )
				{
					data.count = 0;
				}
				else
				{
					data.count = Mathf.CeilToInt( data.time / data.length );
				}
			}
		}

		// Applied here rather than in PauseAll, so only the last request of a frame counts;
		// OneShot objects are left out because PauseAll stops them itself.
		if( allPause != null )
		{
			SoundObject[] objects = instance.GetComponentsInChildren<SoundObject>();
			foreach( SoundObject o in objects )
			{
				if( ( false == allPause.seOnly && o.IsType(SoundType.BGM) )
					|| o.IsType(SoundType.SE) || o.IsType(SoundType.VOICE) )
				{
					if( allPause.pause )
					{
						o.Pause();
					}
					else
					{
						// Continue only resumes objects in Pause, so playing or stopped ones are
						// unaffected.
						o.Continue();
					}
				}
			}

			allPause = null;
		}
	}
	
	/// <summary>サウンドオブジェクトルート</summary>
	public static Transform Root { get { return instance.transform; } }

	/// <summary>BGM</summary>
	public static SoundObject BgmObject { get { return instance.bgmObjects[ instance.avtiveBgmNum ]; } }
	/// <summary>OneShot</summary>
	public static SoundObject OneShotObject { get { return instance.oneshotObject; } }

	/// <summary>
	/// Unscaled seconds between the last two LateUpdate calls.
	/// </summary>
	public static float RealDeltaTime { get { return instance.realDeltaTime; } }
	/// <summary>SE再生音量（０〜１）</summary>
	public static float SeVolume
	{
		get { return instance.seVolume; }
		set
		{
			instance.seVolume = value;
			// SeVolume and VoiceVolume both write NGUITools.soundVolume, so whichever setter ran
			// last decides it.
			NGUITools.soundVolume = value;

			// すでに再生しているSEに適用
			SoundObject[] objects = instance.GetComponentsInChildren<SoundObject>();
			foreach( SoundObject o in objects )
			{
				// Playing SE and OneShot objects pick up the new level at once; objects created
				// later get it from Create.
				if( o.IsType(SoundType.SE)
					|| o.IsType(SoundType.OneShot) )
				{
					o.UpdateVolume();
				}
			}
		}
	}

	/// <summary>BGM再生音量（０〜１）</summary>
	public static float BgmVolume
	{
		get { return instance.bgmVolume; }
		set
		{
			instance.bgmVolume = value;

			// すでに再生しているBGMに適用
			SoundObject[] objects = instance.GetComponentsInChildren<SoundObject>();
			foreach( SoundObject o in objects )
			{
				// Covers both BGM slots and the jingle, which is also created as BGM.
				if( o.IsType(SoundType.BGM) )
				{
					o.UpdateVolume();
				}
			}
		}
	}

	/// <summary>Voice再生音量（０〜１）</summary>
	public static float VoiceVolume
	{
		get { return instance.voiceVolume; }
		set
		{
			instance.voiceVolume = value;
			// NGUIのVoice関連の音量も再生成で反映されるように
			NGUITools.soundVolume = value;

			// すでに再生しているVoiceに適用
			SoundObject[] objects = instance.GetComponentsInChildren<SoundObject>();
			foreach( SoundObject o in objects )
			{
				if( o.IsType(SoundType.VOICE) || o.IsType(SoundType.OneShot) )
				{
					o.UpdateVolume();
				}
			}
		}
	}

	public static void LoadVolume()
	{
	}

	/// <summary>
	/// 再生中のBGMの名称
	/// </summary>
	public static string BgmName
	{ 
		get
		{
			// Returns an empty string if the slot, its source or its clip is missing.
			if( 	instance.bgmObjects[ instance.avtiveBgmNum ] != null
				&&	instance.bgmObjects[ instance.avtiveBgmNum ].audio != null
				&& 	instance.bgmObjects[ instance.avtiveBgmNum ].audio.clip != null
				&&	instance.bgmObjects[ instance.avtiveBgmNum ].audio.clip.name != string.Empty )
			{
				return instance.bgmObjects[ instance.avtiveBgmNum ].audio.clip.name;
			}
			return string.Empty;
		}
	}

	/// <summary>
	/// BGMを鳴らす
	/// </summary>
	public static SoundObject PlayBGM( AudioClip clip, bool loop = false, float volume = 1f, float pitch = 1f, float fadeOutTime = 1f )
	{
		// A null clip leaves the current BGM untouched and returns null.
		if( clip == null )
		{
			return null;
		}
		
		// BGMが再生中 かつ 指定したBGME-クリップが同じならそのまま流し続ける
		if( IsPlayingBGM && clip.name == instance.bgmObjects[ instance.avtiveBgmNum ].audio.clip.name )
		{
			if( !instance.bgmObjects[ instance.avtiveBgmNum ].audio.isPlaying )
			{
				instance.bgmObjects[ instance.avtiveBgmNum ].audio.time = 0;
				instance.bgmObjects[ instance.avtiveBgmNum ].audio.Play();
			}
			else
			{
				CMNDebug.LogWarning( "再生中のBGMを再度再生させようとしました.   clip.name:" + clip.name );
			}
			BgmVolume = volume;

			return instance.bgmObjects[ instance.avtiveBgmNum ];
		}
		
		// BGMが再生中なら止める
		StopBgm( fadeOutTime );
		
		// Toggles between 0 and 1: with slot 0 active the new track goes to slot 1, and the next
		// change goes back to slot 0.
		instance.avtiveBgmNum = ( instance.avtiveBgmNum == 0 ) ? 1 : 0;
		instance.bgmObjects[ instance.avtiveBgmNum ].audio.loop = loop;
		instance.bgmObjects[ instance.avtiveBgmNum ].audio.clip = clip;
		instance.bgmObjects[ instance.avtiveBgmNum ].audio.time = 0;
		instance.bgmObjects[ instance.avtiveBgmNum ].Play();

		// volume sets the global BgmVolume, so it applies to every BGM object, not only this slot.
		BgmVolume = volume;

		return instance.bgmObjects[ instance.avtiveBgmNum ];
	}

	/// <summary>BGM停止</summary>
	public static void PauseBgm()
	{
		// Pause and ResumeBgm act on the active slot only.
		instance.bgmObjects[ instance.avtiveBgmNum ].Pause();
	}

	/// <summary>BGM再生</summary>
	public static void ResumeBgm()
	{
		// Play is only called when the source is not playing, so a running track is not restarted.
		if( !instance.bgmObjects[ instance.avtiveBgmNum ].audio.isPlaying )
		{
			instance.bgmObjects[ instance.avtiveBgmNum ].Play();
		}
	}

	/// <summary>
	/// BGM停止
	/// </summary>
	public static void StopBgm( float fade = 0f )
	{
		// Returns early when the active slot is not playing.
		if( !IsPlayingBGM )
		{
			return;
		}

		// Any fade that is not zero fades the active slot and then stops that same slot, even if
		// PlayBGM has already switched slots by then.
		if( !Mathf.Approximately( fade, 0f ) )
		{
			SoundObject faded = instance.bgmObjects[ instance.avtiveBgmNum ];
			AudioClip fadedClip = faded.audio.clip;
			faded.FadeOut( fade, ()=>
			{
				// The slot is only cleared if it still holds the faded clip, so a track started on
				// it meanwhile survives the end of the old fade.
				if( faded.audio.clip == fadedClip )
				{
					faded.Stop();
					faded.audio.clip = null;
				}
			} );
			return;
		}

		instance.bgmObjects[ instance.avtiveBgmNum ].Stop();
		instance.bgmObjects[ instance.avtiveBgmNum ].audio.clip = null;
	}
	
	/// <summary>
	/// 指定時間待機してから指定時間かけて、指定音量にする
	/// </summary>
	/// <param name='waitSec'>
	/// Wait sec.
	/// </param>
	/// <param name='fadeTime'>
	/// Fade time.
	/// </param>
	/// <param name='volue'>
	/// Volue.
	/// </param>
	public static void PreserveBgmVolume( float waitSec, float fadeTime, float volue )
	{
		instance.StartCoroutine( instance.PreserveBgmVolumeCoroutine( waitSec, fadeTime, volue ) );
	}
	
	/// <summary>
	/// 指定時間待機してから指定時間かけて、指定音量にする
	/// </summary>
	/// <returns>
	/// The bgm volume coroutine.
	/// </returns>
	/// <param name='waitSec'>
	/// Wait sec.
	/// </param>
	/// <param name='fadeTime'>
	/// Fade time.
	/// </param>
	/// <param name='volue'>
	/// Volue.
	/// </param>
	IEnumerator PreserveBgmVolumeCoroutine( float waitSec, float fadeTime, float volue )
	{
		// WaitForSeconds and Time.time follow scaled game time, unlike the real-time fades
		// elsewhere.
		yield return new WaitForSeconds( waitSec );

		float startVolume = BgmVolume;
		float fadeStartTime = Time.time;
		float tmpRate = 0.0f;

		while( true )
		{
			if( fadeStartTime + fadeTime < Time.time )
			{
				break;
			}

			// Linear blend from the starting level to the target: start 1, target 0.2, halfway
			// gives 0.6; a fadeTime of 0 goes straight to the target.
			tmpRate = ( fadeTime > 0f ) ? ( Time.time - fadeStartTime ) / fadeTime : 1f; 
			BgmVolume = startVolume * (1f - tmpRate) + volue * tmpRate;
			yield return null;
		}
		// Sets the exact target after the loop, since the last frame inside it stops short.
		BgmVolume = volue;
	}
	
	/// <summary>
	/// 中止したBGMを止める
	/// </summary>
	public static void StopPastBgm()
	{
		// The inactive slot holds the track that PlayBGM replaced; the active slot is used only if
		// that entry is null.
		int id = ( instance.avtiveBgmNum == 0 ) ? 1 : 0;
		if( instance.bgmObjects[ id ] == null )
		{
			id = instance.avtiveBgmNum;
		}
		if( !instance.bgmObjects[ id ].IsPlaying )
		{
			return;
		}
		instance.bgmObjects[ id ].Stop();
		instance.bgmObjects[ id ].audio.clip = null;
	}

	/// <summary>SEを鳴らす</summary>
	public static SoundObject PlaySe( AudioClip clip, bool loop = false, int priority = 128 )
	{
		return PlaySe( clip, 1f, loop, priority );
	}

	/// <summary>SEを鳴らす</summary>
	public static SoundObject PlaySe( AudioClip clip, float volume, bool loop = false, int priority = 128 )
	{
		// nullなら鳴らさない
		if( clip == null )
		{
			return null;
		}

		// Each SE gets its own non-persistent object, so several can overlap.
		SoundObject seObj = SoundObject.Create( SoundType.SE, false, priority );
		seObj.audio.clip = clip;
		seObj.audio.loop = loop;
		// volume becomes the object's base level, which the global SeVolume then multiplies.
		seObj.SetVolume( volume );
		seObj.Play();

		return seObj;
	}
	
	/// <summary>Voiceを鳴らす</summary>
	public static SoundObject PlayVoice( AudioClip clip, bool loop = false, int priority = 128 )
	{
		return PlayVoice( clip, 1f, loop, priority );
	}

	/// <summary>Voiceを鳴らす</summary>
	public static SoundObject PlayVoice( AudioClip clip, float volume, bool loop = false, int priority = 128 )
	{
		// nullなら鳴らさない
		if( clip == null )
		{
			return null;
		}

		SoundObject voiceObj = SoundObject.Create( SoundType.VOICE, false, priority );
		voiceObj.audio.clip = clip;
		voiceObj.audio.loop = loop;
		voiceObj.SetVolume( volume );
		voiceObj.Play();

		return voiceObj;
	}

	public static SoundObject PlayJingle( AudioClip clip, bool hideBgm )
	{
		return PlayJingle( clip, 1f, hideBgm );
	}

	public static SoundObject PlayJingle( AudioClip clip, float volume, bool hideBgm )
	{
		// nullなら鳴らさない
		if( clip == null )
		{
			return null;
		}

		// The jingle coroutines were started by name and are stopped the same way, so a new jingle
		// cancels any ducking or restoring in progress.
		instance.StopCoroutine( "JingleFadeInCoroutine" );
		instance.StopCoroutine( "JingleFadeOutCoroutine" );
		// すでに張ってあるジングルを停止
		if( instance.jingleObject != null )
		{
			// Cleared first so stopping the old jingle does not start the fade that raises the
			// BGM.
			instance.jingleObject.OnStopped = null;
			instance.jingleObject.Stop();
		}
		if( instance.jingleObject == null )
		{
			// Created as BGM, so BgmVolume scales the jingle too.
			instance.jingleObject = SoundObject.Create( SoundType.BGM, false, 128 );
		}

		instance.jingleObject.audio.clip = clip;
		instance.jingleObject.audio.loop = false;
		instance.jingleObject.SetVolume( volume );

		float changeVolume = 0f;

		// The jingle is not played here; the fade-in coroutine starts it once the BGM has been
		// ducked to changeVolume.
		instance.StartCoroutine( "JingleFadeInCoroutine", changeVolume );

		// When the jingle stops, including at the end of its clip, the BGM is raised again.
		instance.jingleObject.OnStopped = ()=>
		{
			instance.StartCoroutine( "JingleFadeOutCoroutine", changeVolume );
		};

		return instance.jingleObject;
	}

	IEnumerator JingleFadeInCoroutine( float volume )
	{
		// Moves the active slot's base volume at 1 per real second toward the target, so ducking
		// from 1 to 0 takes about one second of real time.
		float v = bgmObjects[ instance.avtiveBgmNum ].BasicVolume;
		float t = 1f;

		while( v != volume )
		{
			v = Mathf.MoveTowards( v, volume, t * realDeltaTime );
			bgmObjects[ instance.avtiveBgmNum ].SetVolume( v );
			yield return 0;
		}

		jingleObject.Play();
	}

	IEnumerator JingleFadeOutCoroutine( float volume )
	{
		float v = bgmObjects[ instance.avtiveBgmNum ].BasicVolume;
		float t = 1f;

		// Restores to 1, whatever the level was before ducking.
		while( v != 1f )
		{
			v = Mathf.MoveTowards( v, 1f, t * realDeltaTime );
			bgmObjects[ instance.avtiveBgmNum ].SetVolume( v );
			yield return 0;
		}

		// Cleared so the next PlayJingle creates a new object.
		jingleObject = null;
	}

	/// <summary>SEを止める</summary>
	public static void StopSe()
	{
	}

	/// <summary>すべてのSEを止める</summary>
	public static void StopSeAll()
	{
		SoundObject[] objects = instance.GetComponentsInChildren<SoundObject>();
		foreach( SoundObject o in objects )
		{
			if( o.IsType(SoundType.SE) )
			{
				o.Stop();
				// Stop fires OnStopped before the object is destroyed.
				ObjectManager.Destroy(o.gameObject);
			}
		}
	}
	
	/// <summary>すべてのVoiceを止める</summary>
	public static void StopVoiceAll()
	{
		SoundObject[] objects = instance.GetComponentsInChildren<SoundObject>();
		foreach( SoundObject o in objects )
		{
			if( o.IsType(SoundType.VOICE) )
			{
				o.Stop();
				ObjectManager.Destroy(o.gameObject);
			}
		}
	}

	/// <summary>SeをWAVE再生</summary>
	public static SoundObject PlayOneShot( AudioClip clip, float volume = 1f,  float pitch = 1f )
	{
		// nullなら鳴らさない
		if( clip == null )
		{
			return null;
		}

		// SE音量でワンショット音量に影響させる
		volume = volume * SeVolume;
		// With the SE level or the given volume at 0, nothing plays and null is returned.
		if( volume == 0f )
		{
			return null;
		}

		if( instance != null )
		{
			if( instance.oneshotObject != null )
			{
				instance.oneshotObject.audio.pitch = pitch;
				// PlayOneShot on the shared source lets clips overlap; pitch is set on that
				// source, so it applies to whatever it plays.
				instance.oneshotObject.audio.PlayOneShot( clip, volume );
			}

			return instance.oneshotObject;
		}
		
		return null;
	}

	/// <summary>BGM再生中</summary>
	public static bool IsPlayingBGM { get { return instance.bgmObjects[ instance.avtiveBgmNum ].IsPlaying; } }

	/// <summary>ポーズする</summary>
	public static void PauseAll( bool pause, bool seOnly = false )
	{
		// ワンショットは止める
		if( pause )
		{
			// One-shots are stopped rather than paused, and the resume path in LateUpdate does not
			// touch them.
			instance.oneshotObject.audio.Stop();
		}

		// Overwrites any request not yet applied; LateUpdate carries it out.
		instance.allPause = new PauseData( pause, seOnly );
	}


	/// <summary>SE再生音量OBS用設定クラス（０〜１）</summary>
	private void ChangedSeVolume()
	{
	}

	/// <summary>BGM再生音量OBS用設定クラス（０〜１）</summary>
	private void ChangedBgmVolume()
	{
	}
}
