/*
 * Builds a formation packet from a dictionary of edited teams. It copies each team's id and
 * formation array into two parallel arrays in the dictionary's enumeration order, so index i of
 * team_ids and index i of formations always refer to the same team.
 */
using System.Collections.Generic;
using Cosmicball;

/// <summary>
/// チーム編成 リクエスト (clubhouse/MultiTeamSetupFormation): 編集したチームの ID と編成を同じ順に詰める
/// </summary>
[DWRequestPacket]
public class RequestData_ClubHouseMultiTeamSetupFormation : _PKT<RequestData_ClubHouseMultiTeamSetupFormation.KEY>
{
	public enum KEY
	{
		team_ids,
		formations,
	}

	public RequestData_ClubHouseMultiTeamSetupFormation(Dictionary<int, TeamData> editTeams)
	{
		// An empty dictionary produces two arrays of length zero.
		this.team_ids = new int[editTeams.Count];
		this.formations = new TeamData.FormationData[editTeams.Count][];
		int i = 0;
		foreach (TeamData team in editTeams.Values)
		{
			this.team_ids[i] = team.team_id;
			this.formations[i] = team.formations;
			i++;
		}
	}

	[DWRequestKey((int)KEY.team_ids, PackType.arrayH)]
	public int[] team_ids { get; set; }

	[DWRequestKey((int)KEY.formations, PackType.arrayH)]
	public TeamData.FormationData[][] formations { get; set; }
}
