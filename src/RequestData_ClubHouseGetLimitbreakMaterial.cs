/// <summary>
/// 限界突破素材情報取得 リクエスト (clubhouse/GetLimitBreakMaterial)
/// </summary>
[DWRequestPacket]
public class RequestData_ClubHouseGetLimitbreakMaterial : _PKT<RequestData_ClubHouseGetLimitbreakMaterial.KEY>
{
	/// <summary>
	/// material_ids is key 0. The whole int array goes in as one member, and the constructor stores
	/// the caller's array reference.
	/// </summary>
	public enum KEY
	{
		material_ids,
	}

	public RequestData_ClubHouseGetLimitbreakMaterial(int[] material_ids)
	{
		this.@material_ids = material_ids;
	}

	[DWRequestKey((int)KEY.material_ids, PackType.arrayH)]
	public int[] material_ids { get; set; }
}
