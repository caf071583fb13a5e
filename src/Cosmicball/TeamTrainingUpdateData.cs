/*
 * Carries a team's new remaining training seconds, keyed by team and training id.
 */
using System;

namespace Cosmicball
{
	[Serializable]
	public class TeamTrainingUpdateData
	{
		public int team_id;

		public int training_id;

		public int training_complete_sec;

		public TeamTrainingUpdateData()
		{
		}
	}
}
