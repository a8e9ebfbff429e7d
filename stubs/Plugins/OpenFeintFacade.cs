// Stand-in for the OpenFeint plug-in's facade (leaderboards, achievements, sign-in): keeps its state
// in memory for the run and prints what the service would show. Written from the callers in src/
// (ChickenGame, ChickenHud, ChickenMenu, ChickenAchievementsManager).
using System.Collections.Generic;
using UnityEngine;

public class OpenFeintFacade
{
	static OpenFeintFacade instance;
	public static OpenFeintFacade GetInstance() { if (instance == null) instance = new OpenFeintFacade(); return instance; }
	// Drops the run's instance (sign-in, scores, achievements) so a test starts afresh.
	public static void ResetForTests() { instance = null; NetworkConnected = true; }
	// Whether the device is online (the stand-in is, unless a test says otherwise).
	public static bool NetworkConnected = true;

	bool initialized, loggedIn;
	readonly Dictionary<int, int> bestScores = new Dictionary<int, int>();
	readonly HashSet<int> achievements = new HashSet<int>();
	bool queryInProgress, queryAnswer;

	public IDictionary<int, int> BestScores { get { return bestScores; } }
	public ICollection<int> Achievements { get { return achievements; } }

	public void Init()
	{
		if (initialized) return;
		initialized = true;
		EngineHost.Print("[OpenFeint] initialized");
	}
	public bool isInitialized() { return initialized; }
	public bool isUserLoggedIn() { return loggedIn; }
	public bool IsNetworkConnected() { return NetworkConnected; }

	// Shows the dashboard; once initialized, its login signs the local player in.
	public void OpenDashboard()
	{
		EngineHost.Print("[OpenFeint] dashboard" + (initialized ? "" : " (not initialized)"));
		if (initialized && !loggedIn)
		{
			loggedIn = true;
			EngineHost.Print("[OpenFeint] local player signed in");
		}
	}

	public void ShowDialog() { EngineHost.Print("[OpenFeint] dialog"); }

	public void SubmitScore(int score, int leaderboardIndex)
	{
		int best;
		if (!bestScores.TryGetValue(leaderboardIndex, out best) || score > best) bestScores[leaderboardIndex] = best = score;
		EngineHost.Print("[OpenFeint] score " + score + " submitted to leaderboard " + leaderboardIndex + " (best " + best + ")");
	}

	public void OpenLeaderboard(int leaderboardIndex)
	{
		int best;
		EngineHost.Print("[OpenFeint] leaderboard " + leaderboardIndex + ": " + (bestScores.TryGetValue(leaderboardIndex, out best) ? "best " + best : "no scores"));
	}

	public void SubmitAchievement(int achievementId)
	{
		if (achievements.Add(achievementId)) EngineHost.Print("[OpenFeint] achievement " + achievementId + " unlocked");
	}

	// A query is answered from the achievements recorded this run; the answer is ready at once.
	public void StartIsAchievementUnlockedQuery(int achievementId) { queryInProgress = true; queryAnswer = achievements.Contains(achievementId); queryInProgress = false; }
	public bool IsAchievementUnlockedQueryInProgress() { return queryInProgress; }
	public bool IsAchievementUnlocked() { return queryAnswer; }
}
