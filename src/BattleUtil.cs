/*
 * Static helpers for a two-team ball battle: panel numbering and neighbours, shot hit chance and
 * damage, range-attack shapes, knock-back, rebound pickers and AI choices. Random choices here go
 * through GetRandomValue (battle generator) or GetAIRandomValue (AI generator). Each of these
 * draws once per call and bumps its own counter, so the counters record how many values each
 * generator has given out. Hit chance and damage share one court coordinate model
 * (GetShotDistance), and the AI helpers reuse GetHitProb to rank targets. A team key times
 * OP_TEAM_PANEL_CLOGS plus a panel number identifies a panel across both teams; infield numbers
 * split into a column and a row of three.
 */
using UnityEngine;
using System.Collections.Generic;
using Battle;

/// <summary>
/// バトルの計算(ダメージ、命中率、パネル、乱数など)
/// 乱数はシードを揃えたmt19937(バトル)とmt19937b(AI)から取るので、同じ入力なら両端末で同じ結果になる
/// </summary>
public static class BattleUtil
{
	/// <summary>
	/// ユニットのSE種別(Battle.UnitSoundKeyの値)
	/// </summary>
	public enum SEType
	{
		/// <summary>
		/// GetUnitSeName treats this key specially, returning a hit SE instead of a move SE.
		/// </summary>
		EMOTION = UnitSoundKey.HIT_BLOW,	// 被弾してバックする時
	}

	// 距離補正の基準距離(パネル数). これより近いと補正がプラス
	private const float BASE_SHOT_DISTANCE = 2.5f;
	// 距離1パネル当たりのダメージ補正(%)
	private const int DAMAGE_RATE_PER_DISTANCE = 10;
	// 距離1パネル当たりの命中率補正(%)
	private const int HIT_PROB_PER_DISTANCE = 5;
	// 相性によるダメージ補正(%)
	private const int COMPATIBILITY_DAMAGE_RATE = 50;
	// キャッチした時に受けるダメージ率(%)
	private const int CATCH_DAMAGE_RATE = 50;
	// 範囲攻撃で中心以外のパネルが受けるダメージ率(%)
	private const int RANGE_ATTACK_RATE = 50;
	// 1ダメージで最大HP分を受けた時にバックするパネル数
	private const float PANEL_BACK_MAX = 3f;
	// 移動距離1当たりのフレーム数
	private const int MOVE_FRAME_PER_DISTANCE = 10;
	// AIが移動する確率(%): パネルに状態異常がある時/ない時
	private const int AI_MOVE_PROB_BAD_PANEL = 100;
	/// <summary>
	/// Used by GetMoveProbalityList: a unit on a panel with any panel status gets the first value,
	/// other infield units get this one.
	/// </summary>
	private const int AI_MOVE_PROB_NORMAL = 30;

	// 外野パネル(10～20)の座標(x: 中央線からの距離、z). 内野パネルは((n-1)/3+0.5, 1-(n-1)%3)
	private static readonly Vector2[] OUTFIELD_POS = {
		new Vector2(0.5f, 2), new Vector2(2.5f, 2), new Vector2(3.5f, 0), new Vector2(2.5f, -2), new Vector2(1.5f, 2), new Vector2(3.5f, 2),
		new Vector2(3.5f, 1), new Vector2(3.5f, -1), new Vector2(3.5f, -2), new Vector2(1.5f, -2), new Vector2(0.5f, -2),
	};

	/// <summary>
	/// Raised once by every GetRandomValue call, including those made for
	/// GetNonOverlapRandomValueList and CheckShot; the AI generator never touches it.
	/// </summary>
	private static int s_UseRandomValue = 0;
	/// <summary>
	/// Raised once by every GetAIRandomValue call, which covers GetNextPassUnitNo and GetMovePanel.
	/// </summary>
	private static int s_UseRandomAIValue = 0;

	/// <summary>バトル乱数を使った回数(途中再開で同じ回数だけ消費して揃える)</summary>
	public static int useRandomValue { get { return s_UseRandomValue; } }
	/// <summary>AI乱数を使った回数</summary>
	public static int useRandomAIValue { get { return s_UseRandomAIValue; } }
	/// <summary>使用回数を0に戻す(バトル開始でシードを設定し直した時)</summary>
	public static void ResetRandomCount() { s_UseRandomValue = 0; s_UseRandomAIValue = 0; }

	//-----------------------------------------------------------------------------------------------
	// 汎用
	//-----------------------------------------------------------------------------------------------

	/// <summary>_valueが_minから_maxの間(両端を含む)ならtrue</summary>
	public static bool Included(int _value, int _min, int _max)
	{
		// Both ends are inclusive; if _min is greater than _max, no value passes.
		return _min <= _value && _value <= _max;
	}

	/// <summary>配列内の_valueの位置. 無ければ-1</summary>
	public static int ArrayContain(int _value, int[] _array)
	{
		// A null array counts as not found; with duplicates, the first index is returned.
		return _array == null ? -1 : System.Array.IndexOf(_array, _value);
	}

	/// <summary>バトル乱数. _min以上_max未満</summary>
	public static int GetRandomValue(int _min, int _max)
	{
		// The counter is raised and a value is drawn even when the range is empty, so each call
		// advances the generator by exactly one step.
		s_UseRandomValue++;
		int value = mt19937.irand();
		// An empty or inverted range returns _min. Example: _min 3, _max 7, draw 10 gives 3 + 10 %
		// 4 = 5.
		return (_max <= _min) ? _min : _min + value % (_max - _min);
	}

	/// <summary>AI乱数. _min以上_max未満</summary>
	public static int GetAIRandomValue(int _min, int _max)
	{
		// Same counting rule as GetRandomValue, but on the separate AI generator, so AI choices do
		// not shift the battle sequence.
		s_UseRandomAIValue++;
		int value = mt19937b.irand();
		return (_max <= _min) ? _min : _min + value % (_max - _min);
	}

