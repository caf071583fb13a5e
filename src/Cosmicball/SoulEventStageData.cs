/*
 * One difficulty level of a soul archive event stage, with its condition icon and text.
 */
using System;

namespace Cosmicball
{
	/// <summary>
	/// 魂の資料館イベントのステージ(難易度ごと).
	/// </summary>
	[Serializable]
	public class SoulEventStageData
	{
		/// <summary>難易度(1から)</summary>
		public int difficulty;
		/// <summary>条件(アイコン番号)</summary>
		public int condition;
		/// <summary>
		/// Text for this stage.
		/// </summary>
		public string text;
	}
}
