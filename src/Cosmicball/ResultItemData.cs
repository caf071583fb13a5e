using System;

namespace Cosmicball
{
	/// <summary>
	/// バトル結果で受け取るアイテム.
	/// </summary>
	[Serializable]
	public class ResultItemData : MultiItemData
	{
		/// <summary>取得理由(1～9)</summary>
		public int reason_id;
	}
}
