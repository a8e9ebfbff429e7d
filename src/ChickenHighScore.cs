/*
 * Keeps one shared record of each level's best score, completion flag and eggs earned, in three
 * nine-slot arrays indexed by campaign index. The arrays are stored in PlayerPrefs through
 * PlayerPrefsX array keys. GetInstance creates the record lazily; callers Load it, change the
 * arrays and Save.
 */
using UnityEngine;


public class ChickenHighScore
{
	private static ChickenHighScore instance;
	public int[] HighScore = new int[9];
	public bool[] CompletedLevel = new bool[9];
	public int[] EggsEarned = new int[9];

	private ChickenHighScore()
	{
	}

	public static ChickenHighScore GetInstance()
	{
		if (instance == null)
		{
			instance = new ChickenHighScore();
		}
		return instance;
	}

	/// <summary>
	/// Only GetInstance can construct an instance, so the argument can only be the singleton, and
	/// this writes the same arrays as Save().
	/// </summary>
	public void Save(ChickenHighScore cHighScore)
	{
		PlayerPrefsX.SetIntArray("HighScores", cHighScore.HighScore);
		PlayerPrefsX.SetBoolArray("CompletedLevels", cHighScore.CompletedLevel);
		PlayerPrefsX.SetIntArray("EggsEarned", cHighScore.EggsEarned);
	}

	public void Save()
	{
		PlayerPrefsX.SetIntArray("HighScores", HighScore);
		PlayerPrefsX.SetBoolArray("CompletedLevels", CompletedLevel);
		PlayerPrefsX.SetIntArray("EggsEarned", EggsEarned);
	}

	public void Load()
	{
		// Each array is replaced only if its key exists, so a first run keeps the zeroed defaults.
		if (PlayerPrefs.HasKey("HighScores"))
		{
			HighScore = PlayerPrefsX.GetIntArray("HighScores");
		}
		if (PlayerPrefs.HasKey("CompletedLevels"))
		{
			CompletedLevel = PlayerPrefsX.GetBoolArray("CompletedLevels");
		}
		if (PlayerPrefs.HasKey("EggsEarned"))
		{
			EggsEarned = PlayerPrefsX.GetIntArray("EggsEarned");
		}
	}

	public int GetHighestScoreInAll()
	{
		int highest = 0;
		for (int i = 0; i < HighScore.Length; i++)
		{
			if (HighScore[i] > highest)
			{
				highest = HighScore[i];
			}
		}
		return highest;
	}
}
