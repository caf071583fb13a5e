/// ストーリーチュートリアル戦闘

using ElveVia;
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

public class TutorialBattle : CMNBehaviour<TutorialBattle>
{
	/// <summary>
	/// Size of the line pool that SetLineSequence creates once and reuses; each point in a drawn
	/// order uses one line.
	/// </summary>
	private readonly int LINE_NUM_MAX = 6;			// 線の数

	private Transform m_TutorialArrow;				// 矢印
	/// <summary>
	/// Waypoints that Update moves the arrow between; if the list is null or has a single point,
	/// the arrow does not move.
	/// </summary>
	private List<Vector3> m_ArrowRootList;			// 矢印の動き
	private bool m_ShowArrow;						// 矢印を現在表示中か
	private LineRenderer[] m_LineList;		// 矢印の線リスト
	private bool m_IsScrollLine;					// 線のテクスチャをスクロール中か
	/// <summary>
	/// Index of the current segment's start point; Update moves the arrow from this point toward
	/// the next one.
	/// </summary>
	private int m_CurrentArrowKey;					// 現在の矢印基準の配列番号
	/// <summary>
	/// Seconds spent in the current segment; Update resets it to 0 when it reaches 1.
	/// </summary>
	private float m_CurrentArrowSec;				// 現在の矢印基準の時間

	public static int USE_SP_SKILL_TURN = 5;		// SPスキルが使用できるターン数

	/// <summary>
	/// 矢印のセッター
	/// </summary>
	public static void SetTutorialArrow(Transform _arrowTf)
	{
		TutorialBattle.Instance.m_TutorialArrow = _arrowTf;
		if (TutorialBattle.Instance.m_TutorialArrow == null)
		{
			CMNDebug.LogError("Instance.m_TutorialArrow == null");
		}
		// The tilt is set once here, and later SetArrowRoot calls only change the arrow's position
		// and visibility.
		TutorialBattle.Instance.m_TutorialArrow.eulerAngles = new Vector3(0, 0, 135);
		ClearArrowRoot();
	}

	/// <summary>
	/// 矢印を決定ボタンに表示
	/// </summary>
	public static void SetDecideButtonArrow()
	{
		// 100 UI units scaled by the UI root scale place the arrow beside the decide button; for
		// example, a root scale of 0.002 gives 0.2 world units.
		float diffX = 100.0f * ElveVia.SceneBase.Instance.m_UIRoot.transform.localScale.x;
		SetArrowRoot(new Vector3[] {
			BattleUiManager.btnTurnTf.position + Vector3.right * diffX
		});
		// Child 0 carries the arrow's animation; it plays for the single-point button arrows and
		// is stopped in SetArrowRoot(int) and ClearArrowRoot.
		TutorialBattle.Instance.m_TutorialArrow.GetChild(0).animation.Play();
	}

	/// <summary>
	/// 矢印を必殺ゲージ溜めボタンに表示
	/// </summary>
	public static void SetSpSkillButtonArrow()
	{
		float diffX = 10.0f * ElveVia.SceneBase.Instance.m_UIRoot.transform.localScale.x;
		SetArrowRoot(new Vector3[] {
			BattleUiManager.skillButoonTf.position + Vector3.right * diffX });
		TutorialBattle.Instance.m_TutorialArrow.GetChild(0).animation.Play();
	}

