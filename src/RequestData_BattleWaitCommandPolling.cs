using System;

/// <summary>
/// コマンド待ち リクエスト (battle/WaitCommandPolling)
/// </summary>
[Serializable]
public class RequestData_BattleWaitCommandPolling : RequestData_Base
{
	public int battle_id;
}
