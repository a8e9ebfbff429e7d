// J18 HUD text effects and floating text, J19 pooled effects / rain splashes / HUDParticle /
// CubeRotator, J20 object pool.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class EffectsTests
	{
		static List<GameObject> Pool(string prefab)
		{
			ObjectPool pool = ObjectPool.instance;
			return pool.pooledObjects[Array.FindIndex(pool.objectPrefabs, p => p.name == prefab)];
		}

		static EngineHost.Drawn Drawn(string name) { return EngineHost.LastFrame.Find(d => d.Kind == "guitext" && d.Name == name); }

		// Waits for the first bird on the Farm and drags it into its own pen (or a wrong one).
		static ChickenPawn PenFirstBird(bool ownPen)
		{
			Play.Wait(3f);
			ChickenPawn bird = Play.All<ChickenPawn>().First(p => p.myType != ChickenPawnType.FOX_PEN);
			PenVolume pen = Play.All<PenVolume>().First(p => p.Triggertype != ChickenPawnType.FOX_PEN && (p.Triggertype == bird.myType) == ownPen);
			Play.Drag(bird, pen.transform.position, 0.6f);
			return bird;
		}

		[Fact]
		public void ScoreUpdatePulsesTheScoreAndItsShadowAndAFloatingScoreRisesFadesAndIsPooled()
		{
			Play.Start("Farm");
			ChickenHud hud = Play.One<ChickenHud>();
			ChickenGame game = Play.One<ChickenGame>();
			Vector3 size = hud.Score.transform.localScale;
			PenFirstBird(true);
			Assert.Equal(1, game.Score);
			Assert.Equal("1", Drawn("Score").Text);
			Assert.Equal(Color.green, Drawn("Score").Color);   // the update shows in the swap colour
			GUIText floating = game.FloatingDamageEntries.Last().Obj;
			Assert.Equal("1", floating.text);
			Assert.Equal(Color.green, floating.material.color);

			var scales = new List<float> { hud.Score.transform.localScale.x / size.x };
			float y = floating.transform.position.y;
			var alphas = new List<float>();
			var reds = new List<float>();
			for (int f = 0; f < 34; f++)   // about 1.13 s: the pulse (0.6 s) and most of the text's life (1.2 s)
			{
				EngineHost.Step(1);
				Assert.Equal("1", Drawn("ScoreShadow").Text);   // the shadow mirrors the score, in its own colour
				Assert.Equal(new Color(0f, 0f, 0f, 0.8f), Drawn("ScoreShadow").Color);
				scales.Add(hud.Score.transform.localScale.x / size.x);
				reds.Add(Drawn("Score").Color.r);
				Assert.True(floating.transform.position.y > y, "the floating text rises");
				y = floating.transform.position.y;
				alphas.Add(floating.material.color.a);
			}
			// the score swells smoothly to 1.25 times its size and back
			Assert.InRange(scales.Max(), 1.22f, 1.25f);
			Assert.All(scales.Zip(scales.Skip(1), (a, b) => Mathf.Abs(b - a)), d => Assert.True(d < 0.04f));
			Assert.Equal(size, hud.Score.transform.localScale);
			Assert.True(reds[5] > reds[0] && reds[10] > reds[5]);   // green lerps back to white
			Assert.Equal(Color.white, Drawn("Score").Color);
			Assert.InRange(alphas[2], 0.1f, 0.5f);   // fades in...
			Assert.Equal(1f, alphas.Max());
			Assert.InRange(alphas.Last(), 0f, 0.15f);   // ...and out
			Assert.True(floating.gameObject.active);

			Play.Wait(0.2f);
			Assert.False(floating.gameObject.active);
			Assert.Contains(floating.gameObject, Pool("FloatingText"));
			Assert.DoesNotContain(game.FloatingDamageEntries, e => e.Obj == floating);
			Assert.DoesNotContain(EngineHost.LastFrame, d => d.Name == "FloatingText" && d.Text == "1");
			Play.NoExceptions();
		}

		[Fact]
		public void CaptureEffectIsPooledRainSplashesHudParticleAndMenuCube()
		{
			Play.Start("Farm");
			Play.Wait(0.1f);
			Assert.Equal(new Vector3(400f, 144f, 0f), Play.One<HUDParticle>().transform.position);

			// rain: drops with more than BurstEnergy left burst into splashes at height 1, which end themselves
			ParticleEmitter rain = GameObject.Find("Rain").particleEmitter;
			var splashes = new Dictionary<SelfDestructPS, int>();   // splash -> frame first seen
			for (int f = 0; f < 87; f++)
			{
				EngineHost.Step(1);
				// a drop with more than 4 left never outlives the LateUpdate after its birth
				Assert.All(rain.particles, p => Assert.True(p.energy <= 4f || p.energy == p.startEnergy));
				foreach (SelfDestructPS s in Play.All<SelfDestructPS>())
					if (!splashes.ContainsKey(s)) { splashes[s] = f; Assert.Equal(1f, s.transform.position.y); }
			}
			Assert.True(rain.particleCount > 0);
			Assert.Contains(splashes, s => s.Value < 60);
			Assert.All(splashes.Where(s => s.Value < 70), s => Assert.True(s.Key == null));   // each ends within its 0.5 s

			List<GameObject> effects = Pool("PSCapturedRooster");
			GameObject fx = effects[0];
			int pooled = effects.Count;
			ChickenPawn bird = PenFirstBird(true);
			Assert.Equal(ChickenPawnType.ROOSTER_PEN, bird.myType);
			Assert.Equal(pooled - 1, effects.Count);
			Assert.True(fx.active);
			Assert.Equal(bird.transform.position, fx.transform.position);
			ParticleEmitter emitter = fx.GetComponentsInChildren<ParticleEmitter>().Single();
			Play.Wait(0.1f);
			Assert.True(emitter.enabled && emitter.particleCount > 0);
			Play.Wait(0.75f);
			Assert.True(fx.active);
			Play.Wait(0.2f);   // maxEnergy (1 s) has passed: back at the end of its pool, emitter off
			Assert.False(fx.active);
			Assert.Equal(pooled, effects.Count);
			Assert.Same(fx, effects.Last());
			Assert.False(emitter.enabled);
			Play.NoExceptions();

			Play.Start("ChickenMenuScene");
			CubeRotator cube = Play.One<CubeRotator>();
			Play.Wait(0.1f);
			float z = cube.transform.eulerAngles.z;
			Play.Wait(2f);
			Assert.Equal(z + 30f, cube.transform.eulerAngles.z, 1);
			Play.NoExceptions();
		}

		[Fact]
		public void PoolBuffersNamedCopiesHandsThemOutFromTheFrontAndTakesBackOnlyKnownNames()
		{
			Play.Start("Farm");
			EngineHost.Step(1);
			ObjectPool pool = ObjectPool.instance;
			Assert.Same(pool, Play.One<ChickenGame>().GetComponent<ObjectPool>());
			Transform container = GameObject.Find("ObjectPool").transform;
			for (int i = 0; i < pool.objectPrefabs.Length; i++)
			{
				Assert.Equal(pool.amountToBuffer[i], pool.pooledObjects[i].Count);
				Assert.All(pool.pooledObjects[i], o =>
				{
					Assert.Equal(pool.objectPrefabs[i].name, o.name);
					Assert.NotSame(pool.objectPrefabs[i], o);
					Assert.False(o.active);
					Assert.Same(container, o.transform.parent);
				});
			}
			Assert.Equal(pool.amountToBuffer.Sum(), pool.pooledObjects.Sum(l => l.Count));

			List<GameObject> foxes = Pool("Fox");
			GameObject prefab = pool.objectPrefabs.First(p => p.name == "Fox");
			Assert.Equal(0, PlayerPrefs.GetInt("LevelIndex"));
			var given = new List<GameObject>();
			while (foxes.Count > 0)
			{
				GameObject front = foxes[0];
				GameObject fox = pool.GetObjectForType("Fox", true);
				Assert.Same(front, fox);
				Assert.True(fox.active);
				Assert.Null(fox.transform.parent);
				Assert.True(fox.GetComponent<ChickenAI_Fox>().enabled);
				// 800 px wide screen, LevelIndex 0: prefab scale x 1.25 x 0.95
				Assert.Equal(prefab.transform.localScale * 1.1875f, fox.transform.localScale);
				given.Add(fox);
			}
			Assert.Equal(6, given.Count);
			Assert.Null(pool.GetObjectForType("Fox", true));

			// not only pooled: a new copy under the prefab's name, which the pool takes in and hands out again
			GameObject extra = pool.GetObjectForType("Fox", false);
			Assert.Equal("Fox", extra.name);
			Assert.DoesNotContain(extra, given);
			pool.PoolObject(extra);
			Assert.Same(extra, foxes.Single());
			Assert.False(extra.active);
			Assert.Same(extra, pool.GetObjectForType("Fox", true));
			Assert.Empty(foxes);

			// a name that is no prefab's: the pool leaves it
			extra.name = "Fox(Clone)";
			pool.PoolObject(extra);
			Assert.Empty(foxes);
			Assert.True(extra.active);
			Assert.Null(extra.transform.parent);

			pool.PoolObject(given[0]);
			Assert.Same(given[0], foxes.Single());
			Assert.False(given[0].active);
			Assert.Same(container, given[0].transform.parent);
			Assert.False(given[0].GetComponent<ChickenAI_Fox>().enabled);
			Play.NoExceptions();
		}

		[Fact]
		public void HeldScoreStreamPulsesOnceAndAWrongPenTintsTheLivesIconAndPlaysThePooledFailEffect()
		{
			Play.Start("Farm");
			ChickenHud hud = Play.One<ChickenHud>();
			Play.Wait(0.1f);
			Vector3 size = hud.Score.transform.localScale;
			// Tab adds score every frame: the running pulse is not restarted by each update
			float peak = 0f;
			EngineHost.KeyDown(KeyCode.Tab);
			for (int f = 0; f < 12; f++)
			{
				EngineHost.Step(1);
				peak = Mathf.Max(peak, hud.Score.transform.localScale.x / size.x);
			}
			EngineHost.KeyUp(KeyCode.Tab);
			Assert.True(Play.One<ChickenGame>().Score > 300);
			Assert.InRange(peak, 1.22f, 1.25f);

			GUITexture icon = hud.ChickenTexture;
			Color iconColour = icon.color;
			List<GameObject> effects = Pool("PSFailedCapturedRooster");
			GameObject fx = effects[0];
			ChickenPawn bird = PenFirstBird(false);
			Assert.Equal(ChickenPawnType.ROOSTER_PEN, bird.myType);
			Assert.Equal("x9", hud.Lives.text);
			Assert.Equal(Color.red, icon.color);   // the life lost flashes the linked icon red...
			Assert.Equal(Color.red, hud.Lives.material.color);
			Assert.True(fx.active);
			Assert.DoesNotContain(fx, effects);
			Assert.Equal(bird.transform.position, fx.transform.position);
			Play.Wait(0.3f);
			Assert.True(icon.color.r > iconColour.r && icon.color.r < 1f);
			Play.Wait(0.4f);
			Assert.Equal(iconColour, icon.color);   // ...and lerps back to its own colour
			Assert.Equal(Color.white, hud.Lives.material.color);
			Play.Wait(0.4f);
			Assert.False(fx.active);
			Assert.Same(fx, effects.Last());
			Play.NoExceptions();
		}

		[Fact]
		public void GoalAndBeginPopupsAreCentredNarrowedAndScaled()
		{
			Play.Start("Farm");
			ChickenGame game = Play.One<ChickenGame>();
			Play.Wait(2.6f);
			Assert.Equal(new[] { "Goal: 1500", "Begin!" }, game.FloatingDamageEntries.Select(e => e.Obj.text));
			float baseScale = 1.25f * 0.95f;   // the pool's scale for LevelIndex 0 on an 800 px screen
			foreach (ChickenGame.FloatingDamageEntry e in game.FloatingDamageEntries)
			{
				Assert.Equal((1f - e.Obj.text.Length * GUIText.CharWidth / Screen.width) / 2f, e.Obj.transform.position.x, 4);
				Vector3 scale = e.Obj.transform.localScale;
				Assert.Equal(baseScale * 0.8f * e.DisplayScale, scale.x, 4);
				Assert.Equal(baseScale * e.DisplayScale, scale.y, 4);
			}
			Assert.Equal(new[] { 2.15f, 2.4f }, game.FloatingDamageEntries.Select(e => e.DisplayScale));
			Play.NoExceptions();
		}

		[Fact]
		public void PoolScaleFollowsTheLevelAndTheScreenWidthWithoutCompounding()
		{
			Play.Start("TutorialScene");
			EngineHost.Step(1);
			Assert.Equal(Scenes.TutorialCampaignIndex, PlayerPrefs.GetInt("LevelIndex"));
			GameObject prefab = ObjectPool.instance.objectPrefabs.First(p => p.name == "Fox");
			Assert.Equal(prefab.transform.localScale * 1.22f, ObjectPool.instance.GetObjectForType("Fox", true).transform.localScale);
			Vector3 foxScale = prefab.transform.localScale;

			int width = Screen.width;
			Screen.width = 1024;   // a wider device
			try
			{
				Play.Start("Farm");
				EngineHost.Step(1);
				ObjectPool pool = ObjectPool.instance;
				var given = new List<GameObject>();
				for (int i = 0; i < 6; i++) given.Add(pool.GetObjectForType("Fox", true));
				pool.PoolObject(given[0]);
				given.Add(pool.GetObjectForType("Fox", true));
				Assert.Same(given[0], given[6]);
				Assert.All(given, g => Assert.Equal(foxScale * 0.8f * 1.25f * 0.95f, g.transform.localScale));

				Assert.Null(pool.GetObjectForType("Wolf", false));   // no such prefab
			}
			finally { Screen.width = width; }
			Play.NoExceptions();
		}
	}
}
