/// <summary>
/// フレンドマッチ取消 リクエスト (colosseum/CancelFriendMatch)
/// </summary>
[DWRequestPacket]
public class RequestData_ColosseumCancelFriendMatch : _PKT<RequestData_ColosseumCancelFriendMatch.KEY>
{
	/// <summary>
	/// battle_id is key 0, the ordinal given to DWRequestKey. Reordering or inserting members would
	/// change the number the property carries.
	/// </summary>
	public enum KEY
	{
		battle_id,
	}

	public RequestData_ColosseumCancelFriendMatch(int battle_id)
	{
		this.@battle_id = battle_id;
	}

	[DWRequestKey((int)KEY.battle_id, PackType.arrayH)]
	public int battle_id { get; set; }
}
