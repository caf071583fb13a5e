// Stand-in for the Google Play Games plug-in: OnStateLoadedListener (GooglePlayGames.BasicApi), the listener AppStateClient reports to; named by AppStateClient only.

namespace GooglePlayGames.BasicApi
{
	/// <summary>
	/// Nothing in the game implements AppStateClient or this listener, so it has no members here.
	/// </summary>
	public interface OnStateLoadedListener
	{
	}
}
