/// <summary>
/// バトルのパネル
/// </summary>
public class Panel
{
	/// <summary>
	/// 内野のホームパネル番号(1～9)
	/// </summary>
	public enum Position
	{
		HOME1 = 1,	// 最初のホームパネル
		HOME5 = 9,	// 最後のホームパネル
	}
}
