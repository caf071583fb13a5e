using System;

/// <summary>
/// クラブカラー変更 レスポンス (clubhouse/EditColor)
/// </summary>
[Serializable]
public class ResponseData_ClubHouseEditColor : ResponseData_Base
{
}
