using System;

namespace Cosmicball
{
	/// <summary>
	/// 修行を即時完了させる時の費用(クリスタル). 残り時間 unit_sec ごとに unit_cost かかる.
	/// </summary>
	[Serializable]
	public class TrainingQuickCostData
	{
		/// <summary>課金単位の秒数</summary>
		public int unit_sec;
		/// <summary>単位ごとの費用</summary>
		public int unit_cost;

		/// <summary>
		/// 残り秒数に対する費用. 端数の時間は1単位として数える. 残りが無ければ 0.
		/// </summary>
		public int GetCost(int remainSec)
		{
			if (remainSec <= 0)
			{
				return 0;
			}
			if (unit_sec <= 0)
			{
				return unit_cost;
			}
			return (remainSec + unit_sec - 1) / unit_sec * unit_cost;
		}
	}
}
