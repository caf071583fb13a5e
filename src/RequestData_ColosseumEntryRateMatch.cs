/// <summary>
/// レートマッチ参加 リクエスト (colosseum/EntryRateMatch)
/// </summary>
[DWRequestPacket]
public class RequestData_ColosseumEntryRateMatch : _PKT<RequestData_ColosseumEntryRateMatch.KEY>
{
	/// <summary>
	/// Three keys: team_id is 0, help_user_id is 1 and help_unit_id is 2. DWRequestKey on each
	/// property uses these numbers, so the members must stay in this order.
	/// </summary>
	public enum KEY
	{
		team_id,
		help_user_id,
		help_unit_id,
	}

	/// <summary>
	/// Stores the three values unchanged, in the same order as their keys.
	/// </summary>
	public RequestData_ColosseumEntryRateMatch(int team_id, int help_user_id, int help_unit_id)
	{
		this.@team_id = team_id;
		this.@help_user_id = help_user_id;
		this.@help_unit_id = help_unit_id;
	}

	[DWRequestKey((int)KEY.team_id, PackType.arrayH)]
	public int team_id { get; set; }

	[DWRequestKey((int)KEY.help_user_id, PackType.arrayH)]
	public int help_user_id { get; set; }

	[DWRequestKey((int)KEY.help_unit_id, PackType.arrayH)]
	public int help_unit_id { get; set; }
}
