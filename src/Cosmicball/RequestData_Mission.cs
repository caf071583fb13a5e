namespace Cosmicball
{
	/// <summary>
	/// ステージミッション (result/Init の stage_mission_info)
	/// </summary>
	public class RequestData_Mission
	{
		/// <summary>
		/// stage_mission_info / RuntimeData.BattleStageMissionInfo の項目
		/// (0=自スコア 1=相手スコア 2=パス回数 3=必殺技でラストカーブ 5=最大ダメージ)
		/// </summary>
		public enum BattleItemKind
		{
			MAX = 6,
		}
	}
}
