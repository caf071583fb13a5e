using System;

namespace Cosmicball
{
	/// <summary>
	/// 仮想通貨の所持情報(課金分・無償分・合計). VMoneyData と同じもの.
	/// </summary>
	[Serializable]
	public class ShopVMoneyData : VMoneyData
	{
	}
}
