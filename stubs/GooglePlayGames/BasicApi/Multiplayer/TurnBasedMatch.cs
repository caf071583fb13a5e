// Stand-in for the Google Play Games plug-in: TurnBasedMatch (GooglePlayGames.BasicApi.Multiplayer), a turn-based match; named by MatchDelegate only.

namespace GooglePlayGames.BasicApi.Multiplayer
{
	/// <summary>
	/// No member of a match is read by the game, and none arrives without the service.
	/// </summary>
	public class TurnBasedMatch
	{
	}
}
