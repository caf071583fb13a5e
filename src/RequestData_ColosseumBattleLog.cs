using System;

/// <summary>
/// 対戦履歴 リクエスト (colosseum/BattleLog)
/// </summary>
[Serializable]
public class RequestData_ColosseumBattleLog : RequestData_Base
{
}
