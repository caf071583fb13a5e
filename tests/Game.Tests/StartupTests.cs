using ElveVia;
using UnityEngine;
using Xunit;

/// <summary>The start from the host's scene table through StartupScene to the next scene.</summary>
public class StartupTests : GameTest
{
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void StartupLogsInAndChangesToHomeThroughTheSceneTable(bool firstStart)
	{
		if (!firstStart) {
			SaveDataAccessor<SDUserData>.Load();
			SaveDataAccessor<SDUserData>.Data.user.passPhrase = "returning";
			SaveDataAccessor<SDUserData>.Save();
		}
		StartServer();
		EngineLoop.LoadScene(SceneName.Startup);

		Assert.True(StepUntil(() => SceneBase.Instance is HomeScene, 600));
		Assert.Equal(SceneName.Home, AppScene.ActiveSceneName);
		Assert.True(CMNBehaviour<WidgetEngine>.IsExist);
		Assert.True(CMNBehaviour<SoundManager>.IsExist);
		SaveDataAccessor<SDUserData>.Data = null;
		SaveDataAccessor<SDUserData>.Load();
		// A new user's pass phrase is saved once login/Startup succeeds, with the tutorial start.
		Assert.Equal(firstStart ? 1 : 0, SaveDataAccessor<SDUserData>.Data.user.tutorialNo);
		Assert.False(string.IsNullOrEmpty(SaveDataAccessor<SDUserData>.Data.user.passPhrase));
	}

	/// CMNBehaviour<T> keeps the first instance; LoadInstance without its prefab creates the object.
	[Fact]
	public void SingletonKeepsOneInstanceAndLoadInstanceCreatesItWithoutPrefab()
	{
		SoundManager loaded = CMNBehaviour<SoundManager>.LoadInstance("SoundManager", "Prefabs/Common/None");
		Assert.NotNull(loaded);
		new GameObject("Second").AddComponent<SoundManager>();

		Assert.Same(loaded, CMNBehaviour<SoundManager>.Instance);
		Assert.Same(loaded, CMNBehaviour<SoundManager>.CreateInstance("Other"));
		Assert.Same(loaded, CMNBehaviour<SoundManager>.LoadInstance("Other", "Prefabs/Common/None"));
	}
}
