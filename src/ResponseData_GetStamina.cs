using System;
using Cosmicball;

/// <summary>
/// スタミナ取得 レスポンス (shop/GetStamina)
/// </summary>
[Serializable]
public class ResponseData_GetStamina : ResponseData_Base
{
	public StaminaData stamina_data;
}
