/// <summary>
/// バトルロジックの定数
/// </summary>
public class BattleLogicConst
{
	/// <summary>
	/// 闘魂(コズモ)の内部倍率. 表示の1は内部の100
	/// </summary>
	public const int MULTIPLIER = 100;

	/// <summary>
	/// 敵パネルのクロッグ番号への加算値(パネル番号 + 100)
	/// </summary>
	public const int HIT_CATCH_PANEL_ADD = BattleConst.OP_TEAM_PANEL_CLOGS;

	/// <summary>
	/// ボール回しの順番で敵ユニットのクロッグ番号への加算値(ユニット番号 + 10)
	/// </summary>
	public const int BALL_SEQUENCE_ADD_CLOGS = BattleConst.OP_TEAM_UNIT_CLOGS;
}
