using System;

namespace Cosmicball
{
	/// <summary>
	/// 配布スタンプ情報.
	/// </summary>
	[Serializable]
	public class StampData
	{
		/// <summary>
		/// StampAttachmentData.status の値.
		/// </summary>
		public static class SendStatus
		{
			/// <summary>押されたばかりでまだ見ていないスタンプ</summary>
			public const int NoWatchStamp = 1;
		}

		/// <summary>スタンプ報酬</summary>
		public StampAttachmentData[] attachment;

		/// <summary>
		/// 報酬の数. attachment が無ければ 0.
		/// </summary>
		public int ItemCount
		{
			get { return (attachment != null) ? attachment.Length : 0; }
		}
	}
}
