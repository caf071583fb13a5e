/*
 * Describes one Colosseum top banner as received. GetMessage fills the banner text with the time
 * left, counting down from remain_sec by the time passed since get_time.
 */
using System;

using ElveVia;

namespace Cosmicball
{
	/// <summary>
	/// コロシアムTOPのバナー情報.
	/// </summary>
	[Serializable]
	public class ColosseumBannerData
	{
		/// <summary>種類(メニューの並び)</summary>
		public int type;
		/// <summary>バナーのリソース</summary>
		public string banner;
		/// <summary>Webからダウンロードするバナーか</summary>
		public bool isResBanner;
		/// <summary>開催中か</summary>
		public bool isOpen;
		/// <summary>近日開催か</summary>
		public bool isComingSoon;
		/// <summary>押した時に開くページ(null なら開かない)</summary>
		public string openUrl;
		/// <summary>開くページのタイトル</summary>
		public string webTitle;
		/// <summary>イベントID</summary>
		public int eventId;
		/// <summary>バナーに出す文. 残り時間の入る所は書式指定になっている</summary>
		public string message;
		/// <summary>受信時点での残り秒数</summary>
		public int remain_sec;
		/// <summary>情報を受け取った時間</summary>
		public int get_time;

		/// <summary>
		/// バナーに出す文. 受け取ってからの経過を引いた残り時間を入れる. 文が無ければ空文字.
		/// </summary>
		public string GetMessage()
		{
			// Without a message there is nothing to format, so the time calculation is skipped.
			if (string.IsNullOrEmpty(message))
			{
				return string.Empty;
			}
			// Subtracts the time passed since receipt, e.g. remain_sec 3600 read 600 later gives
			// 3000.
			int remain = remain_sec - (CMNUtil.nowTime - get_time);
			// Clamps once the period has run out, so no negative time is shown.
			if (remain < 0)
			{
				remain = 0;
			}
			// Passes whole minutes: 3000 gives 50, and anything under 60 seconds gives 0.
			return CMNUtil.StrFormat(message, AppUtil.GetTimeText(remain / 60));
		}
	}
}