	/// <summary>
	/// 線群を表示
	/// </summary>
	public static void SetLineSequence(int turnNum)
	{
		// Turn 6 draws no lines; on that turn SetArrowRoot(int) points at the decide button
		// instead.
		if (turnNum == 6)
		{
			return;
		}

		int[] correctOrder = TutorialBattle.Instance.GetCorrectInputCommand(turnNum);
		// Six-entry orders are defence placements rather than a pass path, so no lines are drawn
		// for them; turn 3 is the exception and gets the replacement path below.
		if (correctOrder.Length == 6 && turnNum != 5 && turnNum != 3)
		{
			return;
		}

		if (turnNum == 3)
		{
			// Turn 3 draws a fixed path from panel 5 to panel 2, both on side 0, instead of its
			// placement list.
			correctOrder = new int[] { 5, 2 };
		}

		// 線オブジェクト作成
		if (TutorialBattle.Instance.m_LineList == null)
		{
			// The pool is built on first use and kept; later calls only set the vertex counts and
			// positions.
			TutorialBattle.Instance.m_LineList = new LineRenderer[TutorialBattle.Instance.LINE_NUM_MAX];
			GameObject go = null;
			for (int i = 0; i < TutorialBattle.Instance.LINE_NUM_MAX; ++i)
			{
				go = new GameObject("TutorialLine_" + i);
				go.transform.parent = TutorialBattle.Instance.transform;
				TutorialBattle.Instance.m_LineList[i] = go.AddComponent(typeof(LineRenderer)) as LineRenderer;
				TutorialBattle.Instance.m_LineList[i].SetWidth(0.1f, 0.1f);
				TutorialBattle.Instance.m_LineList[i].material = new Material(Shader.Find("Unlit/DWTransparent"));
				TutorialBattle.Instance.m_LineList[i].material.mainTexture = BattleInput.moveTexInvalid;
				TutorialBattle.Instance.m_LineList[i].SetVertexCount(0);
			}
			// ギザギザ軽減用にEffectLayer指定
			TutorialBattle.Instance.gameObject.SetLayer((int)SceneBase.E_LAYER.Effect);
		}

		int side = 0;
		int panelNo = 0;
		for (int i = 0; i < correctOrder.Length; ++i)
		{
			// Codes of 100 or more are side 1, with the panel number equal to the code minus 100;
			// for example, 108 gives side 1, panel 8, and 5 gives side 0, panel 5.
			side = (100 <= correctOrder[i]) ? 1 : 0;
			panelNo = (100 <= correctOrder[i]) ? (correctOrder[i] - 100) : correctOrder[i];

			TutorialBattle.Instance.m_LineList[i].SetVertexCount(2);
			if (i == 0)
			{
				TutorialBattle.Instance.m_LineList[0].SetPosition(0, BattleStageManager.GetBattlePanelWorldPosition(side, panelNo));
			}
			else
			{
				TutorialBattle.Instance.m_LineList[i].SetPosition(0, BattleStageManager.GetBattlePanelWorldPosition(side, panelNo));
				TutorialBattle.Instance.m_LineList[i - 1].SetPosition(1, BattleStageManager.GetBattlePanelWorldPosition(side, panelNo));
			}

			if (i == correctOrder.Length - 1)
			{
				// The last line ends on its own start point, so it has zero length and the chain
				// shows one visible segment fewer than it has points.
				TutorialBattle.Instance.m_LineList[i].SetPosition(1, BattleStageManager.GetBattlePanelWorldPosition(side, panelNo));
			}
		}

		// Each call starts another scroll coroutine; ClearLineSequence ends all running ones by
		// clearing m_IsScrollLine.
		TutorialBattle.Instance.StartCoroutine(TutorialBattle.Instance.LineTextureScrollCoroutine());
	}

	/// <summary>
	/// 線群のクリア
	/// </summary>
	public static void ClearLineSequence()
	{
		if (TutorialBattle.Instance.m_LineList != null)
		{
			TutorialBattle.Instance.m_IsScrollLine = false;
			for (int i = 0; i < TutorialBattle.Instance.LINE_NUM_MAX; ++i)
			{
				TutorialBattle.Instance.m_LineList[i].SetVertexCount(0);
			}
		}
	}

	/// <summary>
	/// 線のテクスチャをスクロール
	/// </summary>
	/// <returns>コルーチンIEnumerator</returns>
	IEnumerator LineTextureScrollCoroutine()
	{
		m_IsScrollLine = true;
		while (true)
		{
			for (int i = 0; i < TutorialBattle.Instance.LINE_NUM_MAX; ++i)
			{
				// The offset follows battle time, so the texture scrolls one texture width per
				// unit of battle time regardless of frame rate.
				TutorialBattle.Instance.m_LineList[i].material.SetTextureOffset(
					"_MainTex", -Vector2.right * BattleTime.currentBattleTime);
			}
			yield return null;
			// The flag is checked only after a frame has passed, so clearing it stops the loop on
			// the next frame, but a flag set back to true within that frame keeps the loop
			// running.
			if (!m_IsScrollLine){	break; }
		}
	}