	/// <summary>_minから_max未満の値から_excludeを除いて重複しない値を_count個返す. 足りない分は0</summary>
	public static int[] GetNonOverlapRandomValueList(int _count, int _min, int _max, int[] _exclude)
	{
		// Candidates are collected in ascending order, skipping anything in _exclude; a null
		// _exclude skips nothing.
		List<int> cand = new List<int>();
		for (int i = _min; i < _max; i++) {
			if (ArrayContain(i, _exclude) < 0) {
				cand.Add(i);
			}
		}
		// Entries that are never filled keep the int default 0, which is how a shortage shows up.
		int[] ret = new int[_count];
		// Each pick draws once from the battle generator and removes the chosen value, so no value
		// repeats. Example: count 3, range 1 to 5, exclude {2}: candidates are {1,3,4}; three
		// draws consume all of them, and a fourth slot would stay 0.
		for (int i = 0; i < _count && 0 < cand.Count; i++) {
			int index = GetRandomValue(0, cand.Count);
			ret[i] = cand[index];
			cand.RemoveAt(index);
		}
		return ret;
	}

	/// <summary>四捨五入(小数点以下_digits桁)</summary>
	public static float ToHalfAdjust(float _value, int _digits)
	{
		// Midpoints round away from zero: 0.125 with 2 digits gives 0.13, where banker's rounding
		// would give 0.12.
		return (float)System.Math.Round((double)_value, _digits, System.MidpointRounding.AwayFromZero);
	}

	/// <summary>XZ平面への射影(x, z)</summary>
	public static Vector2 ProjectToXzPlane(Vector3 _vec)
	{
		return new Vector2(_vec.x, _vec.z);
	}

	/// <summary>XZ平面への射影(yを0にする)</summary>
	public static Vector3 ProjectToXzPlane3(Vector3 _vec)
	{
		return new Vector3(_vec.x, 0f, _vec.z);
	}

	/// <summary>XZ平面上で_radianだけ回す(xからzへ向かう向きが正)</summary>
	public static Vector3 Rotate(Vector3 _vec, float _radian)
	{
		float cos = Mathf.Cos(_radian);
		float sin = Mathf.Sin(_radian);
		// Standard 2D rotation applied to x and z; y passes through unchanged.
		return new Vector3(_vec.x * cos - _vec.z * sin, _vec.y, _vec.x * sin + _vec.z * cos);
	}

	/// <summary>表示値を目標値へ差の_rate倍ずつ(最低1)近づける</summary>
	public static void UpdateGaugeRate(ref int _showValue, int _trueValue, float _rate)
	{
		// Example: show 0, true 100, rate 0.1 gives diff 100, step 10, show 10.
		int diff = _trueValue - _showValue;
		int step = (int)(diff * _rate);
		// A truncated step of 0 would stall the gauge, so the step becomes ±1. Example: show 98,
		// diff 2, rate 0.1 gives 0.2, truncated to 0, then step 1, so show becomes 99.
		if (step == 0) {
			step = (int)Mathf.Sign(diff);
		}
		// When the step would reach or pass the target, the value snaps to it. Example: show 99,
		// diff 1, step 1 is not smaller than 1, so show becomes 100. Equal values stay equal.
		_showValue = (Mathf.Abs(step) < Mathf.Abs(diff)) ? _showValue + step : _trueValue;
	}

	//-----------------------------------------------------------------------------------------------
	// パネル
	//-----------------------------------------------------------------------------------------------

	/// <summary>
	/// 隣のパネル番号(壁なら0). 方向はNbdPanelType(INTER:中央線側、UPPER:上、OUTER:奥、LOWER:下).
	/// 内野は1～9の3x3、外野は11(上)-12(奥)-13(下)がつながる
	/// </summary>
	public static int GetNbdPanel(int _panelNo, int _direction)
	{
		// Infield panels are a grid: col (0 on the centre-line side) from (n-1)/3, row (0 at the
		// top) from (n-1)%3. Example: panel 5 is col 1, row 1, and its neighbours are 2 (INTER), 4
		// (UPPER), 8 (OUTER) and 6 (LOWER).
		if (Included(_panelNo, 1, BattleConst.MAX_FIELD_PANEL)) {
			int col = (_panelNo - 1) / 3;
			int row = (_panelNo - 1) % 3;
			switch (_direction) {
			// Each direction returns 0 at the grid edge, e.g. INTER from panel 2 (col 0).
			case NbdPanelType.INTER:	return (0 < col) ? _panelNo - 3 : 0;
			case NbdPanelType.UPPER:	return (0 < row) ? _panelNo - 1 : 0;
			case NbdPanelType.OUTER:	return (col < 2) ? _panelNo + 3 : 0;
			case NbdPanelType.LOWER:	return (row < 2) ? _panelNo + 1 : 0;
			}
			return 0;
		}
		// Only outfield panels 11, 12 and 13 link to each other, vertically. Every other number,
		// including 10 and 14 to 20, has no neighbour in any direction.
		switch (_panelNo) {
		case 11: return (_direction == NbdPanelType.LOWER) ? 12 : 0;
		case 12: return (_direction == NbdPanelType.UPPER) ? 11 : (_direction == NbdPanelType.LOWER) ? 13 : 0;
		case 13: return (_direction == NbdPanelType.UPPER) ? 12 : 0;
		}
		return 0;
	}

	/// <summary>パネルのクロッグ番号(チーム*100+パネル番号). パネルでなければ-1</summary>
	public static int GetPanelClogsNo(BattlePanel _panel)
	{
		// A null panel gives -1, which GetPanelClass maps to UNKNOWN.
		return (_panel == null) ? -1 : _panel.M_TeamNum * BattleConst.OP_TEAM_PANEL_CLOGS + _panel.M_PanelNum;
	}

