/// <summary>
/// ルーム作成 リクエスト (singlemode/CreateRoom, singlemode/CreateScheduledRoom)
/// </summary>
[DWRequestPacket]
public class RequestData_SingleModeCreateRoom : _PKT<RequestData_SingleModeCreateRoom.KEY>
{
	/// <summary>
	/// Members take the default values 0, 1, 2 and so on in declaration order, and each value is
	/// the packing key given to DWRequestKey on the property of the same name, so select_area_id is
	/// key 0 and help_unit_id is key 6; reordering members changes the keys.
	/// </summary>
	public enum KEY
	{
		select_area_id,
		select_stage_id,
		select_team_no,
		unit_formation,
		boost_ids,
		help_user_id,
		help_unit_id,
	}

	/// <summary>
	/// Takes one argument for each KEY member and stores it in the property bound to that key.
	/// </summary>
	public RequestData_SingleModeCreateRoom(int select_area_id, int select_stage_id, int select_team_no, int[] unit_formation, int[] boost_ids, int help_user_id, int help_unit_id)
	{
		this.@select_area_id = select_area_id;
		this.@select_stage_id = select_stage_id;
		this.@select_team_no = select_team_no;
		this.@unit_formation = unit_formation;
		this.@boost_ids = boost_ids;
		this.@help_user_id = help_user_id;
		this.@help_unit_id = help_unit_id;
	}

	[DWRequestKey((int)KEY.select_area_id, PackType.arrayH)]
	public int select_area_id { get; set; }

	[DWRequestKey((int)KEY.select_stage_id, PackType.arrayH)]
	public int select_stage_id { get; set; }

	[DWRequestKey((int)KEY.select_team_no, PackType.arrayH)]
	public int select_team_no { get; set; }

	/// <summary>
	/// unit_formation and boost_ids keep the caller's array references, so later changes to those
	/// arrays show in this packet.
	/// </summary>
	[DWRequestKey((int)KEY.unit_formation, PackType.arrayH)]
	public int[] unit_formation { get; set; }

	[DWRequestKey((int)KEY.boost_ids, PackType.arrayH)]
	public int[] boost_ids { get; set; }

	[DWRequestKey((int)KEY.help_user_id, PackType.arrayH)]
	public int help_user_id { get; set; }

	[DWRequestKey((int)KEY.help_unit_id, PackType.arrayH)]
	public int help_unit_id { get; set; }
}