	/// <summary>
	/// 矢印の出す場所の設定（ターン数から）
	/// </summary>
	/// <param name="turnNum">ターン数</param>
	public static void SetArrowRoot(int turnNum)
	{
		if (turnNum == 6)
		{	// このターンは決定ボタンに表示する
			SetDecideButtonArrow();
			return;
		}

		Vector3[] arrowPointList = null;
		TutorialBattle.Instance.m_TutorialArrow.GetChild(0).animation.Stop();

		int[] correctOrder = TutorialBattle.Instance.GetCorrectInputCommand(turnNum);
		// 6マスへのアクセス
		if (correctOrder.Length == 6 && turnNum != 5)
		{
			BattleUnit[] unitList = BattleManager.GetUnitList((int)BattleDefine.E_SIDE.FRIEND);
			for (int i = 0; i < (int)BattleDefine.BATTLE_UNIT_NUM_MAX; ++i)
			{
				if (unitList[i].M_HomePanel != correctOrder[i])
				{	// 違ったので配置間違い
					arrowPointList = new Vector3[2];
					arrowPointList[0] = BattleStageManager.GetBattlePanelWorldPosition(0, unitList[i].M_HomePanel);
					arrowPointList[1] = BattleStageManager.GetBattlePanelWorldPosition(0, correctOrder[i]);
					for (int j = 0; j < 2; ++j)
					{
						// Projects the stage point through the unit camera to the screen and back
						// through the 2D camera, so the arrow sits over the panel in the 2D
						// camera's space.
						arrowPointList[j] = ElveVia.SceneBase.Instance.Camera2D().ScreenToWorldPoint(BattleCameraManager.unitCamera.WorldToScreenPoint(arrowPointList[j]));
					}
					SetArrowRoot(arrowPointList);
					return;
				}
			}
		}
		// 6マスじゃない
		else
		{
			int side = 0, panelNo = 0;
			// Starts the route at the last entered step; with n entries in M_Order the route
			// begins at index n-1. For example, order {5, 101} with one entry routes from panel 5
			// to side 1, panel 1, and with two entries leaves only the final point.
			int index = (BattleBallSequence.M_Order == null || BattleBallSequence.M_Order.Count == 0) ?
				0 : BattleBallSequence.M_Order.Count - 1;
			arrowPointList = new Vector3[correctOrder.Length - index];
			for (int i = index; i < correctOrder.Length; ++i)
			{
				side = (100 <= correctOrder[i]) ? 1 : 0;
				panelNo = (100 <= correctOrder[i]) ? (correctOrder[i] - 100) : correctOrder[i];
				arrowPointList[i - index] = BattleStageManager.GetBattlePanelWorldPosition(side, panelNo);
				arrowPointList[i - index] = ElveVia.SceneBase.Instance.Camera2D().ScreenToWorldPoint(BattleCameraManager.unitCamera.WorldToScreenPoint(arrowPointList[i - index]));
			}
			SetArrowRoot(arrowPointList);
		}
	}

	/// <summary>
	/// 矢印のクリア
	/// </summary>
	public static void ClearArrowRoot()
	{
		if (TutorialBattle.Instance.m_TutorialArrow != null)
		{
			TutorialBattle.Instance.m_TutorialArrow.gameObject.SafeActive(false);
		}
		TutorialBattle.Instance.m_ArrowRootList = null;
		TutorialBattle.Instance.m_ShowArrow = false;
		TutorialBattle.Instance.m_CurrentArrowKey = 0;
		TutorialBattle.Instance.m_CurrentArrowSec = 0;
		TutorialBattle.Instance.m_TutorialArrow.GetChild(0).animation.Stop();
	}

