/*
 * Drives the battle gadget layer: both teams' scores and score pips, the fighting-spirit gauges
 * with their rotating frames, the decide, skill, auto and play-speed buttons, the drop-item list,
 * the rest timer and the numbers placed over the field panels. Prefab parts are handed in through
 * the ReceiveLinkPrefab callbacks, Start registers the timer callbacks and builds the field-panel
 * labels, and SetData fills names, emblems, scores and gauges for a battle. Fighting spirit is
 * held as points, 100 per shown unit, in clamped properties. Coroutines change the true value at
 * once but raise a per-team flag in m_UpdateCosmoUiValue only after a delay, and Update copies the
 * true value into the shown value only while that flag is up. Waits are divided by
 * BattleManager.DefaultGameSpeed so they shorten at higher play speed, and the special-skill
 * coroutines fly point effects between a unit and its gauge while cosmoIsFlying is held.
 */
using UnityEngine;
using ElveVia;
using Cosmicball;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// メインバトル中のガジェット関連															
/// </summary>
public class BattleMainGadgetController : WindowBase
{
	/// <summary>
	/// Size of the drop-item list: CreateDropItemList builds this many empty slots, so AddDropItem
	/// can track at most four distinct item numbers.
	/// </summary>
	const int MAX_DROP_NUM = 4;					//! ドロップアイテム最大数
	#region PublicVariables
	/// <summary>
	/// Shown and restarted by SetRestTimeText on each timer tick, and hidden again by SetData.
	/// </summary>
	[SerializeField] [DisplayName("残り時間")] CMNUILabel m_RestTime;
	/// <summary>
	/// Filled by SetRestTimeSlider as the remaining seconds divided by
	/// BattleConst.INPUT_LIMIT_TIME.
	/// </summary>
	[SerializeField] [DisplayName("残り時間ゲージ")] UISlider m_RestTimeGauge;
	/// <summary>
	/// Shown by SetData only when LobiManager.GetRecEnable() holds and the battle is not a
	/// comeback; DisableRecObject hides it.
	/// </summary>
	[SerializeField] [DisplayName("録画オブジェクト")] GameObject m_objRec;
	[SerializeField] [DisplayName("ターン数")] CMNUILabel m_uiTurn;
	[SerializeField] [DisplayName("何点マッチ")] CMNUILabel m_uiPointMatch;
	/// <summary>
	/// Adapter whose items are BattleDropItemListItem.Data slots, rebuilt by CreateDropItemList and
	/// filled by AddDropItem.
	/// </summary>
	[SerializeField] [DisplayName("ドロップアイテムListItemAdapter")] ListItemAdapter m_DropItemAdapter;
	/// <summary>
	/// Repositioned by ViewDecide each time the decide button is shown.
	/// </summary>
	[SerializeField] [DisplayName("ボタングリッド")] UIGrid m_uiGridButton;

	/// <summary>
	/// Its animation is driven by the scoreLeft setter and its position is returned by
	/// GetScoreUiPosition(0).
	/// </summary>
	[SerializeField] [BeginGroup("左側")] [DisplayName("スコア")] CMNUILabel m_uiLeftScore = default(CMNUILabel);
	[SerializeField] [DisplayName("BURST表示")] GameObject m_objLeftBurst = default(GameObject);
	[SerializeField] [DisplayName("ボール[どっちがボール持っているか用]")] GameObject m_uiLeftBall = default(GameObject);
	/// <summary>
	/// Anchor for the left gauge: charge effects play here, drag items are reset here and returned
	/// points fly here.
	/// </summary>
	[SerializeField] [DisplayName("闘魂親")] GameObject m_objLeftFightingSpirit = default(GameObject);
	[SerializeField] [DisplayName("闘魂バー")] UIProgressBar m_uiLeftFightingSpiritBar = default(UIProgressBar);
	[SerializeField] [DisplayName("闘魂値")] CMNUILabel m_uiLeftFightingSpiritValue = default(CMNUILabel);
	/// <summary>
	/// Rotated every frame by Update at a speed derived from fightingSpiritLeft.
	/// </summary>
	[SerializeField] [DisplayName("闘魂回転フレーム")] GameObject m_uiLeftFrame = default(GameObject);
	/// <summary>
	/// Its animation plays after the last stepped charge in CreateChargeEffect.
	/// </summary>
	[SerializeField] [DisplayName("次の闘魂親")] GameObject m_objNextFightingSpirit = default(GameObject);
	[SerializeField] [DisplayName("クラブ名")] CMNUILabel m_LabelLeftClubName = default(CMNUILabel);
	/// <summary>
	/// Seconds between stepped 100-point charges in PreserveChargeFightingSpirit, before division
	/// by game speed.
	/// </summary>
	[SerializeField] [DisplayName("Next加算タイミング")] float m_nextAddTime = 0.25f;
	[SerializeField] [EndGroup] [DisplayName("次の闘魂加算値")] CMNUILabel m_uiNextFightingSpiritValue = default(CMNUILabel);
	
	[SerializeField] [DisplayName("スコア")] [BeginGroup("右側")] CMNUILabel m_uiRightScore= default(CMNUILabel);
	[SerializeField] [DisplayName("BURST表示")] GameObject m_objRightBurst= default(GameObject);
	[SerializeField] [DisplayName("ボール[どっちがボール持っているか用]")] GameObject m_uiRightBall= default(GameObject);
	[SerializeField] [DisplayName("闘魂親")] GameObject m_objRightFightingSpirit = default(GameObject);
	[SerializeField] [DisplayName("闘魂バー")] UIProgressBar m_uiRightFightingSpiritBar = default(UIProgressBar);
	[SerializeField] [DisplayName("闘魂値")] CMNUILabel m_uiRightFightingSpiritValue = default(CMNUILabel);
	[SerializeField] [DisplayName("闘魂回転フレーム")] GameObject m_uiRightFrame = default(GameObject);
	[SerializeField] [DisplayName("クラブ名")] CMNUILabel m_LabelRightClubName = default(CMNUILabel);
	[SerializeField] [DisplayName("次の闘魂加算値")] [EndGroup] CMNUILabel m_uiNextFightingSpiritValueRight;

	/// <summary>
	/// SetData replaces its targetItem only when one is already set.
	/// </summary>
	[DisplayName("闘魂ドラッグターゲット")] BattleDragDropTarget m_uiRightDragTarget = default(BattleDragDropTarget);
	/// <summary>
	/// Linked through ReceiveLinkPrefab; ViewDecide, SetDecideButtonCollider and the switch
	/// handlers call it without a null check, so it must be linked before they run.
	/// </summary>
	BattleTurnButton m_BtnTurn;//!< ターン切り替えボタンのスクリプト

	/// <summary>
	/// Most callers test it for null, but the cosmoIsFlying setter calls it directly.
	/// </summary>
	BattleSpecialSkillButton m_SkillButton;									//! スキル使用ボタンのスクリプト

	DWLoadTexture	m_uiLeftEmblem;
	DWLoadTexture	m_uiRightEmblem;


	/// <summary> 
	/// ドラッグしているエフェクトを記憶しておくための構造体
	/// </summary>
	public struct DragFightingSpiritData
	{
		/// <summary>
		/// Effect paired with the unit that holds it, so ClearFightingSpirit(unit) can close only
		/// that unit's effects.
		/// </summary>
		public ParticleEffectManager.EffectData effect;
		public BattleUnit unit;

		public DragFightingSpiritData(ParticleEffectManager.EffectData _effect, BattleUnit _unit)
		{
			this.effect = _effect;
			this.unit = _unit;
		}
	}

	public enum FIRE_EFFECT_TYPE : int
	{
		FIRE_TURN_DOWN = 0,
		FIRE_UP = 1,
		FIRE_DOWN = 2,
		FIRE_MAX = 3,
		FIRE_NONE = -1,
	}

	/// <summary>
	/// Effects held by each side's units; the side-wide clear methods close every entry and then
	/// empty the list.
	/// </summary>
	List<BattleMainGadgetController.DragFightingSpiritData> m_LeftDragList = new List<BattleMainGadgetController.DragFightingSpiritData>();
	List<BattleMainGadgetController.DragFightingSpiritData> m_RightDragList = new List<BattleMainGadgetController.DragFightingSpiritData>();

	bool m_SwitchEnable;

	/// <summary>
	/// フィールドに表示している数字
	/// </summary>
	UILabelChangeColorGradient[,] m_CFList;

	/// <summary>
	/// フィールド効果切り替えボタンと読者を切り替えるために保持しておく
	/// </summary>
	UIChangeColorTint m_Switch;
	/// <summary>
	/// Tint on the menu part from ReceiveLinkPrefab_Menu; EnableRetire reads it and its
	/// BoxCollider, so the menu part must be linked before EnableRetire runs, including the
	/// tutorial call in Start.
	/// </summary>
	UIChangeColorTint m_RetireColor;
	/// <summary>
	/// Set by OnPressButton_Switch so OnReleaseButton_Switch restores the turn button only after a
	/// matching press.
	/// </summary>
	bool m_SwitchTurnEnable;

	/// <summary>
	/// 決定ボタンの表示状態を切り替えるために保持しておく
	/// </summary>
	bool m_DecideEnable;
	/// <summary>
	/// スコアのアニメーションコンポーネント
	/// </summary>
	Animation[,] m_ScoreAnimList;
	/// <summary>
	/// スコアが残っている場合それが何番目に表示されているのかのリスト
	/// </summary>
	bool[,] m_RestScoreList;
	#endregion       //PublicVariables

