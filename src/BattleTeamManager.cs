/*
 * A singleton that owns both BattleTeams, the two scores and a per-team cosmo seal flag, and
 * passes team-level requests on to the team with the given key. Initialize must run first, since
 * it creates the score and seal arrays and initializes each team from its unit data. AddScore and
 * SetScore are coroutines that wait a delay scaled by the game speed and then push both scores to
 * the UI. BattleEndCheck turns field unit counts, the turn number and remaining HP into -1, 0 or
 * 1.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using ElveVia;

/// @brief バトルマネージャ、バトルチームなどから生成、参照されるクラスです.
public class BattleTeamManager : CMNBehaviour<BattleTeamManager>
{
	[SerializeField, DisplayName("キャラプレハブベース")]
	private GameObject m_UnitPrefabBase;

	[SerializeField, DisplayName("2つのBattleTeam")]
	private BattleTeam[] m_TeamList;

	[SerializeField, DisplayName("2チームの得点")]
	private int[] m_ScoreList;

	private bool[] m_IsCosmoSeal = null;

	public const int MY_SIDE = BattleConst.MY_TEAM_KEY;		// 自チーム
	public const int OP_SIDE = BattleConst.OP_TEAM_KEY;		// 敵チーム
	public const int TEAM_NUM = BattleConst.TEAM_KEY_MAX_NUM;	// チーム数
	public const int UNIT_NUM = BattleConst.TEAM_MAX_NUM;		// 1チームのユニット数

	#region アクセサ

	public static int[] GetRespawnList(int teamKey)
	{
		// The team returns a copy of its respawn order.
		return Instance.m_TeamList[teamKey].respawnList;
	}

	public void SetRespawnList(int teamKey, int[] respawnList)
	{
		Instance.m_TeamList[teamKey].SetRespawnList(respawnList);
	}

	public static bool IsCosmoSeal(int _teamKey)
	{
		return Instance.m_IsCosmoSeal[_teamKey];
	}

	public static bool SetCosmoSeal(int _teamKey, bool _seal)
	{
		return Instance.m_IsCosmoSeal[_teamKey] = _seal;
	}

	/// 現在のスコアを引数に足します.
	public IEnumerator AddScore(int _teamKey, int _addScore, float _delay)
	{
		// The wait is the delay divided by the default game speed, so a 1.0 s delay at speed 2
		// waits 0.5 s.
		yield return new WaitForSeconds(_delay / BattleManager.DefaultGameSpeed);

		if(_teamKey != BattleConst.MY_TEAM_KEY && _teamKey != BattleConst.OP_TEAM_KEY){
			BattleDebug.LogError("_teamKeyが不適切です"+_teamKey);
		}
		m_ScoreList[_teamKey] += _addScore;

		// Both scores are pushed together after every change, so the display always shows the
		// pair.
		BattleUiManager.SetScore(m_ScoreList[BattleConst.MY_TEAM_KEY], m_ScoreList[BattleConst.OP_TEAM_KEY]);
	}

	/// キャラプレハブベースを返します.
	public static GameObject M_UnitPrefabBase{
		get{
			return Instance.m_UnitPrefabBase;
		}
	}

	#endregion

	/// 前回のバトルの状態から　一意に定まる値で色々初期化します.
	public static void Initialize(
		BattleUnitParamData[] _myTeamUnitList,
		BattleUnitParamData[] _opTeamUnitList
	){
		Instance.m_ScoreList = new int[2];
		Instance.m_IsCosmoSeal = new bool[2];

		// One buffer is refilled for each team, and BattleTeam.Initialize reads it during the
		// call; index 0 takes the own team's data and index 1 the opponent's.
		BattleUnitParamData[] _tmpList = new BattleUnitParamData[BattleConst.UNIT_NUM_IN_TEAM];
		for(int i=0; i<BattleConst.TEAM_NUM; i++){
			Instance.m_ScoreList[i] = BattleConst.BATTLE_START_POINT;
			Instance.m_IsCosmoSeal[i] = false;
			for(int j=0; j<BattleConst.UNIT_NUM_IN_TEAM; j++){
				_tmpList[j] = (i == 0) ? _myTeamUnitList[j] : _opTeamUnitList[j];
			}
			Instance.m_TeamList[i].Initialize(_tmpList);
		}
	}

	/// @brief 現在の自分と相手チームの得点を指定したタイミングでセットします.
	public IEnumerator SetScore(int teamKey, int score, float _delay)
	{
		yield return new WaitForSeconds(_delay / BattleManager.DefaultGameSpeed);
		m_ScoreList[teamKey] = score;

		BattleUiManager.SetScore(m_ScoreList[BattleConst.MY_TEAM_KEY], m_ScoreList[BattleConst.OP_TEAM_KEY]);
	}

	#region バトル命令一覧

	/// 操作指示を受け取ったチームの予約コマンドを返します.
	public BattleCommand GetReservationCommand(int _seqTeam)
	{
		return m_TeamList[_seqTeam].M_BattleCommand;
	}


	/// バトル命令を設定します.
	public bool SetBattleCommand(int _teamKey, BattleCommand _battleCommand)
	{
		return m_TeamList[_teamKey].SetBattleCommand(_battleCommand);
	}
	/// 引数typeの命令を初期化します.
	public bool ClearBattleCommand(int _teamKey, Battle.CommandType _type)
	{
		return m_TeamList[_teamKey].ClearBattleCommand(_type);
	}

	/// @brief panelClogsNumにホームポジションを持つユニットのClogsNoを返す.
	/// @param _panelClogsNum パネルClogsNo
	///   @return panelClogsNumにホームポジションを持つユニットのClogsNo.@n
	/// -1 : そのパネルにユニットのいない場合
	public int GetAssignedPanelUnitClogsNo(int _panelClogsNum)
	{
		// The panel number packs the team and panel as team*100 + panel, so 105 looks up panel 5
		// on team 1.
		return m_TeamList[_panelClogsNum / 100].GetAssignedPanelUnitClogsNo(_panelClogsNum % 100);
	}

	//パス成功回数取得
	public int SuccessiosnThrowNum(int _teamKey)
	{
		return m_TeamList[_teamKey].M_SuccessiosnThrowNum;
	}

	/// ユニットを返します.
	public BattleUnit GetUnit(int _teamKey, int _unitNo){return m_TeamList[_teamKey].GetUnit(_unitNo);}

	/// ユニットリストを返します
	public BattleUnit[] GetUnitList(int _teamKey){ return m_TeamList[_teamKey].GetUnitList(); }

	/// バトルが終了かどうかを戻す
	public int BattleEndCheck()
	{
		// Raid battles use their own rule set in RaidBattleEndCheck.
		if (BattleData.isRaidBattle) return RaidBattleEndCheck();

		int[] infieldNum = new int[2];
		for(int i=0; i<BattleConst.TEAM_NUM; i++){
			int tmp = m_TeamList[i].InfieldUnitNnm;
			infieldNum[i] = tmp;
		}
		if(infieldNum[0]==0 && infieldNum[1]==0){
			// With both sides empty the first-turn ball owner's team loses.
			return (BattleData.firstBallOwnerUuseId == Cosmicball.RuntimeData.UserId)?0:1;	// 最終的には第1ターンでボール保持者だったチームの負け
		} else if(infieldNum[0]==0){
			return 0;	// 負け
		} else if(infieldNum[1]==0){
			return 1;	// 勝ち
		} 

		// 両チームともフィールド内の味方ユニットが１人以上いる場合
		// かつ、試合が終了するターンに達していない場合は負けを判定をしない
		if (BattlePhase.turnNum < BattleConst.GAME_SETTLEMENT_TURN)
		{
			return -1;	// 継続バトル
		}
		// 試合終了の判定を行うためにアタックユニットリセット
		BattleManager.ResetAttackUnit();

		// 両チームともフィールド内の味方ユニットが１人以上いる場合
		if(infieldNum[0]==infieldNum[1]){
			// フィールド上ユニットの体力の合計値比較
			float total = 0f;
			BattleUnit[] units = null;
			for( int ii =0 ; ii< BattleConst.TEAM_NUM; ii++ ) {
				units = BattleManager.GetUnitList(ii);
				for(int iii = 0; iii < BattleConst.UNIT_NUM_IN_TEAM; iii++){
					if(units[iii].removed == false && units[iii].infield == true) {
						// Own units add their remaining HP rate and opponent units subtract
						// theirs; with own 0.8 + 0.5 and opponent 0.6 + 0.4, the total is 0.3 and
						// the result is 1.
						total += (ii == 0) ? units[iii].restHpRate : -units[iii].restHpRate; // 残体力合計に自チームと敵チームで積算（自チームは正、敵チームは負の積）
					}
				}
			}
			// Only an exact float tie of 0 falls back to the first-ball-owner rule.
			if( total == 0 ) {
				return (BattleData.firstBallOwnerUuseId == Cosmicball.RuntimeData.UserId)?0:1;	// 合計値が同じ場合は第１ターンのボール保持者が負け
			} else {
				return 0 < total ? 1 : 0; // 正の場合味方チームの勝ち、負の場合敵チームの勝ち
			}
		}

		// With unequal counts the larger side wins: 2 own against 3 opponent units gives 0.
		return infieldNum[0]<infieldNum[1] ? 0 : 1;	// チーム内ユニット数の多い方が勝ち
	}

	// バトル終了判定
	private int RaidBattleEndCheck()
	{
		// The checks run in order. Opponent unit 0 removed gives 1; otherwise an opponent side
		// with no units on the field gives 0; otherwise the result is -1 before the settlement
		// turn and 0 from it on.
		if (m_TeamList[BattleConst.OP_TEAM_KEY].GetUnit(0).removed) return 1;
		if (m_TeamList[BattleConst.OP_TEAM_KEY].InfieldUnitNnm < 1) return 0;

		// 試合が終了するターンに達していない場合は勝敗を判定しない
		if (BattlePhase.turnNum < BattleConst.GAME_SETTLEMENT_TURN)
		{
			return -1;	// 継続バトル
		}
		// 試合終了の判定を行うためにアタックユニットリセット
		BattleManager.ResetAttackUnit();
		return 0;
	}

	// コマンド処理のオペレーションフェーズを切り替える
	public bool SetBattleCommandPhases()
	{
		//オペレーションフェーズ
		int attackTeamKey = BattleBall.ownershipUnitClogsNo / 10;
		return m_TeamList[attackTeamKey].SetBattleCommandPhase(BattlePhase.Type.ATK_OPERATION)
			&& m_TeamList[1-attackTeamKey].SetBattleCommandPhase(BattlePhase.Type.DEF_OPERATION) ;
	}

	#endregion
}
