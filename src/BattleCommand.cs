using System;

/// <summary>
/// バトルコマンド(1ターン分の入力)
/// 攻撃時はボール回し(throw_unit_no)、守備時は移動先(home_panel_list)を持つ
/// </summary>
[Serializable]
public class BattleCommand
{
	/// <summary>
	/// 入力したユーザーID(AIは0)
	/// </summary>
	public uint user_id;

	/// <summary>
	/// フェーズID(BattlePhase.Type)
	/// </summary>
	public int phase_id;

	/// <summary>
	/// ターン開始時の相手の闘魂値
	/// </summary>
	public int turn_start_fs_for_op = BattleConst.TURN_START_FS_NULL;

	/// <summary>
	/// 入力がタイムアウトしたか
	/// </summary>
	public bool input_time_out;

	/// <summary>
	/// ボール回しの順番(ユニットのクロッグ番号、最後は投げ先)
	/// </summary>
	public int[] throw_unit_no;

	/// <summary>
	/// 最後の投球先パネル
	/// </summary>
	public int last_throw_assgin_panel;

	/// <summary>
	/// スペシャルショットを使うか
	/// </summary>
	public bool use_sp_shot;

	/// <summary>
	/// 各ユニットの移動先パネル
	/// </summary>
	public int[] home_panel_list = new int[BattleConst.TEAM_MAX_NUM];
}
