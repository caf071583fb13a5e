/// <summary>
/// ミッション報酬受取 リクエスト (home/AchievementReward)
/// </summary>
[DWRequestPacket]
public class RequestData_AchievementReward : _PKT<RequestData_AchievementReward.KEY>
{
	/// <summary>
	/// achievement_id is 0. That number is what DWRequestKey receives for the property, so adding a
	/// member before it would renumber it.
	/// </summary>
	public enum KEY
	{
		achievement_id,
	}

	public RequestData_AchievementReward(int achievement_id)
	{
		this.@achievement_id = achievement_id;
	}

	[DWRequestKey((int)KEY.achievement_id, PackType.arrayH)]
	public int achievement_id { get; set; }
}
