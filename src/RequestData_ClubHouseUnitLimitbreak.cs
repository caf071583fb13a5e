/// <summary>
/// 限界突破 リクエスト (clubhouse/UnitLimitBreak)
/// </summary>
[DWRequestPacket]
public class RequestData_ClubHouseUnitLimitbreak : _PKT<RequestData_ClubHouseUnitLimitbreak.KEY>
{
	/// <summary>
	/// unit_id is key 0, cast to int for DWRequestKey. Adding members before it would change the
	/// key the property is tagged with.
	/// </summary>
	public enum KEY
	{
		unit_id,
	}

	public RequestData_ClubHouseUnitLimitbreak(int unit_id)
	{
		this.@unit_id = unit_id;
	}

	[DWRequestKey((int)KEY.unit_id, PackType.arrayH)]
	public int unit_id { get; set; }
}
