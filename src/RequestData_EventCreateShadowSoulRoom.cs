/*
 * A request of six public int fields, including difficulty and ticket count, filled in by the
 * caller.
 */
using System;

/// <summary>
/// 魂イベントルーム作成 リクエスト (event/CreateShadowSoulRoom)
/// </summary>
[Serializable]
public class RequestData_EventCreateShadowSoulRoom : RequestData_Base
{
	public int event_id;
	public int select_team_no;
	public int difficulty;
	public int ticket_num;
	public int help_user_id;
	public int help_unit_id;
}
