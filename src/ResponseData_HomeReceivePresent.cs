/*
 * Reply to home/ReceivePresent with refreshed user and currency data, any added units with their
 * skill data, the updated mailbox and the mails that were received successfully.
 */
using System;
using Cosmicball;

/// <summary>
/// プレゼント受取 レスポンス (home/ReceivePresent)
/// </summary>
[Serializable]
public class ResponseData_HomeReceivePresent : ResponseData_Base
{
	public UserData userData;
	public ShopVMoneyData vmoney_data;
	public SkillData[] skillArray;
	public SkillParamData[] skillParamArray;
	public UnitData[] addUnitArray;
	public MailBoxData mailData;
	public MailData[] mail_list_success;
}
