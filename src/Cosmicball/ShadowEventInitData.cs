using System;

namespace Cosmicball
{
	/// <summary>
	/// コロシアムのイベント情報. イベントの種類によって league_data か soul_data を持つ.
	/// </summary>
	[Serializable]
	public class ShadowEventInitData
	{
		/// <summary>イベント種別</summary>
		public int event_type;
		public string valid_from;
		public string valid_to;
		/// <summary>イベントヘルプのページ名</summary>
		public string resource_html;
		/// <summary>現在ポイント</summary>
		public int current_point;
		/// <summary>現在順位(0以下は圏外)</summary>
		public int ranking_position;
		/// <summary>次の達成報酬に必要なポイント</summary>
		public int next_reward_point;
		/// <summary>次の達成報酬</summary>
		public ItemData next_reward_data;
		/// <summary>レギュレーションチェック用ステージID(0以下は制限なし)</summary>
		public int regulation_stage_id;
		/// <summary>編成のレギュレーション</summary>
		public RegulationData[] regulation_data;
		public LeagueEventInitData league_data;
		public SoulEventInitData soul_data;

		/// <summary>
		/// レギュレーションの表示文.
		/// </summary>
		public string Regulation
		{
			get { return RegulationData.GetText(regulation_data); }
		}
	}
}
