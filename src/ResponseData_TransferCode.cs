using System;

/// <summary>
/// 引継ぎコード取得 レスポンス (home/TransferCode)
/// </summary>
[Serializable]
public class ResponseData_TransferCode : ResponseData_Base
{
	public string code;
}
