/*
 * Reply to singlemode/GetWorld with two world data sets, event data and event rankings.
 */
using System;
using Cosmicball;

/// <summary>
/// ワールド情報取得 レスポンス (singlemode/GetWorld)
/// </summary>
[Serializable]
public class ResponseData_SingleModeGetWorld : ResponseData_Base
{
	public WorldData world;
	public WorldData worldTec;
	public EventData eventData;
	public EventRankingData[] eventRanking;
}
