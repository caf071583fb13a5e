using System;

namespace Cosmicball
{
	/// <summary>
	/// レーティングのランク情報.
	/// </summary>
	[Serializable]
	public class RatingRankData
	{
		/// <summary>ランク</summary>
		public int rank;
		/// <summary>ランク名</summary>
		public string name;
	}
}
