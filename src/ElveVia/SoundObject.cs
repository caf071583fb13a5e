/*
 * Wraps one AudioSource with a play state, a base volume and a stop callback so the shared player
 * can treat BGM, SE, voice and one-shot sounds alike. Create builds the GameObject under
 * SoundPlayer.Root, adds the AudioSource before this component and records the type whose global
 * level from SoundPlayer scales the base volume. Update watches a playing source and calls Stop
 * once the clip ends, which fires OnStopped; FadeOut lowers the source volume over real time and
 * then stops. Resuming the application restarts a playing source at its saved position.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ElveVia
{
	/// <summary>
	/// サウンドオブジェクト
	/// </summary>
	public class SoundObject : MonoBehaviour
	{
		private SoundType soundType = SoundType.Unknown;
		private float volume = 1f;

		private bool dontDestroy = false;
		public enum PlayState
		{
			Stop,
			Play,
			Pause,
		}
		private PlayState playState = PlayState.Stop;
		private bool applicationPause = false;

		// コールバックが一緒に動作している場合、音がかぶさるわが
		// うまい対処方法がないため、流用
		private Action callback = null;

		/// <summary>フェードアウト継続時間</summary>
		private float duration = 1f;

		/// <summary>サウンドが停止された際のコールバック</summary>
		public Action OnStopped = null;

		/// <summary>AudioSource</summary>
		protected AudioSource myAudio = null;
		public bool IsPlaying { get { return myAudio.isPlaying; } }

		private void Awake()
		{
			if( myAudio == null )
			{
				// audio is the attached AudioSource; Create adds it before this component, and
				// Awake runs as the component is added, so it is already there.
				myAudio = audio;
			}
		}

		/// <summary>
		/// 生成する
		/// </summary>
		/// <param name="type">サウンドタイプ</param>
		/// <param name="dontdestroy">シーン変更時に破棄しない</param>
		/// <returns>SoundObjectのインスタンス</returns>
		public static SoundObject Create( SoundType type, bool dontdestroy, int priority = 128 )
		{							
			// Unknown and any other type keep an empty object name.
			string name = string.Empty;
			switch( type )
			{
			case SoundType.BGM: name = "BGM"; break;
			case SoundType.SE: name = "SE"; break;
			case SoundType.VOICE: name = "VOICE"; break;
			case SoundType.OneShot: name = "ONESHOT"; break;
			}
	
			GameObject go = null;
			if( dontdestroy )
			{
				go = new GameObject( name );
				go.transform.parent = SoundPlayer.Root;
				go.transform.localPosition = Vector3.zero;
			}
			else
			{
				go = ObjectManager.Create( name, SoundPlayer.Root );
			}

			AudioSource source = go.AddComponent<AudioSource>();
			source.playOnAwake = false;
			// For example 300 becomes 256 and -5 becomes 0.
			source.priority = Mathf.Clamp( priority, 0, 256 ); //AudioSource.priority range is 0, 256

			SoundObject instance = go.AddComponent<SoundObject>();
			instance.soundType = type;
			instance.volume = 1f;
			instance.dontDestroy = dontdestroy;
			instance.playState = PlayState.Stop;
			instance.OnStopped = null;
			// Applies the global level for the type at once, so the source does not start at a
			// stale volume.
			instance.UpdateVolume();

			return instance;
		}

		/**
		 * アプリケーションのポーズ、リジュームを検知する
		 * リジュームされた場合は、音の再生をやり直し
		 */
		void OnApplicationPause( bool pause )
		{
			applicationPause = pause;
			// On resume a source that still reports playing is restarted and put back at its saved
			// time.
			if( pause == false && myAudio.isPlaying )
			{
				float time = myAudio.time;
				myAudio.Stop();
				myAudio.Play();
				myAudio.time = time;
			}
		}
	
		/// <summary>
		/// 更新
		/// </summary>
		void Update()
		{
			// While the application is paused nothing is checked, so the pause is not taken for
			// the end of the clip.
			if( applicationPause )
			{
				return;
			}

			if( playState != PlayState.Play )
			{
				return;
			}

			if( myAudio == null || myAudio.clip == null )
			{
				return;
			}
		
			// 自動破棄扱い
			if( !myAudio.isPlaying )
			{
				Stop();
			}
		}

		/// <summary>
		/// 再生する
		/// </summary>
		public void Play()
		{
			// Volume is recomputed first, which also undoes a level left lowered by an earlier
			// fade.
			UpdateVolume();
			playState = PlayState.Play;
			myAudio.Play();
		}

		/// <summary>
		/// 一時停止する
		/// </summary>
		public void Pause()
		{
			playState = PlayState.Pause;
			myAudio.Pause();
		}

		/// <summary>
		/// 再度再生する(Pauseの逆)
		/// </summary>
		public void Continue()
		{
			// Only a paused object resumes; a stopped or playing one is left as it is.
			if( playState == PlayState.Pause )
			{
				Play();
			}
		}

		/// <summary>
		/// 停止する
		/// </summary>
		public void Stop()
		{	
			playState = PlayState.Stop;
			myAudio.Stop();
			if( OnStopped != null )
			{
				OnStopped();
			}
			// The fade coroutine was started by name, so it can only be stopped by name here.
			StopCoroutine("FadeOutController");
		}

		/// <summary>
		/// 指定時間かけて停止する
		/// </summary>
		public void FadeOut(float duration, Action callback = null)
		{	
			this.duration = duration;
			this.callback = callback;
			StartCoroutine( "FadeOutController" );
		}
		/// <summary>
		/// Fades linearly from the volume at the start; time only counts while the source plays, so
		/// a paused sound holds its level. Example: start 0.8, duration 2, after 0.5 s the volume
		/// is 0.8 × 1.5 / 2 = 0.6. With a duration of 0 or less the loop is skipped and the
		/// callback and Stop run at once.
		/// </summary>
		private IEnumerator FadeOutController()
		{
			float elapsedTime = 0f;
			float firstVolume = myAudio.volume;
			while( duration > elapsedTime )
			{
				if( myAudio.isPlaying )
				{
					elapsedTime += SoundPlayer.RealDeltaTime;
					myAudio.volume = Mathf.Clamp01( firstVolume * ( duration - elapsedTime ) / duration );
				}
				yield return 0;
			}

			// The callback runs before Stop, so OnStopped fires after it.
			if( callback != null )
			{
				callback();
			}

			Stop();
		}

		public bool IsType( SoundType type )
		{
			return ( type == soundType );
		}

		/// <summary>思っている音量</summary>
		public float BasicVolume { get { return volume; } }

		/// <summary>思っている音量を設定</summary>
		public void SetVolume( float volume )
		{
			this.volume = volume;
			UpdateVolume();
		}

		/// <summary>
		/// 音量の更新
		/// </summary>
		public void UpdateVolume()
		{
			// Base volume times the global level: BGM uses BgmVolume, VOICE uses VoiceVolume, and
			// SE, OneShot and Unknown use SeVolume; for example 0.5 with SeVolume 0.8 gives 0.4.
			if( soundType == SoundType.BGM )
			{
				myAudio.volume = this.volume * SoundPlayer.BgmVolume;
			}
			else if( soundType == SoundType.VOICE )
			{
				myAudio.volume = this.volume * SoundPlayer.VoiceVolume;
			}
			else
			{
				myAudio.volume = this.volume * SoundPlayer.SeVolume;
			}
		}
	}
}
