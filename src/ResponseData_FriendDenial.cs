/*
 * Reply to friend/Denial with the refreshed friend and request lists, the current and maximum
 * friend counts and the friends' skills.
 */
using System;
using Cosmicball;

/// <summary>
/// フレンド申請拒否 レスポンス (friend/Denial)
/// </summary>
[Serializable]
public class ResponseData_FriendDenial : ResponseData_Base
{
	public FriendData[] friendData;
	public FriendData[] requestData;
	public int friendNum;
	public int friendMaxNum;
	public SkillData[] friendSkillArray;
}
