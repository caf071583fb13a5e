using System;
using UnityEngine;

/// <summary>
/// The player's scene table: each scene name, and each scene prefab name that AppScene loads, to the
/// class of its root object.
/// </summary>
public static class SceneTable
{
	public static void Register()
	{
		EngineLoop.RegisterScene(SceneName.Startup, typeof(StartupScene));
		EngineLoop.RegisterScene(SceneName.Title, typeof(TitleScene));
		EngineLoop.RegisterScene(SceneName.Home, typeof(HomeScene));
		EngineLoop.RegisterScene(SceneName.SingleMode, typeof(SingleModeScene));
		EngineLoop.RegisterScene(SceneName.Battle, typeof(BattleScene));
		EngineLoop.RegisterScene(SceneName.ClubHouse, typeof(ClubHouseScene));
		EngineLoop.RegisterScene(SceneName.Colosseum, typeof(ColosseumScene));
		EngineLoop.RegisterScene(SceneName.Gacha, typeof(GachaScene));
		EngineLoop.RegisterScene(SceneName.GachaMovie, typeof(GachaMovieScene));
		EngineLoop.RegisterScene(SceneName.Shop, typeof(ShopScene));
		EngineLoop.RegisterScene(SceneName.Result, typeof(ResultScene));
		EngineLoop.RegisterScene(SceneName.Friend, typeof(FriendScene));
		EngineLoop.RegisterScene(SceneName.Training, typeof(TrainingScene));
		EngineLoop.RegisterScene(SceneName.EtcMenu, typeof(EtcMenuScene));
	}
}
