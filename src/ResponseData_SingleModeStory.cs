using System;
using Cosmicball;

/// <summary>
/// ストーリー取得 レスポンス (singlemode/GetStory)
/// </summary>
[Serializable]
public class ResponseData_SingleModeStory : ResponseData_Base
{
	public TalkStoryData playStory;
	public TalkStoryData resultStory;
}
