using System;

/// <summary>
/// イベント初期化 リクエスト (colosseum/InitEvent)
/// </summary>
[Serializable]
public class RequestData_ColosseumInitEvent : RequestData_Base
{
	public int event_id;
}