	/// <summary>
	/// 矢印の移動先リストをセットする
	/// </summary>
	public static void SetArrowRoot(Vector3[] _pointList)
	{
		// An empty route is rejected before any state changes, so the previous route and
		// visibility remain.
		if (_pointList == null || _pointList.Length < 1)
		{
			CMNDebug.LogError("_pointList == null || _pointList.Length < 1");
			return;
		}

		TutorialBattle.Instance.m_CurrentArrowSec = 0;
		TutorialBattle.Instance.m_ArrowRootList = new List<Vector3>();
		for (int i = 0; i < _pointList.Length; ++i)
		{
			TutorialBattle.Instance.m_ArrowRootList.Add(_pointList[i]);
		}
		TutorialBattle.Instance.m_ShowArrow = true;
		TutorialBattle.Instance.m_CurrentArrowKey = 0;
		TutorialBattle.Instance.m_TutorialArrow.gameObject.SafeActive(true);

		// 点となる座標が一箇所の場合はいきなりそこにセットしておく
		if (_pointList.Length == 1)
		{
			// Update needs at least two points to move the arrow, so a single point is applied
			// here directly.
			TutorialBattle.Instance.m_TutorialArrow.position = _pointList[0];
		}
	}

	/// <summary>
	/// Update関数
	/// </summary>
	void Update()
	{
		if (m_ShowArrow && this.m_ArrowRootList != null && this.m_ArrowRootList.Count > 1 )
		{
			m_CurrentArrowSec += Time.deltaTime;
			// Squaring the time eases the arrow in: after 0.5 s it is a quarter of the way along
			// the segment and after 1 s it reaches the end, since Lerp clamps t to 1.
			m_TutorialArrow.position = Vector3.Lerp(this.m_ArrowRootList[this.m_CurrentArrowKey],
				this.m_ArrowRootList[this.m_CurrentArrowKey + 1], m_CurrentArrowSec * m_CurrentArrowSec);
			if (1 <= this.m_CurrentArrowSec)
			{
				m_CurrentArrowSec = 0;
				this.m_CurrentArrowKey++;
				// The key wraps before it reaches the last index, so key + 1 always stays in
				// range; with 3 points the arrow plays segments 0 and 1 and then restarts from
				// point 0.
				if (this.m_CurrentArrowKey == this.m_ArrowRootList.Count - 1)
				{
					this.m_CurrentArrowKey = 0;
				}
			}
		}
	}

	/// <summary>
	/// タッチしたパネルが正しいか否か
	/// </summary>
	/// <param name="touchPanelClogsNo">タッチしたパネルのクロッグスNo</param>
	/// <param name="type">タッチタイプ</param>
	public static Battle.TutorialInputResult AtkInputCheck(
		int touchPanelClogsNo, Battle.InputPhaseType type, ref string helpText)
	{
		// The turn's order is used as the attack route: index 0 is the unit the drag must start
		// on, and each later index is the next expected target.
		int[] correctAtkInput = TutorialBattle.Instance.GetCorrectInputCommand(BattlePhase.turnNum);
		if (correctAtkInput == null)
		{
			return Battle.TutorialInputResult.ERROR_UNKNOWN;
		}

		switch (type)
		{
			case Battle.InputPhaseType.ATK_TOUCH_DOWN:
				return (correctAtkInput[0] == touchPanelClogsNo) ?
					Battle.TutorialInputResult.SUCCESS : Battle.TutorialInputResult.ERROR_ATK_DOWN_DIFFERENT_UNIT;
			
			case Battle.InputPhaseType.ATK_TOUCHING:
			case Battle.InputPhaseType.ATK_TOUCH_UP:
				Battle.TutorialInputResult result = Battle.TutorialInputResult.ERROR_UNKNOWN;
				// M_Order.Count is the number of steps already entered, so it indexes the next
				// expected target, and Count == Length-1 means that target is the shot panel; for
				// example, with order {5, 101} and one entry, touching 101 gives
				// SUCCESS_SHOT_PANEL.
				if (BattleBallSequence.M_Order.Count == correctAtkInput.Length - 1)
				{
					result = (correctAtkInput[BattleBallSequence.M_Order.Count] == touchPanelClogsNo) ?
						Battle.TutorialInputResult.SUCCESS_SHOT_PANEL : Battle.TutorialInputResult.ERROR_ATK_SHOT_PANEL_IS_DIFF;
				}
				else
				{
					result = (correctAtkInput[BattleBallSequence.M_Order.Count] == touchPanelClogsNo) ?
						Battle.TutorialInputResult.SUCCESS_PASS_UNIT : Battle.TutorialInputResult.ERROR_ATK_NEXT_PASS_UNIT_DIFF;
				}
				switch (result)
				{
					case Battle.TutorialInputResult.SUCCESS_SHOT_PANEL:
						// The success hint shown while dragging differs from the one shown on
						// release.
						helpText = (type == Battle.InputPhaseType.ATK_TOUCHING)? TextData.GetText("Battle", 24283) :TextData.GetText("Battle", 24106);
						break;
					case Battle.TutorialInputResult.ERROR_ATK_SHOT_PANEL_IS_DIFF:
						helpText = TextData.GetText("Battle", 24002);
						break;
					case Battle.TutorialInputResult.ERROR_ATK_NEXT_PASS_UNIT_DIFF:
						helpText = TextData.GetText("Battle", 24001);
						break;
				}

				// On turn 5, a successful release replaces the hint chosen above with a
				// turn-specific text.
				if(result == Battle.TutorialInputResult.SUCCESS_SHOT_PANEL && type == Battle.InputPhaseType.ATK_TOUCH_UP && BattlePhase.turnNum == 5){
					helpText = TextData.GetText("Battle", 24279);
				}
				return result;

            default:
                return Battle.TutorialInputResult.ERROR_UNKNOWN;
		}
	}

