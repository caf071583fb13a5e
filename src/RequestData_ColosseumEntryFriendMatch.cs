/// <summary>
/// フレンドマッチ参加 リクエスト (colosseum/EntryFriendMatch)
/// </summary>
[DWRequestPacket]
public class RequestData_ColosseumEntryFriendMatch : _PKT<RequestData_ColosseumEntryFriendMatch.KEY>
{
	/// <summary>
	/// op_user_id is key 0, team_id is 1, help_user_id is 2 and help_unit_id is 3. Each property
	/// passes its ordinal to DWRequestKey, so inserting or moving a member renumbers the ones after
	/// it.
	/// </summary>
	public enum KEY
	{
		op_user_id,
		team_id,
		help_user_id,
		help_unit_id,
	}

	/// <summary>
	/// The four arguments follow the key order and are stored unchanged.
	/// </summary>
	public RequestData_ColosseumEntryFriendMatch(int op_user_id, int team_id, int help_user_id, int help_unit_id)
	{
		this.@op_user_id = op_user_id;
		this.@team_id = team_id;
		this.@help_user_id = help_user_id;
		this.@help_unit_id = help_unit_id;
	}

	[DWRequestKey((int)KEY.op_user_id, PackType.arrayH)]
	public int op_user_id { get; set; }

	[DWRequestKey((int)KEY.team_id, PackType.arrayH)]
	public int team_id { get; set; }

	[DWRequestKey((int)KEY.help_user_id, PackType.arrayH)]
	public int help_user_id { get; set; }

	[DWRequestKey((int)KEY.help_unit_id, PackType.arrayH)]
	public int help_unit_id { get; set; }
}
