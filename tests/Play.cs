// Test helper: starts a host scene from a clean state and plays it as a player would, through the
// host's own typed commands.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Tests
{
	static class Play
	{
		/// <summary>A clean start: own PlayerPrefs file, fixed seed, no service state or singletons left; then the scene.</summary>
		public static void Start(string scene, Action beforeLoad = null)
		{
			EngineHost.Reset();
			EngineHost.Echo = false;
			PlayerPrefs.Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N") + ".prefs");
			UnityEngine.Random.seed = 7;
			OpenFeintFacade.ResetForTests();
			foreach (Type t in new[] { typeof(ChickenHighScore), typeof(ChickenAchievementsManager) })
				t.GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			Utilities.Reset();
			Scenes.Register();
			if (beforeLoad != null) beforeLoad();
			EngineHost.LoadLevel(scene);
		}

		/// <summary>Typed host commands, e.g. "drag 100 100 120 120", "key Escape", "wait 2".</summary>
		public static void Do(params string[] commands)
		{
			foreach (string c in commands) Assert.True(Program.Command(c), c);
		}
		public static void Wait(float seconds) { EngineHost.Run(seconds); }

		public static Vector3 ScreenOf(Component c) { return Camera.main.WorldToScreenPoint(c.transform.position); }
		public static Vector3 ScreenOf(Vector3 world) { return Camera.main.WorldToScreenPoint(world); }
		/// <summary>Drags with the finger from one object to another (or a world point) over the given seconds.</summary>
		public static void Drag(Component from, Vector3 toWorld, float seconds = 1f)
		{
			Vector3 a = ScreenOf(from), b = ScreenOf(toWorld);
			Do(string.Format(System.Globalization.CultureInfo.InvariantCulture, "drag {0} {1} {2} {3} {4}", a.x, a.y, b.x, b.y, seconds));
		}

		public static T One<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType(typeof(T)) as T; }
		public static T[] All<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectsOfType(typeof(T)) as T[]; }

		/// <summary>Whether the last frame showed a draw of that kind whose name or text is the given one.</summary>
		public static bool Shows(string kind, string nameOrText)
		{
			return EngineHost.LastFrame.Exists(d => d.Kind == kind && (d.Name == nameOrText || d.Text == nameOrText));
		}
		public static bool Logged(string part) { return EngineHost.Log.Exists(l => l.Contains(part)); }
		public static void NoExceptions() { Assert.DoesNotContain(EngineHost.Log, l => l.StartsWith("Exception")); }
	}
}
