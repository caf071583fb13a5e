using System;

/// <summary>
/// シングル戦離脱 リクエスト (home/SingleBattleResign)
/// </summary>
[Serializable]
public class RequestData_HomeSingleBattleResign : RequestData_Base
{
	public uint user_id;
	public int battle_id;
}
