/*
 * Keeps a hosted money match's win and loss counts and pool money, and rebuilds the pool left
 * after any number of bouts.
 */
using System;

namespace Cosmicball
{
	/// <summary>
	/// マネーマッチ(主催)の結果.
	/// </summary>
	[Serializable]
	public class MoneyMatchResult
	{
		/// <summary>勝ち数</summary>
		public int win_num;
		/// <summary>負け数</summary>
		public int lose_num;
		/// <summary>開催時のプールマネー</summary>
		public int open_money;
		/// <summary>獲得マネー</summary>
		public int get_money;
		/// <summary>最後に残ったプールマネー</summary>
		public int left_pool_money;

		/// <summary>
		/// 先頭から count 戦を終えた時のプールマネー. 勝ちが先に並び、勝っている間は開催時のまま、
		/// 負けるごとに開催時から最後の残りまで均等に減る.
		/// </summary>
		public int GetLeftPoolMoney(int count)
		{
			int lose = count - win_num;
			if (lose <= 0 || lose_num <= 0)
			{
				return open_money;
			}
			if (lose >= lose_num)
			{
				return left_pool_money;
			}
			// Multiplying before the integer division keeps the steps even: open 1000, left 400, 2
			// wins, 3 losses, count 4 gives lose 2 and 1000 - 600 * 2 / 3 = 600.
			return open_money - (open_money - left_pool_money) * lose / lose_num;
		}
	}
}
