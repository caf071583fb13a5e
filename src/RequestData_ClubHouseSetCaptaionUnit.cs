/// <summary>
/// キャプテン変更 リクエスト (clubhouse/SetCaptainUnit)
/// </summary>
[DWRequestPacket]
public class RequestData_ClubHouseSetCaptaionUnit : _PKT<RequestData_ClubHouseSetCaptaionUnit.KEY>
{
	/// <summary>
	/// unit_id is key 0. This ordinal goes to the property's DWRequestKey, so the enum must keep
	/// this member first.
	/// </summary>
	public enum KEY
	{
		unit_id,
	}

	public RequestData_ClubHouseSetCaptaionUnit(int unit_id)
	{
		this.@unit_id = unit_id;
	}

	[DWRequestKey((int)KEY.unit_id, PackType.arrayH)]
	public int unit_id { get; set; }
}
