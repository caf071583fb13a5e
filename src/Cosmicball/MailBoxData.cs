using System;

namespace Cosmicball
{
	/// <summary>
	/// 郵便箱の情報.
	/// </summary>
	[Serializable]
	public class MailBoxData
	{
		/// <summary>未受け取りの郵便物数</summary>
		public int mail_num;
		/// <summary>表示中ページの郵便物</summary>
		public MailData[] mail_list;
		/// <summary>表示中のページ</summary>
		public int page;
		/// <summary>最後のページ</summary>
		public int page_max;
		/// <summary>ユニット所持数</summary>
		public int unit_num;
		/// <summary>ユニット所持上限</summary>
		public int unit_limit;
	}
}
