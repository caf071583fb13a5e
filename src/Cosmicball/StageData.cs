/*
 * One single-mode stage: stamina, level sync, state flags, story, NPC opponent, missions,
 * first-clear rewards and regulations. The properties expose the flags, with IsUnLocked inverting
 * is_lock.
 */
using System;

namespace Cosmicball
{
	/// <summary>
	/// シングルモードのステージ情報.
	/// </summary>
	[Serializable]
	public class StageData
	{
		public int stage_id;
		public string name;
		/// <summary>必要スタミナ</summary>
		public int need_stamina;
		/// <summary>レベル同期(0 なら無し)</summary>
		public int sync_level;
		/// <summary>クリア済みか</summary>
		public bool clear_flg;
		/// <summary>新しく開放されたか</summary>
		public bool is_new;
		/// <summary>ロック中か</summary>
		public bool is_lock;
		/// <summary>ストーリーがあるか</summary>
		public bool is_story;
		public int story_id;
		/// <summary>対戦相手</summary>
		public ClubData npc_team_data;
		/// <summary>ステージミッション</summary>
		public StageMissionData stage_mission_data;
		/// <summary>初回クリア報酬</summary>
		public ItemData[] first_reward_list;
		/// <summary>編成のレギュレーション</summary>
		public RegulationData[] regulation_data;

		/// <summary>
		/// Reads clear_flg directly.
		/// </summary>
		public bool IsCleared
		{
			get { return clear_flg; }
		}

		public bool IsNew
		{
			get { return is_new; }
		}

		/// <summary>
		/// True when is_lock is false.
		/// </summary>
		public bool IsUnLocked
		{
			get { return !is_lock; }
		}

		/// <summary>
		/// レギュレーションの表示文.
		/// </summary>
		public string Regulation
		{
			// Empty string when regulation_data is null or empty.
			get { return RegulationData.GetText(regulation_data); }
		}
	}
}
