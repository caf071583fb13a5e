/*
 * Keeps two HP gauges in step with target percentages and switches which UI group is shown.
 * SetBarValue sets a target and re-enables the component. Update then moves each bar's shown value
 * toward its target frame by frame, and disables the component once both bars reach their targets.
 * Bar 1's tint changes when it crosses 50. The open and close methods each show at most one of the
 * in-field, out-field and special-skill parents. SetData fills in the cost and frame sprites.
 */
using UnityEngine;

using ElveVia;
using Cosmicball;

public class BattleTotalDamageGadgetController : WindowBase
{
	private const float MAX_BAR_RATE = 0.5f;
	private const float MAX_BAR_1 = 0f;
	private const float MAX_BAR_2 = 0.5f;

	// 描画に使用する値
	private int[] m_damageBarShowValue = new int[]	{99, 99};
	/// <summary>
	/// Target percentages from 0 to 100 that Update moves the shown values toward. The shown values
	/// start at 99 and the targets at 100, so both bars differ on the first frame and get redrawn.
	/// </summary>
	private int[] m_damageBarTrueValue = new int[]	{100, 100};
	
	// 描画対象
	[EndGroup]
	private bool[] m_updateDamageBar   = new bool[]	{true, true};

	// 前フレームの値を保持
	bool m_PreFrameHpThresholdOver = true;

	// UIの親
	[DisplayName("内野親"), SerializeField]
	[BeginGroup("内野")]
	GameObject m_uiInFieldParent = null;
	// 累計ダメージバー
	[SerializeField, DisplayName("累計ダメージバー１")]
	UISlider m_uiInFieldDamageBar1 = null;
	[SerializeField, DisplayName("累計ダメージバー２")]
	UISlider m_uiInFieldDamageBar2 = null;
	[DisplayName("HPゲージ色変更")]
	[SerializeField]
	UIChangeColorTint m_uiChangeColorTint;
	// コスト
	[DisplayName("コスト")]
	[SerializeField]
	UISprite m_uiInFieldCost = null;
	// フレーム
	[SerializeField, DisplayName("フレーム")]
	[EndGroup]
	UISprite m_uiInFieldFrame = null;

	//-----------------------------------------

	// 外野UIの親
	[DisplayName("外野親")]
	[BeginGroup("外野")]
	[SerializeField]
	GameObject m_uiOutFieldParent = null;
	// コスト
	[DisplayName("コスト")]
	[SerializeField]
	UISprite m_uiOutFieldCost = null;
	// フレーム
	[SerializeField, DisplayName("フレーム")]
	[EndGroup]
	UISprite m_uiOutFieldFrame = null;

	//-----------------------------------------
	// 必殺技UIの親
	[DisplayName("必殺技親")]
	[BeginGroup("必殺技")]
	[SerializeField]
	GameObject m_uiSpecialParent = null;

	/// <summary>
	/// ゲージの更新
	/// </summary>
	void Update()
	{
		// Index 0 drives m_uiInFieldDamageBar1 and index 1 drives m_uiInFieldDamageBar2, matching
		// the HpBarType value cast to int in SetBarValue.
		for (int i = 0; i < 2; ++i)
		{
			if (m_updateDamageBar[i] == false)	continue;

			if (m_damageBarShowValue[i] != m_damageBarTrueValue[i])
			{
				// The flag is taken before this frame's step, so the tint changes only when the
				// value crosses 50. For example, 52 stepping to 48 gives tint 1 once; the next
				// frame starts with the flag false and changes nothing.
				if (i == 1)
				{
					// 値が50を超えていない場合は、50を超えていない扱いとしてフラグを保持
					m_PreFrameHpThresholdOver = m_damageBarShowValue[i] > 50 ? true : false;
				}
				UISlider uiBar = (i == 0 ? m_uiInFieldDamageBar1 : m_uiInFieldDamageBar2);
				// Each bar gets its own rate: 0.05 for bar 0 and 0.5 for bar 1.
				BattleUtil.UpdateGaugeRate(ref m_damageBarShowValue[i], m_damageBarTrueValue[i], i == 0 ? 0.05f : 0.5f);
				// The shown value is an integer percent, so 48 becomes a slider value of 0.48.
				uiBar.value = m_damageBarShowValue[i] / 100.0f;
				if (i == 1)
				{
					// ヒットゲージの値が50以下になった場合の色を設定
					if (m_PreFrameHpThresholdOver && m_damageBarShowValue[i] <= 50)
					{
						m_uiChangeColorTint.ChangeColor(1);
					}
					// ヒットゲージの値が50を超えた場合の色を設定
					if (!m_PreFrameHpThresholdOver && m_damageBarShowValue[i] > 50)
					{
						m_uiChangeColorTint.ChangeColor(0);
					}
				}


			}
			else
			{
				// A bar that has reached its target is skipped from then on. When both bars are
				// idle the component disables itself, so Update stops running until SetBarValue
				// enables it again.
				m_updateDamageBar[i] = false;
				if (!m_updateDamageBar[0] && !m_updateDamageBar[1])
				{
					enabled = false;
				}
			}
		}
	}