	/// <summary>
	/// タッチしたパネルが正しいか否か(守備)
	/// </summary>
	/// <param name="touchUnit">タッチしたユニット</param>
	/// <param name="panelClogsNo">パネルのクロッグスNo</param>
	/// <param name="type">タッチタイプ</param>
	public static Battle.TutorialInputResult DefInputCheck(BattleUnit touchUnit, int panelClogsNo, Battle.InputPhaseType type, ref string helpText)
	{
		// For defence, the order is indexed by unit number and gives the home panel each friendly
		// unit must reach; for example, on turn 3 the unit with M_UnitNo 0 belongs on panel 2.
		int[] correctDefInput = TutorialBattle.Instance.GetCorrectInputCommand(BattlePhase.turnNum);
		if (correctDefInput == null)
		{
			return Battle.TutorialInputResult.ERROR_UNKNOWN;
		}

		switch (type)
		{
			case Battle.InputPhaseType.DEF_TOUCH_DOWN:
				helpText = correctDefInput[touchUnit.M_UnitNo] == panelClogsNo ? string.Empty : TextData.GetText("Battle", 24280);
				return (correctDefInput[touchUnit.M_UnitNo] == panelClogsNo) ?
					Battle.TutorialInputResult.ERROR_DEF_DOWN_DIFFERENT_UNIT : Battle.TutorialInputResult.SUCCESS;
			case Battle.InputPhaseType.DEF_TOUCHING:
				helpText = correctDefInput[touchUnit.M_UnitNo] == panelClogsNo ? TextData.GetText("Battle", 24281) : TextData.GetText("Battle", 24282);
				return (correctDefInput[touchUnit.M_UnitNo] == panelClogsNo) ?
					Battle.TutorialInputResult.SUCCESS : Battle.TutorialInputResult.ERROR_DEF_DIFFERENT_PANEL;
			case Battle.InputPhaseType.DEF_TOUCH_UP:
				helpText = correctDefInput[touchUnit.M_UnitNo] == panelClogsNo ? TextData.GetText("Battle", 24106) : TextData.GetText("Battle", 24103);
				return (correctDefInput[touchUnit.M_UnitNo] == panelClogsNo) ?
					Battle.TutorialInputResult.SUCCESS : Battle.TutorialInputResult.ERROR_DEF_DIFFERENT_PANEL;
		}
		// Touch types other than the three defence phases reach this line and return
		// ERROR_UNKNOWN.
		return Battle.TutorialInputResult.ERROR_UNKNOWN;
	}

