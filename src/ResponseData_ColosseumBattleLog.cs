/*
 * Reply to colosseum/BattleLog with battle log entries, plus skill and skill-parameter arrays sent
 * alongside them.
 */
using System;
using Cosmicball;

/// <summary>
/// 対戦履歴 レスポンス (colosseum/BattleLog)
/// </summary>
[Serializable]
public class ResponseData_ColosseumBattleLog : ResponseData_Base
{
	public BattleLogData[] battleLog;
	public SkillData[] skillArray;
	public SkillParamData[] skillParamArray;
}
