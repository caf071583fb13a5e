/*
 * Holds one team's money-match progress, copied from a MoneyMatchData record; a null record leaves
 * every field at zero.
 */
namespace Cosmicball
{
	public class MoneyMatchTeamInfo
	{
		public MoneyMatchTeamInfo()
		{
		}

		public MoneyMatchTeamInfo(MoneyMatchData matchData)
		{
			if (matchData != null)
			{
				stage_id = matchData.stage_id;
				team_id = matchData.team_id;
				left_money = matchData.left_money;
				get_money = matchData.get_money;
				done_matching_num = matchData.done_match_num;
				all_matching_num = matchData.all_match_num;
			}
		}

		/// <summary>
		/// True once the done count reaches the total, so with both at zero, as after a null
		/// record, it is already true.
		/// </summary>
		public bool isComplete
		{
			get
			{
				return done_matching_num >= all_matching_num;
			}
		}

		public int team_id;

		public int stage_id;

		public int left_money;

		public int get_money;

		public int done_matching_num;

		public int all_matching_num;
	}
}
