using System;

/// <summary>
/// エンブレム変更 レスポンス (clubhouse/EditEmblem)
/// </summary>
[Serializable]
public class ResponseData_ClubHouseEditEmblem : ResponseData_Base
{
	public int item_id;
}
