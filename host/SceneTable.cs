using System;
using UnityEngine;

/// <summary>
/// The player's scene table: each scene name (a level, and the scene prefab that AppScene loads by that name)
/// to what the scene holds, from the views table; then the prefabs of the views table.
/// </summary>
public static class SceneTable
{
	public static void Register()
	{
		EngineLoop.RegisterScene(SceneName.Title, Views.Title);
		EngineLoop.RegisterScene(SceneName.Startup, Views.Startup);
		EngineLoop.RegisterScene(SceneName.Home, Views.Home);
		EngineLoop.RegisterScene(SceneName.SingleMode, Views.Scene(typeof(SingleModeScene)));
		EngineLoop.RegisterScene(SceneName.Battle, typeof(BattleScene));
		EngineLoop.RegisterScene(SceneName.ClubHouse, Views.Scene(typeof(ClubHouseScene)));
		EngineLoop.RegisterScene(SceneName.Colosseum, Views.Scene(typeof(ColosseumScene)));
		EngineLoop.RegisterScene(SceneName.Gacha, Views.Scene(typeof(GachaScene)));
		EngineLoop.RegisterScene(SceneName.GachaMovie, Views.Scene(typeof(GachaMovieScene)));
		EngineLoop.RegisterScene(SceneName.Shop, Views.Scene(typeof(ShopScene)));
		EngineLoop.RegisterScene(SceneName.Result, Views.Scene(typeof(ResultScene)));
		EngineLoop.RegisterScene(SceneName.Friend, Views.Scene(typeof(FriendScene)));
		EngineLoop.RegisterScene(SceneName.Training, Views.Scene(typeof(TrainingScene)));
		EngineLoop.RegisterScene(SceneName.EtcMenu, Views.Scene(typeof(EtcMenuScene)));
		Views.Register();
	}
}