	/// <summary>
	/// Points per step of a stepped charge and per one shown unit of fighting spirit.
	/// </summary>
	private const int ADD_VALUE = 100;
	public int scoreLeft
	{
		get { return m_ScoreLeft; }
		set
		{
			// Negative scores are raised to 0 before any comparison, so a value of -3 behaves like
			// 0.
			value = Mathf.Max(value, 0);

			
			// The threshold check comes first, so a score at or above
			// BattleConst.BATTLE_CLOSE_POINT plays "ScoreLose" even when it also rose; "ScoreDown"
			// is only for a rise below that threshold.
			if (BattleConst.BATTLE_CLOSE_POINT <= value)//! 逆転濃厚
			{
				m_uiLeftScore.animation.Play("ScoreLose");
			}
			else if (m_ScoreLeft < value)//! 加点 
			{
				m_uiLeftScore.animation.Play("ScoreDown");
			}

			//! ポイント加算演出
			if (m_ScoreLeft < value)
			{
				BattleManager.Instance.PlayEffect("ef_btl_ScoreAdds10", null, m_uiLeftScore.transform.position, Quaternion.identity);
			}
			// The stored score changes only after the comparisons above, which read the previous
			// value.
			m_ScoreLeft = value;

			//! リザルト表示用にスコアを記録
			RuntimeData.BattleStageMissionInfo[0] = value;
			// Written on every set, including through SetData and SetScore, so the label follows
			// m_ScoreLeft.
			m_uiLeftScore.SafeText(value.ToString());
		}
	}
	public int scoreRight
	{
		get { return m_ScoreRight; }
		set
		{
			// Same rules as scoreLeft, mirrored for team 1, whose score goes to slot 1 of
			// BattleStageMissionInfo.
			value = Mathf.Max(value, 0);

			if (BattleConst.BATTLE_CLOSE_POINT <= value)//! 逆転濃厚
			{
				m_uiRightScore.animation.Play("ScoreLose");
			}
			else if (m_ScoreRight < value)//! 加点 
			{
				m_uiRightScore.animation.Play("ScoreDown");
			}

			//! ポイント加算演出
			if (m_ScoreRight < value)
			{
				BattleManager.Instance.PlayEffect("ef_btl_ScoreAdds10", null, m_uiRightScore.transform.position, Quaternion.identity);
			}
			
			m_ScoreRight = value;

			//! リザルト表示用にスコアを記録
			RuntimeData.BattleStageMissionInfo[1] = value;
			m_uiRightScore.SafeText(value.ToString());
		}
	}

	/// <summary>
	/// 次ターンに増える闘魂の値
	/// </summary>
	public int nextFightingSpirit
	{
		get { return m_NextFightingSpirit; }
		set 
		{
			// Set directly by SetData or after a delay by PreserveNextChangeFightingSpirit.
			m_NextFightingSpirit = value;
		}
	}
	
	/// <summary>
	/// 左側の闘魂保持ポイント<BR>
	/// 100で1個
	/// </summary>
	public int fightingSpiritLeft
	{
		get { return m_FightingSpiritLeft; }
		// Clamped to FS_POINT_MIN * 100 through FS_POINT_MAX[0] * 100, so adding past the cap
		// stops at the cap; the LIMIT_OVER change types in PreserveChangeFightingSpirit write
		// m_FightingSpiritLeft directly and bypass this clamp.
		private set { m_FightingSpiritLeft = Mathf.Clamp(value, BattleConst.FS_POINT_MIN * 100, BattleConst.FS_POINT_MAX[0] * 100); }
	}

	/// <summary>
	/// 右側の闘魂保持ポイント<BR>
	/// 100で1個
	/// </summary>
	public int fightingSpiritRight
	{
		get { return m_FightingSpiritRight; }
		// The right side uses FS_POINT_MAX[1], so the two teams can have different caps.
		private set { m_FightingSpiritRight = Mathf.Clamp(value, BattleConst.FS_POINT_MIN * 100, BattleConst.FS_POINT_MAX[1] * 100); }
	}

	int m_ScoreLeft;
	int m_ScoreRight;
	int m_NextFightingSpirit;
	int m_FightingSpiritLeft;
	int m_FightingSpiritRight;
	/// <summary>
	/// Per-team flag: while true, Update copies the true value into the shown value, and
	/// UpdateFightingSpiritGauge lowers it once they match; coroutines lower and raise it to delay
	/// the visible change.
	/// </summary>
	bool[] m_UpdateCosmoUiValue;
	/// <summary>
	/// Fraction of the shown value within its current unit, reused by UpdateFightingSpiritGauge for
	/// the bar.
	/// </summary>
	float tmpFloat = 0f;


	/// <summary>
	/// 所与のチームの闘魂ゲージがあるUIオブジェクトのワールド座標を返す
	/// </summary>
	/// <param name="_teamKey">チームのキー</param>
	/// <returns></returns>
	public Vector3 GetFightingSpiritGaugePosition(int _teamKey)
	{
		// Keys other than 0 and 1 are logged and fall back to the left gauge, so callers still get
		// a usable point.
		switch (_teamKey)
		{
			case 0:
				return m_objLeftFightingSpirit.transform.position;
			case 1:
				return m_objRightFightingSpirit.transform.position;
			default:
				BattleDebug.LogError("Invalid TeamKey:" + _teamKey);
				return m_objLeftFightingSpirit.transform.position;
		}
	}
	/// <summary>
	/// 残り時間に表示されているUIオブジェクトのワールド座標を返す
	/// </summary>
	/// <returns></returns>
	public Vector3 GetRestTimeUiPosition()
	{
		Vector3 res = m_RestTime.transform.position;
		//! カメラから見て最前面に配置しておく
		res.z = 1f;
		return res;
	}
	public Transform btnTurnTf { get { return m_BtnTurn.transform; } }
	public Transform skillButoonTf { get { return m_SkillButton.transform; } }
	
	public Vector3 GetScoreUiPosition(int _teamKey)
	{
		Vector3 result = Vector3.zero;
		// Unlike GetFightingSpiritGaugePosition, an unknown key is not logged and yields the
		// origin with z set to 1.
		switch (_teamKey)
		{
			case 0:
				result = m_uiLeftScore.transform.position;
				break;
			case 1:
				result = m_uiRightScore.transform.position;
				break;
		}
		//! カメラから見て最前面に配置しておく
		result.z = 1f;
		return result;
	}
	public Transform dropItemUiTf { get { return m_DropItemAdapter.transform; } }

	public void UpdateScoreUI(int teamKey)
	{
		// Counts team members still standing in the infield: among the first six slots, those not
		// absent, not removed, flagged infield and whose home panel BattleUtil.Included accepts
		// for 1 to 9.
		int restInfieldUnitNum = 0;
		BattleUnit[] unitList = BattleManager.GetUnitList(teamKey);
		for (int i = 0; i < 6; i++)
		{
			if ((!unitList[i].absent) && (!unitList[i].removed) && (unitList[i].infield) && BattleUtil.Included(unitList[i].M_HomePanel, 1, 9))
			{
				restInfieldUnitNum++;
			}
		}

		// A count outside the accepted range is logged and the pips are left as they are.
		if (!BattleUtil.Included(restInfieldUnitNum, 0, 9))
		{
			BattleDebug.LogError("チーム番号" + teamKey + "の内野残り人数が不適切です. restInfieldUnitNum: " + restInfieldUnitNum);
			return;
		}

		// Three pips per team, and slot i is meant to be lit exactly when i is below the count:
		// going from 3 to 2 units breaks slot 2, going from 1 to 2 relights slot 1.
		for (int i = 0; i < 3; i++)
		{
			//! 新しくスコアが残ったら
			if (i < restInfieldUnitNum && (!m_RestScoreList[teamKey, i]))
			{
				m_RestScoreList[teamKey, i] = true;
				m_ScoreAnimList[teamKey, i].gameObject.SetActive(true);
				// Negative speed plays the "Score" clip backward, the reverse of the break that
				// ScoreBreakCoroutine plays forward.
				m_ScoreAnimList[teamKey, i]["Score"].speed = -1;
				m_ScoreAnimList[teamKey, i].Play("Score");
			}

			//! スコアが割れたら
			if (restInfieldUnitNum <= i && m_RestScoreList[teamKey, i])
			{
				m_RestScoreList[teamKey, i] = false;
				m_ScoreAnimList[teamKey, i].gameObject.SetActive(true);

				// Unity cannot start a coroutine on an inactive GameObject, so when this
				// controller is hidden the pip is switched off at once without the break clip.
				if (this.gameObject.activeSelf)
				{
					StartCoroutine(ScoreBreakCoroutine(teamKey, i));
				}
				else
				{
					m_ScoreAnimList[teamKey, i].gameObject.SafeActive(false);
				}

			}
		}
	}
	/// <summary>
	/// Plays the break clip forward from its start, polls once per frame until it ends, then stops
	/// it and hides the pip; UpdateScoreUI has already marked the slot as unlit.
	/// </summary>
	IEnumerator ScoreBreakCoroutine(int teamKey, int order)
	{
		m_ScoreAnimList[teamKey, order]["Score"].time = 0f;
		m_ScoreAnimList[teamKey, order]["Score"].speed = 1.0f;
		m_ScoreAnimList[teamKey, order].Play("Score");

		while (m_ScoreAnimList[teamKey, order].isPlaying)
		{
			yield return 0;
		}
		m_ScoreAnimList[teamKey, order].Stop("Score");
		m_ScoreAnimList[teamKey, order].gameObject.SafeActive(false);
	}

