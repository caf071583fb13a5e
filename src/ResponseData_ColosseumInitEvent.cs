using System;
using Cosmicball;

/// <summary>
/// イベント初期化 レスポンス (colosseum/InitEvent)
/// </summary>
[Serializable]
public class ResponseData_ColosseumInitEvent : ResponseData_Base
{
	public ShadowEventInitData event_data;
}
