using System;

namespace Cosmicball
{
	/// <summary>
	/// ストーリーのコマンド1件.
	/// </summary>
	[Serializable]
	public class StoryCommandData
	{
		/// <summary>コマンド種別(StoryManager.COMMAND_TYPE_*)</summary>
		public int command;
		/// <summary>パラメータ1(名前・待ち秒数・BGM名など)</summary>
		public string param1;
		/// <summary>パラメータ2(リソースなど)</summary>
		public string param2;
		/// <summary>本文</summary>
		public string text;
	}
}
