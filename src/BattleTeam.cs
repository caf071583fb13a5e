using UnityEngine;
using System.Collections.Generic;

public class BattleTeam : ElveVia.CMNBehaviour
{
	enum CheckBattleCommandResult
	{
		NeedToSet,
		NoNeedToSet,
		Error,
	}

	private BattleUnit[] m_UnitList;

	[SerializeField, DisplayName("このチームのKey")]
	private int m_TeamKey;

	[SerializeField, DisplayName("BattleCommand")]
	private BattleCommand m_BattleCommand;

	public BattleCommand M_BattleCommand { get { return m_BattleCommand; }}

	//ユニットのリスポーンリスト
	private List<int> m_RespawnList = null;

	// パス成功回数
	public int M_SuccessiosnThrowNum{
		get{
			// The result is PASS_LIMIT_NUM plus the correction, floored at 0; since
			// GetThrowCorrectionNum returns 0, this equals PASS_LIMIT_NUM whenever that is
			// non-negative.
			return Mathf.Max(0, BattleConst.PASS_LIMIT_NUM + GetThrowCorrectionNum());
		}
	}

	//ユニットのリスポーンリストを渡す
	public int[] respawnList{
		get{
			// ToArray hands out a copy, so callers cannot change the stored order.
			return m_RespawnList.ToArray();
		}
	}
	//リスポーンリストをセットしたい場合は、このメソッドから
	public void SetRespawnList(int[] respawnList)
	{
		// A null or empty array keeps the current list; otherwise the list is replaced with a copy
		// of the array.
		if (respawnList == null) return;
		if (respawnList.Length == 0) return;
		m_RespawnList = new List<int>();
		for(int i = 0; i < respawnList.Length; ++i)
		{
			m_RespawnList.Add(respawnList[i]);
		}
	}

	//フィールドに出てるユニット数をゲッター
	public int InfieldUnitNnm{
		get{
			int ret_num=0;
			for(int i=0; i<BattleConst.UNIT_NUM_IN_TEAM; i++)
			{
				BattleUnit tmpUnit = m_UnitList[i];
				// A unit counts only if it is neither removed nor off the field.
				if (tmpUnit.removed) continue;
				if (!tmpUnit.infield) continue;
				ret_num++;
			}
			return ret_num;
		}
	}

	public BattleUnit[] GetUnitList()
	{
		return m_UnitList;
	}

	// ターン数を考慮した、パス回数補正値を返す
	private int GetThrowCorrectionNum()
	{
		return 0;
	}


	public void Initialize(BattleUnitParamData[] _unitParamDataList)
	{
		if(_unitParamDataList.Length != BattleConst.UNIT_NUM_IN_TEAM){
			BattleDebug.LogError("_unitParamDataList.Length: "+_unitParamDataList.Length);
		}
		m_UnitList = new BattleUnit[BattleConst.UNIT_NUM_IN_TEAM];
		m_RespawnList = new List<int>();
		m_BattleCommand = new BattleCommand();
		if (m_TeamKey == 0) m_BattleCommand.user_id = Cosmicball.RuntimeData.UserId;
		for(int i=0; i<BattleConst.UNIT_NUM_IN_TEAM; i++){
			// Each unit is a new instance of the shared prefab, parented under this team with unit
			// scale.
			m_UnitList[i] = (Instantiate(BattleTeamManager.M_UnitPrefabBase) as GameObject).transform.GetComponent<BattleUnit>();
			m_UnitList[i].transform.parent = transform;
			m_UnitList[i].transform.localScale = Vector3.one;
			// Absent units get SetAbsent and are left out of the respawn list, so the list holds
			// only present units in slot order.
			if (_unitParamDataList[i].is_absent)
			{
				//休み
				m_UnitList[i].SetAbsent(i, _unitParamDataList[i]);
			}
			else
			{
				m_UnitList[i].Initialize(this, m_TeamKey, i, _unitParamDataList[i]);
				m_RespawnList.Add(i);
			}
		}
	}

