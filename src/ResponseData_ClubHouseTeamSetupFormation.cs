using System;

/// <summary>
/// チーム編成 レスポンス (clubhouse/MultiTeamSetupFormation)
/// </summary>
[Serializable]
public class ResponseData_ClubHouseTeamSetupFormation : ResponseData_Base
{
}