	/// <summary>ゲージを増減させます</summary>
	public void SetBarValue(Battle.HpBarType type, float restHpRate)
	{
		int idx = (int)type;
		// The cast truncates before clamping, so 0.734 gives 73, 1.2 gives 120 which clamps to
		// 100, and a negative rate gives 0.
		m_damageBarTrueValue[idx] = Mathf.Clamp((int)(100 * restHpRate), 0, 100);

		m_updateDamageBar[idx] = true;
		
		// Re-enabling restarts Update, which may have turned itself off after the last animation
		// finished.
		enabled = true;
		if ((int)type == (int)Battle.HpBarType.CURRENT_VALUE)
		{
			// A CURRENT_VALUE update also drives bar 1, so both bars animate toward the same target.
			idx = 1;
			m_damageBarTrueValue[idx] = Mathf.Clamp((int)(100 * restHpRate), 0, 100);
			m_updateDamageBar[idx] = true;
		}
				
	}

	// 表示データの設定.
	public void SetData(float restHpRate, int cost, Battle.UnitType unitType, int specialCost, int timing)
	{
		if (m_uiInFieldDamageBar1 != null && m_uiInFieldDamageBar2 != null)
		{
			SetDataDamage(restHpRate);
		}
		// コストの表示
		if (cost != 0)
		{
			// A cost of 0 leaves the previous sprite in place. Otherwise the sprite name is "Num"
			// plus the number, e.g. cost 3 gives "Num3".
			m_uiInFieldCost.spriteName = "Num" + cost;
			m_uiOutFieldCost.spriteName = "Num" + cost;
		}

		// フレームの設定
		if (m_uiInFieldFrame != null)
		{
			// The frame sprite comes from the unit type cast to int.
			m_uiInFieldFrame.spriteName = AppUtil.GetJobSpriteName((int)unitType);
		}
		if (m_uiOutFieldFrame != null)
		{
			m_uiOutFieldFrame.spriteName = AppUtil.GetJobSpriteName((int)unitType);
		}
	}

	/// <summary>UIを開きます</summary>
	public void OpenInField()
	{
		// Each open method turns on exactly one of the three parents and resets the animation
		// before calling Open. CloseAllUi hides all three before Close.
		m_uiInFieldParent.SafeActive(true);
		m_uiOutFieldParent.SafeActive(false);
		m_uiSpecialParent.SafeActive(false);
		ResetAnimation ();
		Open();
	}

	/// <summary>UIを開きます</summary>
	public void OpenOutField()
	{
		m_uiInFieldParent.SafeActive(false);
		m_uiOutFieldParent.SafeActive(true);
		m_uiSpecialParent.SafeActive(false);
		ResetAnimation ();
		Open();
	}

	/// <summary>すべてのUIを閉じます</summary>
	public void CloseAllUi()
	{
		m_uiInFieldParent.SafeActive(false);
		m_uiOutFieldParent.SafeActive(false);
		m_uiSpecialParent.SafeActive(false);		
		ResetAnimation ();
		Close ();
	}

	/// <summary>UIを開きます</summary>
	public void OpenSpecialSkill()
	{
		m_uiInFieldParent.SafeActive(false);
		m_uiOutFieldParent.SafeActive(false);
		m_uiSpecialParent.SafeActive(true);
		ResetAnimation ();
		Open();
	}


	/// <summary>攻撃側ダメージ表示の設定</summary>
	public void SetDataDamage(float restHpRate)
	{
	}
}