	public override void Start()
	{
		base.Start();
		// The phase timer then drives the slider and the text through these two callbacks.
		BattlePhase.Instance.SetRestTimeFunction(this.SetRestTimeSlider, this.SetRestTimeText);	//! 残り時間の更新処理を登録

		// Both next-value labels start at their team's cap.
		m_uiNextFightingSpiritValue.SafeText(BattleConst.FS_POINT_MAX[0].ToString());
		m_uiNextFightingSpiritValueRight.SafeText(BattleConst.FS_POINT_MAX[1].ToString());

		// One label per team and field panel, indexed as [team, panel - 1] by
		// SetPanelStatusRestTurnNum, which does nothing until this array exists.
		m_CFList = new UILabelChangeColorGradient[2, 9];
		for (int teamKey = 0; teamKey < 2; teamKey++)
		{
			for (int fieldNo = 0; fieldNo < 9; fieldNo++)
			{
				GameObject	go	= CMNUtil.InstantiatePrefub("Prefabs/Battle/PanelCF_number", "FieldPanelNumber", BattleManager.viewUI3D.transform);
				go.transform.localScale = Vector3.one;

				//! フィールドの中央(（0,0,0）)からplayerが何列目にあるのか
				//! ボール軌道を4×3のマスで扱う場合のplayerの位置の補正値
				const float playerRowAdjust = 1.0f;

				//! チーム0の場合はフィールドのネガティブ方向に数字を配置する
				float playerOrOpponentValue = (teamKey == 0) ? -1 : 1;
									
				// The field index maps to column fieldNo / 3 and row fieldNo % 3: x is half a cell
				// past the column and negated for team 0, and z runs 1, 0, -1 across the rows;
				// fieldNo 4 of team 1 gives (1.5, 0, 0), fieldNo 8 of team 0 gives (-2.5, 0, -1).
				Vector3 localFieldNumberPos = new Vector3(((fieldNo / 3) + 0.5f) * playerOrOpponentValue, 0f, -(fieldNo % 3) + playerRowAdjust);

				Vector3 localFieldPanelCFScale = go.transform.lossyScale;
				Vector3 localFieldPanelScale = BattleStageManager.Instance.transform.lossyScale;
				
				// Each axis is divided by the label's own world scale and multiplied by the
				// stage's world scale, turning a field-cell offset into a local offset with the
				// stage's spacing.
				Vector3 tmpFieldNumberPos = new Vector3((localFieldNumberPos.x) * (1 / localFieldPanelCFScale.x) * localFieldPanelScale.x,
														(localFieldNumberPos.y) * (1 / localFieldPanelCFScale.y) * localFieldPanelScale.y,
														(localFieldNumberPos.z) * (1 / localFieldPanelCFScale.z) * localFieldPanelScale.z);
				go.transform.localPosition = tmpFieldNumberPos;

				m_CFList[teamKey, fieldNo] = go.GetComponent<UILabelChangeColorGradient>();
				// Every field-panel label starts hidden.
				m_CFList[teamKey, fieldNo].gameObject.SafeActive(false);
			}
		}

		SetCosmoGaugeEnable(0, false);
		SetCosmoGaugeEnable(1, false);

		EnableSwitch(false);
		m_uiLeftBall.gameObject.SafeActive(false);
		m_uiRightBall.gameObject.SafeActive(false);

		// Allocated here only when no coroutine has already created it; both flags start up so the
		// first Update pushes the true values to the gauges.
		if (m_UpdateCosmoUiValue == null)
		{
			m_UpdateCosmoUiValue = new bool[] { true, true };
		}

		//! チュートリアル時はリタイアボタンを非表示にする
		if (BattleData.isTutorial)
		{
			// Needs m_RetireColor, so the menu part must already be linked.
			EnableRetire(false);
		}
	}

	/// <summary> 攻撃ボーナス演出 </summary>
	/// <param name="teamKey">Team key.</param>
	/// <param name="delay">Delay.</param>
	public IEnumerator PlayAttackBonusAnimation(int teamKey, float delay)
	{
		// The delay is in game time: dividing by DefaultGameSpeed makes 1 second at speed 2 wait
		// 0.5 seconds.
		yield return new WaitForSeconds(delay / BattleManager.DefaultGameSpeed);
		// Key 0 restarts the left burst and any other key the right one; Stop before Play restarts
		// the clip from its start even while it is running.
		if (teamKey == 0)
		{
			this.m_objLeftBurst.animation.Stop();
			this.m_objLeftBurst.animation.Play();
		}
		else
		{
			this.m_objRightBurst.animation.Stop();
			this.m_objRightBurst.animation.Play();
		}
	}

	/// <summary>
	/// 残闘魂ゲージなどの更新用
	/// </summary>
	void Update()
	{
		// The shown value is passed by ref so the gauge method can move it in place.
		UpdateFightingSpiritGauge(0, ref fightingSpiritLeftShow, fightingSpiritLeft, m_uiLeftFightingSpiritBar, m_uiLeftFightingSpiritValue, m_objLeftFightingSpirit);
		UpdateFightingSpiritGauge(1, ref fightingSpiritRightShow, fightingSpiritRight, m_uiRightFightingSpiritBar, m_uiRightFightingSpiritValue, m_objRightFightingSpirit);

		//! 回転フレーム回転も更新
		if (m_uiLeftFrame != null)
		{
			float rotPerSec = 100f;
			// Non-negative values speed the frame up linearly: 0 gives 50 degrees per second, 300
			// gives 100 and 600 gives 150.
			if (0 <= fightingSpiritLeft)
			{
				rotPerSec *= (0.5f + fightingSpiritLeft / 600f);
			}
			else
			{
				//! マイナスは遅く
				rotPerSec *= 100f / (200f + Math.Abs(fightingSpiritLeft / 6f));
			}
			// Negative values follow 100 * 100 / (200 + |v / 6|), so -600 gives about 33 degrees
			// per second, and near zero both branches meet at 50.
			m_uiLeftFrame.transform.Rotate(Vector3.forward * Time.deltaTime * rotPerSec);
		}
		// Same speed rule for the right frame, driven by fightingSpiritRight.
		if (m_uiRightFrame != null)
		{
			float rotPerSec = 100f;
			if (0 <= fightingSpiritRight)
			{
				rotPerSec *= (0.5f + fightingSpiritRight / 600f);
			}
			else
			{
				//! マイナスは遅く
				rotPerSec *= 100f / (200f + System.Math.Abs(fightingSpiritRight / 6f));
			}
			m_uiRightFrame.transform.Rotate(Vector3.forward * Time.deltaTime * rotPerSec);
		}
	}

	public void SetCosmoSealInfo(bool myTeamIsSeal, bool opTeamIsSeal)
	{
		
	}

	/// <summary>
	/// 所与のチームの闘魂ゲージの表示をON/OFFする
	/// </summary>
	/// <param name="teamKey">チームのキー</param>
	public void SetCosmoGaugeEnable(int teamKey,bool enable)
	{
	}

	/// <summary>
	/// Shown values, as opposed to the true fightingSpiritLeft and fightingSpiritRight; they start
	/// at -1 and are moved by UpdateFightingSpiritGauge and CreateChargeEffect.
	/// </summary>
	int fightingSpiritLeftShow = -1;
	int fightingSpiritRightShow = -1;
	/// <summary>
	/// 闘魂ゲージの表示を更新する
	/// </summary>
	public void UpdateFightingSpiritGauge(int no ,ref int _showValue, int _trueValue, UIProgressBar _uiBar, CMNUILabel _label, GameObject _objFire)
	{
		// Nothing happens while the team's flag is down, which lets coroutines keep the old shown
		// value during flights and stepped charges.
		if (!m_UpdateCosmoUiValue[no])
		{
			return;
		}

		// Once shown and true values match, the flag is lowered, so later changes appear only
		// after something raises it again.
		if (_showValue == _trueValue)
		{
			m_UpdateCosmoUiValue[no] = false;
			return;
		}
		//! 表示値が100で割ってどっちが大きいか
		int tmpLargeShow = Mathf.FloorToInt(_showValue / 100.0f);
		//! 真値が100で割ってどっちが大きいか
		_showValue = _trueValue;
		// The shown value jumps to the true value in one step; tmpLargeShow keeps the old unit
		// count for the comparison below.
		int tmpLargeTrue = Mathf.FloorToInt(_showValue / 100.0f);
		
		// C# keeps the dividend's sign in a remainder, so tmpFloat is negative for negative
		// values.
		tmpFloat = (_showValue % 100) / 100.0f;
		//! 更新処理
		_label.SafeText( tmpLargeTrue.ToString() );
		//アニメーションを一瞬再生する処理(値が変わっていないならやらない)
		if ((tmpLargeShow != tmpLargeTrue) && _label.animation != null)
		{
			_label.animation.Play();		
		}
		if (_uiBar != null)
		{
			if (0 <= _showValue)
			{	//! 100で 0, 150で 0.5, 399で 0.99
				_uiBar.value = tmpFloat;
			}
			else
			{	//! -400で 0, -401で 0.99, -499で 0.01
				// For negatives, adding 1 turns the negative fraction into a fill: -450 gives 0.5,
				// and exact multiples of 100 give an empty bar.
				_uiBar.value = (_showValue % 100 == 0) ? (0.0f) : (1.0f + tmpFloat);
			}
		}
	}
	public void SetRestTimeSlider(float _sec)
	{
		// A value equal to half of BattleConst.INPUT_LIMIT_TIME fills the slider to 0.5.
		m_RestTimeGauge.value = (_sec / BattleConst.INPUT_LIMIT_TIME);
	}

