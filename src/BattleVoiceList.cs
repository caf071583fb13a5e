/*
 * Plays battle announcer voices. Awake registers one inspector-set voice group per battle event
 * with the inherited list, in the same order as the EVoiceType values. Play turns an EVoiceType
 * into the integer the inherited Play takes.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
/// <summary>
/// 戦闘用ボイス再生クラス
/// </summary>
[ComponentOrder(typeof(AudioSource))]
public class BattleVoiceList : CmnVoiceList
{
	/// <summary>
	/// 戦闘用ボイス再生クラス用の構造体
	/// </summary>
	[System.Serializable] // クラスの定義の前にSystem.Serializableを必ず書く（初期化で追加しても無効になる）
	public class BattleVoiceInfo : VoiceInfo
	{
	}

	/// <summary>
	/// 再生するVoice用のタイプ
	/// </summary>
	public enum EVoiceType : int
	{
		/// <summary>
		/// Values run from 0 (eReady) to 9 (eTimeOver). Play sends this number unchanged, and Awake
		/// registers the groups in this same order.
		/// </summary>
		eReady,
		eFight,
		eEnd,
		eAttack,
		eDefense,
		eTime10Jp,
		eTime5Jp,
		eTime10En,
		eTime5En,
		eTimeOver,
	};

	[DisplayName("ready時")]
	public BattleVoiceInfo m_ReadyArray;
	[DisplayName("fight時")]
	public BattleVoiceInfo m_FightArray;
	[DisplayName("試合終了時")]
	public BattleVoiceInfo m_EndArray;
	[DisplayName("攻守交代(攻撃時)")]
	public BattleVoiceInfo m_AttackArray;
	[DisplayName("攻守交代(守備時)")]
	public BattleVoiceInfo m_DefenseArray;
	[DisplayName("残り10秒(日本語版)")]
	public BattleVoiceInfo m_Time10JpArray;
	[DisplayName("残り5秒(日本語版)")]
	public BattleVoiceInfo m_Time5JpArray;
	[DisplayName("残り10秒(英語版)")]
	public BattleVoiceInfo m_Time10EnArray;
	[DisplayName("残り5秒(英語版)")]
	public BattleVoiceInfo m_Time5EnArray;
	[DisplayName("制限時間オーバー")]
	public BattleVoiceInfo m_TimeOverArray;

	/// <summary>
	/// 起動処理
	/// </summary>
	public override void Awake()
	{
		base.Awake();

		// Ten Add calls, one per EVoiceType value in declaration order, made after base.Awake has
		// run.
		Add(m_ReadyArray);
		Add(m_FightArray);
		Add(m_EndArray);
		Add(m_AttackArray);
		Add(m_DefenseArray);
		Add(m_Time10JpArray);
		Add(m_Time5JpArray);
		Add(m_Time10EnArray);
		Add(m_Time5EnArray);
		Add(m_TimeOverArray);
	}

	/// <summary>
	/// ボイス再生
	/// </summary>
	/// <param name="type">ボイス種別</param>
	/// <param name="volume">ボリューム</param>
	/// <returns>ランダム選択されたインデックス</returns>
	public int Play( EVoiceType type , int no = -1, float volume = 1f )
	{
		// Cast example: EVoiceType.eTime5Jp becomes 6. no and volume pass through unchanged, and
		// the inherited method's return value is returned.
		return Play( (int)type , no , volume );
	}
}