	/// ユニットを返します.
	public BattleUnit GetUnit(int _unitNo){
		if(_unitNo < 0 || BattleConst.UNIT_NUM_IN_TEAM <= _unitNo){
			BattleDebug.LogError("_unitNoが不適です."+_unitNo);
		}
		return m_UnitList[_unitNo];
	}

	/// 指定したパネル番号にホームポジションを持つユニットのユニット番号
	public int GetHomePanelAssignedUnitNo(int _seqPanel)
	{
		for(int i=0; i<BattleConst.UNIT_NUM_IN_TEAM; i++){
			if(m_UnitList[i].M_HomePanel == _seqPanel){
				return i;
			}
		}
		return -1;
	}

	/// アウトフィールドに飛んだユニットをリスポーンリストの最後尾に移す
	public int RespawnOutFieldUnitNo(int _curbUnitNo)
	{
		int respawn_index = -1;
		//自ユニットのインデックスを取得し
		for (int i = 0; i < BattleConst.UNIT_NUM_IN_FIELD; i++ )
		{
			if (_curbUnitNo != m_RespawnList[i]) continue;
			respawn_index = i;
			break;
		}
		if (respawn_index == -1) {
			BattleDebug.LogError("_curbUnitNo: "+_curbUnitNo);
			return respawn_index;
		}

		//リスポーンユニットのユニット番号を取得する
		int respawn_unitNo = m_RespawnList[BattleConst.UNIT_NUM_IN_FIELD];
		//自ユニットと入れ替え
		m_RespawnList[respawn_index] = respawn_unitNo;
		//自ユニットを最後尾に移す
		m_RespawnList.Add(_curbUnitNo);
		//リスポーンリストから次に投げ入れられるユニット番号を削除
		m_RespawnList.RemoveAt(BattleConst.UNIT_NUM_IN_FIELD);

		return respawn_unitNo;
	}


	/// バトル命令を設定する
	public bool SetBattleCommand(BattleCommand _battleCommand)
	{
		// The turn-start FS value is copied only when it is set, and input_time_out is always
		// copied, whatever the phase.
		if(_battleCommand.turn_start_fs_for_op == BattleConst.TURN_START_FS_NULL){
			BattleDebug.LogError("_battleCommand.turn_start_fs_for_op == BattleConst.TURN_START_FS_NULL");
		}
		else {
			m_BattleCommand.turn_start_fs_for_op = _battleCommand.turn_start_fs_for_op;
		}

		m_BattleCommand.input_time_out = _battleCommand.input_time_out;

		switch(_battleCommand.phase_id)
		{
		case (int)BattlePhase.Type.ATK_OPERATION:
			if(CheckBattleCommandThrow(_battleCommand.throw_unit_no, _battleCommand.last_throw_assgin_panel)==false){
				return false;
			}
			int length = _battleCommand.throw_unit_no.Length;
			m_BattleCommand.throw_unit_no = new int[length];
			// After validation, the panel is clamped to 0..9 before it is stored.
			m_BattleCommand.last_throw_assgin_panel = Mathf.Clamp(_battleCommand.last_throw_assgin_panel, 0, 9);
			for(int i=0; i<length; i++){
				m_BattleCommand.throw_unit_no[i] = _battleCommand.throw_unit_no[i];
			}
			m_BattleCommand.use_sp_shot = _battleCommand.use_sp_shot;
			if (m_TeamKey == 1 && _battleCommand.use_sp_shot == true)
				//CPUスペシャルパス使用時、対象のキャラに記号を明示する
				m_UnitList[m_BattleCommand.throw_unit_no[length - 2]].InjectCosmo();
			return true;

		case (int)BattlePhase.Type.DEF_OPERATION:
			if(CheckBattleCommandMove(_battleCommand.home_panel_list) == false){
				return false;
			}
			// The values are copied into the existing home_panel_list array, which
			// ClearBattleCommand(MOVE_PANEL) allocates.
			for(int i=0; i<6; i++){
				m_BattleCommand.home_panel_list[i] = _battleCommand.home_panel_list[i];
			}
			return true;

		default:
			BattleDebug.LogError("不適切なphase_idです. _battleCommand.phase_id: "+_battleCommand.phase_id+" teamKey:"+m_TeamKey);
			return false;
		}
	}

