using System;

namespace Cosmicball
{
	/// <summary>
	/// タブごとのミッション一覧.
	/// </summary>
	[Serializable]
	public class MissionListData
	{
		/// <summary>デイリー</summary>
		public MissionData[] daily;
		/// <summary>挑戦中</summary>
		public MissionData[] nowPlay;
		/// <summary>受け取り可能</summary>
		public MissionData[] receipt;
		/// <summary>完了</summary>
		public MissionData[] finish;
	}
}
