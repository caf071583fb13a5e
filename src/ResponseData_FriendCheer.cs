/*
 * Reply to friend/Cheer with user data, virtual money, a stamina snapshot, and the friend and
 * request lists, counts and skills that the other friend replies also return.
 */
using System;
using Cosmicball;

/// <summary>
/// フレンド応援 レスポンス (friend/Cheer)
/// </summary>
[Serializable]
public class ResponseData_FriendCheer : ResponseData_Base
{
	public UserData userData;
	public ShopVMoneyData vmoney_data;
	public StaminaData stamina_before;
	public FriendData[] friendData;
	public FriendData[] requestData;
	public int friendNum;
	public int friendMaxNum;
	public SkillData[] friendSkillArray;
}
