/*
 * League event state as received: the current league and whether it is the top one, wins needed to
 * move up, rivals with their results, and when this league ends and the next starts.
 */
using System;

namespace Cosmicball
{
	/// <summary>
	/// リーグイベントの情報.
	/// </summary>
	[Serializable]
	public class LeagueEventInitData
	{
		/// <summary>リーグ名</summary>
		public string league_rank;
		/// <summary>最上位リーグか</summary>
		public bool is_top_league;
		/// <summary>次のランクまでの勝利数</summary>
		public int left_win_count;
		/// <summary>
		/// Resource name of the league banner.
		/// </summary>
		public string banner_resource;
		/// <summary>対戦相手一覧</summary>
		public LeagueEventTeamData[] rival_list;
		/// <summary>今のリーグ戦の終了日時</summary>
		public string finish_current;
		/// <summary>次のリーグ戦の開始日時(無ければ空)</summary>
		public string start_next;
		/// <summary>次のリーグ戦の開始日時(表示用)</summary>
		public string display_start_next;
	}
}
