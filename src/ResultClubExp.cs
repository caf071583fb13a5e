/*
 * Animates a club experience gauge from a starting level to a result level, one step per frame.
 * Start creates a parent object for level-up copies and must run before SetData and RunBar, which
 * use it. SetData loads the starting state and shows the reward and bonus texts. The caller then
 * sets runMode to EXP, so Update calls CheckExp once; CheckExp either starts RunBar with an
 * experience sound or goes straight to WAIT. RunBar fills the gauge, adds a level-up copy for each
 * level crossed and stops at the final rate, and SetBarLast jumps directly to that end state.
 */
using System;
using UnityEngine;
using Cosmicball;
using ElveVia;

/// <summary>
/// クラブ経験値 結果表示
/// </summary>
public class ResultClubExp : CMNBehaviour
{
	/// <summary>
	/// 実行モード
	/// </summary>
	public enum RUN_MODE : int
	{
		NONE = 0,
		EXP = 1,
		EXP_RUN = 2,
		WAIT = 99,
	}

	// **************************** 定数 宣言 ****************************
	private const float BAR_SPEED = 0.02f;

	// **************************** PRIVATE変数 宣言 ****************************
	[SerializeField]
	[DisplayName("次レベルまでの経験値テキスト")]
	private CMNUILabel m_uiStateNextExp;

	[DisplayName("レベルアップ")]
	[SerializeField]
	private GameObject m_objStateLevelUp;

	[DisplayName("レベル")]
	[SerializeField]
	private CMNUILabel m_uiLevel;

	[SerializeField]
	[DisplayName("マニー報酬")]
	private CMNUILabel m_uiReward;

	[DisplayName("ギフトボーナス")]
	[SerializeField]
	private CMNUILabel m_uiGiftBonus;

	[DisplayName("バー")]
	[SerializeField]
	private UISlider m_uiGauge;

	private Action m_ClickButtonFunction;
	private GameObject m_objParentLevelUp;
	private RUN_MODE m_RunMode;
	private LevelData m_Level;
	private ResultUserLevelData m_NextLevel;
	private int m_NowLevel;
	private int m_NowNextIndex;
	private int m_MaxNextIndex;
	private SoundObject m_SoundSeExpget;
	private float m_BarSpeed = BAR_SPEED;
	private Color m_DefaultLevelColor = new Color(1f, 1f, 1f, 1f);

	// **************************** プロパティ ****************************
	public RUN_MODE runMode
	{
		get { return m_RunMode; }
		set { m_RunMode = value; }
	}

	// **************************** 処理 ****************************
	public void Start()
	{
		// Spawned level-up copies are collected under this parent, so SetData can destroy all of
		// them when the view is reused; the parent shares the template's parent and scale.
		m_objParentLevelUp = new GameObject("ParentLevelUp");
		m_objParentLevelUp.transform.parent = m_objStateLevelUp.transform.parent;
		m_objParentLevelUp.transform.localPosition = Vector3.zero;
		m_objParentLevelUp.transform.localScale = m_objStateLevelUp.transform.localScale;
		if (m_uiLevel != null)
		{
			m_DefaultLevelColor = m_uiLevel.color;
		}
	}

