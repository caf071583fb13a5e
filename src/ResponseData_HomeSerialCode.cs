using System;

/// <summary>
/// シリアルコード入力 レスポンス (home/SerialCode)
/// </summary>
[Serializable]
public class ResponseData_HomeSerialCode : ResponseData_Base
{
	public Cosmicball.SerialCodeResult serial_code_result;
}
