/*
 * Reply to colosseum/InitFriendMatch with the friend and request lists, the current and maximum
 * friend counts, a friend id string, a limit value and the friends' skills.
 */
using System;
using Cosmicball;

/// <summary>
/// フレンドマッチ初期化 レスポンス (colosseum/InitFriendMatch)
/// </summary>
[Serializable]
public class ResponseData_ColosseumInitFriendMatch : ResponseData_Base
{
	public FriendData[] friendData;
	public FriendData[] requestData;
	public int friendNum;
	public int friendMaxNum;
	public string friendID;
	public int friendLimitMax;
	public SkillData[] friendSkillArray;
}
