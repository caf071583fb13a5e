/*
 * Reply to colosseum/EntryFriendMatch with a replacement helper unit, the battle id and the
 * entered users.
 */
using System;
using Cosmicball;

/// <summary>
/// フレンドマッチ参加 レスポンス (colosseum/EntryFriendMatch)
/// </summary>
[Serializable]
public class ResponseData_ColosseumEntryFriendMatch : ResponseData_Base
{
	public UnitData helper_change_unit;
	public int battle_id;
	public EntryData[] entry_users;
}
