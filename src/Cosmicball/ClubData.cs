using System;
using UnityEngine;

namespace Cosmicball
{
	/// <summary>
	/// クラブ(プレイヤーやNPC)の情報.
	/// </summary>
	[Serializable]
	public class ClubData
	{
		/// <summary>クラブ名</summary>
		public string name;
		/// <summary>クラブカラー</summary>
		public Color color;
		/// <summary>使用中のエンブレムID</summary>
		public int emblem_id;
		/// <summary>所持エンブレム</summary>
		public EmblemData[] emblems;
		/// <summary>使用チーム</summary>
		public TeamData team;

		/// <summary>
		/// 使用チームのID. チームが無ければ 0.
		/// </summary>
		public int TeamId
		{
			get { return (team != null) ? team.team_id : 0; }
		}

		/// <summary>
		/// 所持エンブレムのうち emblem_id のもの. 無ければ null.
		/// </summary>
		public EmblemData CurrentEmblem
		{
			get
			{
				if (emblems == null)
				{
					return null;
				}
				foreach (EmblemData emblem in emblems)
				{
					if (emblem != null && emblem.emblem_id == emblem_id)
					{
						return emblem;
					}
				}
				return null;
			}
		}
	}
}
