// J2 main menu, J3 level browser, J4 credits (ChickenMenuScene).
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class MenuTests
	{
		// the last frame's draw of that kind and name (or text), null when it was not drawn
		static EngineHost.Drawn Drawn(string kind, string name)
		{
			// A draw matches on its name or its text, so labels and texture buttons are both
			// found. FirstOrDefault gives null when nothing matches, which the null asserts below
			// depend on.
			return EngineHost.LastFrame.FirstOrDefault(d => d.Kind == kind && (d.Name == name || d.Text == name));
		}

		// clicks a button that the last frame drew, at its centre (GUI space has y downward)
		static void Click(string button)
		{
			EngineHost.Drawn b = Drawn("button", button);
			Assert.NotNull(b);
			// Screen.height minus the centre's GUI y gives the click's upward screen y. x is
			// clamped to Screen.width - 1 so a button reaching the right edge is still clicked
			// inside the screen.
			Play.Do(string.Format(System.Globalization.CultureInfo.InvariantCulture, "click {0} {1}",
				Mathf.Min(b.Rect.x + b.Rect.width / 2f, Screen.width - 1f), Screen.height - b.Rect.y - b.Rect.height / 2f));
		}

		// the menu after its fade-in and input lockout, with a tutorial recorded so that Play opens the browser
		static ChickenMenu MenuAfterTheFade()
		{
			// The tutorial count is stored before the scene loads so the menu sees it at start.
			// 1.6 s matches the first test's wait, after which a click goes through.
			Play.Start("ChickenMenuScene", () => PlayerPrefs.SetInt("nNumberOfTutorials", 1));
			Play.Wait(1.6f);
			return Play.One<ChickenMenu>();
		}

		static LevelsBrowser Browser()
		{
			MenuAfterTheFade();
			Click("PlayButton");
			// A second 1.6 s lets the menu fade out and the browser take over before it is looked
			// up.
			Play.Wait(1.6f);
			return Play.One<LevelsBrowser>();
		}

		[Fact]
		public void PlayOpensTheTutorialUntilOneIsRecordedThenTheLevelBrowser()
		{
			Play.Start("ChickenMenuScene");
			Play.Wait(0.3f);
			Click("PlayButton");                    // during the fade-in: nothing
			// 0.3 + 1.3 s puts the next click past the lockout. The scene is still the menu here,
			// so the early click had no effect.
			Play.Wait(1.3f);
			Assert.Equal("ChickenMenuScene", Application.loadedLevelName);
			Click("PlayButton");
			Play.Wait(0.1f);
			// With no tutorial recorded, Play loads the tutorial scene within a tenth of a second.
			Assert.Equal("TutorialScene", Application.loadedLevelName);

			EngineHost.LoadLevel("ChickenMenuScene");   // the tutorial has recorded itself
			Play.Wait(1.6f);
			ChickenMenu menu = Play.One<ChickenMenu>();
			Click("PlayButton");
			// With a tutorial recorded, Play stays in the menu scene instead. The menu fades to
			// opacity 0, and the browser draws its first preview in place of the menu's buttons.
			Play.Wait(1.2f);
			Assert.Equal("ChickenMenuScene", Application.loadedLevelName);
			Assert.Equal(0f, menu.curMenuOpacity);
			Assert.True(Play.One<LevelsBrowser>().enabled);
			Assert.Null(Drawn("button", "PlayButton"));
			Assert.NotNull(Drawn("button", "LevelsPreviews1"));
			Assert.Contains("[Flurry] Main Menu - Level Select", EngineHost.Log);
			Play.NoExceptions();
		}

		[Fact]
		public void LeaderboardSignsInEscapeOpensTheDialogAfterTheFadeAndDeleteWipesThePrefs()
		{
			Play.Start("ChickenMenuScene", () => PlayerPrefs.SetInt("nNumberOfTutorials", 1));
			// At 0.5 s the menu is still locked, so this Escape opens no dialog. At 1.6 s in all,
			// the second one does.
			Play.Wait(0.5f);
			Play.Do("key Escape");
			Assert.False(Play.Logged("[OpenFeint] dialog"));
			Play.Wait(1.1f);
			Play.Do("key Escape");
			Assert.Contains("[OpenFeint] dialog", EngineHost.Log);

			Click("LeaderboardButton");
			Play.Wait(0.1f);
			Assert.Contains("[OpenFeint] initialized", EngineHost.Log);
			Assert.True(OpenFeintFacade.GetInstance().isUserLoggedIn());

			// Delete wipes the stored prefs, including the tutorial record set before loading.
			Play.Do("key Delete");
			Assert.False(PlayerPrefs.HasKey("nNumberOfTutorials"));
			Play.NoExceptions();
		}

		[Fact]
		public void LevelOneShowsItsSavedScoreAndOpensAfterTheLoadingScreen()
		{
			Play.Start("ChickenMenuScene", () =>
			{
				PlayerPrefs.SetInt("nNumberOfTutorials", 1);
				PlayerPrefsX.SetIntArray("HighScores", new[] { 2500, 0, 0, 0, 0, 0, 0, 0, 0 });
				PlayerPrefsX.SetIntArray("EggsEarned", new[] { 4, 0, 0, 0, 0, 0, 0, 0, 0 });   // 2.5 stars
			});
			Play.Wait(1.6f);
			Click("PlayButton");
			Play.Wait(1.6f);
			EngineHost.Drawn preview = Drawn("button", "LevelsPreviews1");
			// The first preview is centred and shows its score as text. Only star textures inside
			// the preview's x range are collected, in draw order.
			Assert.True(preview.Rect.Contains(new Vector2(Screen.width / 2f, Screen.height / 2f)));
			Assert.NotNull(Drawn("font", "2500"));
			string[] stars = EngineHost.LastFrame.Where(d => d.Kind == "texture" && d.Name.EndsWith("Star")
				&& d.Rect.x > preview.Rect.x && d.Rect.xMax < preview.Rect.xMax).Select(d => d.Name).ToArray();
			Assert.Equal(new[] { "FullStar", "FullStar", "HalfStar" }, stars);

			Click("LevelsPreviews1");
			// The scene is still the menu after 1.2 + 2.5 s and is build index 3 after 0.6 s more.
			// So the loading tip stays up between 3.7 and 4.3 s.
			Play.Wait(1.2f);
			Assert.NotNull(Drawn("texture", "LoadingTip"));
			Assert.Contains("[Mobclix] full-screen ad requested", EngineHost.Log);
			Assert.Contains(EngineHost.Log, l => l.StartsWith("[Flurry] Play Level {Level=0}"));
			Play.Wait(2.5f);
			Assert.Equal("ChickenMenuScene", Application.loadedLevelName);
			Play.Wait(0.6f);
			Assert.Equal(3, Application.loadedLevel);
			Play.NoExceptions();
		}

		[Fact]
		public void SidePreviewsSlideToTheCentreLockedLevelsOnlyAlertAndTheMenuButtonReturns()
		{
			LevelsBrowser browser = Browser();
			Play.Do("click 650 146");                  // the next level's preview, right of the centre one
			// The click selects index 1 at once, but the slide takes up to 1.5 s. After that, the
			// preview's centre is within 2 pixels of the screen's.
			Assert.Equal(1, browser.selectedLevelIndex);
			Play.Wait(1.5f);
			Rect centred = Drawn("button", "LevelsPreviews2").Rect;
			Assert.InRange(centred.x + centred.width / 2f, Screen.width / 2f - 2f, Screen.width / 2f + 2f);

			// The second level is locked in this clean state. Clicking it only raises an alert:
			// even 4 s later there is no ad request, no loading tip and no scene change.
			Click("LevelsPreviews2");
			Play.Wait(4f);
			Assert.Contains(EngineHost.Log, l => l.StartsWith("[Etcetera] alert: More Levels!"));
			Assert.False(Play.Logged("[Mobclix]"));
			Assert.Null(Drawn("texture", "LoadingTip"));
			Assert.Equal("ChickenMenuScene", Application.loadedLevelName);

			Click("MainMenuButton");
			Play.Wait(1.2f);
			Assert.False(browser.enabled);
			Assert.Equal(1f, Play.One<ChickenMenu>().curMenuOpacity);
			Assert.NotNull(Drawn("button", "PlayButton"));
			Assert.Null(Drawn("button", "LevelsPreviews1"));
			Play.NoExceptions();
		}

		[Fact]
		public void CreditsShowUntilAClickAfterTheirFade()
		{
			ChickenMenu menu = MenuAfterTheFade();
			Credits credits = Play.One<Credits>();
			Click("CreditsButton");
			Play.Wait(1.2f);
			// 95% of the screen's width, its own aspect (800 x 480), centred
			Rect image = Drawn("texture", "CreditsImage").Rect;
			// For an 800 x 480 screen, 95% width is 760, and the 800:480 aspect makes it 456 high.
			// Centring gives (800 - 760) / 2 = 20 and (480 - 456) / 2 = 12.
			Assert.Equal(new[] { 20f, 12f, 760f, 456f }, new[] { image.x, image.y, image.width, image.height }.Select(v => (float)System.Math.Round(v)));
			Assert.Null(Drawn("button", "PlayButton"));
			Play.Do("click 400 240");                  // still within the fade's lockout: nothing
			Play.Wait(0.5f);
			Assert.True(credits.enabled);
			Assert.Equal(0f, menu.curMenuOpacity);

			// 1.7 s after opening, the lockout is over, so this click closes the credits and
			// restores full menu opacity.
			Play.Do("click 400 240");
			Play.Wait(1.2f);
			Assert.False(credits.enabled);
			Assert.Null(Drawn("texture", "CreditsImage"));
			Assert.Equal(1f, menu.curMenuOpacity);
			Assert.NotNull(Drawn("button", "PlayButton"));
			Play.NoExceptions();
		}

		[Fact]
		public void EscapeLeavesTheLevelBrowserAndTheCredits()
		{
			LevelsBrowser browser = Browser();
			ChickenMenu menu = Play.One<ChickenMenu>();
			Play.Do("key Escape");
			Play.Wait(1.2f);
			Assert.False(browser.enabled);
			Assert.Equal(1f, menu.curMenuOpacity);
			Assert.False(Play.Logged("[OpenFeint] dialog"));   // the key is the browser's, not the menu's

			Play.Wait(0.5f);
			Click("CreditsButton");
			Play.Wait(1.6f);
			// After the credits' 1.6 s fade, Escape closes them just as a click does.
			Play.Do("key Escape");
			Play.Wait(1.2f);
			Assert.False(Play.One<Credits>().enabled);
			Assert.Equal(1f, menu.curMenuOpacity);
			Assert.NotNull(Drawn("button", "PlayButton"));
			Play.NoExceptions();
		}
	}
}
