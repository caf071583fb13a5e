using System;

namespace Cosmicball
{
	/// <summary>
	/// リーグイベントの対戦相手チーム.
	/// </summary>
	[Serializable]
	public class LeagueEventTeamData : TeamData
	{
		public string team_name;
		public EmblemData emblem;
		/// <summary>対戦結果(-1:未対戦 1:勝ち それ以外:負け)</summary>
		public int result;
	}
}
