using System;

/// <summary>
/// フレンドマッチ初期化 リクエスト (colosseum/InitFriendMatch)
/// </summary>
[Serializable]
public class RequestData_ColosseumInitFriendMatch : RequestData_Base
{
}