	/// <summary>パネルのクロッグ番号からパネルの区分</summary>
	public static PanelClass GetPanelClass(int _panelClogsNo)
	{
		// Splits a number built by GetPanelClogsNo back into team key and panel number, e.g. team
		// 1 with panel 12 gives back 1 and 12, so OUTFIELD for team 1.
		int teamKey = _panelClogsNo / BattleConst.OP_TEAM_PANEL_CLOGS;
		int panelNo = _panelClogsNo % BattleConst.OP_TEAM_PANEL_CLOGS;
		// Negative numbers and team keys other than 0 and 1 are UNKNOWN. Only after that is the
		// panel number range checked.
		if (_panelClogsNo < 0 || !Included(teamKey, 0, 1)) {
			return PanelClass.UNKNOWN;
		}
		if (Included(panelNo, 1, BattleConst.MAX_FIELD_PANEL)) {
			return (teamKey == BattleConst.MY_TEAM_KEY) ? PanelClass.MY_INFIELD : PanelClass.OP_INFIELD;
		}
		// 10 to 20 are the outfield numbers (OUTFIELD_POS has eleven entries); any other number,
		// such as 0, is UNKNOWN.
		if (Included(panelNo, 10, 20)) {
			return (teamKey == BattleConst.MY_TEAM_KEY) ? PanelClass.MY_OUTFIELD : PanelClass.OP_OUTFIELD;
		}
		return PanelClass.UNKNOWN;
	}

	/// <summary>ユニットの居るパネルの区分</summary>
	public static PanelClass GetPanelClass(BattleUnit _unit)
	{
		if (_unit == null || _unit.removed) {
			return PanelClass.UNKNOWN;
		}
		// A removed unit is UNKNOWN whatever its stored home panel is.
		return GetPanelClass(_unit.homePanelClogsNo);
	}

	/// <summary>コート上の領域(FieldDetailType)</summary>
	public static int GetFieldDetailType(int _panelNo)
	{
		switch (_panelNo) {
		// Infield panels all share one type. Outfield panels are grouped by the side of the court
		// they face, and the range-attack code uses that group to choose its forward direction.
		case 1: case 2: case 3: case 4: case 5: case 6: case 7: case 8: case 9:
			return FieldDetailType.INFIELD;
		case 10: case 11: case 14: case 15:
			return FieldDetailType.OUTFIELD_UPPER;
		case 12: case 16: case 17:
			return FieldDetailType.OUTFIELD_MIDDLE;
		case 13: case 18: case 19: case 20:
			return FieldDetailType.OUTFIELD_BOTTOM;
		}
		return FieldDetailType.NONE;
	}

	/// <summary>ワールド座標がどちらのチームの内野パネル上か. どちらでもなければ-1</summary>
	public static int GetPanelTeamKey(Vector3 _position)
	{
		// Each panel counts as a square of PANEL_SIZE centred on its world position, edges
		// included, tested on x and z only.
		float half = BattleConst.PANEL_SIZE * 0.5f;
		for (int teamKey = 0; teamKey < BattleConst.TEAM_KEY_MAX_NUM; teamKey++) {
			for (int panelNo = 1; panelNo <= BattleConst.PANEL_NUM_INFIELD; panelNo++) {
				Vector3 panelPos = BattleStageManager.GetBattlePanelWorldPosition(teamKey, panelNo);
				// Teams and panels are scanned in order, so a point on a border shared by two
				// panels goes to the first one found.
				if (Mathf.Abs(_position.x - panelPos.x) <= half && Mathf.Abs(_position.z - panelPos.z) <= half) {
					return teamKey;
				}
			}
		}
		return -1;
	}

	/// <summary>守備移動の経路(パネル番号の列)からユニットの移動曲線の制御点を作る</summary>
	public static Vector3[] GetDefUnitMoveCurveCtrlPtList(int _teamKey, int[] _route)
	{
		List<Vector3> ptList = new List<Vector3>();
		// Reading stops at the first entry that is 0 or less, so a route array can be padded with
		// zeros. A null route gives an empty array.
		for (int i = 0; _route != null && i < _route.Length && 0 < _route[i]; i++) {
			ptList.Add(BattleStageManager.GetPanelPosForUnit(_teamKey, _route[i]));
		}
		return ptList.ToArray();
	}

	/// <summary>制御点によるベジェ曲線上の点(_rateは0～1に収める)</summary>
	public static Vector3 GetUnitMoveCurvePoint(float _rate, Vector3[] _ctrlPtList)
	{
		if (_ctrlPtList == null || _ctrlPtList.Length == 0) {
			return Vector3.zero;
		}
		float t = Mathf.Clamp01(_rate);
		// Working on a copy leaves the caller's control points untouched across repeated calls
		// with different rates.
		Vector3[] pt = (Vector3[])_ctrlPtList.Clone();
		// Repeated linear interpolation (de Casteljau) collapses n points into one, giving a
		// Bézier curve of degree n-1. Example: points A, B, C at t 0.5 give (A+2B+C)/4. A single
		// point returns itself.
		for (int n = pt.Length - 1; 0 < n; n--) {
			for (int i = 0; i < n; i++) {
				pt[i] = Vector3.Lerp(pt[i], pt[i + 1], t);
			}
		}
		return pt[0];
	}

	/// <summary>スキル効果のパネル状態(SkillParamType.PANEL_ST_～)をパネル状態(PanelStatus)に置き換える</summary>
	public static int TransformPanelStatusKey(SkillParamType _type)
	{
		// An offset mapping that works only because both enumerations list their panel statuses in
		// the same order from BREAK onward. Example: the entry two after PANEL_ST_BREAK maps to
		// ST_BREAK + 2.
		return (int)_type - (int)SkillParamType.PANEL_ST_BREAK + PanelStatus.ST_BREAK;
	}

	/// <summary>パネル状態からユニットの状態異常. 対応する物が無ければLENGTH</summary>
	public static Status.Type ConvertPanelStToUnitSt(int _panelSt)
	{
		switch (_panelSt) {
		case PanelStatus.ST_POISON:			return Status.Type.POISON;
		case PanelStatus.ST_PARALYSIS:		return Status.Type.PARALYSIS;
		case PanelStatus.ST_DON_PASS:		return Status.Type.DON_PASS;
		case PanelStatus.ST_UNUSABLE_SKILL:	return Status.Type.UNUSABLE_SKILL;
		case PanelStatus.ST_DARKNESS:		return Status.Type.DARKNESS;
		case PanelStatus.ST_BARRIR:			return Status.Type.BARRIR;
		case PanelStatus.ST_DEATH_WARRANT:	return Status.Type.DEATH_WARRANT;
		}
		return Status.Type.LENGTH;
	}

