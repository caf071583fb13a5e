using System;

/// <summary>
/// リザルト リクエスト (result/Init)
/// </summary>
[Serializable]
public class RequestData_ResultInit : RequestData_Base
{
	/// <summary>
	/// バトル結果 (RuntimeData.CurrentBattleResult の値。BattleScene.OpponentRetireProc は相手の 0 を自分の 1 に、相手の 1 を自分の 0 にする)
	/// </summary>
	public const int BATTLE_RESULT_LOSE = 0;
	public const int BATTLE_RESULT_WIN = 1;
	public const int BATTLE_RESULT_DRAW = 2;

	public int battle_id;
	public int helper_id;
	public int result;
	public bool is_time_out;
	public int turn_num;
	public int[] drop_item_unit_list;
	public int[] battle_record;
	public int[] stage_mission_info;
	public int[] curb_op_item_id;
	public int[] activity_point;
	public int[] activate_ss_count;
	public int[] curb_count_list;
	public int[] high_score_event_info;
}