	public void SetRestTimeText(int restTime)
	{
		// Each call re-shows the label, restarts its animation and plays the countdown sound, so
		// each call produces one full tick effect.
		m_RestTime.gameObject.SafeActive(true);
		
		//! 残り時間表示
		m_RestTime.text = restTime.ToString();
		m_RestTime.animation.Stop();
		m_RestTime.animation.Play();

		ElveVia.SEPlayer.Play("se_038_battle_timelimit_count");
	}

	public void SetAutoBattleImmedialety(bool active)
	{
		// m_AutoButton is the toggle linked by ReceiveLinkPrefab from the part named "BtnAuto".
		m_AutoButton.value = active;
	}

	/// <summary>
	/// prefabの読み込みを行うスコアのアニメーションを受け取る
	/// </summary>
	/// <param name="param"></param>
	public void ReceiveLinkPrefabScoreAnimList(LinkPrefab.SendParam param)
	{
		// Both arrays are created on first use because the score parts register one at a time;
		// each call fills one slot.
		if (m_ScoreAnimList == null)
		{
			m_ScoreAnimList = new Animation[2,3];
		}
		if (m_RestScoreList == null)
		{
			m_RestScoreList = new bool[2,3];
		}
		int tmpCountX = -1;
		int tmpCountY = -1;

		// The part's name needs at least three characters, with the team digit at index 0 and the
		// slot digit at index 2; a team outside 0–1 or a slot outside 0–2 is logged and ignored.
		int.TryParse(param.gmo.name.Substring(0,1), out tmpCountX);
		int.TryParse(param.gmo.name.Substring(2,1), out tmpCountY);
		if ((tmpCountX < 0) || (1 < tmpCountX) || (tmpCountY < 0) || (2 < tmpCountY))
		{
			BattleDebug.LogError(tmpCountX +" qqqq:"+ tmpCountY);
			return;
		}
		//! 左側の得点の時は右から歯抜けに入っていくものなので逆順に読み込む
		m_RestScoreList[tmpCountX, 2 - tmpCountY] = true;
		m_ScoreAnimList[tmpCountX ,2 - tmpCountY] = param.gmo.transform.FindChild("[Sprite]Pt").animation;
	}

	//! 早回しの表示系を受け取って登録
	GameObject m_PlaySpeedOnObj;
	GameObject m_PlaySpeedOn1;
	GameObject m_PlaySpeedOff;
	UIToggle m_AutoButton;
	BoxCollider m_PlaySpeedCol;
	CMNUILabel m_PlaySpeedLabel;

	public void ReceiveLinkPrefabPlaySpeed(LinkPrefab.SendParam param)
	{
		//! パーツを取得
		m_PlaySpeedOnObj = param.gmo.transform.FindChild("ON").gameObject;
		m_PlaySpeedOn1 = m_PlaySpeedOnObj.transform.FindChild("x1.0").gameObject;
		m_PlaySpeedOff = param.gmo.transform.FindChild("OFF").gameObject;
		m_PlaySpeedCol = param.gmo.transform.GetComponent<BoxCollider>();
		if (m_PlaySpeedCol == null)
		{
			BattleDebug.LogError("m_PlaySpeedCol == null");
			param.gmo.gameObject.SetActive(false);
			return;
		}
		m_PlaySpeedLabel = param.gmo.transform.FindChild("[Label]FilterName").GetComponent<CMNUILabel>();
		if (m_PlaySpeedLabel == null)
		{
			BattleDebug.LogError("m_PlaySpeedLabel == null");
			param.gmo.gameObject.SetActive(false);
			return;
		}
		m_PlaySpeedLabel.SafeText(">  1.0");

		//! プレハブからUIButtonを取得してイベントを登録
		UIButton tmpButton = param.gmo.transform.GetComponent<UIButton>();
		if (tmpButton == null)
		{
			BattleDebug.LogError("tmpButton == null");
			param.gmo.gameObject.SetActive(false);
			return;
		}
		
		// The click is bound by method name to OnPressButton_PlaySpeed, and onClick is cleared
		// first so only this handler runs.
		EventDelegate tmpEvent = new EventDelegate();
		tmpEvent.target = this;
		tmpEvent.methodName = "OnPressButton_PlaySpeed";
		
		tmpButton.onClick.Clear();
		tmpButton.onClick.Add(tmpEvent);
		
		// Play speed is not offered in tutorial or multiplayer; otherwise the button starts in its
		// off state.
		if (BattleData.isTutorial || BattleData.multiPlay)
		{
			param.gmo.gameObject.SetActive(false);
		}
		else
		{
			//! 初期表示は「オフ」として扱う
			this.SetPlaySpeedButtonEnable(false);
		}
	}

	/// <summary>
	/// 早回しの表示系をON/OFFする
	/// </summary>
	/// <param name="enable"></param>
	public void SetPlaySpeedButtonEnable(bool enable)
	{
		// Collider and ON/OFF objects follow enable; the speed indicator is refreshed only when
		// turning on.
		m_PlaySpeedCol.enabled = enable;
		m_PlaySpeedOnObj.SafeActive(enable);
		m_PlaySpeedOff.SafeActive(!enable);

		//! ONの時だけ旧表示styleの更新を行う
		if (!enable) { return; }
		// Speeds below 1.5 count as normal speed and show the "x1.0" child.
		bool is1Speed = (BattleManager.PreserveDefaultGameSpeed < 1.5f) ? true : false;
		m_PlaySpeedOn1.SafeActive(is1Speed);
	}

	public void ReceiveLinkPrefab(LinkPrefab.SendParam param)
	{
		// The auto toggle is recognised by name and the turn button by its component; any other
		// part is ignored.
		if (param.gmo.name == "BtnAuto")
		{
			m_AutoButton = param.gmo.GetComponent<UIToggle>();
			// The value is reset before the handler is added, so this reset does not reach
			// OnPressButton_AutoBattle.
			m_AutoButton.value = false;
			
			EventDelegate tmpEvent = new EventDelegate();
			tmpEvent.target = this;
			tmpEvent.methodName = "OnPressButton_AutoBattle";

			m_AutoButton.onChange.Add(tmpEvent);
			
			// ゲーム内テキスト:Autoとクライアント文字列の共有が難しいので直接いれる
			CMNUILabel[] textList = param.gmo.GetComponentsInChildren<CMNUILabel>();
			foreach (CMNUILabel text in textList)
			{
				if (text != null)
				{
					text.text = "Auto";
				}
			}


			// Auto is hidden in tutorial and multiplayer, like the play-speed button.
			m_AutoButton.gameObject.SetActive(!BattleData.isTutorial && !BattleData.multiPlay);
		}
		else if (param.gmo.GetComponent<BattleTurnButton>() != null)
		{
			m_BtnTurn = param.gmo.GetComponent<BattleTurnButton>();
			// The decide button starts closed, and that state is recorded for BackViewDecide.
			ViewDecide(false);
		}
	}

	public void ReceiveLinkPrefab_SpecialSkillButton(LinkPrefab.SendParam param)
	{
		m_SkillButton = param.gmo.GetComponent<BattleSpecialSkillButton>();
	}

	public void ReceiveLinkPrefab_Emblem(LinkPrefab.SendParam param)
	{
		// Number 0 is the left emblem and any other number the right.
		if (param.number == 0)
		{
			m_uiLeftEmblem = param.gmo.GetComponent<DWLoadTexture>();
		}
		else
		{
			m_uiRightEmblem = param.gmo.GetComponent<DWLoadTexture>();
		}
	}

	public void ReceiveLinkPrefab_Menu(LinkPrefab.SendParam param)
	{
		CMNUILabel[] textList = param.gmo.GetComponentsInChildren<CMNUILabel>();
		foreach (CMNUILabel text in textList)
		{
			if (text != null) 
			{
				// The text id depends on whether the stage has missions.
				text.text = TextData.GetText("Battle", BattleUiManager.existStageMission ? 20011 : 20010);	//! メニュー	
			}
		}
		m_RetireColor = param.gmo.transform.GetComponent<UIChangeColorTint>();

		if (m_RetireColor == null)
		{
			Debug.LogError("m_RetireColor == null");
		}
	}

	public void ReceiveLinkPrefab_Switch(LinkPrefab.SendParam param)
	{
		// The switch part is kept for later but hidden.
		m_Switch = param.gmo.GetComponent<UIChangeColorTint>();
		m_Switch.gameObject.SafeActive(false);//! 表示しない
	}



	/// <summary>
	/// With clear true the adapter is emptied first; then, when the adapter exists, four empty
	/// slots (no 0, num 0) are created, so drops from an earlier battle are gone.
	/// </summary>
	void CreateDropItemList(bool clear = false)
	{
		//! ドロップアイテムリストをセットする
		if (m_DropItemAdapter != null)
		{
			if (clear)
			{
				//! データの初期化
				m_DropItemAdapter.Clear();
			}

			int dataNum = MAX_DROP_NUM;
			if (0 < dataNum)
			{
				BattleDropItemListItem.Data[] dataList = new BattleDropItemListItem.Data[dataNum];

				for (int i = 0; i < dataNum; i++)
				{
					dataList[i].index = i;
					dataList[i].no = 0;
					dataList[i].num = 0;
				}

				m_DropItemAdapter.Create(dataList);
			}
		}
	}

