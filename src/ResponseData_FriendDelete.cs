/*
 * Reply to friend/Delete with the refreshed friend and request lists, the current and maximum
 * friend counts and the friends' skills.
 */
using System;
using Cosmicball;

/// <summary>
/// フレンド削除 レスポンス (friend/Delete)
/// </summary>
[Serializable]
public class ResponseData_FriendDelete : ResponseData_Base
{
	public FriendData[] friendData;
	public FriendData[] requestData;
	public int friendNum;
	public int friendMaxNum;
	public SkillData[] friendSkillArray;
}
