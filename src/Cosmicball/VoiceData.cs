using System;

namespace Cosmicball
{
	/// <summary>
	/// 続けて再生するボイス1件.
	/// </summary>
	[Serializable]
	public class VoiceData
	{
		/// <summary>ボイスのリソース名</summary>
		public string resource;
		/// <summary>次のボイスまでの待ち時間(秒)</summary>
		public float wait_time;
	}
}