	/// <summary>
	/// Scores go through their setters, so a score above the current one also plays the rise clip
	/// and effect; fighting spirit goes through the clamped setters.
	/// </summary>
	public void SetData(BattleEntryUserData user_left, BattleEntryUserData user_right, int score_left, int score_right, int turnNo, int fightingSpirit_left, int fightingSpirit_right, int _nextFightingSpirit, BattleDragDropItem leftDrag, BattleDragDropItem rightDrag, int pointMatch)
	{
		scoreLeft = score_left;		//! スコアを即セットし演出でゲージ変化
		scoreRight = score_right;	//! スコアを即セットし演出でゲージ変化

		//! 闘魂の増加を更新
		fightingSpiritLeft = fightingSpirit_left;
		fightingSpiritRight = fightingSpirit_right;
		//! 次ターンの闘魂増やし
		nextFightingSpirit = _nextFightingSpirit;
		
		// ドラッグ処理群もいれる
		if (m_uiRightDragTarget != null && m_uiRightDragTarget.targetItem != null) {
			m_uiRightDragTarget.targetItem = rightDrag;
		}

		
		//! ドラッグ処理設定
		if (leftDrag != null)
		{
			// Each drag item gets its side's move and release callbacks.
			leftDrag.SetData(OnDragDropMove_Left, OnDragDropRelease_Left);
		}
		if (rightDrag != null)
		{
			rightDrag.SetData(OnDragDropMove_Right, OnDragDropRelease_Right);
		}

		//! 一度ドラッグ位置を中心の闘魂位置に戻しておく
		if (leftDrag != null)
		{
			// Drag items go back onto their gauge and all their children are hidden.
			leftDrag.transform.position = m_objLeftFightingSpirit.transform.position;
			foreach (Transform go in leftDrag.transform)
			{
				go.gameObject.SetActive(false);
			}
		}
		if (rightDrag != null)
		{
			rightDrag.transform.position = m_objRightFightingSpirit.transform.position;
			foreach (Transform go in rightDrag.transform)
			{
				go.gameObject.SetActive(false);
			}
		}

		// Reused for both sides; each side changes its emblem only when both the loader and the
		// emblem data exist.
		Cosmicball.EmblemData userEmblem = null;

		if (user_left != null) {			
			#region - セットされたユーザーデータから表示内容を更新 -
			m_LabelLeftClubName.SafeText(user_left.user_name);
			userEmblem = user_left.emblem;
			if (m_uiLeftEmblem != null && userEmblem != null)
			{
				// The emblem is layered from four texture paths: the base resource and then the
				// three emblem resources, in that order.
				m_uiLeftEmblem.ChangeTexture(new string[] {
					AppUtil.GetPathEmblemTexture(userEmblem.resource),
					AppUtil.GetPathEmblemTexture(userEmblem.emblem_resource1),
					AppUtil.GetPathEmblemTexture(userEmblem.emblem_resource2),
					AppUtil.GetPathEmblemTexture(userEmblem.emblem_resource3)
				});
			}
			#endregion
		}
		
		if (user_right != null) {
			#region - Restore right s clubname -
			//! clubname
			m_LabelRightClubName.SafeText( user_right.user_name );
			#endregion
			userEmblem = user_right.emblem;
			if (m_uiRightEmblem != null && userEmblem != null)
			{
				m_uiRightEmblem.ChangeTexture(new string[] {
					AppUtil.GetPathEmblemTexture(userEmblem.resource),
					AppUtil.GetPathEmblemTexture(userEmblem.emblem_resource1),
					AppUtil.GetPathEmblemTexture(userEmblem.emblem_resource2),
					AppUtil.GetPathEmblemTexture(userEmblem.emblem_resource3)
				});
			}
		}
		
		//! ターン数セット
		SetTurn(turnNo);
		
		//! 何点先勝負か（設定によって変動される）
		m_uiPointMatch.SafeText(pointMatch.ToString());

		//! タイマー非表示
		m_RestTime.gameObject.SafeActive(false);

		// The recording indicator is decided per battle here.
		m_objRec.SafeActive(LobiManager.GetRecEnable()
		                    && !BattleScene.ComebackBattle);

		//! ドロップアイテムリストを生成
		CreateDropItemList(true);
	}

	/// <summary>
	/// スコアを変更する
	/// </summary>
	public void SetScore(int score_left, int score_right)
	{
		// Both values go through the score setters, with their clips, effects and result records.
		scoreLeft = score_left;
		scoreRight = score_right;
	}
	/// <summary> ボールを持っている側を表示する </summary>
	/// <param name="leftBallEnable"></param>
	public void SetBall(bool leftBallEnable)
	{
		// Exactly one of the two ball markers is shown.
		if (leftBallEnable)
		{
			m_uiLeftBall.gameObject.SafeActive(true);
			m_uiRightBall.gameObject.SafeActive(false);
		}
		else
		{
			m_uiLeftBall.gameObject.SafeActive(false);
			m_uiRightBall.gameObject.SafeActive(true);
		}
	}

	/// <summary> ターンセット </summary>
	/// <param name="turnNo"> ターン数 </param>
	public void SetTurn(int turnNo)
	{
		// The turn is clamped to 1 through GAME_SETTLEMENT_TURN: 0 or a negative shows as 1 and a
		// larger value as the limit, and the text reads the turn word, two spaces, then "n/limit".
		if (turnNo <= 0)
		{
			turnNo = 1;
		}
		if (BattleConst.GAME_SETTLEMENT_TURN < turnNo)
		{
			turnNo = BattleConst.GAME_SETTLEMENT_TURN;
		}

		//! ターン数表示
		m_uiTurn.SafeText(TextData.GetText("Battle", 20020) //! ターン
			+ "  " + turnNo.ToString() + "/" + BattleConst.GAME_SETTLEMENT_TURN.ToString());
	}

	public void SetDecideButtonCollider(bool _active)
	{
		m_BtnTurn.SetDecideButtonCollider(_active);
	}

	/// <summary>
	/// ボールの炎の大きさの変更を行う
	/// </summary>
	public void SetFireAction(int no)
	{
	}


	/// <summary>
	/// ドロップアイテムを追加する
	/// </summary>
	/// <param name="no"></param>
	public void AddDropItem(int no)
	{
		// Walks the slots in order: an earlier slot holding the same number counts up, otherwise
		// the first empty slot takes the item; with slots (5,1),(0,0), adding 7 gives (7,1) in
		// slot 1 and adding 5 gives (5,2); when all four slots hold other numbers, the drop is not
		// recorded.
		for (int i = 0; i < m_DropItemAdapter.ItemCount; i++)
		{
			// Each slot is copied out, edited and written back through the adapter's indexer.
			BattleDropItemListItem.Data data = (BattleDropItemListItem.Data)m_DropItemAdapter[i];
			if (data.num == 0)
			{
				data.no = no;
				data.num++;
				m_DropItemAdapter[i] = data;
				break;
			}
			else if (no == data.no)
			{
				data.num++;
				m_DropItemAdapter[i] = data;
				break;
			}
		}
	}


	/// <summary> 
	/// フィールド効果切り替えボタンを表示
	/// 
	/// フィールド効果切り替えボタンの表示ON/OFFを切り替える
	/// </summary>
	/// <param name="enable"> trueならON、falseならOFF </param>
	public void EnableSwitch(bool enable)
	{
	}

	/// <summary>
	/// リタイアボタンの有効/無効を切り替える
	/// </summary>
	public void EnableRetire(bool enable)
	{
		// Needs a BoxCollider on the menu part; disabling applies tint 0 and enabling restores the
		// default tint.
		BoxCollider boxCollider = m_RetireColor.GetComponent<BoxCollider>();
		boxCollider.enabled = enable;

		if (enable) {
			m_RetireColor.ChangeColorDefault();
		}else{
			m_RetireColor.ChangeColor(0);
		}
	}

	public void EnableCosmoDragItem(bool enable)
	{
		enable = false;
	}

	/// <summary>
	/// 所与の数値を所与の時間後に闘魂の増分値に代入する
	/// </summary>
	/// <param name="_value">増分値</param>
	/// <param name="_delaySec">待つ時間(秒)</param>
	public IEnumerator PreserveNextChangeFightingSpirit(int _value, float _delaySec)
	{
		// With no positive delay the value is set as soon as StartCoroutine starts the coroutine,
		// without waiting a frame.
		if (0.0f < _delaySec)
		{
			yield return new WaitForSeconds(_delaySec / BattleManager.DefaultGameSpeed);
		}
		this.nextFightingSpirit = _value;

		yield break;	//! 明示的に終了しておく
	}

