using System;
using Battle;

/// <summary>
/// バトル定数マスター定義情報
/// 値が届かない項目はバトルの既定値(Battle.Constant)のままになる
/// </summary>
[Serializable]
public class BattleConstValueData
{
	/// <summary>
	/// 試合決着ターン数
	/// </summary>
	public int turn_max = Constant.DEFAULT_TURN_MAX;

	/// <summary>
	/// 入力制限時間(秒)
	/// </summary>
	public int input_limit_time = Constant.DEFAULT_INPUT_TIME;

	/// <summary>
	/// バトル開始時のポイント
	/// </summary>
	public int battle_start_point;

	/// <summary>
	/// バトル終了条件ポイント
	/// </summary>
	public int battle_close_point = Constant.DEFAULT_CLOSE_POINT;

	/// <summary>
	/// FSの付与タイプ
	/// </summary>
	public int fs_provide_type;

	/// <summary>
	/// FSポイント最小数
	/// </summary>
	public int fs_point_min = Constant.DEFAULT_FS_POINT_MIN;

	/// <summary>
	/// FSポイント最大数(自分)
	/// </summary>
	public int my_fs_point_max = Constant.DEFAULT_FS_POINT_MAX;

	/// <summary>
	/// FSポイント最大数(敵)
	/// </summary>
	public int op_fs_point_max = Constant.DEFAULT_FS_POINT_MAX;

	/// <summary>
	/// ゲーム開始時に持っている数値
	/// </summary>
	public int fs_point_start_first = Constant.DEFAULT_FS_POINT_START_FIRST;

	/// <summary>
	/// 最後のゲーム開始時に持っている数値
	/// </summary>
	public int fs_point_start_last = Constant.DEFAULT_FS_POINT_START_LAST;

	/// <summary>
	/// 技ボイスのリソース
	/// </summary>
	public string voice_resource;

	/// <summary>
	/// コンディションによる補正値
	/// </summary>
	public int[] condition_correction_info;
}