	/// <summary>
	/// データ設定
	/// </summary>
	public void SetData(LevelData level, ResultUserLevelData nextLevel, int rewardNum, int bonus = 0)
	{
		m_objStateLevelUp.SetActive(false);
		m_NowLevel = 0;
		m_NowNextIndex = 0;
		m_MaxNextIndex = 0;
		m_BarSpeed = BAR_SPEED;

		UILabelExtension.SafeText(m_uiReward, rewardNum.ToString());
		if (bonus > 0)
		{
			UILabelExtension.SafeText(m_uiGiftBonus, CMNUtil.StrFormat(TextData.GetText("Result", 72300), new string[] { string.Format("{0:#,0}", bonus) }));
		}
		else
		{
			UILabelExtension.SafeText(m_uiGiftBonus, string.Empty);
		}

		if (m_objParentLevelUp != null)
		{
			foreach (Transform child in m_objParentLevelUp.transform)
			{
				UnityEngine.Object.Destroy(child.gameObject);
			}
		}

		// nextLevel is used here without a null check, so SetData needs a non-null value. This
		// holds the last index of the per-level process ranges, which RunBar clamps to.
		m_MaxNextIndex = nextLevel.process_exp_from.Length - 1;
		m_Level = level;
		m_NextLevel = nextLevel;
		if (m_Level != null)
		{
			m_NowLevel = level.level;
			SetLevelDisp(level.level, level.exp_to);
			// When exp_to is zero the bar is shown full, so GetExpRate is not called with that
			// value.
			m_uiGauge.value = level.exp_to == 0 ? 1f : GetExpRate(level);
			if (level.exp_to <= 0)
			{
				UILabelExtension.SafeText(m_uiStateNextExp, "0");
			}
			else
			{
				UILabelExtension.SafeText(m_uiStateNextExp, (level.exp_to - level.exp).ToString());
			}
		}
	}

	public void Update()
	{
		switch (m_RunMode)
		{
		case RUN_MODE.EXP:
			CheckExp();
			break;
		case RUN_MODE.EXP_RUN:
			RunBar();
			break;
		case RUN_MODE.WAIT:
		default:
			break;
		}
	}

	/// <summary>
	/// 経験値チェック
	/// </summary>
	private void CheckExp()
	{
		if (m_Level != null && m_NextLevel != null)
		{
			CMNDebug.Log(string.Format("{0:D}->{1:D}", m_Level.exp, m_NextLevel.exp));
			if (m_NextLevel.exp > m_Level.exp)
			{
				// The sound handle is kept so RunBar or SetBarLast can later stop it and destroy
				// its object.
				m_SoundSeExpget = SEPlayer.Play("se_002_expget", 1f, 1f, true);
				m_RunMode = RUN_MODE.EXP_RUN;
			}
			else
			{
				m_RunMode = RUN_MODE.WAIT;
			}
		}
		else
		{
			m_RunMode = RUN_MODE.WAIT;
		}
	}

