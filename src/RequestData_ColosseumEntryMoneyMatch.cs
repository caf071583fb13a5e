/// <summary>
/// マネーマッチ挑戦 リクエスト (colosseum/EntryMoneyMatch)
/// </summary>
[DWRequestPacket]
public class RequestData_ColosseumEntryMoneyMatch : _PKT<RequestData_ColosseumEntryMoneyMatch.KEY>
{
	/// <summary>
	/// stage_id through help_unit_id take keys 0 to 3 in declaration order. These ordinals are what
	/// the DWRequestKey attributes receive, so the enum order must not change.
	/// </summary>
	public enum KEY
	{
		stage_id,
		team_id,
		help_user_id,
		help_unit_id,
	}

	/// <summary>
	/// The parameter order mirrors the key order, and each argument is stored exactly as passed.
	/// </summary>
	public RequestData_ColosseumEntryMoneyMatch(int stage_id, int team_id, int help_user_id, int help_unit_id)
	{
		this.@stage_id = stage_id;
		this.@team_id = team_id;
		this.@help_user_id = help_user_id;
		this.@help_unit_id = help_unit_id;
	}

	[DWRequestKey((int)KEY.stage_id, PackType.arrayH)]
	public int stage_id { get; set; }

	[DWRequestKey((int)KEY.team_id, PackType.arrayH)]
	public int team_id { get; set; }

	[DWRequestKey((int)KEY.help_user_id, PackType.arrayH)]
	public int help_user_id { get; set; }

	[DWRequestKey((int)KEY.help_unit_id, PackType.arrayH)]
	public int help_unit_id { get; set; }
}
