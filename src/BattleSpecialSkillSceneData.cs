using System;

/// <summary>
/// 必殺技のカットシーン定義
/// </summary>
[Serializable]
public class BattleSpecialSkillSceneData
{
	/// <summary>
	/// カットシーンID
	/// </summary>
	public int cut_scene_id;

	/// <summary>
	/// カットシーンに登場するユニットのグループID
	/// </summary>
	public int unit_group_id;

	/// <summary>
	/// カットシーンのリソース
	/// </summary>
	public string scene_resource;

	/// <summary>
	/// カットシーンのマップリソース
	/// </summary>
	public string scene_resource_map;
}
