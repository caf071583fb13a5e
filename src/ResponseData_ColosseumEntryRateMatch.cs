/*
 * Reply to colosseum/EntryRateMatch with a replacement helper unit, the battle id and the entered
 * users.
 */
using System;
using Cosmicball;

/// <summary>
/// レートマッチ参加 レスポンス (colosseum/EntryRateMatch)
/// </summary>
[Serializable]
public class ResponseData_ColosseumEntryRateMatch : ResponseData_Base
{
	public UnitData helper_change_unit;
	public int battle_id;
	public EntryData[] entry_users;
}
