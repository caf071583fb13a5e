/*
 * Stores connection targets as a list of named app and resource URL pairs, plus per-platform
 * entries that hold an index into that list. The entry in use is resolved through useNetwork, and
 * ChangeConnectServer retargets it by name at runtime.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 通信用クラス
/// </summary>
public class NetworkSetting : CMNScriptableObject<NetworkSetting>
{
	[BeginGroup("使用する接続先")] // BeginGroup
	[DisplayName("Android/iOS")]
	[SerializeField]
	private ConnectServerData				m_SmartPhoneServerData;

	[DisplayName("Standalone")]
	[SerializeField]
	private ConnectServerData				m_StandaloneServerData;

	[DisplayName("Editor")]
	[EndGroup] // EndGroup
	[SerializeField]
	private DrawInfoForEditor				m_EditorServerData;

	[DisplayName("接続情報一覧")]
	[SerializeField]
	private List<NamedNetworkInfo> m_NetworkInfoList = new List<NamedNetworkInfo>();
	/// <summary>
	/// Returns the live list, so edits made through it change what index lookups resolve to.
	/// </summary>
	public List<NamedNetworkInfo> NetworkInfoList { get { return m_NetworkInfoList; } }

	/// <summary>
	/// 使用する接続情報取得
	/// </summary>
	public NetworkInfo useNetworkInfo
	{
		get
		{
			// Null when no valid index is set, so callers must check before reading appUrl or
			// resUrl.
			var network = useNetwork;
			return network != null ? network.info : null;
		}
	}
	/// <summary>
	/// 使用する接続情報名取得
	/// </summary>
	public string useNetworkName
	{
		get
		{
			var network = useNetwork;
			return network != null ? network.name : null;
		}
	}

	/// <summary>
	/// 使用する接続情報取得
	/// </summary>
	private NamedNetworkInfo useNetwork
	{
		get
		{
			int idx = -1;
			// Only the smartphone entry's connectServerIdx is read here; the standalone and editor
			// entries and debugConnectServerIdx are not consulted by this getter.
			idx = m_SmartPhoneServerData.connectServerIdx;

			// The default index is -1, so an unconfigured asset falls through to the warning and
			// returns null.
			if(0 <= idx && idx < m_NetworkInfoList.Count)
			{
				return m_NetworkInfoList[idx];
			}

			CMNDebug.LogWarning("使用する接続情報が見つかりません。 idx="+ idx + " dataNum="+ m_NetworkInfoList.Count);
			return null;
		}
	}


	/// <summary>
	/// 接続環境の変更
	/// </summary>
	/// <returns>指定した文字列のダウンロードサーバが存在したらtrue.存在しなかったらfalse</returns>
	/// <param name="env_name">Env name.</param>

	public bool ChangeConnectServer(string env_name)
	{
		// idx を検索
		int findIdx = -1;
		for (int i = 0, max = m_NetworkInfoList.Count; i < max; ++i)
		{
			// Exact, case-sensitive comparison; with duplicate names the first match is chosen.
			if (m_NetworkInfoList[i].name == env_name)
			{
				findIdx = i;
				break;
			}
		}

		// 環境に一致するDLサーバが見つからない場合は失敗とする
		if (findIdx >= 0)
		{
			// DLサーバの配列 index を切り替え
			m_SmartPhoneServerData.connectServerIdx = findIdx;

			return true;
		}

		// On failure the current index is left unchanged.
		return false;
	}

	/// <summary>
	/// 通信中表示のプレハブ
	/// </summary>
	[DisplayName("通信中表示のプレハブ")]
	public GameObject connectionView = null;

	[DisplayName("タイムアウトまでの秒数")]
	[Tooltip("0以下の場合はタイムアウトしません。")]
	public float timeout;

	/// <summary>
	/// ネットワーク情報
	/// </summary>
	[Serializable]
	public class NetworkInfo
	{
		[DisplayName("アプリケーションサーバ")]
		public string	appUrl	= "http://";
		[DisplayName("リソースサーバ")]
		public string	resUrl	= "http://";
	}

	/// <summary>
	/// ネットワーク情報（名前付き）
	/// </summary>
	[Serializable]
	public class NamedNetworkInfo
	{
		public string name = string.Empty;

		[DisplayName("接続情報")]
		public NetworkInfo info = new NetworkInfo();
	}

	[Serializable]
	private class ConnectServerData
	{
		[DisplayName("ダミーリクエストを使用する")]
		public bool useDummyRequest;

		[DisplayName("リリース時")]
		[CallFunction("~/DrawConnectServerName", false, false)]
		public int connectServerIdx = -1;

		[DisplayName("デバッグ時")]
		[CallFunction("~/DrawConnectServerName", false, true)]
		[Tooltip("BUILD_DEBUG が定義されている状態をデバッグ時としています。")]
		public int debugConnectServerIdx = -1;
	}

	[Serializable]
	private class DrawInfoForEditor
	{
		[CallFunction("DrawInfo", false)]
		public int __dummy;

		private void DrawInfo(AttributeVariable variable)
		{
		}
	}
}