	/// <summary>
	/// バー進行
	/// </summary>
	private void RunBar()
	{
		// A gauge left full by the previous frame's level-up restarts at zero for the next level.
		if (m_uiGauge.value >= 1f)
		{
			m_uiGauge.value = 0f;
		}

		// Below the target level, the remaining exp is range times (1 - gauge). For example, with
		// from 100, to 300 and gauge 0.25, it is 200 - 50 = 150.
		if (m_NowLevel < m_NextLevel.level)
		{
			m_uiGauge.value += m_BarSpeed;
			int expTo = m_NextLevel.process_exp_to[m_NowNextIndex];
			int expFrom = m_NextLevel.process_exp_from[m_NowNextIndex];
			int restExp = (int)(expTo - expFrom - (expTo - expFrom) * m_uiGauge.value);
			UILabelExtension.SafeText(m_uiStateNextExp, restExp.ToString());
			if (m_uiGauge.value >= 1f)
			{
				m_uiGauge.value = 1f;
				GameObject levelUp = CMNUtil.InstantiatePrefub(m_objStateLevelUp, "LevelUp", m_objParentLevelUp.transform);
				levelUp.transform.localScale = Vector3.one;
				levelUp.SetActive(true);
				m_NowLevel++;
				// The index stops at the last range, so any further levels reuse that range.
				if (m_NowNextIndex != m_MaxNextIndex)
				{
					m_NowNextIndex++;
				}
				SetLevelDisp(m_NowLevel, expTo);
				SEPlayer.PlayOneShot("se_003_levelup", 1f, 1f);
				// Speed rises by BAR_SPEED for every second level gained: 0.02 at first, 0.04
				// after two levels and 0.06 after four.
				if ((m_NowLevel - m_Level.level) % 2 == 0)
				{
					m_BarSpeed += BAR_SPEED;
				}
			}
		}
		else
		{
			// At the target level, an exp_to of zero or less ends the animation with a full bar
			// and "0" remaining.
			if (m_NextLevel.exp_to <= 0)
			{
				m_uiGauge.value = 1f;
				m_RunMode = RUN_MODE.WAIT;
				UILabelExtension.SafeText(m_uiStateNextExp, "0");
				if (m_SoundSeExpget != null)
				{
					m_SoundSeExpget.Stop();
					ObjectManager.Destroy(m_SoundSeExpget.gameObject);
				}
				return;
			}

			float rate = GetExpRate(m_NextLevel);
			m_uiGauge.value += m_BarSpeed;
			// The bar stops exactly at the target rate and the final remaining exp is shown. The
			// result of CheckLevelUp is not used here.
			if (m_uiGauge.value > rate)
			{
				m_uiGauge.value = rate;
				if (m_SoundSeExpget != null)
				{
					m_SoundSeExpget.Stop();
					ObjectManager.Destroy(m_SoundSeExpget.gameObject);
				}
				m_RunMode = RUN_MODE.WAIT;
				UILabelExtension.SafeText(m_uiStateNextExp, (m_NextLevel.exp_to - m_NextLevel.exp).ToString());
				CheckLevelUp();
				return;
			}

			// This covers the partial fill within the target level, using the range at the current
			// index.
			int expTo = m_NextLevel.process_exp_to[m_NowNextIndex];
			int expFrom = m_NextLevel.process_exp_from[m_NowNextIndex];
			int restExp = (int)(expTo - expFrom - (expTo - expFrom) * m_uiGauge.value);
			UILabelExtension.SafeText(m_uiStateNextExp, restExp.ToString());
		}
	}

	/// <summary>
	/// バーを最終状態にする
	/// </summary>
	public void SetBarLast()
	{
		// Hides the template and every spawned copy and stops the sound, leaving the same state
		// that RunBar reaches at its end.
		SetLevelDisp(m_NextLevel.level, m_NextLevel.exp_to);
		m_uiGauge.value = GetExpRate(m_NextLevel);
		m_objStateLevelUp.SetActive(false);
		m_objParentLevelUp.SetActive(false);
		if (m_NextLevel.exp_to <= 0)
		{
			m_uiGauge.value = 1f;
			UILabelExtension.SafeText(m_uiStateNextExp, "0");
		}
		else
		{
			m_uiGauge.value = GetExpRate(m_NextLevel);
			UILabelExtension.SafeText(m_uiStateNextExp, (m_NextLevel.exp_to - m_NextLevel.exp).ToString());
		}
		if (m_SoundSeExpget != null)
		{
			m_SoundSeExpget.Stop();
			ObjectManager.Destroy(m_SoundSeExpget.gameObject);
		}
		m_RunMode = RUN_MODE.WAIT;
		CheckLevelUp();
	}

	/// <summary>
	/// 経験値の割合取得
	/// </summary>
	private float GetExpRate(LevelData level)
	{
		// For example, exp 150, exp_from 100 and exp_to 300 give 50 / 200 = 0.25.
		return (float)(level.exp - level.exp_from) / (float)(level.exp_to - level.exp_from);
	}

	/// <summary>
	/// レベル表示設定
	/// </summary>
	private void SetLevelDisp(int level, int exp_next)
	{
		if (m_uiLevel == null)
		{
			return;
		}
		UILabelExtension.SafeText(m_uiLevel, level.ToString());
		m_uiLevel.color = m_DefaultLevelColor;
	}

	/// <summary>
	/// レベルアップしたか
	/// </summary>
	public bool CheckLevelUp()
	{
		// Returns false when SetData received no starting level data.
		return m_Level != null && m_NextLevel.level > m_Level.level;
	}
}