	/// <summary>ユニットの状態異常からパネル状態. 対応する物が無ければ-1</summary>
	public static int ConvertUnitStToPanelSt(Status.Type _status)
	{
		// Reverses ConvertPanelStToUnitSt by trying each panel status in order and returning the
		// first match. A unit status with no panel case, such as TENSION or SEAL, yields -1.
		for (int panelSt = PanelStatus.ST_POISON; panelSt < PanelStatus.ST_LENGTH; panelSt++) {
			if (ConvertPanelStToUnitSt(panelSt) == _status) {
				return panelSt;
			}
		}
		return -1;
	}

	/// <summary>パネル状態のエフェクト名(毒は緑、それ以外は赤)</summary>
	public static string GetPanelStEffectName(int _panelSt, int _turnNumUnit)
	{
		// Only poison gets its own effect; every other status shares the red one.
		return (_panelSt == PanelStatus.ST_POISON) ? EffectName.PANEL_ST_POISON : EffectName.PANEL_ST_RED;
	}

	/// <summary>パネル状態がユニットに移る時のエフェクトとSE</summary>
	public static PanelStShiftEffectInfo GetPanelStatusShiftEffectName(int _panelSt)
	{
		PanelStShiftEffectInfo info = new PanelStShiftEffectInfo();
		switch (_panelSt) {
		// A status outside these cases leaves effectName unset, while the sound below is still
		// filled in.
		case PanelStatus.ST_POISON:			info.effectName = EffectName.ST_SHIFT_ON__POISON; break;
		case PanelStatus.ST_PARALYSIS:		info.effectName = EffectName.ST_SHIFT_ON__PARALYSIS; break;
		case PanelStatus.ST_DON_PASS:		info.effectName = EffectName.ST_SHIFT_ON__DON_PASS; break;
		case PanelStatus.ST_UNUSABLE_SKILL:	info.effectName = EffectName.ST_SHIFT_ON__UNUSABLE_SKILL; break;
		case PanelStatus.ST_DARKNESS:		info.effectName = EffectName.ST_SHIFT_ON__DARKNESS; break;
		case PanelStatus.ST_BARRIR:			info.effectName = EffectName.ST_SHIFT_ON__BARRIR; break;
		case PanelStatus.ST_DEATH_WARRANT:	info.effectName = EffectName.ST_SHIFT_ON__DEATH_WARRANT; break;
		}
		// Every panel status uses the same sound.
		info.soundName = SoundName.SE.se_060_condition_down;
		return info;
	}

	/// <summary>ユニットの状態異常のエフェクト名</summary>
	public static string GetStatusAilmentEffectName(Status.Type _type)
	{
		switch (_type) {
		case Status.Type.POISON:			return EffectName.STATUS_POISON;
		case Status.Type.PARALYSIS:			return EffectName.STATUS_PARALYSIS;
		case Status.Type.TENSION:			return EffectName.STATUS_TENSION;
		case Status.Type.DON_PASS:			return EffectName.STATUS_DON_PASS;
		case Status.Type.SEAL:				return EffectName.STATUS_SEAL;
		case Status.Type.DARKNESS:			return EffectName.STATUS_DARKNESS;
		case Status.Type.BARRIR:			return EffectName.STATUS_BARRIR;
		case Status.Type.UNUSABLE_SKILL:	return EffectName.STATUS_UNUSABLE_SKILL;
		case Status.Type.DEATH_WARRANT:		return EffectName.STATUS_DEATH_WARRANT;
		}
		return string.Empty;
	}

	//-----------------------------------------------------------------------------------------------
	// ユニット・ボール
	//-----------------------------------------------------------------------------------------------

	/// <summary>ユニットのクロッグ番号(チーム*10+ユニット番号)</summary>
	public static int GetUnitClogsNo(BattleUnit _unit)
	{
		return _unit.clogsNo;
	}

	/// <summary>ユニットのSE名(骨格種別とUnitSoundKey)</summary>
	public static string GetUnitSeName(int _boneType, int _unitSoundKey)
	{
		// The heavy bone type picks the mecha variant of each sound.
		bool mecha = (_boneType == (int)BoneType.HEAVY_WEGHIT);
		// HIT_BLOW gives the hit sound; any other key falls through to the move sound.
		if (_unitSoundKey == UnitSoundKey.HIT_BLOW) {
			return mecha ? SoundName.SE.se_022_battle_hit_mecha2 : SoundName.SE.se_019_battle_hit1;
		}
		return mecha ? SoundName.SE.se_027_battle_char_move_robo : SoundName.SE.se_054_battle_unit_move;
	}

	/// <summary>モーション開始からボールを離すまでのフレーム数(カットインは自身のイベントで離す)</summary>
	public static int GetReleaseFrame(UnitState _state)
	{
		switch (_state) {
		case UnitState.Shot1: return BattleConst.MOTION_FRAME_SHOT1_RELEASE_BALL;
		case UnitState.Shot2: return BattleConst.MOTION_FRAME_SHOT2_RELEASE_BALL;
		case UnitState.Shot3: return BattleConst.MOTION_FRAME_SHOT3_RELEASE_BALL;
		case UnitState.Shot4: return BattleConst.MOTION_FRAME_SHOT4_RELEASE_BALL;
		case UnitState.Pass1: return BattleConst.MOTION_FRAME_PASS1_RELEASE_BALL;
		case UnitState.Pass2: return BattleConst.MOTION_FRAME_PASS2_RELEASE_BALL;
		}
		// CutIn and every non-throw state return 0, since a cut-in releases the ball from its own
		// event.
		return 0;
	}

	/// <summary>ボールが距離1を進むフレーム数</summary>
	public static float GetBallSpeed(UnitState _state)
	{
		switch (_state) {
		case UnitState.Pass1:
		case UnitState.Pass2:
			return BattleConst.PASS_BALL_SPEED;
		case UnitState.CutIn:
			return BattleConst.SPECIAL_BALL_SPEED;
		}
		// Every state other than a pass or a cut-in moves at shot speed.
		return BattleConst.SHOT_BALL_SPEED;
	}

