using System;

namespace Cosmicball
{
	/// <summary>
	/// 会話ストーリー.
	/// </summary>
	[Serializable]
	public class TalkStoryData
	{
		/// <summary>順に実行するコマンド</summary>
		public StoryCommandData[] commands;
	}
}
