using System;
using UnityEngine;

/// <summary>
/// The player's scene table: each scene name (a level, and the scene prefab that AppScene loads by that name)
/// to the class of its root object; then the views table adds what each scene and prefab holds.
/// </summary>
public static class SceneTable
{
	public static void Register()
	{
		EngineLoop.RegisterScene(SceneName.Title, Views.Scene(SceneName.Title, typeof(TitleScene)));
		EngineLoop.RegisterScene(SceneName.Startup, Views.Scene(SceneName.Startup, typeof(StartupScene)));
		EngineLoop.RegisterScene(SceneName.Home, Views.Scene(SceneName.Home, typeof(HomeScene)));
		EngineLoop.RegisterScene(SceneName.SingleMode, Views.Scene(SceneName.SingleMode, typeof(SingleModeScene)));
		EngineLoop.RegisterScene(SceneName.Battle, Views.Scene(SceneName.Battle, typeof(BattleScene)));
		EngineLoop.RegisterScene(SceneName.ClubHouse, Views.Scene(SceneName.ClubHouse, typeof(ClubHouseScene)));
		EngineLoop.RegisterScene(SceneName.Colosseum, Views.Scene(SceneName.Colosseum, typeof(ColosseumScene)));
		EngineLoop.RegisterScene(SceneName.Gacha, Views.Scene(SceneName.Gacha, typeof(GachaScene)));
		EngineLoop.RegisterScene(SceneName.GachaMovie, Views.Scene(SceneName.GachaMovie, typeof(GachaMovieScene)));
		EngineLoop.RegisterScene(SceneName.Shop, Views.Scene(SceneName.Shop, typeof(ShopScene)));
		EngineLoop.RegisterScene(SceneName.Result, Views.Scene(SceneName.Result, typeof(ResultScene)));
		EngineLoop.RegisterScene(SceneName.Friend, Views.Scene(SceneName.Friend, typeof(FriendScene)));
		EngineLoop.RegisterScene(SceneName.Training, Views.Scene(SceneName.Training, typeof(TrainingScene)));
		EngineLoop.RegisterScene(SceneName.EtcMenu, Views.Scene(SceneName.EtcMenu, typeof(EtcMenuScene)));
		EngineLoop.RegisterScene(nameof(MotionTest), Views.Scene(nameof(MotionTest), typeof(MotionTest)));
		EngineLoop.RegisterScene(nameof(TestCharaViewerModelController), Views.Scene(nameof(TestCharaViewerModelController), typeof(TestCharaViewerModelController)));
		Views.Register();
	}
}
