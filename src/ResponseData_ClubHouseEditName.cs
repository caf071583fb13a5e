using System;

/// <summary>
/// クラブ名変更 レスポンス (clubhouse/EditName): 登録された名前
/// </summary>
[Serializable]
public class ResponseData_ClubHouseEditName : ResponseData_Base
{
	public string name;
}
