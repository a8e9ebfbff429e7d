// J5-J10 on the farm field: spawning and AI, penning, wrong pens, chains, timeouts, foxes.
// The spawns are random (seeded), so the tests pick their birds and foxes by what they do, not by
// where or when they come, and the finger steers a held bird clear of free birds of its kind
// (touching one would chain it).
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class FieldTests
	{
		static ChickenSpawnManager Spawns { get { return Play.One<ChickenSpawnManager>(); } }
		static ChickenGame Game { get { return Play.One<ChickenGame>(); } }
		static Vector3 Pen(ChickenPawnType type) { return Play.All<PenVolume>().First(p => p.Triggertype == type).transform.position; }
		static Vector3 WrongPen(ChickenPawnType bird) { return Pen(bird == ChickenPawnType.CHICKEN_PEN ? ChickenPawnType.ROOSTER_PEN : ChickenPawnType.CHICKEN_PEN); }
		static bool InPlay(ChickenPawn p) { return Spawns.AllPawnsInPlay.Contains(p) && p.gameObject.active; }
		static bool Gone(ChickenPawn p) { return !Spawns.ChickensInPlay.Contains(p) && !Spawns.FoxesInPlay.Contains(p) && !p.gameObject.active; }
		static bool Shown(string name, string text) { return EngineHost.LastFrame.Exists(d => d.Name == name && d.Text == text); }
		static float Flat(Vector3 a, Vector3 b) { a.y = b.y = 0f; return Vector3.Distance(a, b); }
		static string Xy(Vector3 world) { Vector3 s = Play.ScreenOf(world); return string.Format(CultureInfo.InvariantCulture, "{0} {1}", s.x, s.y); }

		// plays frame by frame until the condition holds (at most the given seconds)
		static void Until(Func<bool> done, float seconds)
		{
			float end = Time.timeSinceLevelLoad + seconds;
			while (!done() && Time.timeSinceLevelLoad < end) EngineHost.Step(1);
			Assert.True(done(), "not within " + seconds + " s (at " + Time.timeSinceLevelLoad + " s)");
		}
		static void RunTo(float time) { while (Time.timeSinceLevelLoad < time) EngineHost.Step(1); }

		// with the finger down on `held`, glides it towards the target in short steps until done,
		// going round free birds of its kind other than `welcome`
		static void Steer(ChickenPawn held, Func<Vector3> target, Func<bool> done, ChickenPawn welcome = null)
		{
			float end = Time.timeSinceLevelLoad + 10f;
			while (!done() && Time.timeSinceLevelLoad < end)
			{
				Vector3 at = held.transform.position, way = target() - at;
				way.y = 0f;
				Vector3 dir = way.normalized;
				foreach (ChickenPawn b in Spawns.ChickensInPlay)
				{
					Vector3 away = at - b.transform.position;
					away.y = 0f;
					float d = away.magnitude;
					if (b == held || b == welcome || b.myType != held.myType || b.bInChain || d >= 4.5f) continue;
					Vector3 side = new Vector3(away.z, 0f, -away.x);
					if (Vector3.Dot(side, dir) < 0f) side = -side;
					dir += (away + side) / d * 3f * (4.5f - d) / 4.5f;
				}
				Play.Do("move " + Xy(at + dir.normalized * Mathf.Min(way.magnitude, 1.5f)) + " 0.1");
			}
			Assert.True(done(), "could not steer " + held.name);
		}
		// takes the bird, carries it to the point, rests there a moment and lets go
		static void Carry(ChickenPawn bird, Vector3 to)
		{
			Play.Do("down " + Xy(bird.transform.position));
			Steer(bird, () => to, () => Flat(bird.transform.position, to) < 0.3f);
			Play.Do("wait 0.3", "up");
		}

		// a Farm round without foxes (a field the scene sets; the tutorial sets it to 0) and its first birds
		static ChickenPawn_Chicken[] FirstBirds(int count)
		{
			Play.Start("Farm");
			Spawns.MaxAllowedFoxes = 0f;
			Until(() => Spawns.ChickensInPlay.Count >= count, 5f);
			return Spawns.ChickensInPlay.Cast<ChickenPawn_Chicken>().ToArray();
		}

		[Fact]
		public void BirdsSpawnAndWanderAFoxComesAndTheMusicGoesFromJingleToSlowLoop()
		{
			Play.Start("Farm");
			AudioSource music = Play.One<AudioManager>().GetComponents<AudioSource>()[0];
			EngineHost.Step(1);
			Assert.Equal("GameBegin", music.clip.name);
			Assert.True(music.isPlaying);
			Assert.False(music.loop);

			ChickenSpawner[] spawners = Play.All<ChickenSpawner>();
			Until(() => Spawns.ChickensInPlay.Count > 0, 4f);
			ChickenPawn[] birds = Spawns.ChickensInPlay.ToArray();
			foreach (ChickenPawn b in birds)
				Assert.Contains(spawners, s => !s.bFoxSpawner && Flat(s.transform.position, b.transform.position) < 0.5f);
			// they walk: over 1.5 s each covers several units
			float[] walked = new float[birds.Length];
			for (int f = 0; f < 45; f++)
			{
				Vector3[] before = birds.Select(b => b.transform.position).ToArray();
				EngineHost.Step(1);
				for (int i = 0; i < birds.Length; i++) walked[i] += Flat(before[i], birds[i].transform.position);
			}
			for (int i = 0; i < birds.Length; i++)
			{
				Assert.True(InPlay(birds[i]));
				Assert.Equal(ChickenAI.ChickenState.Wander, birds[i].GetComponent<ChickenAI>().CurrentState);
				Assert.True(walked[i] > 2f, "bird " + i + " walked only " + walked[i]);
			}
			Assert.True(EngineHost.LastFrame.Exists(d => d.Kind == "object" && (d.Name == "Chicken" || d.Name == "Rooster")));
			Assert.Equal("GameMusicSlow", music.clip.name);
			Assert.True(music.isPlaying);
			Assert.True(music.loop);
			Assert.Equal(1f, music.volume, 2);

			Until(() => Spawns.FoxesInPlay.Count > 0, 4f);
			ChickenPawn fox = Spawns.FoxesInPlay[0];
			Assert.IsType<ChickenPawn_Fox>(fox);
			Assert.Contains(spawners, s => s.bFoxSpawner && Flat(s.transform.position, fox.transform.position) < 0.5f);
			Assert.DoesNotContain(Spawns.ChickensInPlay, b => b == fox);
			Play.NoExceptions();
		}

		[Fact]
		public void PenningABirdScoresItsPointsTimesChickenPowerAndRaisesThePower()
		{
			ChickenPawn_Chicken bird = FirstBirds(1)[0];
			ChickenGame game = Game;
			game.ChickenPower = 3;   // as after two birds penned (the scene sets this field)

			Carry(bird, Pen(bird.myType));
			Assert.True(Gone(bird));
			Assert.Equal(bird.BasePointValue * 3, game.Score);
			Assert.Equal(4, game.ChickenPower);
			Assert.True(Shown("Score", "3"));
			Assert.True(Shown("ChickenPower", "Chicken Power: 4"));
			Assert.True(Shown("FloatingText", "3"));
			Assert.Equal(10, game.ChickenLives);
			Play.NoExceptions();

			// on a screen wider than the field (1024 px: 51 units, the ground 44), a finger past the
			// ground's edge holds the bird at the edge
			int width = Screen.width;
			Screen.width = 1024;
			try
			{
				bird = FirstBirds(1)[0];
				Play.Do("down " + Xy(bird.transform.position), "move 4 " + Xy(bird.transform.position).Split(' ')[1] + " 1.5", "wait 1");
				Assert.Same(bird, bird.CurrentHolder.DraggedChicken);
				Assert.InRange(bird.transform.position.x, -23f, -19f);
				Play.Do("up");
			}
			finally { Screen.width = width; }
			Play.NoExceptions();
		}

		[Fact]
		public void WrongPenCostsALifeAndAQuarterOfThePowerTheFoxPenCostsNothing()
		{
			ChickenPawn_Chicken[] birds = FirstBirds(2);
			ChickenGame game = Game;

			// the fox pen is no bird's pen: the bird stays in play, free
			PenVolume foxPen = Play.All<PenVolume>().First(p => p.Triggertype == ChickenPawnType.FOX_PEN);
			Carry(birds[0], foxPen.transform.position);
			Assert.True(foxPen.EncompassesPoint(birds[0].transform.position));
			Assert.True(InPlay(birds[0]));
			Assert.Null(birds[0].CurrentHolder);
			Assert.Equal(10, game.ChickenLives);

			game.ChickenPower = 4;
			Carry(birds[0], WrongPen(birds[0].myType));
			Assert.True(Gone(birds[0]));
			Assert.Equal(9, game.ChickenLives);
			Assert.Equal(3, game.ChickenPower);
			Assert.True(Shown("Lives", "x9"));
			Assert.True(Shown("ChickenPower", "Chicken Power: 3"));
			Assert.True(Shown("FloatingText", "-1"));
			Assert.Equal(0, game.Score);

			// power never drops below 1
			game.ChickenPower = 1;
			Carry(birds[1], WrongPen(birds[1].myType));
			Assert.True(Gone(birds[1]));
			Assert.Equal(8, game.ChickenLives);
			Assert.Equal(1, game.ChickenPower);
			Play.NoExceptions();
		}

		// two birds of one kind and one of the other in play, in a Farm round without foxes whose
		// birds come one by one, sooner, at most five, and stop once they are there (as the
		// tutorial's stages set the spawn manager; the scene sets 2 at a time, 150 s, 20); five of
		// one kind make room by penning one
		static ChickenPawn_Chicken[] Flock()
		{
			Play.Start("Farm");
			Spawns.MaxAllowedFoxes = 0f;
			Spawns.MaxSimultaneousChickenSpawn = 1;
			Spawns.TimeToReachMaxChickenSpawnCount = 10f;
			Spawns.MaxAllowedChickens = 5f;
			ChickenPawn_Chicken[] flock = null;
			for (int tries = 0; tries < 6 && flock == null; tries++)
			{
				Until(() => (flock = Trio()) != null || Spawns.ChickensInPlay.Count >= 5, 20f);
				if (flock == null) Carry(Spawns.ChickensInPlay[0], Pen(Spawns.ChickensInPlay[0].myType));
			}
			Assert.NotNull(flock);
			Spawns.MaxAllowedChickens = 0f;
			return flock;
		}
		static ChickenPawn_Chicken[] Trio()
		{
			ChickenPawn_Chicken[] birds = Spawns.ChickensInPlay.Cast<ChickenPawn_Chicken>().ToArray();
			foreach (ChickenPawnType kind in new[] { ChickenPawnType.CHICKEN_PEN, ChickenPawnType.ROOSTER_PEN })
			{
				ChickenPawn_Chicken[] same = birds.Where(b => b.myType == kind).Take(2).ToArray();
				ChickenPawn_Chicken other = birds.FirstOrDefault(b => b.myType != kind);
				if (same.Length == 2 && other != null) return new[] { same[0], same[1], other };
			}
			return null;
		}

		[Fact]
		public void ADraggedBirdChainsItsOwnKindAndThePennedChainScoresTheFollowerDouble()
		{
			ChickenPawn_Chicken[] flock = Flock();
			ChickenPawn_Chicken leader = flock[0], follower = flock[1], other = flock[2];
			ChickenGame game = Game;
			int score = game.Score, power = game.ChickenPower;

			Play.Do("down " + Xy(leader.transform.position));
			Assert.True(leader.GreenHighlight.renderer.enabled);
			// through the bird of the other kind: touched, not chained
			Steer(leader, () => other.transform.position, () => Flat(leader.transform.position, other.transform.position) < 0.5f);
			Play.Do("wait 0.2");
			Assert.False(other.bInChain);
			Assert.False(other.BlueHighlight.renderer.enabled);
			Assert.Null(other.CurrentHolder);
			// onto a free bird of its own kind: chained, lit blue
			Steer(leader, () => follower.transform.position, () => follower.bInChain, follower);
			Assert.True(follower.BlueHighlight.renderer.enabled);
			Assert.False(leader.bInChain);

			Vector3 pen = Pen(leader.myType);
			Steer(leader, () => pen, () => Flat(leader.transform.position, pen) < 0.3f);
			Play.Do("wait 0.3", "up");
			Assert.Equal(score + (1 * 2 + 1 * 1) * power, game.Score);
			Assert.Equal(power + 1, game.ChickenPower);
			Assert.True(Gone(leader));
			Assert.True(Gone(follower));
			Assert.True(InPlay(other));
			Play.NoExceptions();
		}

		static int Stage(ChickenPawn_Chicken b)
		{
			GameObject[] fx = { b.StageOneTimeOutPS, b.StageTwoTimeOutPS, b.StageThreeTimeOutPS };
			Assert.True(fx.Count(f => f.active) <= 1);
			return Array.FindIndex(fx, f => f.active) + 1;
		}

		[Fact]
		public void AnUntouchedBirdWarnsInThreeStagesThenIsLostAGrabbedOneIsNot()
		{
			ChickenPawn_Chicken[] birds = FirstBirds(2);
			ChickenPawn_Chicken left = birds[0], held = birds[1];
			ChickenGame game = Game;
			float t0 = left.TimeOutBeginTime, limit = left.TimeOutTime;
			Assert.Equal(t0, held.TimeOutBeginTime, 2);

			float[] warnings = { 0.3f, 0.55f, 0.8f };
			for (int stage = 1; stage <= 3; stage++)
			{
				RunTo(t0 + limit * warnings[stage - 1] - 0.1f);
				Assert.Equal(stage - 1, Stage(left));
				RunTo(t0 + limit * warnings[stage - 1] + 0.1f);
				Assert.Equal(stage, Stage(left));
				Assert.Equal((TimeoutStage)stage, left.currentTimeOutStage);
				if (stage == 1)
				{
					// the other bird warns too, until the finger takes it: then its count stops
					Assert.Equal(1, Stage(held));
					Play.Do("down " + Xy(held.transform.position));
					Assert.Same(held, Play.One<ChickenPlayerController>().MyDragger.DraggedChicken);
					Assert.Equal(0, Stage(held));
					Assert.False(held.bTimeOutStarted);
					// held in a bottom corner of the field, out of the way
					Vector3 corner = new Vector3(held.transform.position.x < 0f ? -19.5f : 19.5f, 1f, -11.5f);
					Steer(held, () => corner, () => Flat(held.transform.position, corner) < 0.3f);
				}
			}
			RunTo(t0 + limit - 0.1f);
			Assert.True(InPlay(left));
			Assert.Equal(10, game.ChickenLives);
			RunTo(t0 + limit + 0.1f);
			Assert.True(Gone(left));
			Assert.Equal(9, game.ChickenLives);
			Assert.True(Shown("Lives", "x9"));

			Play.Do("wait 1");
			Assert.True(InPlay(held));
			Assert.Same(held, Play.One<ChickenPlayerController>().MyDragger.DraggedChicken);
			Assert.Equal(0, Stage(held));
			Assert.Equal(9, game.ChickenLives);
			Play.Do("up");
			Play.NoExceptions();
		}

		static ChickenAI_Fox FoxAI(Func<ChickenAI_Fox, bool> which)
		{
			return Spawns.FoxesInPlay.Select(f => f.GetComponent<ChickenAI_Fox>()).FirstOrDefault(which);
		}
		static T Nearest<T>(System.Collections.Generic.IEnumerable<T> all, Vector3 to) where T : Component
		{
			return all.OrderBy(c => Flat(c.transform.position, to)).First();
		}
		// a carried bird hangs up to 1.2 units before its fox: 3 units keep it out of every pen
		static bool ClearOfPens(ChickenAI_Fox fox)
		{
			return Play.All<PenVolume>().All(pen => !new Bounds(pen.collider.bounds.center, pen.collider.bounds.size + new Vector3(6f, 0f, 6f)).Contains(fox.transform.position));
		}
		// waits for a fox carrying a bird that passes the check; a fox that gave up its hunt (its bird
		// gone: it wanders with no hunt to come) is put in the fox pen, so that the next one comes
		static ChickenAI_Fox Carrier(Func<ChickenAI_Fox, bool> ok)
		{
			ChickenAI_Fox carrier = null;
			float end = Time.timeSinceLevelLoad + 40f;
			while ((carrier = FoxAI(f => f.currentGrabbedPrey != null && ok(f))) == null && Time.timeSinceLevelLoad < end)
			{
				ChickenAI_Fox idle = FoxAI(f => f.CurrentState == ChickenAI.ChickenState.Wander && !f.IsInvoking("BeginHunt"));
				if (idle == null) EngineHost.Step(1);
				else Play.Do("down " + Xy(idle.transform.position), "move " + Xy(Pen(ChickenPawnType.FOX_PEN)) + " 1", "wait 0.3", "up");
			}
			Assert.NotNull(carrier);
			return carrier;
		}
		// a Farm round with one fox at a time (the scene sets 3; the tutorial 0)
		static void OneFoxAtATime()
		{
			Play.Start("Farm");
			Spawns.MaxAllowedFoxes = 1f;
		}

		[Fact]
		public void AFoxStealsTheNearestBirdToTheNearestDenAndDraggedItDropsItAndScoresInTheFoxPen()
		{
			OneFoxAtATime();
			ChickenGame game = Game;
			ChickenAI_Fox hunter = null;
			Until(() => (hunter = FoxAI(f => f.CurrentState == ChickenAI.ChickenState.HuntPrey)) != null, 8f);
			Assert.Same(Nearest(Spawns.ChickensInPlay, hunter.transform.position), hunter.currentPrey);
			ChickenPawn_Chicken prey = hunter.currentPrey;
			ChickenPawn fox = hunter.myFoxPawn;

			Until(() => hunter.currentGrabbedPrey != null, 15f);
			Assert.Same(prey, hunter.currentGrabbedPrey);
			Assert.Equal(ChickenAI.ChickenState.Carried, prey.GetComponent<ChickenAI>().CurrentState);
			Assert.Same(hunter.GetComponent<Dragger>(), prey.CurrentHolder);
			FoxVolume den = Nearest(Play.All<FoxVolume>(), fox.transform.position);
			Bounds last = fox.collider.bounds;
			int lives = game.ChickenLives;
			Until(() =>
			{
				if (!Spawns.FoxesInPlay.Contains(fox)) return true;
				last = fox.collider.bounds;
				lives = game.ChickenLives;
				return false;
			}, 10f);
			Assert.True(den.collider.bounds.Intersects(last), "stolen away from the nearest den");
			Assert.True(Gone(fox));
			Assert.True(Gone(prey));
			Assert.Equal(lives - 1, game.ChickenLives);
			Assert.True(Shown("Lives", "x" + game.ChickenLives));

			// the finger takes a carrying fox (its bird clear of the pens): the bird falls free; the fox
			// in the fox pen scores
			ChickenAI_Fox carrier = Carrier(ClearOfPens);
			prey = carrier.currentGrabbedPrey;
			fox = carrier.myFoxPawn;
			Play.Do("down " + Xy(fox.transform.position));
			Assert.Null(carrier.currentGrabbedPrey);
			Assert.Null(prey.CurrentHolder);
			Assert.NotEqual(ChickenAI.ChickenState.Carried, prey.GetComponent<ChickenAI>().CurrentState);
			Play.Do("move " + Xy(Pen(ChickenPawnType.FOX_PEN)) + " 1", "wait 0.3");
			int score = game.Score;
			lives = game.ChickenLives;
			Play.Do("up");
			Assert.True(Gone(fox));
			Assert.Equal(score + fox.BasePointValue, game.Score);
			Assert.True(InPlay(prey));
			Assert.Equal(lives, game.ChickenLives);

			// a hunting fox that takes another bird dropped onto it leaves its chased bird free for the next fox
			ChickenPawn_Chicken other = null;
			Until(() => (hunter = FoxAI(f => f.CurrentState == ChickenAI.ChickenState.HuntPrey && f.currentPrey != null
				&& Flat(f.transform.position, f.currentPrey.transform.position) > 8f)) != null
				&& (other = Spawns.ChickensInPlay.Cast<ChickenPawn_Chicken>().FirstOrDefault(b => b != hunter.currentPrey && b.AllowDragging(hunter.GetComponent<Dragger>()))) != null, 40f);
			prey = hunter.currentPrey;
			Assert.Same(hunter, prey.TargetedBy);
			Play.Do("down " + Xy(other.transform.position));
			Steer(other, () => hunter.transform.position, () => Flat(other.transform.position, hunter.transform.position) < 1f);
			Play.Do("up");
			Until(() => hunter.currentGrabbedPrey != null, 2f);
			Assert.Same(other, hunter.currentGrabbedPrey);
			Assert.Null(prey.TargetedBy);
			Play.NoExceptions();
		}

		[Fact]
		public void AChainInTheWrongPenLosesOnlyItsLeaderAndFreesTheFollower()
		{
			ChickenPawn_Chicken[] flock = Flock();
			ChickenPawn_Chicken leader = flock[0], follower = flock[1];
			ChickenGame game = Game;
			int score = game.Score;
			Play.Do("down " + Xy(leader.transform.position));
			Steer(leader, () => follower.transform.position, () => follower.bInChain, follower);
			Vector3 pen = WrongPen(leader.myType);
			Steer(leader, () => pen, () => Flat(leader.transform.position, pen) < 0.3f);
			Play.Do("wait 0.3");
			int lives = game.ChickenLives;
			Play.Do("up");
			Assert.True(Gone(leader));
			Assert.Equal(lives - 1, game.ChickenLives);
			Assert.Equal(score, game.Score);
			Assert.True(InPlay(follower));
			Assert.False(follower.bInChain);
			Assert.False(follower.BlueHighlight.renderer.enabled);
			Assert.Null(follower.CurrentHolder);
			Assert.NotEqual(ChickenAI.ChickenState.Grabbed, follower.GetComponent<ChickenAI>().CurrentState);
			Play.NoExceptions();
		}

		[Fact]
		public void ABirdLetGoAfterAWarningResumesItsCountOneStageOn()
		{
			ChickenPawn_Chicken bird = FirstBirds(1)[0];
			float limit = bird.TimeOutTime;
			// let go before its first warning, its count starts over: seven counts of 5 s leave its time as it was
			for (int i = 0; i < 7; i++)
			{
				RunTo(bird.TimeOutBeginTime + 5f);
				Assert.Equal(0, Stage(bird));
				Play.Do("click " + Xy(bird.transform.position), "wait 0.1");
			}
			Assert.Equal(limit, bird.TimeOutTime);
			RunTo(bird.TimeOutBeginTime + limit * bird.StageOneTimeOutWarningPct + 0.2f);
			Assert.Equal(1, Stage(bird));
			Play.Do("click " + Xy(bird.transform.position), "wait 0.1");
			float released = Time.timeSinceLevelLoad;
			Assert.Equal(2, Stage(bird));
			// from the second warning on: lost (1 - 0.55) x TimeOutTime after the release
			float lost = released + limit * (1f - bird.StageTwoTimeOutWarningPct);
			RunTo(lost - 0.2f);
			Assert.True(InPlay(bird));
			int lives = Game.ChickenLives;
			RunTo(lost + 0.2f);
			Assert.True(Gone(bird));
			Assert.Equal(lives - 1, Game.ChickenLives);
			Play.NoExceptions();
		}

		[Fact]
		public void AStuckFoxDropsItsBirdAndLeavesForFreeAFoxInABirdPenCostsALife()
		{
			OneFoxAtATime();
			ChickenGame game = Game;
			// a fox carrying a bird, clear of the pens and the dens
			ChickenAI_Fox carrier = Carrier(f => ClearOfPens(f) && Play.All<FoxVolume>().All(d => Flat(d.transform.position, f.transform.position) > 5f));
			ChickenPawn_Chicken prey = carrier.currentGrabbedPrey;
			ChickenPawn fox = carrier.myFoxPawn;
			int score = game.Score;
			// scenery closes in around the fox (as DynamicObstacle marks the grid): it can go nowhere
			AstarPath grid = AstarPath.active;
			grid.SetNodes(false, new Bounds(Vector3.zero, new Vector3(100f, 10f, 100f)), false);
			grid.SetNodes(true, new Bounds(fox.transform.position, Vector3.one * 0.1f), true);
			int lives = game.ChickenLives;
			// a stuck check measures 5.5 s from its start: the one running may still see the walk
			// before the grid closed, the next sees the fox stand still
			Until(() =>
			{
				if (!Spawns.FoxesInPlay.Contains(fox)) return true;
				lives = game.ChickenLives;
				return false;
			}, 11.5f);
			Assert.True(Gone(fox));
			Assert.True(InPlay(prey));
			Assert.Null(prey.CurrentHolder);
			Assert.Null(carrier.currentGrabbedPrey);
			Assert.NotEqual(ChickenAI.ChickenState.Carried, prey.GetComponent<ChickenAI>().CurrentState);
			Assert.Equal(lives, game.ChickenLives);
			Assert.Equal(score, game.Score);

			// the next fox, dropped in a bird pen
			Until(() => Spawns.FoxesInPlay.Count > 0, 10f);
			fox = Spawns.FoxesInPlay[0];
			Play.Do("down " + Xy(fox.transform.position), "move " + Xy(Pen(ChickenPawnType.ROOSTER_PEN)) + " 1", "wait 0.3");
			lives = game.ChickenLives;
			Play.Do("up");
			Assert.True(Gone(fox));
			Assert.Equal(lives - 1, game.ChickenLives);
			Assert.Equal(score, game.Score);
			Play.NoExceptions();
		}
	}
}