	/// <summary>投げるモーションから投げる前のボール状態</summary>
	public static BallState TransformUnitStateToBallState(UnitState _state)
	{
		switch (_state) {
		case UnitState.Pass1:
		case UnitState.Pass2:
			return BallState.PrNPass;
		case UnitState.Shot1:
		case UnitState.Shot2:
		case UnitState.Shot3:
		case UnitState.Shot4:
			return BallState.PrNShot;
		case UnitState.CutIn:
			return BallState.PrSShot;
		}
		return BallState.Null;
	}

	/// <summary>ターン開始時に与えられる闘魂</summary>
	public static int GetTurnStartProvidedFsValue(int _turnNum)
	{
		return BattleConst.SUCCESSION_COSMO;
	}

	/// <summary>行動で増える闘魂(ヒットさせた側に入る)</summary>
	public static int GetAddFightingSpiritValue(AddFightingSpiritType _type)
	{
		// Only ATK_HIT adds spirit, one MULTIPLIER unit; every other type adds nothing.
		return (_type == AddFightingSpiritType.ATK_HIT) ? BattleLogicConst.MULTIPLIER : 0;
	}

	/// <summary>
	/// 必殺技を使うか. 闘魂が注入されていて、封印されておらず、必殺技の発動タイミングが_timingならtrue
	/// </summary>
	public static bool AttemptToUseSpecialSkill(BattleUnit _unit, FightingSpiritActivateTiming _timing)
	{
		// A removed unit, a null unit or one with no injected spirit can never fire its special
		// skill.
		if (_unit == null || _unit.removed || _unit.injectFightingSpirit <= 0) {
			return false;
		}
		if (_unit.IsStatus(Status.Type.SEAL) || _unit.IsStatus(Status.Type.UNUSABLE_SKILL)) {
			return false;
		}
		// The skill data is looked up with the unit's first skill-level entry. A missing data
		// entry means no activation.
		BattleSpecialSkillData data = BattleSpecialSkill.GetSkillData(_unit.specialSkillId, _unit.specialSkillLevel[0]);
		return data != null && data.activate_timing == (int)_timing;
	}

	//-----------------------------------------------------------------------------------------------
	// 攻撃
	//-----------------------------------------------------------------------------------------------

	/// <summary>タイプ相性(_aから_bを見て). ROCKはSCISSORSに、SCISSORSはPAPERに、PAPERはROCKに有利</summary>
	public static TypeCompatibility GetTypeCompatibilityCorrection(BattleUnit _a, BattleUnit _b)
	{
		if (_a == null || _b == null) {
			return TypeCompatibility.SAME;
		}
		int a = (int)_a.unitParam.unitType;
		int b = (int)_b.unitParam.unitType;
		if (a == (int)UnitType.NONE || b == (int)UnitType.NONE) {
			return TypeCompatibility.SAME;
		}
		// Adding 3 keeps the dividend non-negative before %. Example: a 2, b 0 gives (0-2+3)%3 =
		// 1, so SUP. a 0, b 2 gives 2, so INF. Equal types give 0, so SAME.
		switch ((b - a + 3) % 3) {
		case 1:	return TypeCompatibility.SUP;
		case 2:	return TypeCompatibility.INF;
		}
		return TypeCompatibility.SAME;
	}

	/// <summary>相性によるダメージ補正(%)</summary>
	public static int GetCompatibilityCorrectionDamage(TypeCompatibility _compatibility)
	{
		switch (_compatibility) {
		case TypeCompatibility.SUP:	return COMPATIBILITY_DAMAGE_RATE;
		case TypeCompatibility.INF:	return -COMPATIBILITY_DAMAGE_RATE;
		}
		return 0;
	}

	/// <summary>投手のパネルから相手内野パネルまでの距離(パネル数)</summary>
	private static float GetShotDistance(int _pitcherPanelNo, int _targetPanelNo)
	{
		// 投手側の内野はx<0、相手の内野と投手側の外野はx>0
		Vector2 pitcher = Included(_pitcherPanelNo, 10, 20) ? OUTFIELD_POS[_pitcherPanelNo - 10]
			: new Vector2(-((_pitcherPanelNo - 1) / 3 + 0.5f), 1 - (_pitcherPanelNo - 1) % 3);
		// The target is always a panel in the opposing infield at positive x. Example: pitcher
		// panel 5 sits at (-1.5, 0) and target 5 at (1.5, 0), giving distance 3. Pitcher 1 to
		// target 1 is (-0.5, 1) to (0.5, 1), giving 1.
		Vector2 target = new Vector2((_targetPanelNo - 1) / 3 + 0.5f, 1 - (_targetPanelNo - 1) % 3);
		return Vector2.Distance(pitcher, target);
	}

	/// <summary>距離によるダメージ補正(%). 近いほど大きい</summary>
	public static int GetShotDistanceCorrectionRate(int _pitcherPanelNo, int _targetPanelNo)
	{
		// Example: distance 3 gives (2.5-3)*10 = -5. Distance 1 gives +15.
		return Mathf.RoundToInt((BASE_SHOT_DISTANCE - GetShotDistance(_pitcherPanelNo, _targetPanelNo)) * DAMAGE_RATE_PER_DISTANCE);
	}

	/// <summary>距離による命中率補正(%). 近いほど大きい</summary>
	public static int GetHitProbDistanceCorrection(int _pitcherPanelNo, int _targetPanelNo)
	{
		// Mathf.RoundToInt sends halves to the even integer. Distance 1 gives 7.5, which becomes
		// 8. Distance 3 gives -2.5, which becomes -2.
		return Mathf.RoundToInt((BASE_SHOT_DISTANCE - GetShotDistance(_pitcherPanelNo, _targetPanelNo)) * HIT_PROB_PER_DISTANCE);
	}

