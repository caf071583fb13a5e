// Stand-in for the Metaps analytics plug-in: MetapsAnalyticsScript (spend/purchase tracking, only logged here) and its Offerwall.
using UnityEngine;

/// <summary>
/// Analytics events go nowhere in this build: each is written to the log, nothing else.
/// </summary>
public static class MetapsAnalyticsScript
{
	/// <summary>currency: "gameMoney" or "crystal"; reason: what it was spent on; amount: how much.</summary>
	public static void TrackSpend(string currency, string reason, int amount)
	{
		Debug.Log("MetapsAnalytics: spend " + currency + " " + amount + " (" + reason + ")");
	}

	public static void TrackPurchase(string productId, int amount, string currency)
	{
		Debug.Log("MetapsAnalytics: purchase " + productId + " " + amount + " " + currency);
	}

	/// <summary>
	/// The offerwall: Initialize marks it ready, Launch would show the offers page for a user;
	/// there is no such page in this build, so Launch only logs.
	/// </summary>
	public class Offerwall
	{
		static bool s_initialized;
		readonly string m_appId;
		bool m_testMode;

		public Offerwall(string appId)
		{
			m_appId = appId;
		}

		public void SetTestMode(bool testMode)
		{
			m_testMode = testMode;
		}

		public void Initialize()
		{
			s_initialized = true;
			Debug.Log("MetapsAnalytics: offerwall " + m_appId + " initialized" + (m_testMode ? " (test mode)" : ""));
		}

		public static bool IsInitialized()
		{
			return s_initialized;
		}

		public static void Launch(string userId, string scenario = null)
		{
			Debug.Log("MetapsAnalytics: offerwall launch for user " + userId + (scenario != null ? " (" + scenario + ")" : "") + ": no offerwall in this build");
		}
	}
}
