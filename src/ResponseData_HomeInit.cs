using System;
using Cosmicball;

/// <summary>
/// ホーム初期化 レスポンス (home/Init)
/// </summary>
[Serializable]
public class ResponseData_HomeInit : ResponseData_Base
{
	public UserData userData;
	public ShopVMoneyData vmoney_data;
	public GMoneyData gmoney_data;
	public VoiceData[] voiceArray;
}
