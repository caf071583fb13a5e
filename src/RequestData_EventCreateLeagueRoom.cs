/*
 * A request with five public int fields that the caller sets directly. It has no constructor.
 */
using System;

/// <summary>
/// リーグ戦ルーム作成 リクエスト (event/CreateLeagueRoom)
/// </summary>
[Serializable]
public class RequestData_EventCreateLeagueRoom : RequestData_Base
{
	public int event_id;
	public int select_team_no;
	public int target_user_id;
	public int help_user_id;
	public int help_unit_id;
}