	/// <summary>
	/// 命中率(%、0～100). 投手のDEXと捕手のAGIの比(同じなら50)に距離補正を加える. パスによる加算は含まない
	/// </summary>
	public static int GetHitProb(BattleUnit _pitcher, BattleUnit _catcher, bool _isForecast)
	{
		int dex = _pitcher.GetBaseParam(BaseParam.DEX, _catcher, _isForecast);
		int agi = _catcher.GetBaseParam(BaseParam.AGI, _pitcher, _isForecast);
		// Integer division truncates. Example: DEX 60, AGI 40 gives 60; DEX 1, AGI 2 gives 33. If
		// both are 0, the base is 50.
		int prob = (0 < dex + agi) ? 100 * dex / (dex + agi) : 50;
		prob += GetHitProbDistanceCorrection(_pitcher.M_HomePanel, _catcher.M_HomePanel);
		return Mathf.Clamp(prob, 0, 100);
	}

	/// <summary>シュートの結果(命中率にパスの加算を足して判定)</summary>
	public static ShotResult CheckShot(BattleUnit _pitcher, BattleUnit _catcher, int _addedHitProb)
	{
		if (BattleData.isTutorial) {
			return TutorialBattle.GetShotResult(BattlePhase.turnNum);
		}
		// The tutorial path returns before any draw, so the battle generator does not advance
		// there. Outside it, pass bonuses can push the chance only to the 0..100 bounds.
		int prob = Mathf.Clamp(GetHitProb(_pitcher, _catcher, false) + _addedHitProb, 0, 100);
		// The roll is 0 to 99 and hits when it is at most prob. Example: prob 60 hits on rolls 0
		// to 60.
		return (GetRandomValue(0, 100) <= prob) ? ShotResult.IS_HIT : ShotResult.IS_CATCH;
	}

	/// <summary>
	/// シュートのダメージ. ヒットとキャッチ(CATCH_DAMAGE_RATE%)のみ(それ以外は0). チュートリアルは決まったダメージ.
	/// STR*2-VIT(最低1)に、距離・相性・特殊能力の補正(%)、範囲攻撃率、必殺技の威力、チームのダメージ率を掛ける
	/// </summary>
	public static int GetShotDamage(BattleUnit _pitcher, BattleUnit _catcher, ShotResult _result, bool _isForecast = false, int _rateAttack = 100)
	{
		if ((_result != ShotResult.IS_HIT && _result != ShotResult.IS_CATCH) || _pitcher == null || _catcher == null) {
			return 0;
		}
		if (BattleData.isTutorial) {
			return TutorialBattle.GetDamage(BattlePhase.turnNum, _pitcher, _catcher);
		}
		int str = _pitcher.GetBaseParam(BaseParam.STR, _catcher, _isForecast);
		int vit = _catcher.GetBaseParam(BaseParam.VIT, _pitcher, _isForecast);
		// Example: STR 50, VIT 60 gives 100-60 = 40. The floor of 1 keeps a high VIT from
		// cancelling the hit.
		float damage = Mathf.Max(1, str * 2 - vit);

		// All corrections are added as percentages before any multiplication. Example: distance
		// +15 and advantage +50 with no skill rates give 165.
		int rate = 100
			+ GetShotDistanceCorrectionRate(_pitcher.M_HomePanel, _catcher.M_HomePanel)
			+ GetCompatibilityCorrectionDamage(GetTypeCompatibilityCorrection(_pitcher, _catcher))
			+ BattleManager.GetPropertyParam(SkillParamType.DMG_RATE, _pitcher, !_isForecast).param1
			- BattleManager.GetPropertyParam(SkillParamType.DMG_RATE_CUT, _catcher, !_isForecast).param1;
		// A total rate below 0 clamps to 0 instead of flipping the sign. Example: 40 * 1.65 is
		// about 66.
		damage *= Mathf.Max(0, rate) / 100f;
		damage *= _rateAttack / 100f;
		// Both powers are percentages, where 100 means unchanged. The team damage rate below is a
		// plain multiplier.
		damage *= _pitcher.shotPower / 100f * _pitcher.specialPower / 100f;
		damage *= BattleData.GetDamageRate(_pitcher.M_TeamKey);
		if (_result == ShotResult.IS_CATCH) {
			damage *= CATCH_DAMAGE_RATE / 100f;
		}
		// Truncation happens only here, after all factors, and the result never drops below 1.
		// Example: 66 with _rateAttack 50 gives 33, and a catch halves that to 16.5, which becomes
		// 16.
		return Mathf.Max(1, (int)damage);
	}

