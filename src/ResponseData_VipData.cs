using System;
using Cosmicball;

/// <summary>
/// VIP情報 レスポンス (shop/VipData)
/// </summary>
[Serializable]
public class ResponseData_VipData : ResponseData_Base
{
	public UserVipData user_vip_data;
	public VipData[] vip_data;
}
