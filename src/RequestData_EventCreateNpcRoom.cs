/*
 * Mixes single ids with two int arrays, for unit formation and boost ids, that the caller assigns
 * directly.
 */
using System;

/// <summary>
/// NPCイベントルーム作成 リクエスト (event/CreateNpcRoom)
/// </summary>
[Serializable]
public class RequestData_EventCreateNpcRoom : RequestData_Base
{
	public int event_id;
	public int select_stage_id;
	public int select_team_no;
	public int[] unit_formation;
	public int[] boost_ids;
	public int help_user_id;
	public int help_unit_id;
}
