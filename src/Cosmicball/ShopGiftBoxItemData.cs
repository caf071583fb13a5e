using System;

namespace Cosmicball
{
	/// <summary>
	/// ギフトボックスの内容物.
	/// </summary>
	[Serializable]
	public class ShopGiftBoxItemData : MultiItemData
	{
	}
}
