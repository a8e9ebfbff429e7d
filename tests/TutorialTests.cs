// J16 interactive tutorial (TutorialScene): its count and bomb block, stage one's texts and pens, stage two's start.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class TutorialTests
	{
		// the alpha that the last frame drew a tutorial text with, -1 when it was not drawn
		static float Alpha(string text)
		{
			EngineHost.Drawn d = EngineHost.LastFrame.FirstOrDefault(x => x.Kind == "guitext" && x.Name == text);
			return d == null ? -1f : d.Color.a;
		}

		static void Until(Func<bool> done, float seconds = 10f)
		{
			for (float t = 0f; !done(); t += 0.1f)
			{
				Assert.True(t < seconds, "timed out");
				Play.Wait(0.1f);
			}
		}

		// waits for "Tap to continue" to show fully and taps the middle of the field
		static void TapToContinue()
		{
			Until(() => Alpha("gPressToContinue") >= 1f);
			Play.Do("click 400 240");
		}

		// waits for a bird that can be grabbed and drags it into its own pen, or into the other bird pen
		static void PenNextBird(bool wrongPen = false)
		{
			ChickenPawn bird = null;
			Until(() => (bird = Play.All<ChickenPawn>().FirstOrDefault(p => p.myType != ChickenPawnType.FOX_PEN && p.bCanBeGrabbed)) != null);
			ChickenPawnType pen = bird.myType;
			if (wrongPen) pen = pen == ChickenPawnType.CHICKEN_PEN ? ChickenPawnType.ROOSTER_PEN : ChickenPawnType.CHICKEN_PEN;
			Play.Drag(bird, Play.All<PenVolume>().First(p => p.Triggertype == pen).transform.position, 0.5f);
			Play.Wait(0.2f);
		}

		static void ThroughTheIntroAndDragTexts()
		{
			TapToContinue();
			Until(() => Alpha("gDragText") >= 0f);
			TapToContinue();
		}

		[Fact]
		public void StageOneTeachesPenningThenStageTwoBringsTheFoxes()
		{
			Play.Start("TutorialScene");
			ChickenGame game = Play.One<ChickenGame>();
			Play.Wait(2f);
			Assert.InRange(Alpha("gTutorial"), 0.3f, 0.9f);   // fading in
			Assert.Equal(-1f, Alpha("gPressToContinue"));
			TapToContinue();
			Until(() => Alpha("gDragText") >= 0f);
			Assert.Equal(-1f, Alpha("gTutorial"));
			TapToContinue();

			while (game.ChickenPower < 6) PenNextBird();
			Play.Wait(0.5f);
			Assert.True(Alpha("gSuccessText") > 0f);
			TapToContinue();
			Until(() => Alpha("gThievingFoxesText") >= 0f);
			Assert.Equal(-1f, Alpha("gSuccessText"));
			Play.NoExceptions();
		}

		[Fact]
		public void EveryRunIsCountedAndBombsAreBlockedWhileItRuns()
		{
			Play.Start("TutorialScene");
			Play.Wait(0.1f);
			Assert.Equal(1, PlayerPrefs.GetInt("nNumberOfTutorials"));
			Assert.Equal(1, PlayerPrefs.GetInt("BlockBomb"));

			EngineHost.LoadLevel("TutorialScene");   // a second run counts on from the stored count
			Play.Wait(0.1f);
			Assert.Equal(2, PlayerPrefs.GetInt("nNumberOfTutorials"));
			Assert.Equal(1, PlayerPrefs.GetInt("BlockBomb"));

			EngineHost.LoadLevel("ChickenMenuScene");
			Assert.Equal(0, PlayerPrefs.GetInt("BlockBomb"));
			Assert.Equal(2, PlayerPrefs.GetInt("nNumberOfTutorials"));
		}

		[Fact]
		public void EarlyTapsAreIgnoredAndALostBirdRefillsTheLivesAndHoldsTheNext()
		{
			Play.Start("TutorialScene");
			ChickenGame game = Play.One<ChickenGame>();
			ChickenSpawnManager spawns = Play.One<ChickenSpawnManager>();
			Play.Wait(1.5f);
			Play.Do("click 400 240");                 // before the text has faded in
			float before = Alpha("gTutorial");
			Play.Wait(0.5f);
			Assert.True(Alpha("gTutorial") > before);
			ThroughTheIntroAndDragTexts();

			PenNextBird();
			PenNextBird();
			Assert.Equal(3, game.ChickenPower);
			PenNextBird(wrongPen: true);
			Assert.Equal(10, game.ChickenLives);
			Assert.Equal(1, game.ChickenPower);
			Assert.Equal(0, game.Score);
			Assert.True(Alpha("gTimoutText") > 0f);
			Play.Wait(3f);                            // no bird comes while the text shows
			Assert.Empty(spawns.ChickensInPlay);
			TapToContinue();
			Until(() => Alpha("gTimoutText") < 0f);
			Until(() => spawns.ChickensInPlay.Count > 0, 5f);
			Play.NoExceptions();
		}
	}
}
