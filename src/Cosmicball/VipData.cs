using System;

namespace Cosmicball
{
	/// <summary>
	/// VIPレベルごとの特典内容.
	/// </summary>
	[Serializable]
	public class VipData
	{
		public int level;
		/// <summary>特典内容</summary>
		public string text;
	}
}
