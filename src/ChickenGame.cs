/*
 * Runs one level: it tracks score, lives and chicken power, awards egg stars as the score crosses
 * the thresholds in ChickenMapInfo.EggScores, and ends the round as a victory or a game over.
 * Start must run first. It loads the shared ChickenHighScore singleton, fetches the map info and
 * HUD components, and schedules the popups and a once-per-second timer. Update then checks for the
 * end of the game and animates floating text each frame. Floating text objects come from
 * ObjectPool or are instantiated, are tracked in FloatingDamageEntries, drift upward and fade, and
 * are released when their lifespan runs out. The pause state is Time.timeScale itself, toggled by
 * Escape, focus and pause events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChickenGame : MonoBehaviour
{
	/// <summary>
	/// State for one floating text: LifeSpan counts down in seconds and the entry is removed once
	/// it goes below zero, StartTime drives the fade-in, and DisplayScale is kept so the scale
	/// multiplied in can be divided out before the object is pooled.
	/// </summary>
	public struct FloatingDamageEntry
	{
		public GUIText Obj;
		public float LifeSpan;
		public float StartTime;
		public float FloatUpSpeed;
		public bool CenteredText;
		public float DisplayScale;
	}
	public GameObject FloatingText;
	/// <summary>
	/// LostChicken changes nothing while this is false.
	/// </summary>
	private bool bUseLives = true;
	public int ChickenLives = 9;
	/// <summary>
	/// Starts far before level load, so the time since the last loss measured against it stays
	/// large until a chicken is first lost.
	/// </summary>
	public float LastLivesLostTime = -1000f;
	public int Score;
	private float LastScoreIncreaseTime;
	private float lastChickenLostTime;
	/// <summary>
	/// Count of EggScores thresholds reached this run; CheckForEggs only scans from here upward.
	/// </summary>
	private int CurEggIndex;
	private float CurStars;
	/// <summary>
	/// Peak ChickenPower seen by Update; DoInterruptGame reports it and then resets it.
	/// </summary>
	private int highCP;
	public int ChickenPower = 1;
	public int NumChickenBombs = 3;
	/// <summary>
	/// Whole seconds counted by CheckTimeAchievements; the fields lastChickenLostTime and
	/// lastFoxPickupTime store this count at those events.
	/// </summary>
	private int secondsPassed;
	private int lastFoxPickupTime;
	public BitmapFont FloatingFont;
	public float FontSize;
	public List<FloatingDamageEntry> FloatingDamageEntries = new List<FloatingDamageEntry>();
	public float TimeSinceScoreAdded = 1f;
	public float TimeSinceChickenPowerChanged = 1f;
	public bool showBeginPopup = true;
	private bool bIsFirstWin;
	/// <summary>
	/// Chooses between ObjectPool reuse and Instantiate/Destroy for floating text; the add and
	/// removal paths both read it, so they stay matched.
	/// </summary>
	private bool EnablePool = true;
	private ChickenHighScore cHighScore;
	private ChickenMapInfo mapInfo;
	public ChickenHud myHUD;
	public bool bVictory;
	public bool bGameEnded;
	public float DefaultY = 480f;
	public float DefaultX = 800f;
	public string OpenFeintLeaderBoardID;
	private ChickenPlayerController playerController;

	private void Awake()
	{
		Utilities.Reset();
	}

	private void Start()
	{
		secondsPassed = 0;
		lastChickenLostTime = 0f;
		lastFoxPickupTime = 0;
		mapInfo = gameObject.GetComponent<ChickenMapInfo>();
		myHUD = gameObject.GetComponent<ChickenHud>();
		// High scores are loaded before GetHighScore caches the singleton and reads
		// CompletedLevel, and before InitialPopup reads it 0.75 s later.
		ChickenHighScore.GetInstance().Load();
		GetHighScore();
		Invoke("InitialPopup", 0.75f);
		// Ticks secondsPassed once per second for the playtime and streak achievements.
		InvokeRepeating("CheckTimeAchievements", 1f, 1f);
		PlayerPrefs.SetInt("LevelIndex", GetCampaignIndex());
		if (showBeginPopup)
		{
			Invoke("BeginPopup", 2.5f);
		}
		// Scales the font by the shorter screen side against the 800x480 reference; e.g. a
		// 1280x720 screen gives 720 / 480 = 1.5 times FontSize.
		if (Screen.height < Screen.width)
		{
			FontSize *= Screen.height / DefaultY;
		}
		else
		{
			FontSize *= Screen.width / DefaultX;
		}
		StartCoroutine(CheckPauseCoroutine());
		myHUD.SetScoreTiers(mapInfo.EggScores);
	}

	private void Update()
	{
		// An ended game must not stay frozen, so a pause left over at the end is undone every
		// frame.
		if (bGameEnded && Time.timeScale == 0f)
		{
			UnPauseGame();
		}
		// Holding Tab adds about 1000 points per second; e.g. a 0.016 s frame adds 16.
		if (Input.GetKey(KeyCode.Tab))
		{
			AddScore(Mathf.RoundToInt(1000f * Time.deltaTime));
		}
		// Catches lives that reached zero without LostChicken ending the game; bGameEnded keeps
		// this to a single call.
		if (!bGameEnded && ChickenLives <= 0)
		{
			DoEndGame();
		}
		ChickenAchievementsManager.GetInstance().Update();
		UpdateFloatingDamageEntries(Time.deltaTime);
		DrawFloatingText();
		if (ChickenPower > highCP)
		{
			highCP = ChickenPower;
		}
	}

	private void GetHighScore()
	{
		// Caches the singleton once; bIsFirstWin records whether this level had never been
		// completed before this run.
		if (cHighScore != null)
		{
			return;
		}
		cHighScore = ChickenHighScore.GetInstance();
		bIsFirstWin = !cHighScore.CompletedLevel[GetCampaignIndex()];
	}

	public void AddFloatingTextEntry(Vector3 Position, string textString, Color textColor, float displayScale, float displayTime, float yOffset, float FloatUpSpeed, bool bCentered)
	{
		FloatingDamageEntry entry = new FloatingDamageEntry();
		GameObject textObject;
		if (EnablePool)
		{
			textObject = ObjectPool.instance.GetObjectForType("FloatingText", true);
		}
		else
		{
			textObject = Instantiate(FloatingText) as GameObject;
		}
		entry.Obj = textObject.GetComponent<GUIText>();
		entry.Obj.material.color = textColor;
		// "Begin!" and texts starting with G, such as the Goal popup, are squeezed to 80% width
		// before the display scale is applied on top.
		if (textString == "Begin!" || textString[0] == 'G')
		{
			Vector3 currentScale = entry.Obj.transform.localScale;
			entry.Obj.transform.localScale = new Vector3(currentScale.x * 0.8f, currentScale.y, currentScale.z);
		}
		entry.DisplayScale = displayScale;
		entry.Obj.gameObject.transform.localScale *= displayScale;
		entry.Obj.text = textString;
		// The world position becomes screen pixels and then 0-1 viewport fractions, the space in
		// which the GUIText transform is placed.
		Position = Camera.main.WorldToScreenPoint(Position);
		if (bCentered)
		{
			// Centering uses the rendered width, which is final because the scale and text are set
			// above; e.g. 200 px of text on an 800 px screen gives x = (1 - 0.25) / 2 = 0.375.
			Position.x = (1f - entry.Obj.GetScreenRect().width / Screen.width) / 2f;
		}
		else
		{
			Position.x = Mathf.Abs(Position.x) / Screen.width;
		}
		Position.y = Mathf.Abs(Position.y) / Screen.height;
		entry.Obj.gameObject.transform.position = Position;
		entry.LifeSpan = displayTime;
		entry.StartTime = Time.timeSinceLevelLoad;
		entry.FloatUpSpeed = FloatUpSpeed;
		entry.CenteredText = bCentered;
		FloatingDamageEntries.Add(entry);
	}

	/// <summary>
	/// Short form with no y offset and the default rise speed of 85 pixels per second.
	/// </summary>
	public void AddFloatingTextEntry(Vector3 Position, string textString, Color textColor, float displayScale, float displayTime, bool bCentered)
	{
		AddFloatingTextEntry(Position, textString, textColor, displayScale, displayTime, 0f, 85f, bCentered);
	}

	private void UpdateFloatingDamageEntries(float DeltaTime)
	{
		// Walks backward so RemoveAt does not shift entries that have not been visited yet.
		for (int i = FloatingDamageEntries.Count - 1; i >= 0; i--)
		{
			// The entry is a struct, so this is a copy; it is written back into the list below, or
			// the reduced LifeSpan would be lost.
			FloatingDamageEntry entry = FloatingDamageEntries[i];
			Vector3 position = entry.Obj.gameObject.transform.position;
			// FloatUpSpeed is in pixels per second and is divided by Screen.height to move in
			// viewport units; 85 on a 480 px tall screen rises about 0.18 per second.
			position.y += DeltaTime * FloatingDamageEntries[i].FloatUpSpeed / Screen.height;
			entry.Obj.gameObject.transform.position = position;
			entry.LifeSpan -= DeltaTime;
			FloatingDamageEntries[i] = entry;
			if (FloatingDamageEntries[i].LifeSpan < 0f)
			{
				if (EnablePool)
				{
					// Divides out the display scale multiplied in when the entry was added, so the
					// pooled object is reused at its base size.
					entry.Obj.transform.localScale /= entry.DisplayScale;
					ObjectPool.instance.PoolObject(FloatingDamageEntries[i].Obj.gameObject);
				}
				else
				{
					Destroy(FloatingDamageEntries[i].Obj.gameObject);
				}
				FloatingDamageEntries.RemoveAt(i);
			}
		}
	}

	public void AddScore(int ScoreAmt)
	{
		Score += ScoreAmt;
		// Only gains refresh the timestamp, egg check and HUD; zero or negative amounts just
		// change Score.
		if (ScoreAmt > 0)
		{
			LastScoreIncreaseTime = Time.timeSinceLevelLoad;
			CheckForEggs();
			TimeSinceScoreAdded = 0f;
			myHUD.DrawScoreText(Score.ToString());
		}
	}

	/// <summary>
	/// Notifies the spawn manager and every pawn in play of the game over, records and submits a
	/// new best, marks the level completed and saves all three high-score arrays.
	/// </summary>
	private void DoVictory()
	{
		bVictory = true;
		Utilities.GetSpawnManager().HandleGameOver();
		CancelInvoke("CheckTimeAchievements");
		// Iterates a snapshot array, so the loop is not disturbed if the live pawn list changes
		// during the calls.
		ChickenPawn[] pawns = Utilities.GetSpawnManager().AllPawnsInPlay.ToArray();
		foreach (ChickenPawn pawn in pawns)
		{
			pawn.HandleGameOver();
		}
		if (Score > cHighScore.HighScore[GetCampaignIndex()])
		{
			// PlayHighScoreMusic runs 2.4 s later; because bVictory is already true, it only shows
			// the NEW HIGH SCORE popup.
			Invoke("PlayHighScoreMusic", 2.4f);
			cHighScore.HighScore[GetCampaignIndex()] = Score;
			SubmitScore(Score);
		}
		if (Score <= cHighScore.HighScore[GetCampaignIndex()] || bVictory)
		{
			Invoke("StopMusic", 7.5f);
		}
		cHighScore.CompletedLevel[GetCampaignIndex()] = true;
		ChickenHighScore.GetInstance().Save(cHighScore);
		myHUD.HandleGameOver();
		Utilities.GetAudioManager().PlayLevelCompletedSound();
		GetAchievementsManager().CheckToUnlockAchievement(ChickenAchievementsManager.EAchievementCheckSet.EAC_HIGH_SCORE, Score);
		GetAchievementsManager().CheckToUnlockAchievement(ChickenAchievementsManager.EAchievementCheckSet.EAC_LEVELS, 0);
	}

	public void LostChicken()
	{
		if (!bUseLives)
		{
			return;
		}
		lastChickenLostTime = secondsPassed;
		ChickenLives--;
		LastLivesLostTime = Time.timeSinceLevelLoad;
		// Power drops by a quarter, truncated, and never below 1: 10 becomes 7, and 1 stays 1.
		ChickenPower = (int)Mathf.Max(ChickenPower * 0.75f, 1f);
		TimeSinceChickenPowerChanged = 0f;
		myHUD.DrawChickenPower(false);
		myHUD.DrawChickenLives();
		if (ChickenLives <= 0)
		{
			DoEndGame();
		}
	}

	public int GetLives()
	{
		return ChickenLives;
	}

	public void DoEndGame()
	{
		// Victory needs the first egg threshold, so EggScores must have at least one entry; e.g.
		// with a first threshold of 500, a score of 499 is a game over.
		if (Score >= GetChickenInfo().EggScores[0])
		{
			DoVictory();
		}
		else
		{
			DoGameOver();
		}
		bGameEnded = true;
		GetAchievementsManager().DeferredUnlockAchievements();
	}

	private void DoGameOver()
	{
		Utilities.GetSpawnManager().HandleGameOver();
		ChickenPawn[] pawns = Utilities.GetSpawnManager().AllPawnsInPlay.ToArray();
		foreach (ChickenPawn pawn in pawns)
		{
			pawn.HandleGameOver();
		}
		CancelInvoke("CheckTimeAchievements");
		// The level stays uncompleted here, and high scores are saved only when beaten.
		if (Score > cHighScore.HighScore[GetCampaignIndex()])
		{
			Invoke("PlayHighScoreMusic", 2.4f);
			cHighScore.HighScore[GetCampaignIndex()] = Score;
			ChickenHighScore.GetInstance().Save(cHighScore);
			SubmitScore(Score);
		}
		myHUD.HandleGameOver();
		Utilities.GetAudioManager().PlayGameOverSound();
		Invoke("StopMusic", 3.5f);
		GetAchievementsManager().CheckToUnlockAchievement(ChickenAchievementsManager.EAchievementCheckSet.EAC_HIGH_SCORE, Score);
	}

	public ChickenMapInfo GetChickenInfo()
	{
		return mapInfo;
	}

	public void NotifyFoxPickup()
	{
		lastFoxPickupTime = secondsPassed;
	}

	/// <summary>
	/// Runs once a second; the streak values are seconds since the last lost chicken and since the
	/// last fox pickup, so each event restarts its streak at zero.
	/// </summary>
	private void CheckTimeAchievements()
	{
		secondsPassed++;
		GetAchievementsManager().CheckToUnlockAchievement(ChickenAchievementsManager.EAchievementCheckSet.EAC_TOTAL_PLAYTIME, secondsPassed);
		GetAchievementsManager().CheckToUnlockAchievement(ChickenAchievementsManager.EAchievementCheckSet.EAC_CHICKEN_LIFE, (int)(secondsPassed - lastChickenLostTime));
		GetAchievementsManager().CheckToUnlockAchievement(ChickenAchievementsManager.EAchievementCheckSet.EAC_FOX_PICKUP, secondsPassed - lastFoxPickupTime);
	}

	public ChickenAchievementsManager GetAchievementsManager()
	{
		return ChickenAchievementsManager.GetInstance();
	}

	public ChickenPlayerController GetPlayerController()
	{
		// Found by a scene search on first use and then cached.
		if (playerController == null)
		{
			playerController = FindObjectOfType(typeof(ChickenPlayerController)) as ChickenPlayerController;
		}
		return playerController;
	}

	private void DrawFloatingText()
	{
		// Alpha ramps in over the first 0.3 s (elapsed / 0.33), then follows the remaining
		// LifeSpan over its last 0.75 s; e.g. a 3 s popup is 0.45 opaque at 0.15 s, fully opaque
		// in the middle and 0.4 opaque with 0.3 s left.
		for (int i = 0; i < FloatingDamageEntries.Count; i++)
		{
			float fadeOut = FloatingDamageEntries[i].LifeSpan / 0.75f;
			float elapsed = Time.timeSinceLevelLoad - FloatingDamageEntries[i].StartTime;
			float alpha = elapsed > 0.3f ? Mathf.Clamp(fadeOut, 0f, 1f) : elapsed / 0.33f;
			Color color = FloatingDamageEntries[i].Obj.material.color;
			color.a = alpha;
			FloatingDamageEntries[i].Obj.material.color = color;
		}
	}

	private void BeginPopup()
	{
		AddFloatingTextEntry(Utilities.GetSpawnManager().NotificationTextPos, "Begin!", new Color(0.4f, 0.95f, 0.54f, 1f), 2.4f, 3f, true);
	}

	public int GetCampaignIndex()
	{
		return mapInfo.CampaignIndex;
	}

	private void InitialPopup()
	{
		// The goal popup shows only on a level not yet completed that has at least one threshold,
		// and it names the first threshold.
		if (!cHighScore.CompletedLevel[GetCampaignIndex()] && GetChickenInfo().EggScores.Length > 0)
		{
			AddFloatingTextEntry(Utilities.GetSpawnManager().NotificationTextPos, "Goal: " + GetChickenInfo().EggScores[0], new Color(1f, 1f, 0f, 1f), 2.15f, 3f, true);
		}
	}

	public int GetScore()
	{
		return Score;
	}

	private void CheckForEggs()
	{
		// The saved best for the level, read before this run's count can raise it.
		int earnedEggs = cHighScore.EggsEarned[GetCampaignIndex()];
		if (CurEggIndex >= GetChickenInfo().EggScores.Length)
		{
			return;
		}
		// Scans from the highest threshold down to the current index, so one large score jump can
		// pass several eggs; e.g. with thresholds {100, 200, 300}, CurEggIndex 0 and Score 250,
		// 300 fails, 200 passes, CurEggIndex becomes 2 and the loop breaks.
		for (int i = GetChickenInfo().EggScores.Length - 1; i >= CurEggIndex; i--)
		{
			if (Score >= GetChickenInfo().EggScores[i])
			{
				CurEggIndex = i + 1;
				Utilities.GetAudioManager().PlayAchievementUnlockedSound();
				// These writes change the shared singleton in memory and reach PlayerPrefs only
				// when a later Save runs.
				if (!cHighScore.CompletedLevel[GetCampaignIndex()])
				{
					cHighScore.CompletedLevel[GetCampaignIndex()] = true;
				}
				CurStars = IndexToStars(CurEggIndex);
				myHUD.UpdateStars(CurStars);
				if (CurEggIndex > earnedEggs)
				{
					cHighScore.EggsEarned[GetCampaignIndex()] = CurEggIndex;
				}
				if (Score > cHighScore.HighScore[GetCampaignIndex()])
				{
					cHighScore.HighScore[GetCampaignIndex()] = Score;
				}
				if (CurEggIndex < GetChickenInfo().EggScores.Length)
				{
					break;
				}
			}
		}
	}

	/// <summary>
	/// Inverse of IndexToStars, clamped to the last threshold index: 1.5 stars gives 2, and fewer
	/// than one star gives 0.
	/// </summary>
	private int StarsToIndex(float NumStars)
	{
		if (NumStars < 1f)
		{
			return 0;
		}
		int maxIndex = GetChickenInfo().EggScores.Length - 1;
		return Mathf.Clamp((int)(2f * NumStars - 1f), 0, maxIndex);
	}

	/// <summary>
	/// Maps egg counts to stars in half steps starting at one star: 1 egg is 1.0, 2 is 1.5, 3 is
	/// 2.0, and zero or less is 0.
	/// </summary>
	public static float IndexToStars(int Index)
	{
		if (Index < 1)
		{
			return 0f;
		}
		return 0.5f * Index + 0.5f;
	}

	private float GetCurrentStars()
	{
		return CurStars;
	}

	private float GetHighScoreStars()
	{
		return IndexToStars(cHighScore.EggsEarned[GetCampaignIndex()]);
	}

	private void PlayHighScoreMusic()
	{
		// The sound is skipped on victory, where the level-completed sound plays; the popup shows
		// either way.
		if (!bVictory)
		{
			Utilities.GetAudioManager().PlayHighScoreSound();
		}
		AddFloatingTextEntry(Utilities.GetSpawnManager().NotificationTextPos, "NEW HIGH SCORE!", Color.green, 2f, 6f, 0f, 40f, true);
	}

	private void StopMusic()
	{
	}

	private void SubmitScore(int newScore)
	{
		// Scores reach the leaderboard only when the facade is initialized and a user is logged
		// in, keyed by the campaign index.
		if (OpenFeintFacade.GetInstance().isInitialized() && OpenFeintFacade.GetInstance().isUserLoggedIn())
		{
			OpenFeintFacade.GetInstance().SubmitScore(newScore, GetCampaignIndex());
		}
	}

	/// <summary>
	/// Ends the round like DoGameOver but without the HUD or end sound, and logs an analytics
	/// event; bombs used is counted from a start of 3.
	/// </summary>
	public void DoInterruptGame()
	{
		Utilities.GetSpawnManager().HandleGameOver();
		ChickenPawn[] pawns = Utilities.GetSpawnManager().AllPawnsInPlay.ToArray();
		foreach (ChickenPawn pawn in pawns)
		{
			pawn.HandleGameOver();
		}
		CancelInvoke("CheckTimeAchievements");
		if (Score > cHighScore.HighScore[GetCampaignIndex()])
		{
			Invoke("PlayHighScoreMusic", 2.4f);
			cHighScore.HighScore[GetCampaignIndex()] = Score;
			ChickenHighScore.GetInstance().Save(cHighScore);
			SubmitScore(Score);
		}
		GetAchievementsManager().CheckToUnlockAchievement(ChickenAchievementsManager.EAchievementCheckSet.EAC_HIGH_SCORE, Score);
		Dictionary<string, string> eventParameters = new Dictionary<string, string>();
		eventParameters.Add("Score", Score.ToString());
		eventParameters.Add("Highest CP", highCP.ToString());
		eventParameters.Add("Bombs Used", (3 - NumChickenBombs).ToString());
		highCP = 0;
		FlurryBinding.logEventWithParameters("Game Over", eventParameters, false);
	}

	public bool IsTutorial()
	{
		return mapInfo.tutorial;
	}

	/// <summary>
	/// Focus and pause events pause the game only after more than one counted second of play.
	/// </summary>
	private void OnApplicationPause()
	{
		if (secondsPassed > 1)
		{
			PauseGame();
		}
	}

	private void OnApplicationFocus()
	{
		if (secondsPassed > 1)
		{
			PauseGame();
		}
	}

	private void OnDestroy()
	{
	}

	public void LoadMenu()
	{
		// Time.timeScale is global and survives a scene load, so the game is unpaused before
		// leaving.
		if (IsPaused())
		{
			UnPauseGame();
		}
		Utilities.Reset();
		AudioListener.pause = true;
		Application.LoadLevel(0);
	}

	public void RestartLevel()
	{
		if (IsPaused())
		{
			UnPauseGame();
		}
		Utilities.Reset();
		AudioListener.pause = true;
		Application.LoadLevel(Application.loadedLevelName);
	}

	public bool IsPaused()
	{
		return Time.timeScale == 0f;
	}

	public void PauseGame()
	{
		Time.timeScale = 0f;
		Utilities.GetAudioManager().PauseGameSounds();
		foreach (ChickenPawn pawn in FindObjectsOfType(typeof(ChickenPawn)))
		{
			pawn.StopDraggedSound();
		}
	}

	public void UnPauseGame()
	{
		Utilities.GetAudioManager().PlayPausedSounds();
		Time.timeScale = 1f;
		ChickenPawn[] pawns = Utilities.GetSpawnManager().AllPawnsInPlay.ToArray();
		foreach (ChickenPawn pawn in pawns)
		{
			pawn.PlayDraggedSound();
		}
	}

	public void NextLevel()
	{
		// An empty next level name falls back to the menu.
		if (GetChickenInfo().NextLevelName != string.Empty)
		{
			Utilities.Reset();
			AudioListener.pause = true;
			Application.LoadLevel(GetChickenInfo().NextLevelName);
		}
		else
		{
			LoadMenu();
		}
	}

	/// <summary>
	/// Moves the volume linearly from 0 to 1 or from 1 to 0, advancing progress by deltaTime /
	/// timer; a 2 s fade advances 0.5 per second.
	/// </summary>
	private IEnumerator FadeAudio(AudioSource myAudio, float timer, EFadeType fadeType)
	{
		float start = fadeType == EFadeType.In ? 0f : 1f;
		float end = fadeType == EFadeType.In ? 1f : 0f;
		float progress = 0f;
		float step = 1f / timer;
		while (progress <= 1f)
		{
			progress += step * Time.deltaTime;
			myAudio.volume = Mathf.Lerp(start, end, progress);
			yield return new WaitForSeconds(step * Time.deltaTime);
		}
	}

	/// <summary>
	/// Swaps volume linearly over the duration, with a1 falling as a2 rises.
	/// </summary>
	private IEnumerator Crossfade(AudioSource a1, AudioSource a2, float duration)
	{
		float startTime = Time.timeSinceLevelLoad;
		float endTime = startTime + duration;
		while (Time.timeSinceLevelLoad < endTime)
		{
			float progress = (Time.timeSinceLevelLoad - startTime) / duration;
			a1.volume = 1f - progress;
			a2.volume = progress;
			yield return new WaitForSeconds(progress * Time.deltaTime);
		}
	}

	/// <summary>
	/// Checked every frame through yield return null. Escape while paused hands over to the HUD's
	/// escape; otherwise it pauses the game. It does nothing once the game has ended.
	/// </summary>
	private IEnumerator CheckPauseCoroutine()
	{
		while (true)
		{
			if (Input.GetKeyUp(KeyCode.Escape) && !bGameEnded)
			{
				if (IsPaused())
				{
					FlurryBinding.logEvent("Pause Menu - Main Menu");
					myHUD.EscapeGame();
				}
				else
				{
					FlurryBinding.logEvent("Paused Game");
					PauseGame();
				}
			}
			yield return null;
		}
	}

	/// <summary>
	/// On Android, going to the background mutes all audio through AudioListener.pause and pauses
	/// the round unless it has ended.
	/// </summary>
	private void OnApplicationPause(bool pause)
	{
		if (Application.platform == RuntimePlatform.Android && pause && !bGameEnded)
		{
			AudioListener.pause = true;
			PauseGame();
		}
	}

	/// <summary>
	/// Redraws the power with the increase flag set; LostChicken passes false.
	/// </summary>
	public void ChickenPowerIncreased()
	{
		myHUD.DrawChickenPower(true);
	}
}
