/// <summary>
/// 合成 リクエスト (clubhouse/MixUnit): 合成元ユニットと素材ユニット
/// </summary>
[DWRequestPacket]
public class RequestData_ClubHouseMixUnit : _PKT<RequestData_ClubHouseMixUnit.KEY>
{
	/// <summary>
	/// src_id is key 0 and dst_id_array is key 1. Each property's DWRequestKey uses these ordinals,
	/// so reordering the enum swaps their keys.
	/// </summary>
	public enum KEY
	{
		src_id,
		dst_id_array,
	}

	public RequestData_ClubHouseMixUnit(int src_id, int[] dst_id_array)
	{
		this.@src_id = src_id;
		this.@dst_id_array = dst_id_array;
	}

	[DWRequestKey((int)KEY.src_id, PackType.arrayH)]
	public int src_id { get; set; }

	[DWRequestKey((int)KEY.dst_id_array, PackType.arrayH)]
	public int[] dst_id_array { get; set; }
}
