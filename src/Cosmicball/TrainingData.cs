/*
 * One training course as received, plus team, which is not serialized and stays null until code
 * assigns the team training here. IsTraining, IsCompleted and CompleteTime read everything from
 * that team, so they report no training until it is set. IsPeriod and Period treat valid_to as
 * UNIX time, with 0 meaning no end.
 */
using System;

using ElveVia;

namespace Cosmicball
{
	/// <summary>
	/// 修行(トレーニング)コース情報.
	/// </summary>
	[Serializable]
	public class TrainingData
	{
		public int training_id;
		/// <summary>表示順</summary>
		public int order_no;
		public string name;
		public string short_name;
		public string description;
		/// <summary>費用の種類(101,102:ゲームマネー 131,132:クリスタル)</summary>
		public int cost_type;
		/// <summary>費用</summary>
		public int cost;
		/// <summary>所要時間の表示文</summary>
		public string time;
		/// <summary>所要時間(秒)</summary>
		public int second;
		/// <summary>公開終了日時(UNIX時間). 0 なら期限なし</summary>
		public int valid_to;
		/// <summary>獲得マネー</summary>
		public int get_money;
		/// <summary>種別(AppDefine.ETrainingType)</summary>
		public int type;
		public string resource;
		public bool isNew;
		/// <summary>修行中のチームID(0 なら誰も修行していない)</summary>
		public int team_id;
		/// <summary>完了までの秒数</summary>
		public int complete_sec;
		/// <summary>修行で身につく能力名</summary>
		public string[] abilityArray;
		/// <summary>必要な持ち物(練習コースでは無し)</summary>
		public TrainingItemData map_item;
		/// <summary>必要な持ち物の数</summary>
		public int item_num;

		/// <summary>このコースで修行中のチーム</summary>
		[NonSerialized]
		public TeamData team;

		public bool IsNew
		{
			get { return isNew; }
		}

		/// <summary>
		/// Compares type with AppDefine.ETrainingType.Event.
		/// </summary>
		public bool IsEvent
		{
			get { return type == (int)AppDefine.ETrainingType.Event; }
		}

		/// <summary>
		/// いずれかのチームがこのコースで修行中か.
		/// </summary>
		public bool IsTraining
		{
			get { return team != null; }
		}

		/// <summary>
		/// 修行中で残り時間が無くなったか.
		/// </summary>
		public bool IsCompleted
		{
			// False when no team is set, even if complete_sec has run out.
			get { return team != null && team.IsCompleted; }
		}

		/// <summary>
		/// 修行完了までの残り秒数. 修行中でなければ 0.
		/// </summary>
		public int CompleteTime
		{
			// 0 when no team is set; complete_sec is not consulted.
			get { return (team != null) ? team.CompleteTime : 0; }
		}

		/// <summary>
		/// 公開期限があるか.
		/// </summary>
		public bool IsPeriod
		{
			// Any positive valid_to counts as a deadline; 0 or a negative value means none.
			get { return valid_to > 0; }
		}

		/// <summary>
		/// 公開期限の表示文.
		/// </summary>
		public string Period
		{
			get
			{
				if (!IsPeriod)
				{
					return string.Empty;
				}
				// Converts the UNIX seconds to the device's local time before formatting.
				string to = DateTimeOffset.FromUnixTimeSeconds(valid_to).LocalDateTime.ToString("yyyy/MM/dd HH:mm");
				// Uses the same SingleMode entry as ColosseumData.Period with an empty start, so
				// only the end is filled in.
				return CMNUtil.StrFormat(TextData.GetText("SingleMode", 90800), string.Empty, to);
			}
		}
	}
}
