/*
 * Reply to colosseum/EntryFreeMatch with a regulation check flag and regulation ids, a replacement
 * helper unit, the battle id and the entered users.
 */
using System;
using Cosmicball;

/// <summary>
/// フリーマッチ参加 レスポンス (colosseum/EntryFreeMatch)
/// </summary>
[Serializable]
public class ResponseData_ColosseumEntryFreeMatch : ResponseData_Base
{
	public bool regulation_check;
	public int[] regulation_ids;
	public UnitData helper_change_unit;
	public int battle_id;
	public EntryData[] entry_users;
}
