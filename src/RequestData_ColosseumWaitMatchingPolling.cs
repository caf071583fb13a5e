/// <summary>
/// マッチング待ち リクエスト (colosseum/WaitMatchingPolling): match_type 2=レート 3=フリー 4=フレンド
/// </summary>
[DWRequestPacket]
public class RequestData_ColosseumWaitMatchingPolling : _PKT<RequestData_ColosseumWaitMatchingPolling.KEY>
{
	public enum KEY
	{
		/// <summary>
		/// match_type is key 0 and battle_id is key 1. match_type is a raw int rather than an enum,
		/// so any value reaches the packet unchanged.
		/// </summary>
		match_type,
		battle_id,
	}

	public RequestData_ColosseumWaitMatchingPolling(int match_type, int battle_id)
	{
		this.@match_type = match_type;
		this.@battle_id = battle_id;
	}

	[DWRequestKey((int)KEY.match_type, PackType.arrayH)]
	public int match_type { get; set; }

	[DWRequestKey((int)KEY.battle_id, PackType.arrayH)]
	public int battle_id { get; set; }
}
