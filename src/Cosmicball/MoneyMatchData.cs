/*
 * One money match stage as received, with its costs, pool and match counts. enable_open is not
 * serialized, so it is never filled from received data and stays false until code sets it.
 */
using System;

namespace Cosmicball
{
	/// <summary>
	/// マネーマッチ(ステージ)情報.
	/// </summary>
	[Serializable]
	public class MoneyMatchData
	{
		public int stage_id;
		public string name;
		/// <summary>開催に使っている自分のチーム(0以下なら開催していない)</summary>
		public int team_id;
		/// <summary>開催費用</summary>
		public int open_money;
		/// <summary>挑戦費用</summary>
		public int challenge_money;
		/// <summary>プールの残りマネー</summary>
		public int left_money;
		/// <summary>獲得マネー</summary>
		public int get_money;
		/// <summary>対戦済み数</summary>
		public int done_match_num;
		/// <summary>対戦数</summary>
		public int all_match_num;
		/// <summary>現在の開催人数</summary>
		public int owner_num;
		/// <summary>編成のレギュレーション</summary>
		public RegulationData[] regulation_data;
		/// <summary>新しく開催できるか(どこにも開催していない時)</summary>
		[NonSerialized]
		public bool enable_open;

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
