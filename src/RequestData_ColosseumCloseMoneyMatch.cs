/// <summary>
/// マネーマッチ開催終了 リクエスト (colosseum/CloseMoneyMatch)
/// </summary>
[DWRequestPacket]
public class RequestData_ColosseumCloseMoneyMatch : _PKT<RequestData_ColosseumCloseMoneyMatch.KEY>
{
	/// <summary>
	/// stage_id is key 0 and team_id is key 1, matching the constructor's parameter order.
	/// Reordering this enum renumbers both properties.
	/// </summary>
	public enum KEY
	{
		stage_id,
		team_id,
	}

	public RequestData_ColosseumCloseMoneyMatch(int stage_id, int team_id)
	{
		this.@stage_id = stage_id;
		this.@team_id = team_id;
	}

	[DWRequestKey((int)KEY.stage_id, PackType.arrayH)]
	public int stage_id { get; set; }

	[DWRequestKey((int)KEY.team_id, PackType.arrayH)]
	public int team_id { get; set; }
}
