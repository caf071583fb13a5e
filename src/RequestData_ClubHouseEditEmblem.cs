/// <summary>
/// エンブレム変更 リクエスト (clubhouse/EditEmblem)
/// </summary>
[DWRequestPacket]
public class RequestData_ClubHouseEditEmblem : _PKT<RequestData_ClubHouseEditEmblem.KEY>
{
	/// <summary>
	/// KEY.item_id is 0, the number DWRequestKey gets for item_id. Inserting a member before it
	/// changes that number.
	/// </summary>
	public enum KEY
	{
		item_id,
	}

	public RequestData_ClubHouseEditEmblem(int item_id)
	{
		this.@item_id = item_id;
	}

	[DWRequestKey((int)KEY.item_id, PackType.arrayH)]
	public int item_id { get; set; }
}
