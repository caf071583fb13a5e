using System;
using Cosmicball;

/// <summary>
/// フレンド申請承認 レスポンス (friend/Approval): newFriendData が null なら承認できなかった
/// </summary>
[Serializable]
public class ResponseData_FriendApproval : ResponseData_Base
{
	public FriendData newFriendData;
	public FriendData[] friendData;
	public FriendData[] requestData;
	public int friendNum;
	public int friendMaxNum;
	public SkillData[] friendSkillArray;
}
