using System;

/// <summary>
/// キャプテン変更 レスポンス (clubhouse/SetCaptainUnit)
/// </summary>
[Serializable]
public class ResponseData_ClubHouseSetCaptaionUnit : ResponseData_Base
{
	public int unit_id;
}
