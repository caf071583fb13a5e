// Stand-in for the Google Play Games plug-in: Invitation (GooglePlayGames.BasicApi.Multiplayer), an invitation to a match; named by InvitationReceivedDelegate only.

namespace GooglePlayGames.BasicApi.Multiplayer
{
	/// <summary>
	/// No member of an invitation is read by the game, and none arrives without the service.
	/// </summary>
	public class Invitation
	{
	}
}
