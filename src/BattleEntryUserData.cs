using System;
using UnityEngine;
using Cosmicball;

/// <summary>
/// バトルエントリーユーザー定義情報
/// </summary>
[Serializable]
public class BattleEntryUserData
{
	/// <summary>
	/// ユーザー名(クラブ名)
	/// </summary>
	public string user_name;

	/// <summary>
	/// エンブレム
	/// </summary>
	public Cosmicball.EmblemData emblem;

	/// <summary>
	/// チームカラー
	/// </summary>
	public Color color;

	/// <summary>
	/// AIのID
	/// </summary>
	public int ai_id;

	/// <summary>
	/// AIファイルのリソース(nullならdefaultのAI)
	/// </summary>
	public string ai_resource;

	/// <summary>
	/// VIP情報
	/// </summary>
	public UserVipData user_vip_data;
}
