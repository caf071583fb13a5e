/*
 * Reply to friend/Request with the requested friend's entry plus the refreshed friend and request
 * lists, the counts and the friends' skills.
 */
using System;
using Cosmicball;

/// <summary>
/// フレンド申請 レスポンス (friend/Request)
/// </summary>
[Serializable]
public class ResponseData_FriendRequest : ResponseData_Base
{
	public FriendData requestFriendData;
	public FriendData[] friendData;
	public FriendData[] requestData;
	public int friendNum;
	public int friendMaxNum;
	public SkillData[] friendSkillArray;
}
