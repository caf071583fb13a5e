/*
 * Serializable record of one sort option: type code, display name and selected flag; new options
 * start unselected.
 */
using System;

namespace AppDefine
{
	/** ソートパラメータ
	 */
	[Serializable]
	public class SortParam
	{
		public int type;	// ソートタイプ
		public string name;	// ソートタイプ名称
		public bool select;	// ソート選択状況

		/** コンストラクタ
		 */
		public SortParam(int _type, string _name)
		{
			type = _type;
			name = _name;
			select = false;
		}
	}
}
