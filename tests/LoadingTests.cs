// J1 loading screen.
using UnityEngine;
using Xunit;

namespace Tests
{
	public class LoadingTests
	{
		[Fact]
		public void LaunchIsCountedAndTheMenuFollows()
		{
			// One second on the loading scene is enough for it to count a launch and load the menu
			// scene.
			Play.Start("LoadingScene");
			Play.Wait(1f);
			Assert.Equal("ChickenMenuScene", Application.loadedLevelName);
			Assert.Equal(1, PlayerPrefs.GetInt("Launches"));
			Assert.Equal(0, PlayerPrefs.GetInt("BombIndicators"));

			// a second launch keeps a stored bomb-hint count
			PlayerPrefs.SetInt("BombIndicators", 2);
			// Index 0 reruns the loading scene on the same prefs, so the count reaches 2 and the
			// stored hint count survives.
			EngineHost.LoadLevel(0);
			Play.Wait(1f);
			Assert.Equal(2, PlayerPrefs.GetInt("Launches"));
			Assert.Equal(2, PlayerPrefs.GetInt("BombIndicators"));
			Play.NoExceptions();
		}
	}
}
