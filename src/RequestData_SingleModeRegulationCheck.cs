using System;

/// <summary>
/// レギュレーションチェック リクエスト (singlemode/RegulationCheck): ヘルパーは編成にいる時だけ
/// </summary>
[Serializable]
public class RequestData_SingleModeRegulationCheck : RequestData_Base
{
	public int stage_id;
	public int team_no;
	public int helper_id;
	public int helper_unit_id;
}
