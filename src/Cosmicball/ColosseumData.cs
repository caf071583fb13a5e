/*
 * Holds one Colosseum mode as received: the player's points, rank and place, the reward, battle
 * settings and team regulations. Period and Regulation turn these fields into display strings
 * through the text table and RegulationData.GetText.
 */
using System;

using ElveVia;

namespace Cosmicball
{
	/// <summary>
	/// コロシアムのモード(フリーマッチ・レーティングマッチ)情報.
	/// </summary>
	[Serializable]
	public class ColosseumData
	{
		/// <summary>
		/// Identifies the mode; the mode field below tells free from rating.
		/// </summary>
		public int colosseum_id;
		/// <summary>モード(0:フリー 1:レーティング)</summary>
		public int mode;
		public string name;
		public string short_name;
		/// <summary>説明</summary>
		public string desc;
		/// <summary>バナーのリソース</summary>
		public string resource;
		/// <summary>開催期間(開始)</summary>
		public string valid_from;
		/// <summary>開催期間(終了)</summary>
		public string valid_to;
		/// <summary>ポイント</summary>
		public int point;
		/// <summary>シーズンポイント</summary>
		public int point_season;
		/// <summary>次のランクまでのポイント</summary>
		public int point_next;
		/// <summary>順位(0 は順位なし)</summary>
		public int place;
		/// <summary>ランク</summary>
		public int rank;
		public string rank_name;
		/// <summary>報酬(1件)</summary>
		public MultiItemData[] reward_data;
		/// <summary>次の報酬までのポイント</summary>
		public int reward_point_next;
		/// <summary>報酬一覧ページ</summary>
		public string reward_url;
		/// <summary>バトル設定</summary>
		public BattleConstValueData config_data;
		/// <summary>編成のレギュレーション</summary>
		public RegulationData[] regulation_data;

		/// <summary>
		/// 開催期間があるか.
		/// </summary>
		public bool IsPeriod
		{
			// Both ends must be present; if either is missing, there is no period.
			get { return !string.IsNullOrEmpty(valid_from) && !string.IsNullOrEmpty(valid_to); }
		}

		/// <summary>
		/// 開催期間の表示文. 期間が無ければ空文字.
		/// </summary>
		public string Period
		{
			get
			{
				// Without a full period nothing is shown, so missing dates never reach the format.
				if (!IsPeriod)
				{
					return string.Empty;
				}
				// Formats the start and end strings as received into the SingleMode text entry;
				// TrainingData.Period uses the same entry.
				return CMNUtil.StrFormat(TextData.GetText("SingleMode", 90800), valid_from, valid_to);
			}
		}

		/// <summary>
		/// レギュレーションの表示文.
		/// </summary>
		public string Regulation
		{
			// Empty string when regulation_data is null or empty.
			get { return RegulationData.GetText(regulation_data); }
		}
	}
}
