using System;

namespace Cosmicball
{
	/// <summary>
	/// 対戦履歴(バトルログ)1件分のデータ.
	/// </summary>
	[Serializable]
	public class BattleLogData
	{
		/// <summary>
		/// 対戦日時(yyyy-MM-dd HH:mm:ss).
		/// </summary>
		public string battle_date;
		/// <summary>
		/// ルームタイプ(Battle.RoomType).
		/// </summary>
		public int room_type;
		/// <summary>
		/// 勝敗(1:勝ち、それ以外:負け).
		/// </summary>
		public int result;
		/// <summary>
		/// 対戦相手のユーザー名.
		/// </summary>
		public string op_user_name;
		/// <summary>
		/// 自軍ユニットリスト.
		/// </summary>
		public UnitData[] my_unit_array;
		/// <summary>
		/// 敵軍ユニットリスト.
		/// </summary>
		public UnitData[] op_unit_array;

		/// <summary>
		/// 表示用の対戦日時(MM/dd HH:mm). 読めない値はそのまま返す.
		/// </summary>
		public string Date
		{
			get
			{
				DateTime date;
				if (DateTime.TryParseExact(battle_date, "yyyy-MM-dd HH:mm:ss", null, System.Globalization.DateTimeStyles.None, out date))
				{
					return date.ToString("MM/dd HH:mm");
				}
				return battle_date;
			}
		}
	}
}
