/*
 * Reply to shop/Init with a maintenance text, user, currency and VIP data, and current and maximum
 * counts for heroes, teams and friends. It also carries a condition recovery flag, the billing
 * amount, crystal and money limits, a gift box period string, voices and a friend code.
 */
using System;
using Cosmicball;

/// <summary>
/// ショップ初期化 レスポンス (shop/Init)
/// </summary>
[Serializable]
public class ResponseData_ShopInit : ResponseData_Base
{
	public string maintenance_text;
	public UserData user_data;
	public ShopVMoneyData vmoney_data;
	public UserVipData user_vip_data;
	public int manny_max;
	public bool condition_recovery;
	public int hero_num;
	public int hero_extend_max;
	public int team_num;
	public int team_extend_max;
	public int friend_num;
	public int friend_extend_max;
	public int billing_amount;
	public int crystal_max;
	public string gift_box_period;
	public VoiceData[] voiceArray;
	public string friend_code;
}