	/// <summary>
	/// 守備の配置がすべて正しいか否か
	/// </summary>
	public static bool DefInputAllOk()
	{
		int[] correctDefInput = TutorialBattle.Instance.GetCorrectInputCommand(BattlePhase.turnNum);
		BattleUnit[] unitList = BattleManager.GetUnitList((int)BattleDefine.E_SIDE.FRIEND);
		for (int i = 0; i < (int)BattleDefine.BATTLE_UNIT_NUM_MAX; ++i)
		{
			// Compares each friendly unit with the order entry at the same index; the first
			// mismatch returns false.
			if (correctDefInput[i] != unitList[i].M_HomePanel)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// ターン毎の適正入力
	/// </summary>
	private int[] GetCorrectInputCommand(int turnNum)
	{
		// Codes below 100 are side 0 panels and codes of 100 or more are side 1 panels offset by
		// 100. Two- and three-entry lists are attack routes, and six-entry lists are placements
		// indexed by unit number.
		switch (turnNum)
		{
			case 1:
				return new int[] { 5, 101 };
			case 2:
				return new int[] { 5, 108 };
			case 3:
				return new int[] { 2/*2人目の守備*/, 7/*3人目の守備*/, 
					9/*4人目の守備*/, 11/*5人目の守備*/, 12/*6人目の守備*/, 13/*1人目の守備*/ };
			case 4:
				return new int[] { 2/*2人目の守備*/, 101 };
			case 5:
				return new int[] { 2/*2人目の守備*/, 105 };
			case 6:
				return new int[] { 2/*2人目の守備*/, 7/*3人目の守備*/,
					9/*4人目の守備*/, 11/*5人目の守備*/, 12/*6人目の守備*/, 13/*1人目の守備*/ };
			case 7:
				return new int[] { 7/*3*/, 11/*5*/, 104 };
			case 8:
				return new int[] { 13/*1*/, 2/*2*/, 101 };
		}

		CMNDebug.LogError( "[turnNum: " + turnNum + "]" );

		// Unknown turns log an error and return null, which AtkInputCheck and DefInputCheck turn
		// into ERROR_UNKNOWN.
		return null;
	}

	/// <summary>
	/// ターン毎の適正エネミーコマンドを取得する
	/// </summary>
	/// <param name="turnNum">ターン数</param>
	public static BattleCommand GetEnemyCommand(int turnNum)
	{
		// Builds a scripted enemy command: the home panels start as the enemy units' current
		// panels, and each turn then sets the phase and overrides at most one unit's panel.
		BattleCommand cmd = new BattleCommand();
		cmd.user_id = 10;
		cmd.turn_start_fs_for_op = 100;
		cmd.throw_unit_no = null;
		for (int i = 0; i < (int)BattleDefine.BATTLE_UNIT_NUM_MAX; ++i)
		{
			cmd.home_panel_list[i] = BattleManager.GetUnit((int)BattleDefine.E_SIDE.ENEMY, i).M_HomePanel;
		}

		// Only turns 2, 5 and 7 move a unit among these attack turns.
		if (turnNum == 1 || turnNum == 2 || turnNum == 4 || turnNum == 5 || turnNum == 7 || turnNum == 8)
		{
			cmd.phase_id = 4;	// 攻撃
			switch (turnNum)
			{
				case 2:
					cmd.home_panel_list[2] = 5;
					break;
				case 5:
					cmd.home_panel_list[2] = 4;
					break;
				case 7:
					cmd.home_panel_list[1] = 1;
					break;
			}
			return cmd;
		}

		// Every other turn is a defence turn; turns 3 and 6 script the throw, and any other value
		// logs an error and returns the command without throw data.
		cmd.phase_id = 3;	// 守備
		switch (turnNum)
		{
			case 3:
				cmd.throw_unit_no = new int[] { 0, 17 };
				// The first entry replaces the 0 placeholder with the ball holder's clogs number
				// minus 10; the second entry stays 17.
				cmd.throw_unit_no[0] = BattleBall.ownershipUnitClogsNo - 10;
				cmd.last_throw_assgin_panel = 5;
				break;
			case 6:
				cmd.throw_unit_no = new int[] { 0, 17 };
				cmd.throw_unit_no[0] = BattleBall.ownershipUnitClogsNo - 10;
				cmd.last_throw_assgin_panel = 7;
				break;
			default:
				CMNDebug.LogError("不適切なターン数です. [turnNum:" + turnNum + "]");
				break;
		}
		return cmd;
	}

	/// <summary>
	/// ターン毎の結果取得
	/// </summary>
	/// <param name="turnNum">ターン数</param>
	public static Battle.ShotResult GetShotResult(int turnNum)
	{
		if (turnNum == 1 ||	// ノーマルシュート
			turnNum == 4 ||	// はね返りシュート
			turnNum == 7 ||	// 遅いボールはね返りシュート
			turnNum == 8)	// 遅いボールシュート
		{
			return Battle.ShotResult.IS_HIT;
		}
		return Battle.ShotResult.IS_CATCH;
	}

	/// <summary>
	/// ターン毎のシュートの被弾時チュートリアル発生か
	/// </summary>
	/// <param name="turnNum">ターン数</param>
	public static bool ShotReachTutorialHappen(int turnNum)
	{
		// True only on turns 1 and 4.
		return ((turnNum == 1) || (turnNum == 4)) ? true : false;
	}

	/// <summary>
	/// ターン毎のカットした時チュートリアル発生か
	/// </summary>
	/// <param name="turnNum">ターン数</param>
	public static bool InputPhaseTutorialHappen(int turnNum)
	{
		return true;
	}

	/// <summary>
	/// ターン毎のボールの遅い早いの判定
	/// </summary>
	/// <param name="turnNum">ターン数</param>
	public static bool IsHitSlow(int turnNum)
	{
		return (turnNum == 7 || turnNum == 8) ? true : false;
	}

	/// <summary>
	/// ターン毎のクリティカル発生か
	/// </summary>
	/// <param name="turnNum">ターン数</param>
	public static Battle.CurbType GetCurbType(int turnNum)
	{
		// Only hit turns can curve; of those, turns 4, 7 and 8 get HIT_BACK and turn 1 gets NONE.
		if (GetShotResult(turnNum) != Battle.ShotResult.IS_HIT)
		{	// 当たった時しかクリティカル発生NG
			return Battle.CurbType.NONE;
		}

		if (turnNum == 4 || turnNum == 7 || turnNum == 8)
		{
			return Battle.CurbType.HIT_BACK;
		}
		return Battle.CurbType.NONE;
	}

	/// <summary>
	/// ボールを取られる時に取るユニット
	/// </summary>
	/// <param name="turnNum">ターン数</param>
	/// <returns>ユニットインデックスNo（ クロッグスNo ）</returns>
	public static int LoseBallGetUnitClogsNo(int turnNum)
	{
		// Returns a fixed clogs number for each turn from 0 to 8; any other turn logs an error and
		// returns 0, the same value several valid turns return.
		switch (turnNum)
		{
			case 0:
				return 0;
			case 1:
				return 0;
			case 2:
				return 12;
			case 3:
				return 0;
			case 4:
				return 0;
			case 5:
				return 12;
			case 6:
				return 1;
			case 7:
				return 5;
			case 8:
				return 0;
		}
		CMNDebug.LogError("不適切なターン数です. [turnNum:" + turnNum + "]");
		return 0;
	}

	/// <summary>
	/// 必殺技中のダメージ
	/// </summary>
	/// <param name="turnNum">ターン数</param>
	/// <returns>攻撃力</returns>
	public static int GetDamage(int turnNum, BattleUnit pitcher, BattleUnit catcher)
	{
		// On these turns the damage is a truncated fraction of the catcher's max HP chosen by type
		// matchup; for example, hpMax 1000 gives 750, 500 or 250, while a special shot deals the
		// full 1000.
		if (turnNum == 1 || turnNum == 2 || turnNum == 4 || turnNum == 5)
		{
			if (pitcher.isSpecial)
			{	// 必殺技の場合は最大HP分のダメージ
				return (catcher.hpMax);
			}
			Battle.TypeCompatibility _a = BattleUtil.GetTypeCompatibilityCorrection(pitcher, catcher);
			switch (_a)
			{
				case Battle.TypeCompatibility.SUP://有利
					return (int)(catcher.hpMax * 0.75f);
				case Battle.TypeCompatibility.SAME://相性等しい
					return (int)(catcher.hpMax * 0.5f);
				case Battle.TypeCompatibility.INF://不利
					return (int)(catcher.hpMax * 0.25f);
				default:
					return (int)(catcher.hpMax * 0.5f);
			}
		}
		else if (turnNum == 7 || turnNum == 8)
		{
			// Turns 7 and 8 deal the full max HP; any other turn falls through to 0.
			return catcher.hpMax;
		}
		return 0;
	}

	/// <summary>
	/// ターン毎のATK時UI制御
	/// </summary>
	/// <param name="type">チュートリアル時の必殺ゲージ溜めボタン表示タイプ</param>
	public static void UpdateAttackUi(Battle.TutorialAttackUiDisplay type)
	{
		// Every state applies the same base UI on/off settings, then decides whether the decide
		// button accepts input, which skill button state to use and which button the arrow points
		// at.
		switch (type)
		{
			case Battle.TutorialAttackUiDisplay.COLLECTING:
				BattleUiManager.SetUiOnOff(true, false, true);
				BattleUiManager.SetDecideButtonCollider(false);
				BattleUiManager.SetSkillButtonStatus(Battle.SkillButtonStatus.ATK_ENABLE_ACTIVATE_OFF);
				TutorialBattle.SetSpSkillButtonArrow();
				break;
			case Battle.TutorialAttackUiDisplay.INJECTABLE:
				BattleUiManager.SetUiOnOff(true, false, true);
				BattleUiManager.SetDecideButtonCollider(false);
				BattleUiManager.SetSkillButtonStatus(Battle.SkillButtonStatus.ATK_ENABLE_ACTIVATE_OFF);
				BattleUiManager.OpenHelpText(new string[] { TextData.GetText("Battle", 24410) }, 0, false);
				TutorialBattle.SetSpSkillButtonArrow();
				break;
			case Battle.TutorialAttackUiDisplay.INJECTED:
				BattleUiManager.SetUiOnOff(true, false, true);
				BattleUiManager.SetDecideButtonCollider(true);
				BattleUiManager.SetSkillButtonStatus(Battle.SkillButtonStatus.ATK_ENABLE_ACTIVATE_ON);
				BattleUiManager.OpenHelpText(new string[] { TextData.GetText("Battle", 24411) }, 0, false);
				TutorialBattle.SetDecideButtonArrow();
				break;
			// This case leaves the decide button collider as it was.
			case Battle.TutorialAttackUiDisplay.DISABLE_INJECT:
				// 必殺不可
				BattleUiManager.SetUiOnOff(true, false, true);
				BattleUiManager.SetSkillButtonStatus(Battle.SkillButtonStatus.ATK_DISABLE);
				TutorialBattle.SetDecideButtonArrow();
				break;
			default:
				CMNDebug.LogError(string.Empty);
				break;
		}
	}

	/// <summary>
	/// ターンスタートヘルプテキストセット
	/// </summary>
	/// <param name="turnNum">ターン数</param>
	public static void SetTurnStartHelpText(int turnNum)
	{
		// The text id is 24270 plus the turn, for example 24273 for turn 3; it is shown only when
		// BattleUtil.Included accepts the turn against the _01 and _08 bounds.
		if (BattleUtil.Included(turnNum, (int)Battle.TutorialEffectTurnNum._01, (int)Battle.TutorialEffectTurnNum._08))
		{
			BattleUiManager.OpenHelpText(new string[] { TextData.GetText("Battle", 24270 + turnNum) }, 0, false);
		}
	}
}
