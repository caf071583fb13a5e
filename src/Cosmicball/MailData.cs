using System;

namespace Cosmicball
{
	/// <summary>
	/// 郵便物.
	/// </summary>
	[Serializable]
	public class MailData
	{
		public int mail_id;
		/// <summary>種別(1:プレゼント 2:メッセージ)</summary>
		public int mail_type;
		/// <summary>既読状態</summary>
		public int read_type;
		/// <summary>件名</summary>
		public string subject;
		/// <summary>本文</summary>
		public string body;
		/// <summary>添付アイテム</summary>
		public PresentAttachmentData[] attachment;
	}
}
