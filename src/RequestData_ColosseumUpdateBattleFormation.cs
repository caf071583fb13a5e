/// <summary>
/// 対戦編成報告 リクエスト (colosseum/UpdateBattleFormation): 6枠のユニットID
/// </summary>
[DWRequestPacket]
public class RequestData_ColosseumUpdateBattleFormation : _PKT<RequestData_ColosseumUpdateBattleFormation.KEY>
{
	/// <summary>
	/// battle_id is key 0 and unit_formation is key 1. These ordinals go to the properties'
	/// DWRequestKey attributes.
	/// </summary>
	public enum KEY
	{
		battle_id,
		unit_formation,
	}

	/// <summary>
	/// unit_formation is kept as the caller's array reference and sent as one member, whatever its
	/// length.
	/// </summary>
	public RequestData_ColosseumUpdateBattleFormation(int battle_id, int[] unit_formation)
	{
		this.@battle_id = battle_id;
		this.@unit_formation = unit_formation;
	}

	[DWRequestKey((int)KEY.battle_id, PackType.arrayH)]
	public int battle_id { get; set; }

	[DWRequestKey((int)KEY.unit_formation, PackType.arrayH)]
	public int[] unit_formation { get; set; }
}
