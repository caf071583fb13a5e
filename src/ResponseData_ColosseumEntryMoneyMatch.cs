/*
 * Reply to colosseum/EntryMoneyMatch with the same regulation, helper, battle id and entry fields
 * as a free match entry, plus game money.
 */
using System;
using Cosmicball;

/// <summary>
/// マネーマッチ挑戦 レスポンス (colosseum/EntryMoneyMatch)
/// </summary>
[Serializable]
public class ResponseData_ColosseumEntryMoneyMatch : ResponseData_Base
{
	public bool regulation_check;
	public int[] regulation_ids;
	public UnitData helper_change_unit;
	public int battle_id;
	public EntryData[] entry_users;
	public int game_money;
}
