using System;

namespace Cosmicball
{
	/// <summary>
	/// シングルモードのエリア情報.
	/// </summary>
	[Serializable]
	public class AreaData
	{
		public int area_id;
		public string name;
		/// <summary>惑星テクスチャのリソース</summary>
		public string resource;
		/// <summary>イベントヘルプのページ名</summary>
		public string resource_html;
		/// <summary>新しく開放されたエリアか</summary>
		public bool is_new;
		/// <summary>ミッションを全て達成しているか</summary>
		public bool mission_complete;
		/// <summary>開催期間(開始)</summary>
		public string valid_from;
		/// <summary>開催期間(終了)</summary>
		public string valid_to;
		/// <summary>ステージ一覧</summary>
		public StageData[] stage_list;

		public string Name
		{
			get { return name; }
		}

		public string Resource
		{
			get { return resource; }
		}

		/// <summary>
		/// エリア番号の表示文. baseId からの番号になる(例: baseId 1000 でエリア1003 は "3").
		/// </summary>
		public string Number(int baseId)
		{
			return (area_id - baseId).ToString();
		}

		/// <summary>
		/// stage_id が一致するステージ. 無ければ null.
		/// </summary>
		public StageData GetStage(int stage_id)
		{
			if (stage_list == null)
			{
				return null;
			}
			foreach (StageData stage in stage_list)
			{
				if (stage != null && stage.stage_id == stage_id)
				{
					return stage;
				}
			}
			return null;
		}
	}
}
