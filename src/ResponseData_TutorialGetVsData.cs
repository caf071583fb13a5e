using System;
using Cosmicball;

/// <summary>
/// チュートリアル 対戦データ取得 レスポンス
/// </summary>
[Serializable]
public class ResponseData_TutorialGetVsData : ResponseData_Base
{
	/// <summary>
	/// 自クラブ
	/// </summary>
	public ClubData own_club;

	/// <summary>
	/// 対戦相手クラブ
	/// </summary>
	public ClubData rival_club;
}
