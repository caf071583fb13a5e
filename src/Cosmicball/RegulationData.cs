/*
 * One regulation rule; GetText joins a list of them into display text.
 */
using System;

using ElveVia;

namespace Cosmicball
{
	/// <summary>
	/// 編成のレギュレーション(制限)1件.
	/// </summary>
	[Serializable]
	public class RegulationData
	{
		/// <summary>連番(違反IDと照合する)</summary>
		public int seq;
		/// <summary>制限内容</summary>
		public string text;

		/// <summary>
		/// 全ての制限を1行ずつ並べた表示文. 制限が無ければ空文字.
		/// </summary>
		public static string GetText(RegulationData[] regulation)
		{
			string result = string.Empty;
			// A null list gives the empty string.
			if (regulation == null)
			{
				return result;
			}
			foreach (RegulationData data in regulation)
			{
				// Null entries are skipped rather than printed.
				if (data == null)
				{
					continue;
				}
				// Each rule becomes one line ending in "\n", so two rules give two lines and a
				// trailing newline.
				result = result + CMNUtil.StrFormat(TextData.GetText("Colosseum", 40501), data.text) + "\n";
			}
			return result;
		}
	}
}