	/// <summary>
	/// 範囲攻撃の範囲. 中心パネルは必ず範囲内. _rangeIdが射撃矩形指定(SkillTargetType.RANGE_SHOT_～)なら周りも範囲に入れる.
	/// 相対指定は投手から中心パネルへの向きが「前」
	/// </summary>
	public static InfieldRangeAttack GetInfieldRangeAttack(int _pitcherHomePanelClogsNo, int _centerPanelNo, int _rangeId)
	{
		InfieldRangeAttack ret = new InfieldRangeAttack();
		if (!Included(_centerPanelNo, 1, BattleConst.MAX_FIELD_PANEL)) {
			// A centre outside the infield returns the default result with nothing in range.
			return ret;
		}
		int col = (_centerPanelNo - 1) / 3;
		int row = (_centerPanelNo - 1) % 3;

		// 前方向(col, row)
		int dCol = 1, dRow = 0;
		// The team part of the clogs number is dropped, leaving the panel number. Infield pitchers
		// and any panel outside the outfield groups keep the default forward of +1 column, away
		// from the centre line.
		switch (GetFieldDetailType(_pitcherHomePanelClogsNo % BattleConst.OP_TEAM_PANEL_CLOGS)) {
		case FieldDetailType.OUTFIELD_UPPER:	dCol = 0; dRow = 1; break;
		case FieldDetailType.OUTFIELD_MIDDLE:	dCol = -1; dRow = 0; break;
		case FieldDetailType.OUTFIELD_BOTTOM:	dCol = 0; dRow = -1; break;
		}
		for (int panelNo = 1; panelNo <= BattleConst.MAX_FIELD_PANEL; panelNo++) {
			int c = (panelNo - 1) / 3 - col;
			int r = (panelNo - 1) % 3 - row;
			// 前方向の成分と横方向の成分
			int front = c * dCol + r * dRow;
			int side = c * dRow - r * dCol;
			bool inRange = (c == 0 && r == 0);
			switch ((SkillTargetType)_rangeId) {
			case SkillTargetType.RANGE_SHOT_RELATIVE_FRONT:			inRange |= (front == 1 && side == 0); break;
			case SkillTargetType.RANGE_SHOT_RELATIVE_BACK:			inRange |= (front == -1 && side == 0); break;
			case SkillTargetType.RANGE_SHOT_RELATIVE_RIGHT:			inRange |= (front == 0 && side == 1); break;
			case SkillTargetType.RANGE_SHOT_RELATIVE_LEFT:			inRange |= (front == 0 && side == -1); break;
			case SkillTargetType.RANGE_SHOT_RELATIVE_HORIZONTAL:	inRange |= (front == 0); break;
			case SkillTargetType.RANGE_SHOT_RELATIVE_VERTICAL:		inRange |= (side == 0); break;
			case SkillTargetType.RANGE_SHOT_ABSOLUTE_HORIZONTAL:	inRange |= (r == 0); break;
			case SkillTargetType.RANGE_SHOT_ABSOLUTE_VERTICAL:		inRange |= (c == 0); break;
			case SkillTargetType.RANGE_SHOT_ABSOLUTE_CROSS:			inRange |= (r == 0 || c == 0); break;
			case SkillTargetType.RANGE_SHOT_ABSOLUTE_SALTIRE:		inRange |= (Mathf.Abs(c) == Mathf.Abs(r)); break;
			// OP_ALL marks all infield panels. Range ids outside these cases mark only the centre.
			case SkillTargetType.RANGE_SHOT_ABSOLUTE_OP_ALL:		inRange = true; break;
			}
			if (!inRange) {
				continue;
			}
			ret.in_range[panelNo] = true;
			// The centre takes full damage; every other panel in range takes RANGE_ATTACK_RATE
			// percent.
			ret.rate_attack[panelNo] = (panelNo == _centerPanelNo) ? 100 : RANGE_ATTACK_RATE;
			ret.rate_hit[panelNo] = 100;
		}
		return ret;
	}

	/// <summary>HPの残り率から場外(アウト)の種類. HPが無くなったら打ち返されて場外. チュートリアルはターンで決まる</summary>
	public static CurbType GetCurbType(float _restHpRate)
	{
		if (BattleData.isTutorial) {
			return TutorialBattle.GetCurbType(BattlePhase.turnNum);
		}
		// Only exactly zero or negative remaining HP counts as knocked out; any positive rate
		// gives NONE.
		return (_restHpRate <= 0f) ? CurbType.HIT_BACK : CurbType.NONE;
	}

	/// <summary>ダメージを受けてバックする距離. 最大HP分のダメージでPANEL_BACK_MAXパネル</summary>
	public static float GetPanelBackDistanse(BattleUnit _pitcher, BattleUnit _catcher, int _damage)
	{
		if (_damage <= 0 || _catcher == null) {
			return 0f;
		}
		// Example: damage 50 with hpMax 200 gives 3*50/200 = 0.75 panels, then multiplied by
		// PANEL_SIZE. Damage of hpMax or more caps at 3 panels.
		return Mathf.Min(PANEL_BACK_MAX, PANEL_BACK_MAX * _damage / _catcher.hpMax) * BattleConst.PANEL_SIZE;
	}

	/// <summary>ノックバックで動くフレーム数</summary>
	public static int GetShotResultmoveFrame(float _distance, ShotResult _result)
	{
		if (_distance <= 0f) {
			return 0;
		}
		// The distance is first rounded to 2 decimals, then 10 frames per unit, with a floor of 5.
		// Example: 1.234 becomes 1.23, then 12.3, then 12 frames. 0.3 gives 3, which is raised to
		// 5.
		return Mathf.Max(5, (int)(MOVE_FRAME_PER_DISTANCE * ToHalfAdjust(_distance, 2)));
	}

	/// <summary>ダメージ表示までの遅れ(秒). 飛ばされる時はスロー演出の分だけ遅らせる</summary>
	public static float GetDamagePopUpDelay(ForceMoveType _type)
	{
		switch (_type) {
		case ForceMoveType.NONE:		return 0f;
		case ForceMoveType.CATCH_BACK:	return BattleConst.SLOW_PLAY_SEC_CATCH;
		}
		return BattleConst.SLOW_PLAY_SEC_HIT;
	}

	/// <summary>跳ね返りを取りに行く相手内野パネルの優先順(受けたパネルと同じ列で中央線側から)</summary>
	public static int[] GetReboundCorrection(int _recievePanelNo)
	{
		// Out-of-range panels are clamped first. Example: panel 8 is row 1, so the order is {2, 5,
		// 8}, starting from the centre line.
		int row = (Mathf.Clamp(_recievePanelNo, 1, BattleConst.MAX_FIELD_PANEL) - 1) % 3;
		return new int[] { 1 + row, 4 + row, 7 + row };
	}

	/// <summary>跳ね返りを取りに行く相手チームのユニット(内野で、動ける者). 居なければnull</summary>
	public static BattleUnit GetOpTeamReboundUnitcandidate(int _recieveTeamKey, int _recievePanelNo, int[] _correction)
	{
		// Team keys are 0 and 1, so 1 minus the key is the other team.
		int opTeamKey = 1 - _recieveTeamKey;
		foreach (int panelNo in _correction) {
			for (int unitNo = 0; unitNo < BattleConst.TEAM_MAX_NUM; unitNo++) {
				BattleUnit unit = BattleManager.GetUnit(opTeamKey, unitNo);
				// Priority goes first by panel order, then by unit number. Paralysed, removed and
				// outfield units are passed over.
				if (unit != null && !unit.removed && unit.infield && unit.M_HomePanel == panelNo && !unit.IsStatus(Status.Type.PARALYSIS)) {
					return unit;
				}
			}
		}
		return null;
	}

