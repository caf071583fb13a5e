using System;

/// <summary>
/// チーム枠解放 リクエスト (clubhouse/ExtendTeam)
/// </summary>
[Serializable]
public class RequestData_ClubHouseExtendTeam : RequestData_Base
{
}
