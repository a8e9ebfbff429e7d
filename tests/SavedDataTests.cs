// J17 saved data: ChickenHighScore and PlayerPrefsX over PlayerPrefs, read back from its file.
using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class SavedDataTests : IDisposable
	{
		readonly string file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");

		public SavedDataTests() { PlayerPrefs.Path = file; }
		public void Dispose() { File.Delete(file); }

		// a new save object, as a fresh start of the game would make it (the constructor is private)
		static ChickenHighScore Fresh() { return (ChickenHighScore)Activator.CreateInstance(typeof(ChickenHighScore), true); }

		// from the file alone: another file shows nothing, the same path again reads it back
		void Reload()
		{
			PlayerPrefs.Path = file + ".other";
			Assert.False(PlayerPrefs.HasKey("HighScores"));
			PlayerPrefs.Path = file;
		}

		[Fact]
		public void HighScoresSaveAndLoadBackEveryLevel()
		{
			ChickenHighScore saved = Fresh();
			for (int i = 0; i < 9; i++)
			{
				saved.HighScore[i] = 1000 * i + 7;
				saved.CompletedLevel[i] = i % 3 == 0;
				saved.EggsEarned[i] = i % 4;
			}
			saved.Save();
			Reload();
			ChickenHighScore loaded = Fresh();
			loaded.Load();
			Assert.Equal(saved.HighScore, loaded.HighScore);
			Assert.Equal(saved.CompletedLevel, loaded.CompletedLevel);
			Assert.Equal(saved.EggsEarned, loaded.EggsEarned);
			Assert.Equal(8007, loaded.GetHighestScoreInAll());

			// only the high scores stored: the other two keep Load's defaults (nine zeros / falses)
			PlayerPrefs.DeleteAll();
			PlayerPrefsX.SetIntArray("HighScores", 50, 60);
			Reload();
			loaded = Fresh();
			loaded.Load();
			Assert.Equal(new[] { 50, 60 }, loaded.HighScore);
			Assert.Equal(new bool[9], loaded.CompletedLevel);
			Assert.Equal(new int[9], loaded.EggsEarned);
		}

		[Fact]
		public void PlayerPrefsXRoundTripsVectorsAndArraysAndRefusesEmptyOnes()
		{
			Assert.True(PlayerPrefsX.SetVector3("pos", new Vector3(1.5f, -2.25f, 0.003f)));
			Assert.True(PlayerPrefsX.SetFloatArray("floats", 0.1f, -7f, 12345.678f));
			Assert.True(PlayerPrefsX.SetStringArray("lines", "one", "two words", "tab\there", ""));
			Assert.True(PlayerPrefsX.SetStringArray("csv", ',', "a", "b"));
			Assert.False(PlayerPrefsX.SetFloatArray("noFloats"));
			Assert.False(PlayerPrefsX.SetStringArray("noStrings"));
			Assert.False(PlayerPrefsX.SetIntArray("HighScores"));
			Reload();
			Assert.Equal(new Vector3(1.5f, -2.25f, 0.003f), PlayerPrefsX.GetVector3("pos"));
			Assert.Equal(Vector3.zero, PlayerPrefsX.GetVector3("neverStored"));
			Assert.Equal(new[] { 0.1f, -7f, 12345.678f }, PlayerPrefsX.GetFloatArray("floats"));
			Assert.Equal(new[] { "one", "two words", "tab\there", "" }, PlayerPrefsX.GetStringArray("lines"));
			Assert.Equal(new[] { "a", "b" }, PlayerPrefsX.GetStringArray("csv", ','));
			Assert.False(PlayerPrefs.HasKey("noFloats"));
			Assert.False(PlayerPrefs.HasKey("noStrings"));
			Assert.Empty(PlayerPrefsX.GetFloatArray("noFloats"));
		}
	}
}