	//-----------------------------------------------------------------------------------------------
	// AI
	//-----------------------------------------------------------------------------------------------

	/// <summary>最も命中率の高い相手内野ユニットのパネル. 居なければ中央(5)</summary>
	public static int GetShotPanelNo(BattleUnit _pitcher, bool _isForecast)
	{
		int panelNo = 5;
		int best = -1;
		// No random draw is used here; the choice is deterministic.
		BattleUnit[] units = BattleManager.GetUnitList(1 - _pitcher.M_TeamKey);
		for (int i = 0; i < units.Length; i++) {
			if (units[i] == null || units[i].removed || !units[i].infield) {
				continue;
			}
			int prob = GetHitProb(_pitcher, units[i], _isForecast);
			// Strict greater-than keeps the earliest unit on ties. Starting best at -1 lets even a
			// 0% target be chosen. With no infield opponent, the default 5 stays.
			if (best < prob) {
				best = prob;
				panelNo = units[i].M_HomePanel;
			}
		}
		return panelNo;
	}

	/// <summary>
	/// 狙うパネル(x)とその優先度(y、命中率*100で0～10000). 優先度が高いほどパスせずに投げる
	/// </summary>
	public static Vector2i GetMostHighPriorityPanelNo(BattleUnit _pitcher, bool _enablePass)
	{
		Vector2i ret = new Vector2i();
		ret.x = GetShotPanelNo(_pitcher, false);
		// Builds the opposing team's panel clogs number to find who is assigned there. The unit
		// number is recovered with % CLOGS_NO_MAX_UNIT_NO.
		int catcherClogsNo = BattleManager.GetAssignedPanelUnitClogsNo((1 - _pitcher.M_TeamKey) * BattleConst.OP_TEAM_PANEL_CLOGS + ret.x);
		BattleUnit catcher = (catcherClogsNo < 0) ? null : BattleManager.GetUnit(1 - _pitcher.M_TeamKey, catcherClogsNo % BattleConst.CLOGS_NO_MAX_UNIT_NO);
		// The hit chance is scaled from percent to the AI_ATTACK_PROB_MAX range. An empty target
		// panel gives priority 0.
		ret.y = (catcher == null) ? 0 : GetHitProb(_pitcher, catcher, false) * BattleConst.AI_ATTACK_PROB_MAX / 100;
		return ret;
	}

	/// <summary>パス先のユニット番号(候補からAI乱数で選ぶ). 候補が無ければ-1</summary>
	public static int GetNextPassUnitNo(int _teamKey, int[] _candidateUnitNoList)
	{
		if (_candidateUnitNoList == null || _candidateUnitNoList.Length == 0) {
			return -1;
		}
		// An empty or null list returns before drawing, so the AI generator advances only when
		// there is a real choice.
		return _candidateUnitNoList[GetAIRandomValue(0, _candidateUnitNoList.Length)];
	}

	/// <summary>ユニット毎の移動確率(%). 状態異常のあるパネルに居る内野ユニットは必ず動く</summary>
	public static int[] GetMoveProbalityList(int _teamKey)
	{
		int[] ret = new int[BattleConst.TEAM_MAX_NUM];
		BattleUnit[] units = BattleManager.GetUnitList(_teamKey);
		for (int i = 0; i < ret.Length; i++) {
			// Removed, missing and outfield units keep probability 0.
			if (units[i] == null || units[i].removed || !units[i].infield) {
				continue;
			}
			// Any status other than ST_NONE counts, not only harmful ones.
			ret[i] = (BattleStageManager.GetStatus(_teamKey, units[i].M_HomePanel).panelStatus != PanelStatus.ST_NONE) ? AI_MOVE_PROB_BAD_PANEL : AI_MOVE_PROB_NORMAL;
		}
		return ret;
	}

	/// <summary>移動先の候補(自分のパネル以外で壊れていない内野パネル)</summary>
	public static int[] GetMovePanelNoCand(BattleUnit _unit)
	{
		List<int> ret = new List<int>();
		for (int panelNo = 1; panelNo <= BattleConst.PANEL_NUM_INFIELD; panelNo++) {
			// The unit's own panel is excluded even when it is not broken.
			if (panelNo != _unit.M_HomePanel && !BattleStageManager.IsStatus(_unit.M_TeamKey, panelNo, PanelStatus.ST_BREAK)) {
				ret.Add(panelNo);
			}
		}
		return ret.ToArray();
	}

	/// <summary>届かないパネルと、移動の闘魂(1歩_oneMoveCost)を払うと下限を割るパネルを候補から除く</summary>
	public static void DeleteUnreachPanel(ref int[] _panelNoList, int[,,] _shortestPathList, int _unitNo, int _cosmo, int _oneMoveCost)
	{
		List<int> ret = new List<int>();
		foreach (int panelNo in _panelNoList) {
			// The first slot of the path table holds the step count; 0 means no path, or the
			// unit's own panel.
			int distance = _shortestPathList[_unitNo, panelNo, 0];
			// Keeps a panel only if paying the move cost leaves at least the spirit minimum.
			// Example: cosmo 500, cost 100, minimum 200: distance 2 leaves 300 and is kept, while
			// distance 4 leaves 100 and is dropped.
			if (0 < distance && BattleConst.FS_POINT_MIN * BattleLogicConst.MULTIPLIER <= _cosmo - distance * _oneMoveCost) {
				ret.Add(panelNo);
			}
		}
		// The caller's array is replaced, with the original order kept.
		_panelNoList = ret.ToArray();
	}

	/// <summary>移動先を候補からAI乱数で選ぶ. 候補が無ければ0</summary>
	public static int GetMovePanel(int[] _panelNoList)
	{
		if (_panelNoList == null || _panelNoList.Length == 0) {
			return 0;
		}
		// An empty list returns 0 without drawing; otherwise one AI draw picks uniformly among the
		// candidates.
		return _panelNoList[GetAIRandomValue(0, _panelNoList.Length)];
	}
}