	/// <summary>
	/// 予約式に闘魂UIを変更する
	/// </summary>
	/// <param name="_value">弄る値</param>
	/// <param name="_delaySec">待つ時間(秒)</param>
	/// <param name="_type">増分か設定か</param>
	public IEnumerator PreserveChargeFightingSpirit(int _value, int _nextValue, float _delaySec, float _nextDelaySec, Battle.CosmoChangeType _type)
	{
		// A NORMAL_ADD of at least ADD_VALUE is shown in 100-point steps; smaller additions and
		// the other change types apply after a single delay.
		if(_type == Battle.CosmoChangeType.NORMAL_ADD){
			int addValue = ADD_VALUE;
			// Values before this addition, used as the base of each step's shown value.
			int[] cosmoList = new int[2]{fightingSpiritLeft,fightingSpiritRight};
			//! 次ターンでの増加値の設定を更新する
			StartCoroutine(PreserveNextChangeFightingSpirit(_nextValue,_nextDelaySec));
			//! 増加値が減っていた場合は1回で終わらせる
			if(addValue >  _value){
				StartCoroutine(PreserveChangeFightingSpirit(0, _value, _delaySec, _type));
				StartCoroutine(PreserveChangeFightingSpirit(1, _value, _delaySec, _type));
			}else{
				//! 速攻で後の処理を終わらせる
				for(int i = 0; i < 2; ++i){
					// Delay -1 applies the whole addition to both true values at once without
					// raising the refresh flag, so Update does not jump the gauges and the steps
					// below move the shown values instead.
					StartCoroutine(PreserveChangeFightingSpirit(i, _value, -1, _type));
				}
				// Steps run 100, 200 and so on up to _value: for 250 added to 300, each team shows
				// 400 then 500, and the last step (200 + 100 > 250) plays the next animation; each
				// shown value is clamped to the team's range.
				while(addValue <= _value){ 
					for(int i = 0; i< 2; ++i){
						
						StartCoroutine(CreateChargeEffect(i,addValue,_nextValue, _delaySec,_nextDelaySec, _type,addValue + ADD_VALUE >  _value ? true : false,Mathf.Clamp(cosmoList[i] + addValue,BattleConst.FS_POINT_MIN * 100,BattleConst.FS_POINT_MAX[i] * 100)));
					}
					// Waits m_nextAddTime of game time between steps.
					yield return new WaitForSeconds(m_nextAddTime / BattleManager.DefaultGameSpeed);
					
					addValue += ADD_VALUE;
				}
			}
		}else{
			// Both teams change after _delaySec, and the next-turn value after _nextDelaySec.
			StartCoroutine(PreserveChangeFightingSpirit(0, _value, _delaySec, _type));
			StartCoroutine(PreserveChangeFightingSpirit(1, _value, _delaySec, _type));
			StartCoroutine(PreserveNextChangeFightingSpirit(_nextValue, _nextDelaySec));
		}
	}
	
	IEnumerator CreateChargeEffect(int _teamKey,int _value,int _nextValue, float _delaySec, float _nextDelaySec, Battle.CosmoChangeType _type,bool animEnable ,int showCosmoValue){
		// The effect plays on the team's gauge.
		Transform effectTf = (_teamKey == 0) ? m_objLeftFightingSpirit.transform : m_objRightFightingSpirit.transform;
		ParticleEffectManager.EffectData eff = BattleManager.Instance.PlayEffect("ef_btl_CosmoGaugeStart", effectTf);
		//! 雷っぽいのが終了するまで待つ
		if(eff != null){
			// Polls once per frame until the start effect's animation ends.
			while(eff.gameObject.animation.isPlaying){
				yield return 1;
			}
			
			//! 上限に達した時は専用のエフェクトを出す
			string effectName = ((_teamKey == 0 ? fightingSpiritLeftShow : fightingSpiritRightShow) < BattleConst.FS_POINT_MAX[_teamKey] * 100 && BattleConst.FS_POINT_MAX[_teamKey] * 100 <= showCosmoValue) ? "ef_btl_GaugeMax01" : "ef_btl_CosmoGaugeEnd";
			BattleManager.Instance.PlayEffect(effectName,effectTf);
			
			//! ここで表示値を更新して終わらせる
			if(_teamKey == 0){
				// The left side updates only when BattleInput.needToUpdateCosmoUi is set; the
				// right side always updates.
				if(BattleInput.needToUpdateCosmoUi){
					fightingSpiritLeftShow = showCosmoValue;
					m_uiLeftFightingSpiritValue.SafeText((showCosmoValue / 100).ToString());	
				}
			}else{
				fightingSpiritRightShow = showCosmoValue;
				m_uiRightFightingSpiritValue.SafeText((showCosmoValue / 100).ToString());	
			}
		} 
		
		if (0.0f < _delaySec)
		{
			yield return new WaitForSeconds(_delaySec / BattleManager.DefaultGameSpeed);
		}
		//! 増分値があったらアニメーションを再生する
		if(animEnable){
			this.m_objNextFightingSpirit.animation.Play();
		}
	}
	
	/// <summary>
	/// 予約式に闘魂UIを変更する
	/// </summary>
	/// <param name="_value">弄る値</param>
	/// <param name="_delaySec">待つ時間(秒)</param>
	/// <param name="_type">増分か設定か</param>
	public IEnumerator PreserveChangeFightingSpirit(int _teamKey, int _value, float _delaySec, Battle.CosmoChangeType _type)
	{
		// The true value changes as soon as the coroutine starts, before any wait; NORMAL types go
		// through the clamped properties, while LIMIT_OVER types write the fields and can leave
		// the cap range.
		if (_teamKey == 0)
		{
			switch (_type)
			{
				case Battle.CosmoChangeType.NORMAL_ADD:
					this.fightingSpiritLeft += _value;
					break;
				case Battle.CosmoChangeType.NORMAL_SET:
					this.fightingSpiritLeft = _value;
					break;

				case Battle.CosmoChangeType.LIMIT_OVER_ADD:
					m_FightingSpiritLeft += _value;
					break;
				case Battle.CosmoChangeType.LIMIT_OVER_SET:
					m_FightingSpiritLeft = _value;
					break;
			}
		}

		// Team keys other than 0 and 1 change nothing.
		if (_teamKey == 1)
		{
			switch (_type)
			{
				case Battle.CosmoChangeType.NORMAL_ADD:
					this.fightingSpiritRight += _value;
					break;
				case Battle.CosmoChangeType.NORMAL_SET:
					this.fightingSpiritRight = _value;
					break;

				case Battle.CosmoChangeType.LIMIT_OVER_ADD:
					m_FightingSpiritRight += _value;
					break;
				case Battle.CosmoChangeType.LIMIT_OVER_SET:
					m_FightingSpiritRight = _value;
					break;
			}
		}
		if (_delaySec < 0)
		{
			yield break;	// 待ち時間が負の場合はUIの更新を行わない
		}
		if (0.0f < _delaySec)
		{
			yield return new WaitForSeconds(_delaySec / BattleManager.DefaultGameSpeed);
		}
		// The array may not exist yet if this runs before Start; it is then created with both
		// flags down.
		if (m_UpdateCosmoUiValue == null)
		{
			m_UpdateCosmoUiValue = new bool[2];
		}
		// Raising the flag lets the next Update move the gauge to the true value.
		m_UpdateCosmoUiValue[_teamKey] = true;

		yield break;	//! 明示的に終了しておく
	}

	//! 決定ボタンの表示を切り替える
	public void ViewDecide(bool enable, bool recEnable = true)
	{
		// With recEnable false the button is shown or hidden without changing the state that
		// BackViewDecide restores.
		if (recEnable)
		{
			this.m_DecideEnable = enable;
		}
		//! ボタンの更新処理.
		if (enable)
		{
			// The turn button's type follows the current phase; in other phases it keeps its
			// previous type.
			if (BattlePhase.NowPhase == BattlePhase.Type.ATK_OPERATION) {
				m_BtnTurn.Change(BattleTurnButton.Turn.Attack);
			} else if (BattlePhase.NowPhase == BattlePhase.Type.DEF_OPERATION) {
				m_BtnTurn.Change(BattleTurnButton.Turn.Defense);
			}
			m_BtnTurn.ResetAnimation();
			m_BtnTurn.SetDecideButtonCollider(true);
			m_BtnTurn.Open();
		}
		else
		{
			m_BtnTurn.ResetAnimation();
			m_BtnTurn.Close();
			m_BtnTurn.SetDecideButtonCollider(false);
		}

		//! スキルボタンの表示を更新する
		if (m_SkillButton != null)
		{
			// In the attack phase the skill button follows enable; in other phases it is only ever
			// hidden here.
			if (BattlePhase.NowPhase == BattlePhase.Type.ATK_OPERATION || !enable)
			{
				m_SkillButton.UpdateDisplay(enable);
			}
		}

		if(enable && m_uiGridButton != null){
			//! 表示状態が正しい感じで表示されないので強制にオフにしてオンにして描画を更新する
			if (m_SkillButton != null && BattlePhase.NowPhase == BattlePhase.Type.DEF_OPERATION)
			{
				// Toggling the skill button around Reposition forces the grid layout to refresh in
				// the defense phase.
				m_SkillButton.gameObject.SafeActive(false);
				m_uiGridButton.Reposition();
				m_SkillButton.gameObject.SafeActive(true);
			}else{
				m_uiGridButton.Reposition();
			}
		}
	}

	/// <summary>
	/// 表示状態を戻すために状態を取得して再度描画だね.
	/// </summary>
	public void BackViewDecide()
	{
		// Reapplies whatever ViewDecide last recorded.
		ViewDecide(m_DecideEnable);
	}

	void OnDragDropMove_Left(BattleDragDropItem item)
	{
	}
	void OnDragDropMove_Right(BattleDragDropItem item)
	{
	}

	void OnDragDropRelease_Left(BattleDragDropItem item)
	{
	}
	void OnDragDropRelease_Right(BattleDragDropItem item)
	{
	}

	/// <summary>
	/// 両側のキャラクター達が持つ闘魂エフェクトを全て消す
	/// </summary>
	public void ClearFightingSpirit()
	{
		ClearFightingSpiritLeft();
		ClearFightingSpiritRight();
	}

