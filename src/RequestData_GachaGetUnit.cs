using System;

/// <summary>
/// ガチャ ユニット情報取得 リクエスト (gacha/GetUnit)
/// </summary>
[Serializable]
public class RequestData_GachaGetUnit : RequestData_Base
{
	public string unit_id;
}
