using System;

/// <summary>
/// 対戦編成報告 レスポンス (colosseum/UpdateBattleFormation)
/// </summary>
[Serializable]
public class ResponseData_ColosseumUpdateBattleFormation : ResponseData_Base
{
}
