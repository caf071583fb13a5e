/// <summary>
/// パーティ(チーム編成)
/// </summary>
public static class Party
{
	/// <summary>
	/// 1チームのユニット枠
	/// </summary>
	public enum TeamNum
	{
		MAX = BattleConst.TEAM_MAX_NUM,
	}
}
