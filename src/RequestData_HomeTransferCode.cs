using System;

/// <summary>
/// 引継ぎコード取得 リクエスト (home/TransferCode)
/// </summary>
[Serializable]
public class RequestData_HomeTransferCode : RequestData_Base
{
	public uint user_id;
}
