using System;

/// <summary>
/// ストーリー取得 リクエスト (singlemode/GetStory)
/// </summary>
[Serializable]
public class RequestData_SingleModeStory : RequestData_Base
{
	public int stageID;
	public int storyID;
}
