using System;

namespace Cosmicball
{
	/// <summary>
	/// 経験値取得後のユニット情報.
	/// </summary>
	[Serializable]
	public class ResultAfterUnitData : UnitData
	{
		/// <summary>レベルごとの経験値演出の開始値(経験値ゲージの下限)</summary>
		public int[] process_exp_from;
		/// <summary>レベルごとの経験値演出の終了値(経験値ゲージの上限)</summary>
		public int[] process_exp_to;
	}
}
