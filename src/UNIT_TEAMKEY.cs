/// <summary>
/// 入力で扱うチームの識別キー(値はBattleConstのもの)
/// </summary>
public class UNIT_TEAMKEY
{
	public const int ALLY = BattleConst.MY_TEAM_KEY;	// 味方
	public const int ENEMY = BattleConst.OP_TEAM_KEY;	// 敵
}
