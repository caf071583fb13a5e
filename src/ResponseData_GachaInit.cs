/*
 * Reply to gacha/Init with user and virtual money data, the gacha list, unit count and limit,
 * voices, a maintenance flag and a friend code.
 */
using System;
using Cosmicball;

/// <summary>
/// ガチャ初期化 レスポンス (gacha/Init)
/// </summary>
[Serializable]
public class ResponseData_GachaInit : ResponseData_Base
{
	public UserData userData;
	public ShopVMoneyData vmoney_data;
	public GachaData[] gachaList;
	public int unit_num;
	public int unit_limit;
	public VoiceData[] voiceArray;
	public bool maintenance;
	public string friend_code;
}