	// コマンドのchack系メソッド
	private bool CheckBattleCommandThrow(int[] _throw_unit_no, int last_throw_assgin_panel)
	{
		//指定ユニット番号のチェック
		int length = _throw_unit_no.Length;
		if(length < 2){
			BattleDebug.LogError("ショット情報すら入っていません.");
			return false;
		}
		// Every entry except the last must be a unit number of this team, and no two neighbouring
		// entries may be equal, including the last pair.
		for(int i=0; i<length-1; i++){
			if(BattleConst.UNIT_NUM_IN_TEAM <= _throw_unit_no[i] && i != length-1){
				BattleDebug.LogError("途中に相手チームのユニットがいます");
				return false;
			}
			if(_throw_unit_no[i] == _throw_unit_no[i+1]){
				BattleDebug.LogError("連続で同じユニットへボールを投げようとしています");
				return false;
			}
		}

		//指定パネルのチェック
		if(0<last_throw_assgin_panel && last_throw_assgin_panel <= 9){
			return true;
		}
		if(_throw_unit_no[length-1] < 10 || 16 <= _throw_unit_no[length-1]){
			BattleDebug.LogError("最後が敵チームユニットではありません");
			return false;
		}

		return true;

	}
	private bool CheckBattleCommandMove(int[] _home_panel_list)
	{
		if(_home_panel_list.Length != BattleConst.UNIT_NUM_IN_TEAM){
			BattleDebug.LogError("受け取った移動情報に誤りがあります. "+_home_panel_list.Length);
			return false;
		}
		for(int i=0; i<BattleConst.UNIT_NUM_IN_TEAM; i++){
			// Each home panel must be from 1 to 13, or exactly 32.
			if((1<=_home_panel_list[i] && _home_panel_list[i]<=3+5+5) || _home_panel_list[i] == 32){
				continue;
			}
			BattleDebug.LogError(i+"番目のユニットのパネル番号: "+_home_panel_list[i]);
			return false;
		}
		return true;
	}


	// フェーズ関連メソッド
	public bool SetBattleCommandPhase(BattlePhase.Type _phase)
	{
		if(_phase!=BattlePhase.Type.ATK_OPERATION && _phase!=BattlePhase.Type.DEF_OPERATION){
			BattleDebug.LogError("不適切なPhaseが引数になっています. _phase: "+_phase);
			return false;
		}
		m_BattleCommand.phase_id = (int)_phase;
		return true;
	}
	public bool CheckBattleCommandPhaseId(BattlePhase.Type _phase)
	{
		if(_phase!=BattlePhase.Type.ATK_OPERATION && _phase!=BattlePhase.Type.DEF_OPERATION){
			BattleDebug.LogError("不適切なPhaseが引数になっています. _phase: "+_phase);
			return false;
		}
		// The command's phase matches only after SetBattleCommandPhase stored it.
		return m_BattleCommand.phase_id == (int)_phase ? true : false;
	}

	// コマンドを初期化します.
	public bool ClearBattleCommand(Battle.CommandType _type)
	{
		switch(_type){
		case Battle.CommandType.MOVE_PANEL:
			// MOVE_PANEL gets a fresh zeroed array and BALL_TRANSITION drops the throw chain;
			// every type, including others, also resets the turn-start FS value.
			m_BattleCommand.home_panel_list = new int[BattleConst.UNIT_NUM_IN_TEAM];
			break;

		case Battle.CommandType.BALL_TRANSITION:
			m_BattleCommand.throw_unit_no = null;
			break;
		}
		m_BattleCommand.turn_start_fs_for_op = BattleConst.TURN_START_FS_NULL;
		return true;
	}

	public int GetAssignedPanelUnitClogsNo(int _panelNum)
	{
		for(int i=0; i<BattleConst.UNIT_NUM_IN_TEAM; i++){
			if(m_UnitList[i].removed)continue;
			if(m_UnitList[i].M_HomePanel == _panelNum){
				// Removed units are skipped. For team 1, unit 3 gives 13, so the team can be
				// recovered from the result by dividing by 10.
				return i + m_TeamKey*10;
			}
		}
		return -1;
	}
}
