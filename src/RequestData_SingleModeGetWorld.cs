/// <summary>
/// ワールド情報取得 リクエスト (singlemode/GetWorld)
/// </summary>
[DWRequestPacket]
public class RequestData_SingleModeGetWorld : _PKT<RequestData_SingleModeGetWorld.KEY>
{
	/// <summary>
	/// The single member world_id has value 0, which is the key used by the DWRequestKey attribute
	/// on the world_id property.
	/// </summary>
	public enum KEY
	{
		world_id,
	}

	public RequestData_SingleModeGetWorld(int world_id)
	{
		this.@world_id = world_id;
	}

	[DWRequestKey((int)KEY.world_id, PackType.arrayH)]
	public int world_id { get; set; }
}
