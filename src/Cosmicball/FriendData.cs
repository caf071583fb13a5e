/*
 * One friend, request or search result as received: identity, club name, ranks, timestamps as
 * strings, friend and support state, and the captain and other units.
 */
using System;

namespace Cosmicball
{
	/// <summary>
	/// フレンド(および申請・検索結果)の情報.
	/// </summary>
	[Serializable]
	public class FriendData
	{
		/// <summary>
		/// Numeric user ID; friend_code is the code shown to players.
		/// </summary>
		public int friend_user_id;
		/// <summary>フレンドID(表示用コード)</summary>
		public string friend_code;
		public string club_name;
		/// <summary>ユーザーランク</summary>
		public int user_rank;
		/// <summary>レーティングのランク</summary>
		public int rank;
		/// <summary>
		/// Display name for the rating rank in rank.
		/// </summary>
		public string rank_name;
		/// <summary>最終ログイン日時</summary>
		public string last_login_datetime;
		/// <summary>申請日時</summary>
		public string request_time;
		/// <summary>フレンドか</summary>
		public bool is_friend;
		/// <summary>対戦申し込み中か</summary>
		public bool is_request_vs;
		/// <summary>助っ人に呼べるか</summary>
		public bool supprot_possible;
		/// <summary>応援済みか</summary>
		public bool support_has_been;
		/// <summary>キャプテンユニット</summary>
		public UnitData captain_unit;
		/// <summary>ユニット一覧</summary>
		public UnitData[] unit_list;
	}
}
