using System;
using Cosmicball;

/// <summary>
/// フレンド検索 レスポンス (friend/Search): seachFriend が null なら該当なし
/// </summary>
[Serializable]
public class ResponseData_FriendSearch : ResponseData_Base
{
	public FriendData seachFriend;
	public SkillData[] friendSkillArray;
}
