using System;
using ElveVia;

namespace Cosmicball
{
	/// <summary>
	/// プレイヤーキャラデータ.
	/// </summary>
	[Serializable]
	public class CharaData: ItemData
	{
		//======================================================================
		// パブリック変数
		//======================================================================
		/// <summary>
		/// キャラクターID.
		/// </summary>
		public int character_id;
		/// <summary>
		/// 性別.
		/// </summary>
		public int sex;
		/// <summary>
		/// 年齢.
		/// </summary>
		public int age;
		/// <summary>
		/// 出身.
		/// </summary>
		public int home;
		/// <summary>
		/// 出身名.
		/// </summary>
		public string homeName;
		/// <summary>
		/// 種族.
		/// </summary>
		public int race;
		/// <summary>
		/// 身長.
		/// </summary>
		public int height;
		/// <summary>
		/// 体重.
		/// </summary>
		public int weight;
		/// <summary>
		/// 作者.
		/// </summary>
		public string author;

		/// <summary>
		/// 前衛後衛評価.
		/// </summary>
		public int hero_group_id;
		/// <summary>
		/// 前衛後衛評価.
		/// </summary>
		public string hero_group_name;
		/// <summary>
		/// バトル開始時コメント.
		/// </summary>
		public string battle_start_comment;
		/// <summary>
		/// バトル勝利時コメント.
		/// </summary>
		public string battle_win_comment;

		//======================================================================
		// コンストラクタ/デストラクタ
		//======================================================================
		public CharaData()
		{
		}

		//======================================================================
		// パブリック関数
		//======================================================================
		/// <summary>
		/// 性別名を返す.
		/// </summary>
		/// <value>The name of the sex.</value>
		public string SexName {
			get {
				// sex 0 maps to offset 2, and sex n maps to n-1. Example: sex 1 gives text id
				// 300700, and sex 0 gives 300702.
				return TextData.GetText("Param", (300700 + ((sex != 0) ? sex - 1 : 2)));
			}
		}

		/// <summary>
		/// 出身名を返す.
		/// </summary>
		/// <value>The name of the home.</value>
		public string HomeName {
			get {
				return homeName;
			}
		}

		/// <summary>
		/// 種族名を返す.
		/// </summary>
		/// <value>The name of the race.</value>
		public string RaceName {
			get {
				// The text id is an offset from race with no range check. Example: race 3 gives id
				// 300603.
				return TextData.GetText("Param", (300600 + race));
			}
		}

		/// <summary>
		/// 種族のスプライト名を返す.
		/// </summary>
		/// <value>The name of the race sprite.</value>
		public string RaceSpriteName {
			get {
				// This uses the same race offset as RaceName, but in a separate id range for
				// sprite names.
				return TextData.GetText("Param", (300650 + race));
			}
		}
	}
}
