/*
 * Plays character voices. Awake registers eleven inspector-set voice groups in EVoiceType order
 * and records whether any home voice exists. Play forwards an EVoiceType as its integer value.
 * SetEffect adds echo and distortion filters to the same GameObject, for one effect type only.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
/// <summary>
/// キャラ用ボイス再生クラス
/// </summary>
[ComponentOrder(typeof(AudioSource))]
public class CharaVoiceList : CmnVoiceList
{
	/// <summary>
	/// キャラ用ボイス再生クラス用の構造体
	/// </summary>
	[System.Serializable] // クラスの定義の前にSystem.Serializableを必ず書く（初期化で追加しても無効になる）
	public class CharaVoiceInfo : VoiceInfo
	{
	}

	/// <summary>
	/// 再生するVoice用のタイプ
	/// </summary>
	public enum EVoiceType : int
	{
		/// <summary>
		/// Values run from 0 (eShot) to 10 (eHome) and match the order of the Add calls in Awake.
		/// </summary>
		eShot,
		ePass,
		eCatch,
		eDamageS,
		eDamageL,
		eOut,
		eIn,
		eSShot,
		eSBuff,
		eSRecovery,
		eHome,
	};

	[DisplayName("シュート")]
	public CharaVoiceInfo m_ShotArray;
	[DisplayName("パス")]
	public CharaVoiceInfo m_PassArray;
	[DisplayName("キャッチ")]
	public CharaVoiceInfo m_CatchArray;
	[DisplayName("被ダメージ小")]
	public CharaVoiceInfo m_DamageSArray;
	[DisplayName("被ダメージ大")]
	public CharaVoiceInfo m_DamageLArray;
	[DisplayName("アウト(撤退時)")]
	public CharaVoiceInfo m_OutArray;
	[DisplayName("イン(登場時)")]
	public CharaVoiceInfo m_InArray;
	[DisplayName("必殺技発動(シュート系)")]
	public CharaVoiceInfo m_SShotArray;
	[DisplayName("必殺技発動(自己強化系)")]
	public CharaVoiceInfo m_SBuffArray;
	[DisplayName("必殺技発動(援護系)")]
	public CharaVoiceInfo m_SRecoveryArray;
	[DisplayName("ホームでのボイス")]
	public CharaVoiceInfo m_HomeArray;

	/// <summary>
	/// Set only in Awake, so HasHomeVoice reads false until Awake runs. It is true only when the
	/// home group exists, its m_VoiceList exists and that list has at least one entry.
	/// </summary>
	private bool	m_hasHomeVoice;
	/// <summary> ホームボイスが存在するか? </summary>
	public bool	HasHomeVoice { get { return m_hasHomeVoice; } }

	/// <summary>
	/// 起動処理
	/// </summary>
	public override void Awake()
	{
		base.Awake();

		Add(m_ShotArray);
		Add(m_PassArray);
		Add(m_CatchArray);
		Add(m_DamageSArray);
		Add(m_DamageLArray);
		Add(m_OutArray);
		Add(m_InArray);
		Add(m_SShotArray);
		Add(m_SBuffArray);
		Add(m_SRecoveryArray);
		Add(m_HomeArray);

		// ホームボイスの存在チェック
		m_hasHomeVoice = m_HomeArray != null
					  && m_HomeArray.m_VoiceList != null
					  && m_HomeArray.m_VoiceList.Length > 0;
	}

	/// <summary>
	/// ボイス用フィルター設定
	/// </summary>
	/// <param name="type">フィルタータイプ</param>
	public void SetEffect( int type )
	{
		// Only type 2 changes anything. Any other value leaves the current filters untouched,
		// including ones added by an earlier call.
		switch( type )
		{
			case 2: // 声割れ
			{
					// エコーかける
					UnityEngine.AudioEchoFilter echo = gameObject.GetComponent<UnityEngine.AudioEchoFilter>();
					// Existing filters are reused, so repeated calls with 2 reapply the same
					// settings instead of stacking new components.
					if( echo == null )
					{
						echo = gameObject.AddComponent<UnityEngine.AudioEchoFilter>();
					}
					// With both wet and dry mix at 1.0, the original voice stays at full level
					// alongside the echo.
					echo.delay			= 20;
					echo.decayRatio		= 0.7f;
					echo.wetMix			= 1.0f;
					echo.dryMix			= 1.0f;

					// 歪み
					UnityEngine.AudioDistortionFilter dist = gameObject.GetComponent<UnityEngine.AudioDistortionFilter>();
					if( dist == null )
					{
						dist = gameObject.AddComponent<UnityEngine.AudioDistortionFilter>();
					}
					dist.distortionLevel	= 0.5f;
				}
				break;
		}
	}

	/// <summary>
	/// ボイス再生
	/// </summary>
	/// <param name="type">ボイス種別</param>
	/// <param name="volume">ボリューム</param>
	/// <returns>ランダム選択されたインデックス</returns>
	public int Play( EVoiceType type , int no = -1, float volume = 1f )
	{
		// eHome casts to 10; the other arguments pass through to the inherited Play.
		return Play( (int)type , no , volume );
	} 
}
