using System;

/// <summary>
/// シリアルコード入力 リクエスト (home/SerialCode)
/// </summary>
[Serializable]
public class RequestData_HomeSerialCode : RequestData_Base
{
	public string serial_code;
}
