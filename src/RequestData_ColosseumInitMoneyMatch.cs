using System;

/// <summary>
/// マネーマッチ初期化 リクエスト (colosseum/InitMoneyMatch)
/// </summary>
[Serializable]
public class RequestData_ColosseumInitMoneyMatch : RequestData_Base
{
}
