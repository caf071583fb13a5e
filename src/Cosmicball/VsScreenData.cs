/*
 * Holds the conduct and both sides' club data for the VS screen; the constructor sets only these,
 * leaving both entry fields null until they are assigned.
 */
namespace Cosmicball
{
	/// <summary>
	/// VS画面の表示に使う両陣営の情報. EntryData が無い時は ClubData で表示する.
	/// </summary>
	public class VsScreenData
	{
		public MatchingController.Conduct conduct;
		public ClubData ownClubData;
		public ClubData rivalClubData;
		public EntryData ownEntryData;
		public EntryData rivalEntryData;

		public VsScreenData(MatchingController.Conduct conduct, ClubData own, ClubData rival)
		{
			this.conduct = conduct;
			ownClubData = own;
			rivalClubData = rival;
		}
	}
}
