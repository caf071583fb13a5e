/** バトルのSその他 */
public partial class SDBattleData : SaveDataBase
{
	//! ユニットでのパラメータデータ
	public class UnitParamData
	{
		public int		m_HomePanel = 0;
		public int		m_StaminaNow = 0;
	}
}

/** Sその他のプライベート関数 */
public partial class SDBattleData
{
	public string 	appVersion = string.Empty;
	/// <summary>
	/// Zero is the default, the same value ResultScene writes to RuntimeData.CurrentBattleId after
	/// sending a result.
	/// </summary>
	public int					battleId = 0;
}
