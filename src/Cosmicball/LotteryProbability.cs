using System;

namespace Cosmicball
{
	/// <summary>
	/// ガチャのレアリティ出現率情報. クライアントは中身を参照しない.
	/// </summary>
	[Serializable]
	public class LotteryProbability
	{
	}
}
