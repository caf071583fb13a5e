/*
 * Reply to singlemode/RegulationCheck with a participation flag and regulation ids, a stamina
 * shortage flag, two comments, a story and a replacement helper unit.
 */
using System;
using Cosmicball;

/// <summary>
/// レギュレーションチェック レスポンス (singlemode/RegulationCheck)
/// </summary>
[Serializable]
public class ResponseData_SingleModeRegulationCheck : ResponseData_Base
{
	public bool participation;
	public int[] regulation_ids;
	public bool stamina_shortage;
	public string rivalComment;
	public string ownComment;
	public TalkStoryData story;
	public UnitData helper_change_unit;
}
