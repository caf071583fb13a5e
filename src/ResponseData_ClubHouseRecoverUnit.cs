using System;

/// <summary>
/// ユニット回復 レスポンス (clubhouse/RecoverUnit)
/// </summary>
[Serializable]
public class ResponseData_ClubHouseRecoverUnit : ResponseData_Base
{
	public int real_money;
}
