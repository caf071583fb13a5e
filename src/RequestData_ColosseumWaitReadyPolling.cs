/// <summary>
/// 対戦開始待ち リクエスト (colosseum/WaitReadyPolling)
/// </summary>
[DWRequestPacket]
public class RequestData_ColosseumWaitReadyPolling : _PKT<RequestData_ColosseumWaitReadyPolling.KEY>
{
	/// <summary>
	/// battle_id is key 0. Its ordinal is cast to int for the property's DWRequestKey attribute.
	/// </summary>
	public enum KEY
	{
		battle_id,
	}

	public RequestData_ColosseumWaitReadyPolling(int battle_id)
	{
		this.@battle_id = battle_id;
	}

	[DWRequestKey((int)KEY.battle_id, PackType.arrayH)]
	public int battle_id { get; set; }
}
