/// <summary>
/// フリーマッチ取消 リクエスト (colosseum/CancelFreeMatch)
/// </summary>
[DWRequestPacket]
public class RequestData_ColosseumCancelFreeMatch : _PKT<RequestData_ColosseumCancelFreeMatch.KEY>
{
	/// <summary>
	/// battle_id is key 0. The property's DWRequestKey receives this ordinal, so the value travels
	/// under number 0.
	/// </summary>
	public enum KEY
	{
		battle_id,
	}

	public RequestData_ColosseumCancelFreeMatch(int battle_id)
	{
		this.@battle_id = battle_id;
	}

	[DWRequestKey((int)KEY.battle_id, PackType.arrayH)]
	public int battle_id { get; set; }
}
