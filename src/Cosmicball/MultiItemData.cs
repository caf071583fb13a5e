using System;

namespace Cosmicball
{
	/// <summary>
	/// 報酬などのカテゴリ別アイテム情報. ユニット・エンブレムの場合は中身をそれぞれ持つ.
	/// </summary>
	[Serializable]
	public class MultiItemData : ItemData
	{
		/// <summary>ユニット情報(カテゴリがユニットの時)</summary>
		public UnitData unit_data;
		/// <summary>エンブレム情報(カテゴリがエンブレムの時)</summary>
		public EmblemData emblem_data;
	}
}
