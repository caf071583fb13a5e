/*
 * Per-stat maximums that bound each axis of the radar chart.
 */
using System;

namespace Cosmicball
{
	/// <summary>
	/// レーダーチャートの各パラメータ最大値.
	/// </summary>
	[Serializable]
	public class RadarChartParam
	{
		public int max_hp;
		public int max_str;
		public int max_vit;
		public int max_agi;
		public int max_dex;
	}
}
