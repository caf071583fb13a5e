using System;

/// <summary>
/// ユニット回復 リクエスト (clubhouse/RecoverUnit)
/// </summary>
[Serializable]
public class RequestData_ClubHouseRecoverUnit : RequestData_Base
{
}
