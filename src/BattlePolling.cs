/*
 * Tracks the timing of battle polling on the shared singleton instance, measured with
 * Time.realtimeSinceStartup. Callers mark a request's start and end with SetRequestInfo and record
 * each pair request, plus extra grace time, with SetLastPollingPairRequestTime. CheckPolling reads
 * these timestamps to choose between timeout, opponent exit, sending a new request or doing
 * nothing.
 */
using UnityEngine;

public class BattlePolling : ElveVia.CMNBehaviour<BattlePolling>
{
	/// <summary>
	/// Seconds an unanswered request may run before CheckPolling reports TimeOutError.
	/// </summary>
	private const float BAD_ENVIRONMENT_SEC = 10f;
	/// <summary>
	/// Minimum seconds after the last response before another request is allowed.
	/// </summary>
	private const float POLLING_INTERVAL_SEC = 1f;

	private float m_LastPollingPairRequestTime = 0f;		//!< 前回ポーリングペアリングリクエストを送った時間.
	/// <summary>
	/// Extra seconds added to the caller's exit window; it stays 0 until
	/// SetLastPollingPairRequestTime is called.
	/// </summary>
	private float m_AddOpUserExitTimeClogs;					//!< 切断猶予時間.
	private float m_LastPollingResponseTime = 0f;			//!< 前回ポーリングレスポンスを受けた時間.
	private bool m_IsRequesting = false;					//!< リクエスト送信中のフラグ.
	private float m_LastPollingRequestStartTime = 0f;		//!< 前回ポーリングリクエストを開始した時間.
	
//=============================================================================
	/*!
	 * @brief   中值を返す.
	 */
//=============================================================================
	public static bool isRequesting {
		get { return (ElveVia.CMNBehaviour<BattlePolling>.Instance.m_IsRequesting); }
	}
	
//=============================================================================
	/*!
	 * @brief   ポーリングのチェック.
	 * @data    2017/10/26
	 */
//=============================================================================
	public static Battle.PollingCheckResult CheckPolling(float opUserExitCheckTime)
	{
		// リクエスト中は処理しない.
		if( ElveVia.CMNBehaviour<BattlePolling>.Instance.m_IsRequesting ) {
			// 通信が帰ってこない場合はタイムアウトエラーとする.
			if( BAD_ENVIRONMENT_SEC < Time.realtimeSinceStartup - ElveVia.CMNBehaviour<BattlePolling>.Instance.m_LastPollingRequestStartTime) {
				return Battle.PollingCheckResult.TimeOutError;
			}
			else {
				return Battle.PollingCheckResult.NowRequesting;
			}
		}
		else {
			// 切断猶予時間が超えていたら切断.
			if ((opUserExitCheckTime + ElveVia.CMNBehaviour<BattlePolling>.Instance.m_AddOpUserExitTimeClogs) < (Time.realtimeSinceStartup - ElveVia.CMNBehaviour<BattlePolling>.Instance.m_LastPollingPairRequestTime)) {
				return Battle.PollingCheckResult.OpUserExit;
			}
			// ポーリングのリクエスト間隔時間が過ぎていたら再送信.
			if (POLLING_INTERVAL_SEC < Time.realtimeSinceStartup - ElveVia.CMNBehaviour<BattlePolling>.Instance.m_LastPollingResponseTime) {
				return Battle.PollingCheckResult.PollingRequestOK;
			}
		}

		return Battle.PollingCheckResult.NothingToDo;
	}
	
//=============================================================================
	/*!
	 * @brief   中情報のセット情報.
	 */
//=============================================================================
	public static void SetRequestInfo(bool _isRequest)
	{
		if( ElveVia.CMNBehaviour<BattlePolling>.Instance.m_IsRequesting == _isRequest ) {
			// A repeated value is only logged; the assignment and timestamps below still run.
			BattleDebug.LogError("同じ値をセットしようとしました.");
		}
		
		ElveVia.CMNBehaviour<BattlePolling>.Instance.m_IsRequesting = _isRequest;

		if(_isRequest) {
			// A repeated true restarts the timeout clock used by CheckPolling.
			ElveVia.CMNBehaviour<BattlePolling>.Instance.m_LastPollingRequestStartTime = Time.realtimeSinceStartup;
		}

		// リクエスト要求終了が通ったときだけポーリング間隔に時間を記録する.
		// 詳しくは設計書『対戦中の処理について』の通信のイメージの図を見てほしい.
		if(_isRequest == false) {
			ElveVia.CMNBehaviour<BattlePolling>.Instance.m_LastPollingResponseTime = Time.realtimeSinceStartup;
		}
	}

	public static void SetLastPollingPairRequestTime(float _addOpUserExitTimeClogs)
	{
		ElveVia.CMNBehaviour<BattlePolling>.Instance.m_AddOpUserExitTimeClogs = _addOpUserExitTimeClogs;
		ElveVia.CMNBehaviour<BattlePolling>.Instance.m_LastPollingPairRequestTime = Time.realtimeSinceStartup;
	}
}
