/// <summary>
/// バトルの定義(チュートリアルで使う別名. 値はBattleConstのもの)
/// </summary>
public class BattleDefine
{
	/// <summary>
	/// 陣営(チームの識別キー)
	/// </summary>
	public enum E_SIDE
	{
		FRIEND = BattleConst.MY_TEAM_KEY,
		ENEMY = BattleConst.OP_TEAM_KEY,
	}

	/// <summary>
	/// 1チームのユニット数
	/// </summary>
	public const int BATTLE_UNIT_NUM_MAX = BattleConst.TEAM_MAX_NUM;
}