	public void ClearFightingSpiritLeft()
	{
		if (m_LeftDragList == null)
		{
			return;
		}

		foreach (BattleMainGadgetController.DragFightingSpiritData data in m_LeftDragList)
		{
			// Every effect is closed before the list is emptied.
			data.effect.Close();
		}

		m_LeftDragList.Clear();
	}

	/// <summary>
	/// 所与のユニットの持っている闘魂エフェクトを消す
	/// </summary>
	/// <param name="unit"></param>
	public void ClearFightingSpirit(BattleUnit unit)
	{
		// Closes matching effects in both lists but keeps their entries; the side-wide clears
		// remove them.
		if (m_LeftDragList != null)
		{
			foreach (BattleMainGadgetController.DragFightingSpiritData data in m_LeftDragList)
			{
				if (data.unit == unit)
				{
					data.effect.Close();
				}
			}
	
		}
		if (m_RightDragList != null)
		{
			foreach (BattleMainGadgetController.DragFightingSpiritData data in m_RightDragList)
			{
				if (data.unit == unit)
				{
					data.effect.Close();
				}
			}
		}
	}

	/// <summary>
	/// 右側のキャラクター達が掲げている闘魂エフェクトを全て消す
	/// </summary>
	public void ClearFightingSpiritRight()
	{
		if (m_RightDragList == null)
		{
			return;
		}

		foreach (BattleMainGadgetController.DragFightingSpiritData data in m_RightDragList)
		{
			data.effect.Close();
		}

		m_RightDragList.Clear();
	}

	/// <summary>
	/// フィールド効果の番号を全部一気に変えるボタンの処理
	/// </summary>
	public void SwitchFieldEffectNumber(bool fieldEffectEnable)
	{
		if (fieldEffectEnable)
		{
			// Only false is expected here; true is logged.
			BattleDebug.LogError("SwitchFieldEffectNumberが,引数trueで呼ばれました");
		}
	}


	/// <summary>
	/// フィールド効果の番号を表示する
	/// </summary>
	/// <param name="fieldEffectEnable"></param>
	public void ViewFieldEffectNumber(bool fieldEffectEnable)
	{
		// Applies the same setting to both teams.
		for (int i = 0; i < 2; i++)
		{
			ViewFieldEffectNumber(i, fieldEffectEnable);
		}
	}


	void ViewFieldEffectNumber(int team_key, bool fieldEffectEnable)
	{
	}

	/// <summary>
	/// 所与のパネルに数字を表示する
	/// </summary>
	/// <param name="team_key">チームキー</param>
	/// <param name="panel_no">見たいパネルのもの</param>
	/// <param name="value">表示してほしい数</param>
	/// <param name="type">"P"か"PP"かどちらか</param>
	public void SetPanelStatusRestTurnNum(int team_key, int panel_no, int value, Battle.PstTurnDisplayType type)
	{
		// Does nothing until Start has built the labels; panel_no is 1-based, values below 1 hide
		// the label, and otherwise it shows the number, so panel 3 with value 2 shows "2" on label
		// [team, 2].
		if (m_CFList == null)
		{
			return;
		}
		if (value < 1)
		{
			m_CFList [team_key, panel_no - 1].gameObject.SafeActive (false);
		}
		else
		{
			m_CFList [team_key, panel_no - 1].gameObject.SafeActive (true);
			m_CFList [team_key , panel_no - 1].SafeText (value.ToString () );
			
		}
	}

	/// <summary>
	/// 録画オブジェクトを参照できなくする(録画終了時に呼び出し)
	/// </summary>
	public void DisableRecObject()
	{
		m_objRec.SafeActive(false);
	}

	public void OnPressButton_Left()
	{
	}

	/// <summary>
	/// タッチ解放時
	/// フィールド効果を隠す,OKボタンを押せるようにする
	/// </summary>
	public void OnReleaseButton_Left()
	{
		// On release the damage preview is reset, help closes and the decide button returns to its
		// recorded state.
		BattleUiManager.ChangeTotalDamageHpGadge(0);
		BattleUiManager.CloseHelpText();
		BackViewDecide();
	}

	/// <summary>
	/// 説明文を表示する
	/// </summary>
	public void OnPressButton_Right()
	{
		//! 説明文の表示
		BattleUiManager.OpenHelpText(
			new string[]{
				TextData.GetText("Battle", 21200),
				TextData.GetText("Battle", 21201),
				},
			0f,
			false
		);
	}

	/// <summary>
	/// 説明文を閉じる
	/// </summary>
	public void OnReleaseButton_Right()
	{
		BattleUiManager.CloseHelpText();
	}

	/// <summary>
	/// 長押しは処理なし
	/// </summary>
	public void OnLongPressButton_Left()
	{
	}


	/// <summary>
	/// 右側のキャラクター達が持つ闘魂を回収してゲージに戻す
	/// </summary>
	public void OnLongPressButton_Right()
	{
		// Effects are cleared first; then each of the six right-side units not removed hands its
		// injected amount back to the right gauge through GetAndResetInjectFightingSpirit and the
		// clamped property.
		ClearFightingSpiritRight();

		for (int i = 0; i < 6; ++i)
		{
			BattleUnit unit = BattleManager.GetUnit(1, i);
			if (!unit.removed)
			{
				fightingSpiritRight += unit.GetAndResetInjectFightingSpirit();
			}
		}
	}


	public void OnClickButton_SwitchFieldEffect()
	{
		SwitchFieldEffectNumber(!m_SwitchEnable);
	}

	public void OnPressButton_Switch()
	{
		this.SwitchFieldEffectNumber(true);
		// The press hides the turn button and marks itself so the release knows to restore it.
		m_BtnTurn.gameObject.SafeActive(false);//! ターン切り替えボタンを消す
		m_SwitchTurnEnable = true;
	}

	public void OnReleaseButton_Switch()
	{
		// The turn button comes back only after a marked press, and the mark is then cleared.
		if (m_SwitchTurnEnable)
		{
			this.SwitchFieldEffectNumber(false);
			m_BtnTurn.gameObject.SafeActive(true);
		}
		m_SwitchTurnEnable = false;
	}

	public void OnPressButton_PlaySpeed()
	{
		// Switches the preserved speed, then refreshes the button to match.
		BattleManager.PreserveSwitchDefaultGameSpeed();
		UpdateGameSpeedButtonDisplay();
	}

	/// <summary>
	/// 早回しの表示をBattleManager.PreserveDefaultGameSpeedを見て更新する
	/// </summary>
	public void UpdateGameSpeedButtonDisplay()
	{
		//! BattleManager.PreserveDefaultGameSpeed見て表示を更新する
		float preserveSpeed = BattleManager.PreserveDefaultGameSpeed;

		//! 旧表示
		bool is1Speed = (preserveSpeed < 1.5f) ? true : false;

		m_PlaySpeedOn1.SafeActive(is1Speed);

		//! 文字列を更新する
		string preSpaceString = preserveSpeed < 1.5f ? ">  " : ">> "; //! 等幅非対応フォントなので空白で揃える
		// The label is ">  " below 1.5 and ">> " otherwise, followed by the speed with one
		// decimal: 1.0 gives ">  1.0" and 2.0 gives ">> 2.0".
		m_PlaySpeedLabel.SafeText(preSpaceString + preserveSpeed.ToString("F1"));
	}

	/// <summary>
	/// チェックをオンにした時のイベント
	/// </summary>
	public void OnPressButton_AutoBattle()
	{
		// Passes the toggle's new state on.
		BattleUiManager.SwitchAutoBattleInfo(m_AutoButton.value);
	}

	/// <summary>
	/// スキル発動ボタン押下時
	/// </summary>
	public void OnClickButton_SpecialSkill()
	{
		if (m_SkillButton != null)
		{
			m_SkillButton.CosmoInjectSwitch();
		}
	}

	/// <summary>
	/// スキルボタンの状態を切り替える
	/// </summary>
	/// <param name="_skillButtonStatus"></param>
	public void SetSkillButtonStatus(int _skillButtonStatus)
	{
		if (m_SkillButton != null)
		{
			m_SkillButton.SetSkillButtonStatus(_skillButtonStatus);
		}
	}

	public void OnClickButton_OK()
	{
		BattleUiManager.CloseHelpText();

		//! 全てのプレイヤーがコマンドを設定しているか
		ViewDecide(!BattleManager.SetCompleteInputCommand());
	}
	

	/// <summary> ユニットの移動が終わるのを待ってから決定ボタンの表示を更新する </summary>
	IEnumerator DecideButtonCoroutine()
	{
		// Goes unit by unit, both teams and six units each, polling once per frame until the unit
		// is removed or stops moving, then updates the decide button as OnClickButton_OK does.
		BattleUnit[] unitList = null;
		for (int i = 0; i < 2; i++)
		{
			unitList = BattleManager.GetUnitList(i);
			for (int j = 0; j < 6; j++)
			{
				while (!unitList[j].removed && unitList[j].M_IsMoving)
				{
					yield return null;
				}
			}
		}

		ViewDecide(!BattleManager.SetCompleteInputCommand());

		yield break;
	}
	
	public void OnClickButton_Menu()
	{
		BattleUiManager.CreateMenuDialog();
	}

	public AppDialog OpenDialogM2(AppDialog dialog, string title, string mess1, string mess2 = "", string messNotice = "", Action<int> func = null)
	{
		return dialog;
	}

	public AppDialog OpenDialogM(AppDialog dialog, string title, string mess1, string mess2 = "", string messNotice = "", string messButton = "", Action<int> func = null)
	{
		return dialog;
	}


