using ElveVia;
using Cosmicball;

/// <summary>
/// チームメニュー(payモード)の料金情報.
/// サーバーから受け取ったときに InitTime で受信時刻を刻み、GetNewInfo で新しい方を使う.
/// </summary>
[System.Serializable]
public class TeamMenuWidgetPayCost
{
	/// <summary>チーム枠の開放に必要なクリスタル(負の値は開放不可)</summary>
	public int team_extend;
	/// <summary>開放できるチーム数の上限</summary>
	public int team_max_num;
	/// <summary>その場急ぎ(修行)の料金</summary>
	public TrainingQuickCostData quick_cost;

	/// <summary>受け取った時刻(CMNUtil.nowTime)</summary>
	[System.NonSerialized]
	public int get_time;

	/// <summary>
	/// 受信時刻を記録する.
	/// </summary>
	public void InitTime()
	{
		get_time = CMNUtil.nowTime;
	}

	/// <summary>
	/// 新旧の料金情報のうち新しい方を返す. 片方が null ならもう片方.
	/// 受信時刻が同じときは新しく渡された方を使う.
	/// </summary>
	public static TeamMenuWidgetPayCost GetNewInfo(TeamMenuWidgetPayCost oldInfo, TeamMenuWidgetPayCost newInfo)
	{
		if (newInfo == null)
		{
			return oldInfo;
		}
		if (oldInfo == null)
		{
			return newInfo;
		}
		return (newInfo.get_time >= oldInfo.get_time) ? newInfo : oldInfo;
	}
}
