// J11 bombs and the bomb hint, J12 eggs and stars, J13 end of round, J14 pause, J15 achievements
// and leaderboard.
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class RoundTests
	{
		/// <summary>
		/// Both look their object up anew on each use, so after a reload they return the new
		/// level's objects.
		/// </summary>
		static ChickenGame Game { get { return Play.One<ChickenGame>(); } }
		static ChickenSpawnManager Spawns { get { return Play.One<ChickenSpawnManager>(); } }

		static bool ShowsGui(string name) { return EngineHost.LastFrame.Exists(d => (d.Kind == "guitexture" || d.Kind == "guitext") && d.Name == name); }

		// Taps a GUI button of the last frame (its rect is in GUI space, y downward).
		static void Tap(string texture)
		{
			EngineHost.Drawn b = EngineHost.LastFrame.Find(d => d.Kind == "button" && d.Name == texture);
			Assert.True(b != null, texture + " is drawn");
			// The GUI-space centre is flipped to the click's upward screen y. For example, a
			// 100-high button at y 20 on a 480 screen has its centre at 70 and is clicked at y
			// 410.
			Play.Do(string.Format(CultureInfo.InvariantCulture, "click {0} {1}", b.Rect.x + b.Rect.width / 2f, Screen.height - (b.Rect.y + b.Rect.height / 2f)));
		}

		// Drags the first bird into its own pen.
		static void PenABird()
		{
			// After 3 s of spawning, the first bird is dragged to the pen whose trigger type
			// equals its own. One penned bird scores exactly 1.
			Play.Wait(3f);
			ChickenPawn bird = Spawns.ChickensInPlay.First();
			PenVolume pen = Play.All<PenVolume>().First(p => p.Triggertype == bird.myType);
			Play.Drag(bird, pen.transform.position, 0.6f);
			Play.Wait(0.3f);
			Assert.Equal(1, Game.Score);
		}

		// Chickens pour in as the tutorial's bomb stage makes them (no foxes, timeouts held) until more
		// than 20 are in play; the hint stays off before that.
		static void Crowd()
		{
			ChickenSpawnManager s = Spawns;
			// A 25-bird cap, no foxes and every rate setting at 0.01 make birds arrive quickly.
			// The loop is bounded at 900 frames, and the assert after it fails if 21 birds were
			// never reached.
			s.MaxAllowedChickens = 25;
			s.MaxAllowedFoxes = 0f;
			s.TimeToReachMinChickenSpawnRate = s.MinChickenSpawnRate = s.MaxChickenSpawnRate = s.TimeToReachMaxChickenSpawnCount = 0.01f;
			for (int f = 0; f < 900 && s.ChickensInPlay.Count <= 20; f++)
			{
				Assert.False(Play.One<BombIndicator>().IsActive());
				// Resetting every bird's timeout flag each frame holds their timeouts, so the
				// crowd can build up.
				foreach (ChickenPawn c in s.ChickensInPlay) c.bTimeOutStarted = false;
				EngineHost.Step(1);
			}
			Assert.True(s.ChickensInPlay.Count > 20);
			// One more frame after passing 20 lets the hint react to the crowd.
			EngineHost.Step(1);
		}

		static AudioSource[] GameSounds { get { return Play.One<AudioManager>().GetComponents<AudioSource>(); } }
		static bool Playing(string clip) { return GameSounds.Any(a => a.isPlaying && a.clip != null && a.clip.name == clip); }
		static int Count(string kind, string name) { return EngineHost.LastFrame.Count(d => d.Kind == kind && d.Name == name); }

		[Fact]
		public void SpreadThrowsBombsThatClearTheFieldAndACrowdShowsTheHint()
		{
			Play.Start("Farm");
			Crowd();   // before any capture or loss
			BombIndicator hint = Play.One<BombIndicator>();
			Assert.True(hint.IsActive());
			Assert.True(ShowsGui("IndicatorBomb") && ShowsGui("TopArrow"));
			// The showing is counted in the prefs, here from 0 to 1.
			Assert.Equal(1, PlayerPrefs.GetInt("BombIndicators"));

			// One spread removes every pawn and bird and spends one bomb. It also drops the third
			// bomb icon, flashes a white texture above 0.3 alpha, plays the bomb sound and turns
			// the hint off.
			Play.Do("spread");
			ChickenSpawnManager s = Spawns;
			Assert.Empty(s.AllPawnsInPlay);
			Assert.Empty(s.ChickensInPlay);
			Assert.Empty(Play.All<ChickenPawn>());
			Assert.Equal(2, Game.NumChickenBombs);
			Assert.False(ShowsGui("BombIcon3"));
			Assert.True(ShowsGui("BombIcon2"));
			EngineHost.Drawn flash = EngineHost.LastFrame.Find(d => d.Name == "WhiteTexture");
			Assert.True(flash != null && flash.Color.r == 1f && flash.Color.b == 1f && flash.Color.a > 0.3f);
			Assert.True(Playing("ChickenBombSound"));
			Assert.False(hint.IsActive());
			Assert.False(ShowsGui("IndicatorBomb"));

			Play.Do("spread", "wait 1");   // a second spread within 1.33 s does nothing
			Assert.Equal(2, Game.NumChickenBombs);
			Assert.True(ShowsGui("BombIcon2"));
			Assert.Empty(s.ChickensInPlay);   // spawning held back for a while
			// Spawning stays empty for at least 1 s after the bomb and resumes within 2 s of it.
			Play.Wait(1f);
			Assert.NotEmpty(s.ChickensInPlay);

			// Waiting 1.4 s after each spread clears the 1.33 s spacing. Each of the next two
			// spreads therefore spends a bomb, leaving 1 and then 0.
			Play.Do("spread", "wait 1.4");
			Assert.Equal(1, Game.NumChickenBombs);
			Assert.False(ShowsGui("BombIcon2"));
			Assert.True(ShowsGui("Bomb1"));
			Play.Do("spread", "wait 1.4");
			Assert.Equal(0, Game.NumChickenBombs);
			Assert.False(ShowsGui("BombIcon1") || ShowsGui("Bomb1"));
			Play.Do("spread");   // a fourth does nothing
			Assert.Equal(0, Game.NumChickenBombs);
			Play.NoExceptions();
		}

		[Fact]
		public void BombHintNeedsShowingsLeftAndBombsLeft()
		{
			// twice shown in earlier rounds: the third showing is the last
			Play.Start("Farm", () => PlayerPrefs.SetInt("BombIndicators", 2));
			// Penning a bird first makes this crowd come after a capture. The hint shows anyway,
			// and the stored count goes from 2 to 3.
			PenABird();
			Crowd();
			BombIndicator hint = Play.One<BombIndicator>();
			Assert.True(hint.IsActive());
			Assert.Equal(3, PlayerPrefs.GetInt("BombIndicators"));
			Play.Do("spread", "wait 0.5");
			Assert.False(hint.IsActive());
			// A second crowd brings no fourth showing, so the count stays at 3.
			Crowd();
			Play.Wait(0.5f);
			Assert.False(hint.IsActive());
			Assert.Equal(3, PlayerPrefs.GetInt("BombIndicators"));

			// never shown, but every bomb spent: no hint
			Play.Start("Farm");
			PenABird();
			// Three spreads 1.4 s apart spend every bomb before the crowd, so nothing is shown or
			// counted.
			Play.Do("spread", "wait 1.4", "spread", "wait 1.4", "spread", "wait 1.4");
			Assert.Equal(0, Game.NumChickenBombs);
			Crowd();
			Play.Wait(0.5f);
			Assert.False(Play.One<BombIndicator>().IsActive());
			Assert.Equal(0, PlayerPrefs.GetInt("BombIndicators"));
			Play.NoExceptions();
		}

		[Fact]
		public void HoldingTabRaisesTheScoreAndEggsFillTheStars()
		{
			Play.Start("Farm");
			Play.Wait(1.5f);
			// The singleton is fetched once, and the asserts watch eggs land in its EggsEarned
			// while the round runs.
			ChickenHighScore saved = ChickenHighScore.GetInstance();
			// 1.4 s of Tab keeps the score under 1500. The first star is still empty, no egg is
			// saved and no unlock sound plays.
			Play.Do("key Tab 1.4");
			Assert.InRange(Game.Score, 1300, 1499);
			Assert.Equal(Game.Score.ToString(), EngineHost.LastFrame.Find(d => d.Name == "Score").Text);
			Assert.Equal("EmptyStar", EngineHost.LastFrame.Find(d => d.Name == "Star1").Text);
			Assert.Equal(0, saved.EggsEarned[0]);
			Assert.False(Playing("AchievementUnlockedSound"));

			Play.Do("key Tab 0.5");   // past 1500, the first egg
			Assert.InRange(Game.Score, 1500, 2249);
			Assert.Equal(new[] { "FullStar", "EmptyStar", "EmptyStar" }, new[] { "Star1", "Star2", "Star3" }.Select(n => EngineHost.LastFrame.Find(d => d.Name == n).Text));
			Assert.Equal(1, saved.EggsEarned[0]);
			Assert.True(Playing("AchievementUnlockedSound"));

			Play.Do("key Tab 0.5");   // past 2250, the second egg: half a star more
			Assert.InRange(Game.Score, 2250, 3499);
			Assert.Equal(new[] { "FullStar", "HalfStar", "EmptyStar" }, new[] { "Star1", "Star2", "Star3" }.Select(n => EngineHost.LastFrame.Find(d => d.Name == n).Text));
			Assert.Equal(2, saved.EggsEarned[0]);
			Play.NoExceptions();
		}

		// Steps frames until the level's game object is gone (a scene was loaded); the seconds it took.
		static float UntilLeft(float max)
		{
			ChickenGame game = Game;
			float t = 0f;
			// A Unity reference compares equal to null once its object is destroyed by the scene
			// load, which ends the loop. t sums the frame times, and the assert fails if max is
			// reached first.
			while (game != null && t < max) { EngineHost.Step(1); t += EngineHost.FrameTime; }
			Assert.True(game == null, "the level was left");
			return t;
		}

		[Fact]
		public void LivesOutAtTheFifthTierWinsWithThreeStarsAndReplayReloads()
		{
			Play.Start("Farm");
			Play.Wait(1.5f);
			// 15.2 s of Tab puts the score in 15000–44999. Setting lives to 0 then ends the round
			// as a victory within 8 s, with exactly three full stars.
			Play.Do("key Tab 15.2");
			int score = Game.Score;
			Assert.InRange(score, 15000, 44999);
			Game.ChickenLives = 0;
			Play.Wait(8f);
			Assert.True(Game.bVictory);
			Assert.True(Play.Shows("texture", "VictoryText"));
			Assert.Equal(3, Count("texture", "FullStar"));
			Assert.Equal(0, Count("texture", "PlatStar") + Count("texture", "HalfStar") + Count("texture", "EmptyStar"));
			// The score is drawn twice, padded with 10 and 18 leading spaces, and the asserts must
			// match that padding exactly.
			Assert.True(Play.Shows("font", "          " + score));
			Assert.True(Play.Shows("font", "                  " + score));
			foreach (string b in new[] { "ReplayButton", "MainMenuButton", "LeaderboardButton", "PlayButton" }) Assert.Equal(1, Count("button", b));
			// A red channel of 1 marks the play button as enabled. The game-over test expects 0.5
			// when it is greyed.
			Assert.Equal(1f, EngineHost.LastFrame.Find(d => d.Name == "PlayButton").Color.r);   // the next level is open
			Assert.False(ShowsGui("Score"));

			PlayerPrefs.Path = PlayerPrefs.Path;   // read back from the file
			Assert.Equal(score, PlayerPrefsX.GetIntArray("HighScores")[0]);
			Assert.True(PlayerPrefsX.GetBoolArray("CompletedLevels")[0]);

			Tap("LeaderboardButton");
			Assert.True(Play.Logged("[OpenFeint] leaderboard 0: no scores"));   // not signed in: nothing submitted
			Tap("ReplayButton");
			// Replay leaves after 3.8–4.6 s of frames, requests an ad and reloads the Farm. The
			// saved high score carries into the new round.
			Assert.InRange(UntilLeft(6f), 3.8f, 4.6f);
			Assert.True(Play.Logged("[Mobclix] full-screen ad requested"));
			Assert.Equal("Farm", Application.loadedLevelName);
			Play.Wait(1f);
			Assert.False(Game.bGameEnded);
			Assert.Equal(score, ChickenHighScore.GetInstance().HighScore[0]);
			Play.NoExceptions();
		}

		[Fact]
		public void LivesOutUnderTheFirstEggIsGameOverAndMenuLeavesToTheStart()
		{
			Play.Start("Farm");
			Play.Wait(1.5f);
			// 0.5 s of Tab stays under 1500, so zero lives means game over. No level is marked
			// completed, in memory or in prefs.
			Play.Do("key Tab 0.5");
			Game.ChickenLives = 0;
			Play.Wait(2f);
			Assert.True(Game.bGameEnded);
			Assert.False(Game.bVictory);
			Assert.True(Play.Shows("texture", "GameOverText"));
			Assert.True(Play.Shows("texture", "GameOverFatFox"));
			Assert.True(Play.Shows("font", "REACH A SCORE OF 1500 TO DEFEAT THE FOXES!"));
			Assert.False(Play.Shows("texture", "VictoryText"));
			Assert.False(ChickenHighScore.GetInstance().CompletedLevel[0]);
			Assert.DoesNotContain(true, PlayerPrefsX.GetBoolArray("CompletedLevels"));
			Assert.Equal(0.5f, EngineHost.LastFrame.Find(d => d.Name == "PlayButton").Color.r);   // no next level: greyed

			Tap("MainMenuButton");
			// The main menu button leaves to build index 0 after about 4 s.
			Assert.InRange(UntilLeft(6f), 3.8f, 4.6f);
			Assert.Equal(0, Application.loadedLevel);
			Play.NoExceptions();
		}

		static ChickenPawn[] Pawns() { return Spawns.AllPawnsInPlay.ToArray(); }
		static Vector3[] Places(ChickenPawn[] pawns) { return pawns.Select(p => p.transform.position).ToArray(); }

		[Fact]
		public void EscapePausesEverythingAndResumeGoesOn()
		{
			Play.Start("Farm");
			Play.Wait(3f);
			// From 0.2 s after Escape, time scale is 0, level time stops and every pawn keeps its
			// place for a whole second.
			Play.Do("key Escape", "wait 0.2");
			Assert.Equal(0f, Time.timeScale);
			Assert.True(Play.Logged("[Flurry] Paused Game"));
			// The pawns are captured once so that the same objects are compared while paused and
			// after resuming.
			ChickenPawn[] pawns = Pawns();
			Vector3[] at = Places(pawns);
			float t = Time.timeSinceLevelLoad;
			Play.Wait(1f);
			Assert.Equal(t, Time.timeSinceLevelLoad);
			Assert.Equal(at, Places(pawns));
			Assert.True(Play.Shows("texture", "PausedText"));
			foreach (string b in new[] { "PlayButton", "ReplayButton", "MainMenuButton" }) Assert.Equal(1, Count("button", b));

			// Resuming restores time scale 1 at once, and the same pawns have moved a second
			// later.
			Tap("PlayButton");   // resume
			Assert.Equal(1f, Time.timeScale);
			Play.Wait(1f);
			Assert.NotEqual(at, Places(pawns));
			Assert.False(Play.Shows("texture", "PausedText"));
			Assert.Equal("Farm", Application.loadedLevelName);
			Play.NoExceptions();
		}

		[Fact]
		public void PauseMenuRestartReloadsAndBothWaysOutLeaveToTheStart()
		{
			Play.Start("Farm");
			Play.Wait(2f);
			Play.Do("key Escape", "wait 0.2");
			// A restart from the pause menu reloads the Farm with time scale back at 1.
			Tap("ReplayButton");   // restart
			Assert.InRange(UntilLeft(6f), 3.8f, 4.6f);
			Assert.Equal("Farm", Application.loadedLevelName);
			Assert.Equal(1f, Time.timeScale);

			Play.Wait(2f);
			Play.Do("key Escape", "wait 0.2");
			Tap("MainMenuButton");
			Assert.InRange(UntilLeft(6f), 3.8f, 4.6f);
			Assert.Equal(0, Application.loadedLevel);

			Play.Start("Farm");
			Play.Wait(2f);
			// This is a fresh start. The second Escape, sent while paused, leaves to index 0
			// within 3.6–4.6 s and logs the pause menu's main-menu choice.
			Play.Do("key Escape", "wait 0.2", "key Escape");   // Escape while paused leaves
			Assert.InRange(UntilLeft(6f), 3.6f, 4.6f);
			Assert.Equal(0, Application.loadedLevel);
			Assert.True(Play.Logged("[Flurry] Pause Menu - Main Menu"));
			Play.NoExceptions();
		}

		[Fact]
		public void PauseButtonWaitsForTheStartFadeAndTheBackgroundPauses()
		{
			Play.Start("Farm");
			Rect r = Play.One<ChickenHud>().PauseButtonTexture.GetScreenRect();
			// The pause button's rect is already in screen space, so unlike Tap there is no y
			// flip.
			string tap = string.Format(CultureInfo.InvariantCulture, "click {0} {1}", r.x + r.width / 2f, r.y + r.height / 2f);
			Play.Wait(0.4f);
			Play.Do(tap, "wait 0.2");   // during the start fade: ignored (the sounds are not paused either)
			Assert.Equal(1f, Time.timeScale);
			Assert.False(Play.Logged("[Flurry] Paused Game") || AudioListener.pause);
			Play.Wait(1.5f);
			// At 2.1 s after the start, the fade is over and the same tap pauses.
			Play.Do(tap, "wait 0.2");
			Assert.Equal(0f, Time.timeScale);
			Assert.True(Play.Shows("texture", "PausedText"));
			Tap("PlayButton");
			Assert.Equal(1f, Time.timeScale);

			// Going to the background and back pauses the round without a tap.
			Play.Do("background", "foreground", "wait 0.3");
			Assert.Equal(0f, Time.timeScale);
			Assert.True(Play.Shows("texture", "PausedText"));
			Play.NoExceptions();
		}

		/// <summary>
		/// The achievement id the tests look for in the service's unlocked list and its log.
		/// </summary>
		const int DancesWithFoxes = 1048802;

		// Signs in through the main menu's leaderboard button (after its fade-in lockout).
		static void SignInAtTheMenu()
		{
			// 2 s clears the menu's lockout before the tap, and 2 s more lets the sign-in finish
			// and log.
			Play.Wait(2f);
			Tap("LeaderboardButton");
			Play.Wait(2f);
			Assert.True(Play.Logged("[OpenFeint] local player signed in"));
		}

		// Plays the Farm a moment (holding Tab for the given seconds) and ends the round: lives at 0.
		static int RoundOver(float tab)
		{
			Play.Wait(1.5f);
			// Tab is sent only for a positive time. Lives at 0 then end the round, and under 1500
			// that is a game over.
			if (tab > 0f) Play.Do(string.Format(CultureInfo.InvariantCulture, "key Tab {0}", tab));
			Game.ChickenLives = 0;
			Play.Wait(0.5f);
			Assert.True(Game.bGameEnded && !Game.bVictory);
			return Game.Score;
		}

		[Fact]
		public void SignedInAGameOverAtZeroUnlocksDancesWithFoxesOnceAndANewHighScoreIsSubmitted()
		{
			Play.Start("ChickenMenuScene");
			SignInAtTheMenu();
			// The Farm is loaded directly because Play.Start would reset the signed-in service.
			EngineHost.LoadLevel("Farm");
			OpenFeintFacade service = OpenFeintFacade.GetInstance();
			Assert.Equal(0, RoundOver(0f));
			Assert.Contains(DancesWithFoxes, service.Achievements);
			Assert.Single(EngineHost.Log, l => l == "[OpenFeint] achievement " + DancesWithFoxes + " unlocked");
			Assert.True(Playing("AchievementUnlockedSound"));
			Play.Wait(2.5f);
			// A zero score submits nothing to the service.
			Assert.False(Playing("AchievementUnlockedSound"));   // not unlocked again frame after frame
			Assert.DoesNotContain(EngineHost.Log, l => l.StartsWith("[OpenFeint] score"));

			Tap("ReplayButton");
			UntilLeft(6f);
			// The replayed round scores above zero, so it is a new best. It is submitted to
			// leaderboard 0 and kept as the service's best.
			int score = RoundOver(0.5f);
			Assert.True(Play.Logged("[OpenFeint] score " + score + " submitted to leaderboard 0"));
			Assert.Equal(score, service.BestScores[0]);
			Play.NoExceptions();
		}

		[Fact]
		public void UnsignedNothingIsSubmittedAndSignInReadsTheAchievementsBack()
		{
			Play.Start("Farm");
			Assert.Equal(0, RoundOver(0f));
			Assert.True(Playing("AchievementUnlockedSound"));   // unlocked here only
			Play.Wait(2.5f);
			Assert.False(Playing("AchievementUnlockedSound"));
			Tap("ReplayButton");
			UntilLeft(6f);
			int score = RoundOver(0.5f);
			Assert.Equal(score, ChickenHighScore.GetInstance().HighScore[0]);
			// Unsigned, nothing reaches the service, yet the high score is kept locally.
			Assert.DoesNotContain(EngineHost.Log, l => l.StartsWith("[OpenFeint]"));
			Assert.Empty(OpenFeintFacade.GetInstance().Achievements);
			Assert.Empty(OpenFeintFacade.GetInstance().BestScores);

			// the account already holds Dances with Foxes (earned elsewhere): read back at sign-in, it is not unlocked again
			Play.Start("ChickenMenuScene");
			// Submitting the id before sign-in puts it in the account. Sign-in reads it back, so
			// the zero-score round plays no unlock sound.
			OpenFeintFacade.GetInstance().SubmitAchievement(DancesWithFoxes);
			SignInAtTheMenu();
			EngineHost.LoadLevel("Farm");
			Assert.Equal(0, RoundOver(0f));
			Assert.False(Playing("AchievementUnlockedSound"));
			Play.NoExceptions();
		}

		[Fact]
		public void SigningInAfterAnUnsignedUnlockKeepsTheMenuWorkingAndSubmitsTheUnlockAgain()
		{
			Play.Start("ChickenMenuScene");
			EngineHost.LoadLevel("Farm");
			Assert.Equal(0, RoundOver(0f));
			Tap("MainMenuButton");
			UntilLeft(6f);
			// Leaving goes to index 0 first, so up to 300 frames are stepped until the menu scene
			// is loaded.
			for (int f = 0; f < 300 && Application.loadedLevelName != "ChickenMenuScene"; f++) EngineHost.Step(1);
			SignInAtTheMenu();
			Play.NoExceptions();
			Play.Do("key Escape");
			Assert.Contains("[OpenFeint] dialog", EngineHost.Log);

			EngineHost.LoadLevel("Farm");
			// The next zero-score round puts the achievement into the service's list.
			Assert.Equal(0, RoundOver(0f));
			Assert.Contains(DancesWithFoxes, OpenFeintFacade.GetInstance().Achievements);
			Play.NoExceptions();
		}
	}
}
