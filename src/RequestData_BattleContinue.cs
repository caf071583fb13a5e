using System;

/// <summary>
/// コンティニュー リクエスト (battle/Continue)
/// </summary>
[Serializable]
public class RequestData_BattleContinue : RequestData_Base
{
	public int battle_id;
}
