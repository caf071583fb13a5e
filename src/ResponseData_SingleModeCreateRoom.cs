using System;

/// <summary>
/// ルーム作成 レスポンス (singlemode/CreateRoom, singlemode/CreateScheduledRoom, singlemode/CreateTutorialRoom, event/CreateNpcRoom)
/// </summary>
[Serializable]
public class ResponseData_SingleModeCreateRoom : ResponseData_Base
{
	public int battle_id;
}
