/*
 * Holds player progress as plain fields: the unit and team lists with the selected team number,
 * the club name, three money balances, a news time value and a battle-speed flag.
 */
using System.Collections.Generic;

//============================================
/// <summary>
/// プレイデータ用セーブデータコンテナ.
/// </summary>
public class SDPlayData : SaveDataBase
{
	public int						unitCount;
	public List<Cosmicball.UnitData>		unitList = new List<Cosmicball.UnitData>();
	public int						selTeamNo;
	public List<Cosmicball.TeamData>		teamList = new List<Cosmicball.TeamData>();
	public string					clubName = string.Empty;
	public int						gameMoney;
	public int						realMoney;
	public int						exchangeMoney;
	public int						latest_news_time;
	public bool						high_speed_battle;

	public SDPlayData() { }
}
