/*
 * Countdown display tied to stamina recovery. SetData starts a count from a total in seconds and
 * an interval, and records the start time in whole seconds of real time. Each Update recomputes
 * the remaining seconds, refreshes the label through GetLimitText and stops once the count reaches
 * zero. GetLimitText also adds one stamina point to RuntimeData when the remaining time lands on
 * an interval boundary. On resume from pause, stamina is fetched from the server and replaces the
 * local copy.
 */
using System;
using ElveVia;
using UnityEngine;
using Cosmicball;

/// <summary>
/// 時間制限表示
/// </summary>
public class TimeLimitTimer : CMNBehaviour
{
	[DisplayName("終了までの時間ラベル")]
	[SerializeField]
	private CMNUILabel m_LimitLabel;

	[DisplayName("表示中のアニメーション")]
	[SerializeField]
	private Animation m_Anim;

	/// <summary>
	/// 終了までカウント表示を行う
	/// </summary>
	private int m_CountTime = 0;

	/// <summary>
	/// カウント用(秒)
	/// </summary>
	private int m_SetTime = 0;

	/// <summary>
	/// 回復をカウント
	/// </summary>
	private int m_BforeTime = 0;

	/// <summary>
	/// 回復するまでのインターバル
	/// </summary>
	private int m_Interval = 0;

	/// <summary>
	/// スタミナ比較用
	/// </summary>
	private int m_BeforeStamina = 0;

	/// <summary>
	/// スタミナが回復した時の更新メソッド
	/// </summary>
	private Action m_RecoverFunc;

	/// <summary>
	/// カウントダウンを開始しているかどうか
	/// </summary>
	private bool m_Active = false;

	/// <summary>
	/// カウント中かどうか
	/// </summary>
	private bool m_Count = false;

	/// <summary>
	/// カウントダウンを開始しているかどうか
	/// </summary>
	public bool IsActive { get { return m_Active; } }

	/// <summary>
	/// カウント中かどうか
	/// </summary>
	public bool IsCount { get { return m_Count; } }

	/// <summary>
	/// Runs only while both m_Active and m_Count are true. Reaching zero clears m_Active, which
	/// leaves the label on its last text.
	/// </summary>
	void Update()
	{
		if (!m_Active)
		{
			return;
		}
		if (!m_Count)
		{
			return;
		}

		// Example: SetData(600, false, 300) at real time 100.8 stores 100; at 250.3 this gives 600
		// - (250 - 100) = 450 seconds left.
		int now = m_CountTime - ((int)UnityEngine.Time.realtimeSinceStartup - m_SetTime);
		m_LimitLabel.SafeText(GetLimitText(now));
		// Stored after GetLimitText, so inside that call m_BforeTime still holds the previous
		// frame's value. That comparison limits stamina gains to one per boundary.
		m_BforeTime = now;
		m_Active = now > 0 ;
	}

	/// <summary>
	/// リセット
	/// </summary>
	public void Reset()
	{
		// Clears the counters and flags so Update returns at once; m_BforeTime and m_Interval keep
		// their values.
		m_Count = false;
		m_Active = false;
		m_CountTime = 0;
		m_SetTime = 0;
	}

	/// <summary>
	/// データ設定
	/// </summary>
	/// <param name="_second"></param>
	public void SetData(int _second, bool _isOver, int _interval)
	{
		// Resetting first clears m_Count, so the GetLimitText call below cannot add stamina for
		// the new start value.
		if (m_Count)
		{
			Reset();
		}

		m_CountTime = _second;
		m_BforeTime = _second;
		m_Interval = _interval;
		m_SetTime = (int)UnityEngine.Time.realtimeSinceStartup;
		// The over animation is used only when _isOver is set and no time remains. A value of 0 or
		// less without _isOver goes through GetLimitText, which also returns the over text for
		// non-positive values.
		if (_isOver && _second <= 0)
		{ // オーバー演出
			if (m_Anim != null)
			{
				m_Anim.enabled = true;
				m_Anim.Play();
				m_LimitLabel.SafeText(TextData.GetText("Caption", 420001));
			}
		}
		else
		{
			if (m_Anim != null)
			{
				m_Anim.enabled = false;
				m_LimitLabel.SafeText(GetLimitText(_second));
			}
		}
		m_Count = true;
		// A start of 0 or less leaves m_Active false, so Update never counts.
		m_Active = (_second > 0);
	}

	/// <summary>
	/// 時間制限によるスタミナ回復
	/// </summary>
	private string GetLimitText( int _second ,bool _addStamina = true)
	{
		// 時間調整(指定秒数ごとにスタミナを増加させる)
		if (_second % m_Interval == 0 || _second <= 0)
		{ // スタミナ増加
			// Example with interval 300: when the remaining time moves from 301 to 300, 300
			// differs from the stored 301, so stamina rises by one if it is below stamina_max.
			// Later frames still at 300 match m_BforeTime and add nothing. At zero or below the
			// same check applies whatever the interval.
			if (m_Count && _second != m_BforeTime)
			{ // 時間経過で回復
				var staminaData = RuntimeData.Stamina;
				if (staminaData != null && staminaData.stamina + 1  <= staminaData.stamina_max && _addStamina)
				{
					staminaData.stamina++;
					staminaData.recover_time = _second;
					RuntimeData.Stamina = staminaData;
				}
			}
		}

		if (_second <= 0)
		{
			return TextData.GetText("Caption", 420001);
		}

		// Save data is loaded on each call, which during a count means every frame.
		SaveDataAccessor<SDUserData>.Load();
		SDUserData user = SaveDataAccessor<SDUserData>.Data;

		// 時々、０になる問題の対策
		int t = _second;

		// When the user data says stamina is not fully recovering, the label shows the time to the
		// next single recovery: 650 seconds left with interval 300 shows 50.
		if (user != null && !user.user.staminaAllRecover)
		{
			t = (_second % m_Interval);
		}

		// Below one hour the minutes-seconds format is used; from 3600 seconds on it is
		// hours-minutes-seconds.
		if (t < 3600)
		{
			return CMNUtil.StrTimeCountMSOneColumn(t);
		}
		else
		{
			return CMNUtil.StrTimeCountHMSOneColumn(t);
		}
	}

	private void OnApplicationPause(bool pause)
	{
		// バックグラウンドから復帰したのでリクエストを行う
		if (!pause)
		{
			// Resuming triggers a server fetch. The response replaces RuntimeData.Stamina but does
			// not touch this timer's countdown fields.
			RequestGetStaminaData();
		}
		else {}
	}

	/// <summary>
	/// リクエスト送信
	/// </summary>
	private void RequestGetStaminaData()
	{
		RequestData_GetStamina request = new RequestData_GetStamina();

		HttpRequestManager.Request( HttpRequestDefine.SHOP_GET_STAMINA , request , ResponseGetStaminaData );
	}

	/// <summary>
	/// レスポンスを取得
	/// <param name="response">レスポンスされたデータ</param>
	/// </summary>
	private void ResponseGetStaminaData( HttpMsgPackRequest response )
	{
		// A failed request, or a response without stamina data, leaves the local stamina
		// unchanged.
		if( response.isSuccess )
		{
			CMNDebug.Log("成功 shop/GetStamina");
			ResponseData_GetStamina param = response.GetResponseData<ResponseData_GetStamina>();
			if( param != null )
			{ // スタミナ
				if (param.stamina_data != null)
				{
					RuntimeData.Stamina = param.stamina_data;
				}
			}
			else {}
		}
	}
}
