/*
 * Keeps one persistent SoundManager that builds the SoundPlayer hierarchy and turns sound entries
 * into playable clips. Init creates the SoundPlayer child once and makes sure the scene has an
 * AudioListener. The static lookups ask SoundSetting for an entry by key or name and type, wrap it
 * in a new SoundData, and load its clip from the folder for that type when the entry has none. The
 * coroutine variant checks the name cache in m_DataList first, loads through CMNResources
 * asynchronously and caches the result, while the two GetSoundData overloads do not touch the
 * cache.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

namespace ElveVia
{
	public class SoundManager : CMNBehaviour<SoundManager>
	{
		//! SoundPlayer インスタンス
		private SoundPlayer m_SoundPlayer;

		/// <summary>
		/// Cache of SoundData keyed by name, filled by AddData and read by GetData.
		/// </summary>
		private Hashtable m_DataList = new Hashtable();

		public void AddData(SoundData data)
		{
			// A second entry with the same name replaces the first.
			m_DataList[ data.name ] = data;
		}

		public SoundData GetData(string name)
		{
			// A missing name yields null, since a Hashtable indexer returns null for absent keys;
			// the as cast also gives null for any non-SoundData value.
			return m_DataList[ name ] as SoundData;
		}

		//! 生成されたらシーンチェンジしても消えないようにする
		override protected void Awake()
		{
			base.Awake();
			// The SoundPlayer is created as a child of this object in Init, so it survives scene
			// loads along with it.
			DontDestroyOnLoad(gameObject);
		}

		//! 初期化
		public bool Init()
		{
			// サウンドプレイヤー初期化
			if( m_SoundPlayer == null )
			{
				GameObject go = new GameObject( "SoundPlayer" );
				go.transform.parent = this.transform;
				m_SoundPlayer = go.AddComponent<SoundPlayer>();
				// Priority 0 for both the BGM slots and the one-shot source, the most important
				// value on the AudioSource priority scale.
				m_SoundPlayer.Init( 0, 0 );

				// 各シーンでリスナースクリプトがないとエラー出る対策
				// 監視人が２人いると音声出力がおかしくなるので、代表してシーン移動しても残るこちらに作る
				AudioListener resume = FindObjectOfType( typeof( AudioListener ) ) as AudioListener;
				if( resume == null )
				{
					gameObject.AddComponent<AudioListener>();
				}
			}

			return true;
		}
		
		/// <summary>
		/// オブジェクトからサウンド情報を取得
		/// </summary>
		/// <returns></returns>
		public static SoundData GetSoundData( int key, SoundType type )
		{
			SoundData ret = null;
			SoundData addr = SoundSetting.SearchData( key, type );

			if( addr != null )
			{
				ret = new SoundData( addr );
				if( ret.clip == null )
				{
					// The entry carried no clip, so it is loaded by the entry's name from the
					// folder for its type; the clip stays null if nothing loads.
					ret.clip = SoundManager.Load( ret.name, type );
				}
			}

			return ret;
		}
		
		/// <summary>
		/// オブジェクトからサウンド情報を取得
		/// </summary>
		/// <returns></returns>
		public static SoundData GetSoundData( string name, SoundType type )
		{
			SoundData ret = null;
			SoundData addr = SoundSetting.SearchData( name, type );

			if( addr != null )
			{
				ret = new SoundData( addr );
				if( ret.clip == null )
				{
					ret.clip = SoundManager.Load( ret.name, type );
				}
			}

			return ret;
		}

		/// <summary>
		/// The path is the folder prefix for the type plus the name; OneShot, Unknown and any other
		/// type fall back to the BGM folder.
		/// </summary>
		public static AudioClip Load(string name, SoundType type)
		{
			AudioClip clip = null;

			// 名前-タイプからObjectInfo取得
			switch( type )
			{
			case SoundType.BGM:
				clip = CMNResources.Load( SoundSetting.PATH_BGM + name, typeof( AudioClip ) ) as AudioClip;
				break;
			case SoundType.SE:
				clip = CMNResources.Load( SoundSetting.PATH_SE + name, typeof( AudioClip ) ) as AudioClip;
				break;
			case SoundType.VOICE:
				clip = CMNResources.Load( SoundSetting.PATH_VOICE + name, typeof( AudioClip ) ) as AudioClip;
				break;
			default:
				clip = CMNResources.Load( SoundSetting.PATH_BGM + name, typeof( AudioClip ) ) as AudioClip;
				break;
			}

			return clip;
		}

		/// <summary>
		/// サウンドプレイヤの情報を取得するコルーチン
		/// </summary>
		/// <returns></returns>
		public static IEnumerator yieldGetSoundData(string name, SoundType type, Action<SoundData> func)
		{
			// Without an instance nothing happens and func is not invoked, so a caller waiting on
			// func gets no answer.
			if( SoundManager.Instance != null )
			{
				SoundData ret = SoundManager.Instance.GetData( name );
				if( ret == null )
				{
					SoundData addr = SoundSetting.SearchData( name, type );
					if( addr != null )
					{
						ret = new SoundData( addr );
						if( ret.clip == null )
						{
							string path = string.Empty;

							// 名前-タイプからObjectInfo取得
							switch( type )
							{
							case SoundType.BGM:
								path = SoundSetting.PATH_BGM + name;
								break;
							case SoundType.SE:
								path = SoundSetting.PATH_SE + name;
								break;
							case SoundType.VOICE:
								path = SoundSetting.PATH_VOICE + name;
								break;
							default:
								path = SoundSetting.PATH_BGM + name;
								break;
							}
							CMNDebug.Log( "path " + path );

							// The outer coroutine waits for the load coroutine to finish; the
							// delegate stores the loaded object as the clip, or null when it is
							// not an AudioClip.
							yield return SoundManager.Instance.StartCoroutine( 
								CMNResources.yieldLoad( SoundManager.Instance, path, typeof( AudioClip ), delegate( CMNResources.ReadData rd ) {
									ret.clip = rd.obj as AudioClip;
								}) );
						}
						// Cached under its name once loading finishes, so later calls for the same
						// name skip the search and the load.
						SoundManager.Instance.AddData( ret );
					}
				}

				// func receives null when the name is neither cached nor found in SoundSetting.
				if( func != null )
				{
					func( ret );
				}
			}
		}
	}
}
