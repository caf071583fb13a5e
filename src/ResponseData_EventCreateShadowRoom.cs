/*
 * Reply to event/CreateShadowSoulRoom and event/CreateLeagueRoom with a regulation flag, a
 * replacement helper unit, the battle id and the entered users.
 */
using System;
using Cosmicball;

/// <summary>
/// イベントルーム作成 レスポンス (event/CreateShadowSoulRoom, event/CreateLeagueRoom)
/// </summary>
[Serializable]
public class ResponseData_EventCreateShadowRoom : ResponseData_Base
{
	public bool regulation_check;
	public UnitData helper_change_unit;
	public int battle_id;
	public EntryData[] entry_users;
}
