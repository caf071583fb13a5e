using System;

namespace Cosmicball
{
	/// <summary>
	/// ホームやメニューに出すバナー情報.
	/// </summary>
	[Serializable]
	public class HomeBannerData
	{
		/// <summary>バナーのリソース</summary>
		public string resource;
		/// <summary>遷移シーン名</summary>
		public string scene_name;
		/// <summary>遷移先のメニューID(シーンへのパラメータ)</summary>
		public string menu_id;
		/// <summary>EventTableのID</summary>
		public int event_id;
	}
}
