/// <summary>
/// フリーマッチ参加 リクエスト (colosseum/EntryFreeMatch)
/// </summary>
[DWRequestPacket]
public class RequestData_ColosseumEntryFreeMatch : _PKT<RequestData_ColosseumEntryFreeMatch.KEY>
{
	/// <summary>
	/// The keys run 0 to 3 in declaration order, from colosseum_id to help_unit_id. Each property's
	/// DWRequestKey uses its ordinal, so the enum order fixes the number every value is tagged
	/// with.
	/// </summary>
	public enum KEY
	{
		colosseum_id,
		team_id,
		help_user_id,
		help_unit_id,
	}

	/// <summary>
	/// The parameters map one-to-one onto the properties in key order, and each value is stored
	/// exactly as passed.
	/// </summary>
	public RequestData_ColosseumEntryFreeMatch(int colosseum_id, int team_id, int help_user_id, int help_unit_id)
	{
		this.@colosseum_id = colosseum_id;
		this.@team_id = team_id;
		this.@help_user_id = help_user_id;
		this.@help_unit_id = help_unit_id;
	}

	[DWRequestKey((int)KEY.colosseum_id, PackType.arrayH)]
	public int colosseum_id { get; set; }

	[DWRequestKey((int)KEY.team_id, PackType.arrayH)]
	public int team_id { get; set; }

	[DWRequestKey((int)KEY.help_user_id, PackType.arrayH)]
	public int help_user_id { get; set; }

	[DWRequestKey((int)KEY.help_unit_id, PackType.arrayH)]
	public int help_unit_id { get; set; }
}
