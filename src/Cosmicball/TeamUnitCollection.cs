using System;

namespace Cosmicball
{
	/// <summary>
	/// チームとユニットの一式(team_unit_collection). クライアントは中身を参照しない.
	/// </summary>
	[Serializable]
	public class TeamUnitCollection
	{
	}
}
