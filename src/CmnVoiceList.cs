/*
 * Plays character voices on the AudioSource fetched in Awake, from a list of voice groups that
 * derived classes fill with Add. Each Play overload picks a clip by index, by weighted roll or by
 * clip name, and stops the current clip. It records the group's priority so lower-priority groups
 * are refused while a voice plays, and stores a callback that Update fires once the source goes
 * quiet.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// @file CmnVoiceList.cs
/// @brief キャラボイス管理クラス
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class CmnVoiceList : MonoBehaviour {

	// 各ボイス情報クラス
	[Serializable]
	public class VoiceData
	{
		public AudioClip			m_Clip;
		public float				m_Volume					= 1.0f;
		/// <summary>
		/// Weight in percent for the random pick; weights are summed in list order against a roll
		/// between 0 and 100.
		/// </summary>
		public float				m_ProbabilityPar			= 100.0f;		//!< 出現率
	}
	[Serializable]
	public class VoiceInfo
	{
		public VoiceData[]			m_VoiceList;				//!< 再生ボイスリスト
		public int					m_Priority;					//!< 優先度( 大きいほどエラソー )
	}

	public List<VoiceInfo>		_DebugVoiceList	{ get { return m_List; } }

	//----------------------------------------------------------------
	//	オーディオ基本
	private AudioSource				m_MyAudio		= null;
	/// <summary>
	/// Callback for the current voice; it is cleared whenever a voice is cut off, so only a voice
	/// that finishes on its own triggers it.
	/// </summary>
	private Action					m_VoiceEndFunc	= null;

	// ボイス情報リスト
	private List<VoiceInfo>			m_List			= new List<VoiceInfo>();
	
	//----------------------------------------------------------------
	//	再生用
	private int						m_Priority		= -1;

	//================================================================

	/**
	 * @brief Awake
	 */
	public virtual void Awake()
	{
		m_MyAudio = this.audio;
	}

	//================================================================
	// ボイス再生基本
	//================================================================

	/**
	 * @brief 追加
	 */
	protected int Add( VoiceInfo data )
	{
		m_List.Add( data );
		// The returned index stays valid only until an earlier entry is removed, since Remove and
		// RemoveAt shift later entries down.
		return m_List.Count - 1;
	}

	/**
	 * @brief 削除
	 */
	protected void Remove( VoiceInfo data )
	{
		m_List.Remove( data );
	}
	/**
	 * @brief 削除
	 */
	protected void RemoveAt( int index )
	{
		m_List.RemoveAt( index );
	}

	//----------------------------------------------------------------
	/**
	 * @brief ボイス保持者が話し中かどうか
	 */
	public bool isPlaying
	{
		get { return m_MyAudio.isPlaying; }
	}
	
	/**
	 * @brief 現在再生している音声の長さ
	 */
	public float currentLength
	{
		get
		{
			if (m_MyAudio == null || m_MyAudio.clip == null) return 0f;
			return m_MyAudio.clip.length;
		}
	}
	
	/**
	 * @brief ボイス再生基本
	 */
	protected int Play( int index , int no = -1 , float volume = 1.0f , Action func = null )
	{
		if( m_List.Count <= index )
		{
			CMNDebug.Log( "m_List index error!!! = " + index );
			return -1;
		}
		VoiceInfo	betData = m_List[ index ];
		// 優先度チェック
		if( m_MyAudio.isPlaying && (m_Priority > betData.m_Priority) )
		{
			return -1;	// 再生しない
		}
		// 最後のボイスを途中停止する
		if( m_MyAudio.clip != null)
		{
			// Clearing the callback before Stop keeps an interrupted voice from firing its old
			// callback in Update.
			m_VoiceEndFunc = null;
			m_MyAudio.Stop();
		}
		// 再生するボイスを選ぶ
		if( no < 0 )
		{
			// The stop above has already happened, so when the weights leave a gap and GetRandNo
			// returns -1, the call ends with nothing playing.
			no = GetRandNo( betData.m_VoiceList );
			if( no < 0 ) return -1;	// 再生しない
		}
		// 変なナンバーを引いた時は再生しない
		if( betData.m_VoiceList.Length <= no )
		{
			CMNDebug.Log( "voiceList No error!!! = " + no );
			return -1;
		}
		// 再生
		m_MyAudio.clip		= betData.m_VoiceList[ no ].m_Clip;
		float	ans			= betData.m_VoiceList[ no ].m_Volume;
		if( m_MyAudio.clip != null)
		{
			// Final volume is entry volume × caller volume × SoundPlayer.VoiceVolume, e.g. 0.8 ×
			// 0.5 × 1.0 = 0.4.
			m_MyAudio.PlayOneShot( m_MyAudio.clip , ans * volume * SoundPlayer.VoiceVolume );
		}
		m_Priority			= betData.m_Priority;		// 今鳴らす音の優先度を再設定
		m_VoiceEndFunc		= func;
		
		return no;
	}
	
	/**
	 * @brief ボイス再生　ボイス名指定版
	 */
	protected int Play( int index , string nm , float volume = 1.0f , Action func = null )
	{
		if( m_List.Count <= index )
		{
			CMNDebug.Log( "m_List index error!!! = " + index );
			return -1;
		}
		VoiceInfo	betData = m_List[ index ];
		// 優先度チェック
		if( m_MyAudio.isPlaying && (m_Priority > betData.m_Priority) )
		{
			return -1;	// 再生しない
		}
		// 最後のボイスを途中停止する
		if( m_MyAudio.clip != null)
		{
			m_VoiceEndFunc = null;
			m_MyAudio.Stop();
		}
		// 再生するボイスを選ぶ
		int	no = GetNameNo( betData.m_VoiceList , nm );
		if( no < 0 )
		{
			// 変なナンバーを引いた時は再生しない
			CMNDebug.Log( "voiceList Name error!!! = " + nm );
			return -1;
		}
		// 再生
		m_MyAudio.clip		= betData.m_VoiceList[ no ].m_Clip;
		float	ans			= betData.m_VoiceList[ no ].m_Volume;
		if(m_MyAudio.clip != null)
		{
			m_MyAudio.PlayOneShot( m_MyAudio.clip, ans * volume * SoundPlayer.VoiceVolume );
		}
		m_Priority			= betData.m_Priority;		// 今鳴らす音の優先度を再設定
		m_VoiceEndFunc		= func;
		
		return no;
	}

	/**
	 * @brief ボイス中断
	 */
	protected void Stop()
	{
		if( m_MyAudio.clip != null )
		{
			m_VoiceEndFunc = null;
			m_MyAudio.Stop();
		}
	}
	
	/**
	 * @brief 確率からボイスナンバーを選ぶ
	 */
	private int GetRandNo( VoiceData[] list )
	{
		// With weights 30 and 70, a roll of 45 passes entry 0 (total 30) and lands on entry 1
		// (total 100); with weights 30 and 30, a roll of 80 matches nothing and -1 is returned.
		float	par = UnityEngine.Random.Range( 0f , 100f );
		float	now = 0f;
		for( int i = 0 ; i < list.Length ; i ++ )
		{
			now += list[ i ].m_ProbabilityPar;
			if( par <= now )
			{
				return i;	// 見つかった
			}
		}
		return -1;	// 見つからなかった
	}
	
	/**
	 * @brief ボイス名からボイスNo取得
	 */
	private int GetNameNo( VoiceData[] list , string nm )
	{
		for( int i = 0 ; i < list.Length ; i ++ )
		{
			// An entry without a clip is skipped here.
			if( list[ i ].m_Clip != null && list[ i ].m_Clip.name == nm )
			{
				return i;	// 見つかった
			}
		}
		return -1;	// 見つからなかった
	}
	
	//================================================================
	/**
	 * @brief 更新
	 */
	private void Update()
	{
		// ボイスが終わったら終了関数を呼び出す
		if(m_VoiceEndFunc != null)
		{
			// This is checked every frame, so the callback runs on the first frame after the
			// source stops playing and is then cleared so that it runs once.
			if(!m_MyAudio.isPlaying)
			{
				m_VoiceEndFunc();
				m_VoiceEndFunc = null;
			}
		}
	}
}