	#region SPECIAL SKILL

	/// <summary>
	/// 注入されている闘魂をゲージに戻す
	/// </summary>
	public void CollectInjectedCosmo()
	{
		// 左エリアエフェクトを削除
		ClearFightingSpiritLeft();

		//! 送球ゲージを消すanimation
		BattleUiManager.UpdateCosmoInjectStateList(0);

		BattleUnit unit = null;
		for (int i = 0; i < 6; i++)
		{
			// Only the first left-side unit with a positive injected amount is returned; the
			// others keep theirs.
			unit = BattleManager.GetUnit(0, i);
			if (unit.removed)
			{
				continue;
			}

			// 左に投げるのは	一体のみ
			if (unit.injectFightingSpirit <= 0)
			{
				continue;
			}

			// 左に飛ばす！				
			this.ReturnCosmo(unit);
			break;

		}

	}

	/// <summary>
	/// 闘魂を持っている人数分飛ばして移動していたら消える処理
	/// </summary>
	/// <param name="unit"></param>
	public void ReturnCosmo(BattleUnit unit)
	{
		// Nothing is returned when the amount is zero or negative.
		if (unit.injectFightingSpirit <= 0)
		{
			return;
		}

		BattleUiManager.SetSpSkill(false);
		// 投げ出すポイントの列挙
		Vector3[] ptList = new Vector3[3]{
			BattleUiManager.uiCamera.ScreenToWorldPoint(BattleCameraManager.unitCamera.WorldToScreenPoint(unit.unitVertical.position)),
			Vector3.zero,
			GetFightingSpiritGaugePosition(unit.M_TeamKey)
		};

		//! 飛ばすポイントの数
		int flyCount = unit.injectFightingSpirit / 100;

		float flySecBase = 0.45f;							//! 何秒でゲージに戻るか
		float tmpDelaySec = 0.0f;							//! 飛ばす際のずらす秒数
		float tmpRadian = 0.0f;

		// ホームパネルに応じて飛ばす方向をずらす
		float addRadian = GetFlyCosmoAddRadian(unit.M_HomePanel) ;

		// One flight per whole 100 injected: 350 gives three flights, 120 degrees apart on a 1.25
		// circle around the unit's point and turned by the home-panel offset; all start together,
		// since tmpDelaySec stays 0, and take flySecBase.
		for (int i = 0; i < flyCount; ++i)
		{
			tmpRadian = 2 * Mathf.PI * i / flyCount + addRadian;
			ptList[1] = ptList[0] + new Vector3(Mathf.Cos(tmpRadian), Mathf.Sin(tmpRadian), 0) * 1.25f;

			// 飛ばす
			StartCoroutine(ElveVia.CMNBehaviour<BattleUiManager>.Instance.FightingSpiritsPtFly(ptList, flySecBase - tmpDelaySec, tmpDelaySec, "ef_btl_toucon01"));
		}

		// The gauge update below reads the injected amount before the reset clears it, so the full
		// amount, including any part under 100, goes back; its display is held for flySecBase so
		// the gauge moves as the points land.
		BattleBallSequence.ClearEffect();

		//! 「ポイントが飛んでいる時間」を作る
		StartCoroutine(PreserveUpdateCosmoUiValue(unit.M_TeamKey, unit.injectFightingSpirit, flySecBase));

		//! 返し終わったらinjectFightingSpiritを0にする
		unit.GetAndResetInjectFightingSpirit();

		// The side-wide clear for the unit's team closes and removes all of that side's held
		// effects.
		if (unit.M_TeamKey == 0)
		{
			ClearFightingSpiritLeft();
		}
		else
		{
			ClearFightingSpiritRight();
		}
	}

	/// <summary>
	/// 回転値
	/// </summary>
	/// <param name="homePanelNo"></param>
	/// <returns></returns>
	float GetFlyCosmoAddRadian(int 	homePanelNo)
	{
		// Home panel 11 turns the spread by -90 degrees, panels 12 and 13 by +90, and any other
		// panel not at all.
		switch (homePanelNo)
		{
			case	11	:	return -Mathf.PI	*	0.5f;
			case	12	:	return Mathf.PI		*	0.5f;
			case	13	:	return Mathf.PI		*	0.5f;
			default		:	return 0.0f;
		}
	}
	/// <summary>
	/// 闘魂をユニットへ飛ばしてスペシャルスキルを発動する
	/// </summary>
	/// <param name="unit"></param>
	/// <returns></returns>
	public IEnumerator InjectSpecialCosmo(BattleUnit unit)
	{

		// A null unit ends the coroutine without any effect.
		if (unit == null)
		{
			yield break;
		}

		// 投げ出すポイントの列挙
		Vector3[] ptList = new Vector3[3]{
			GetFightingSpiritGaugePosition(unit.M_TeamKey),
			Vector3.zero,
			BattleUiManager.uiCamera.ScreenToWorldPoint(BattleCameraManager.unitCamera.WorldToScreenPoint(unit.unitVertical.position))
		};

		// Same spread as ReturnCosmo, but the flights run from the gauge to the unit and circle
		// around the unit's point.
		int flyCount = unit.injectFightingSpirit / 100;

		float flySecBase = 0.40f;							// 何秒でカットインが始まるか
		float tmpDelaySec = 0.0f;							//! 飛ばす際のずらす秒数
		float tmpRadian = 0.0f;
		float addRadian = GetFlyCosmoAddRadian(unit.M_HomePanel);
		for (int i = 0; i < flyCount; ++i)
		{


			tmpRadian = 2 * Mathf.PI * i / flyCount + addRadian;
			ptList[1] = ptList[2] + new Vector3(Mathf.Cos(tmpRadian), Mathf.Sin(tmpRadian), 0) * 1.25f;

			// 飛ばす
			StartCoroutine(ElveVia.CMNBehaviour<BattleUiManager>.Instance.FightingSpiritsPtFly(ptList, flySecBase - tmpDelaySec, tmpDelaySec, "ef_btl_toucon01"));
		}

		//! 飛んでいる演出を入れる
		if (cosmoIsFlying)
		{
			BattleDebug.LogError("this.cosmoIsFlying");
		}
		// cosmoIsFlying is held for flySecBase of game time, and each change also updates the
		// skill button's colliders.
		cosmoIsFlying = true;

		yield return new WaitForSeconds(flySecBase / BattleManager.DefaultGameSpeed);	// 丁度くらい


		// 飛んでいる演出が終わる
		cosmoIsFlying = false;


		// とりあえず音
		ElveVia.SEPlayer.PlayOneShot("se_032_battle_skillinput");

		// カメラ振動
		BattleCameraManager.VibrationStart(0.02f, 0.7f);

		// After the flight: sound, camera shake, ball effect, special-shot target, the unit's
		// motion and the cut-in, in that order; the gauge value itself is not changed here.
		BattleBallSequence.PlayCosmoInjectEffect();//ボールの持ちエフェクトを前に持っていく的なの

		BattleInput.SetSpecialShotTarget();

		unit.SetOneShotMotion(Battle.UnitState.Doping);

		BattleUiManager.SpecialSkillCutIn(unit);

		//! スペシャルスキルボタンを押せないようにしなければ
		BattleUiManager.SetSpSkill(true);

		//! チュートリアルの魔術直後の表示を入れる
		if (BattleData.isTutorial)
		{
			// Tutorial attack UI moves on to its injected stage.
			TutorialBattle.UpdateAttackUi(Battle.TutorialAttackUiDisplay.INJECTED);
		}
	}


	/// <summary>
	/// 闘魂が飛んでいるかのフラグ
	/// </summary>
	public bool cosmoIsFlying
	{
		get { return m_CosmoIsFlying; }
		private set 
		{
			m_CosmoIsFlying = value;
			// Every change calls the skill button, so m_SkillButton must be linked before any
			// flight starts.
			m_SkillButton.ColliderCheck(value);
		}
	}
	bool m_CosmoIsFlying = false;
	/// <summary>
	/// UI表示上の闘魂ポイントを更新する
	/// </summary>
	/// <param name="_teamKey"></param>
	/// <param name="_value"></param>
	/// <param name="_delaySec"></param>
	/// <returns></returns>
	IEnumerator PreserveUpdateCosmoUiValue(int _teamKey, int _value, float _delaySec)
	{
		// The gauge total changes at once through the clamped properties; an invalid key is logged
		// and nothing changes.
		switch (_teamKey)
		{
			case 0:
				fightingSpiritLeft += _value;
				break;
			case 1:
				fightingSpiritRight += _value;
				break;
			default:
				BattleDebug.LogError("無効なteamKey." + _teamKey);
				yield break;
		}

		if (cosmoIsFlying)
		{
			BattleDebug.LogError("this.cosmoIsFlying");
		}

		//! 一旦作る前に操作を封じておく
		m_UpdateCosmoUiValue[_teamKey] = false;

		// The team's flag is lowered just before this so Update keeps the old shown value during
		// the flight; m_UpdateCosmoUiValue must already exist.
		cosmoIsFlying = true;

		if (0.0f < _delaySec)
		{
			yield return new WaitForSeconds(_delaySec / BattleManager.DefaultGameSpeed);
		}

		//! ここでUI表示用の値を更新
		m_UpdateCosmoUiValue[_teamKey] = true;
		// After the wait the team's flag is raised again, so the gauge moves on the next Update.
		cosmoIsFlying = false;

		yield break;	//! 明示的にしておく
	}

	#endregion      //SPECIAL SKILL
}
