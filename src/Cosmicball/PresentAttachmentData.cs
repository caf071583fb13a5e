using System;

namespace Cosmicball
{
	/// <summary>
	/// プレゼント(郵便物)の添付アイテム.
	/// </summary>
	[Serializable]
	public class PresentAttachmentData : MultiItemData
	{
		/// <summary>現在の所持数</summary>
		public int has_num;
	}
}
