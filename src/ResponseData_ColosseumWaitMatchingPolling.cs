/*
 * Polling reply from colosseum/WaitMatchingPolling with a matching flag, the battle id and the
 * entered users.
 */
using System;
using Cosmicball;

/// <summary>
/// マッチング待ち レスポンス (colosseum/WaitMatchingPolling)
/// </summary>
[Serializable]
public class ResponseData_ColosseumWaitMatchingPolling : ResponseData_Base
{
	public bool is_matching;
	public int battle_id;
	public EntryData[] entry_users;
}
