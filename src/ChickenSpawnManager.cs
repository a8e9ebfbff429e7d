/*
 * Runs the spawning side of a round: each frame, until HandleGameOver, it spawns chickens and
 * foxes from the registered spawners, with caps and intervals that follow curves over the elapsed
 * play time. It plays an audio cue when the pace tier changes, and starts or stops the bomb
 * indicator from how crowded the field is. ChickenSpawner objects add themselves through
 * RegisterChickenSpawner and RegisterFoxSpawner. Live pawns sit in ChickensInPlay or FoxesInPlay
 * and also in AllPawnsInPlay. The Notify methods remove them from those lists and report score or
 * lost chickens to the game object that SetGameInfo fetches on first need.
 */
using UnityEngine;
using System.Collections.Generic;


public class ChickenSpawnManager : MonoBehaviour
{
    /// <summary>
    /// Pace tier picked by UpdateGameRate from currentTime / TimeToReachMaxChickenSpawnCount: below
    /// 0.4 slow, from 0.4 medium, from 0.8 fast; with the 150 s default the switches come at 60 s
    /// and 120 s.
    /// </summary>
    private enum GameRate
    {
        GR_SLOW = 0,
        GR_MEDIUM = 1,
        GR_FAST = 2,
    }
	
	
    public Vector3 NotificationTextPos = new Vector3(50,-200,-160);
    
    
    /// <summary>
    /// Chicken cap once currentTime reaches TimeToReachMaxChickenSpawnCount, and the base of the
    /// power curve in GetMaxChickenSpawnCount; it is a float because it is compared with that
    /// curve.
    /// </summary>
    public float MaxAllowedChickens = 20.0f;
    public float MaxAllowedFoxes = 3.0f;
    /// <summary>
    /// Upper bound on chickens spawned in one frame once the spawn interval has passed; each one
    /// still has to pass the cap and spacing checks.
    /// </summary>
    public int MaxSimultaneousChickenSpawn = 2;

    public int MaxCaptureSpawnRamp = 20;

    public float MaxChickenSpawnDelay;
    public float MaxFoxSpawnDelay;

    /// <summary>
    /// Seconds of currentTime after which each curve stops ramping and returns its end value: the
    /// chicken and fox caps, and the shortest chicken and fox spawn intervals.
    /// </summary>
    public float TimeToReachMaxChickenSpawnCount = 150.0f;
    public float TimeToReachMinChickenSpawnRate = 80.0f;
    public float TimeToReachMaxFoxSpawnCount = 220.0f;
    public float TimeToReachMinFoxSpawnRate = 100.0f;

    /// <summary>
    /// Despite the names these are intervals in seconds, compared with the time since the last
    /// spawn: the Max values are the gaps at the start of play, the Min values the gaps once the
    /// ramp time is reached.
    /// </summary>
    public float MaxChickenSpawnRate = 3.0f;
    public float MinChickenSpawnRate = (1.0f/2.0f);
    public float MaxFoxSpawnRate = 5.0f;
    public float MinFoxSpawnRate = 1.0f;

    public float StolenChickenPenalty = -1.0f;

    /// <summary>
    /// Seconds added to LastFoxSpawnTime in NotifyFoxCapture when foxes were at their cap, so the
    /// replacement fox waits this long plus the usual interval.
    /// </summary>
    public float FoxFullCaptureGracePeriod = (7.0f / 2.0f);
	
	/// <summary>
	/// Seconds that DidBomb pushes LastChickenSpawnTime into the future; foxes get 5 s more.
	/// </summary>
	public float BombBreatherInterval = 2.0f;
	
	public List<DangerZoneVolume> AvoidanceZones = new List<DangerZoneVolume>();
    public List<SafteyPoint> SafteyPoints = new List<SafteyPoint>();
    public List<ChickenSpawner> ChickenSpawners;
    public List<ChickenSpawner> FoxSpawners;

    /// <summary>
    /// Each spawned pawn goes into its own list and into AllPawnsInPlay, and the Notify methods
    /// remove it from both. Update casts every ChickensInPlay entry to ChickenPawn_Chicken and
    /// every FoxesInPlay entry to ChickenPawn_Fox, so any other pawn type here throws.
    /// </summary>
    public List<ChickenPawn> ChickensInPlay = new List<ChickenPawn>();
    public List<ChickenPawn> FoxesInPlay = new List<ChickenPawn>();
    public List<ChickenPawn> AllPawnsInPlay = new List<ChickenPawn>();

    /// <summary>
    /// Starts at slow so no cue plays on the first frame; GameRateSwitch runs only when the tier
    /// changes.
    /// </summary>
    private GameRate currentGameRate = GameRate.GR_SLOW;

    private bool bNeedsChickenUpdate = true;
    private bool bNeedsFoxUpdate = true;

    //stage 3 tut exception
    public bool bStageThreeTutorial;


    /// <summary>
    /// Play time summed from Time.deltaTime at the end of each Update and frozen after game over;
    /// it drives the cap and interval curves and the pace tier. The Last spawn times are in
    /// Time.timeSinceLevelLoad seconds instead, and may lie in the future after DidBomb or a fox
    /// capture grace period.
    /// </summary>
    private float currentTime = 0.0f;
    private float LastChickenSpawnTime = 0.0f;
    private float LastFoxSpawnTime = 0.0f;
    private float LastChickenCaptureTime = 0.0f;
    private float LastFoxCaptureTime = 0.0f;
    private int currentCaptured = 0;
    private int NumChickensInPlay = 0;
    private int NumFoxesInPlay = 0;

    private bool bGameOver = false;

    /// <summary>
    /// Fetched through SetGameInfo on first use by Update or any Notify method;
    /// AddFloatingLivesLost and AddFloatingScoreGained rely on it already being set.
    /// </summary>
    private ChickenGame myGameInfo = null;


    public BombIndicator bombIndicator;






    private void Start()
    {
		Utilities.GetAudioManager().PlayBeginSound();
		
		ResetNumChickensAndRoosters();

        // Any value set before this runs, including the inspector one, is overwritten; the stage
        // three tutorial spawning applies only if the flag is set true afterwards.
        bStageThreeTutorial = false;
    }

    public void ResetNumChickensAndRoosters()
    {
        nNumberOfChickens = 0;
        nNumberOfRoosters = 0;
    }

    private void Update()
    {
        if (bGameOver)
        {
            return;
        }

        // Spawning runs before the pace check and currentTime advances only at the end, so the
        // very first frame evaluates every curve at time zero.
        UpdateChickenSpawners();
        UpdateFoxSpawners();
        UpdateGameRate();

        int ChickenCount = ChickensInPlay.Count;
        int FoxCount = FoxesInPlay.Count;

        int WanderingChicks = 0;
        int GrabbedChicks = 0;

        for (int i = 0; i < ChickenCount; ++i)
        {
            // Counts chickens whose timeout stage is TO_STAGE_ONE or later; the comparison uses
            // the enum's underlying values.
            if (((ChickenPawn_Chicken)ChickensInPlay[i]).currentTimeOutStage >= TimeoutStage.TO_STAGE_ONE)
            {
                WanderingChicks++;
            }
        }

        for (int i = 0; i < FoxCount; ++i)
        {
            if (((ChickenPawn_Fox)FoxesInPlay[i]).GetHeldPrey() != null)
            {
                GrabbedChicks++;
            }
        }

        // The bomb hint needs more than 20 chickens (a fixed number, not MaxAllowedChickens), more
        // than 5 chickens at or past TO_STAGE_ONE, or more than 2 foxes holding prey. Outside
        // the tutorial a bomb must also be available.
        if(ChickenCount > 20 || WanderingChicks > 5 || GrabbedChicks > 2)
        {
            // Outside a tutorial the indicator starts only when it is not already running,
            // ShouldIndicate allows it, and at least one chicken bomb is left.
            if (!isTutorial) {
                if (myGameInfo == null)
                    SetGameInfo();
                if (!bombIndicator.IsActive() && bombIndicator.ShouldIndicate() && myGameInfo.NumChickenBombs > 0)
                {
                    bombIndicator.StartIndicator();
                }
            } else if (!bombIndicator.IsActive() && isTutorialFour && !bDontShow) {
                bombIndicator.TutorialIndicator();
            }
        }
        else if (bombIndicator.IsActive())
        {
            bombIndicator.StopIndicator();
        }

        currentTime += Time.deltaTime;
    }
	
	/// <summary>
	/// Sets the last spawn times ahead of now, so TimeSince goes negative and the next spawn waits
	/// the breather plus the normal interval. Example: a bomb at 60 s with a 2 s breather and a 1.5
	/// s chicken interval allows the next chicken at 63.5 s. While foxes are at their cap,
	/// UpdateFoxSpawners overwrites the fox time with the current time.
	/// </summary>
	public void DidBomb()
	{
		LastChickenSpawnTime = Time.timeSinceLevelLoad + BombBreatherInterval;
		LastFoxSpawnTime = Time.timeSinceLevelLoad + BombBreatherInterval + 5.0f;
	}

    /// <summary>
    /// Stops Update entirely, so spawning, pace cues, the bomb indicator and currentTime all
    /// freeze; the Notify methods keep working.
    /// </summary>
    public void HandleGameOver()
    {
        bGameOver = true;
    }

    /// <summary>
    /// Cap is MaxAllowedChickens raised to currentTime / TimeToReachMaxChickenSpawnCount, rising
    /// from 1 at time zero. With 20 and 150 s, at 75 s it is 20^0.5 ≈ 4.47, so spawning continues
    /// while fewer than 5 chickens are in play.
    /// </summary>
    private float GetMaxChickenSpawnCount()
    {
        if(currentTime >= TimeToReachMaxChickenSpawnCount)
        {
            return MaxAllowedChickens;
        }

        return Mathf.Clamp(Mathf.Pow(MaxAllowedChickens, (currentTime) / TimeToReachMaxChickenSpawnCount), 0.0f, MaxAllowedChickens);
    }

    /// <summary>
    /// Interval is MaxChickenSpawnRate raised to 1 - currentTime / TimeToReachMinChickenSpawnRate.
    /// With 3 and 80 s: 3 s at time zero, 3^0.5 ≈ 1.73 s at 40 s, nearing 1 s just before 80 s,
    /// then MinChickenSpawnRate, 0.5 s, from 80 s on.
    /// </summary>
    private float GetMaxSpawnRate()
    {
        if (currentTime >= TimeToReachMinChickenSpawnRate)
        {
            return MinChickenSpawnRate;
        }

        return Mathf.Clamp(Mathf.Pow(MaxChickenSpawnRate, 1.0f - (currentTime  / TimeToReachMinChickenSpawnRate)), MinChickenSpawnRate, MaxChickenSpawnRate);
    }

    /// <summary>
    /// Same power curve as the chicken cap: with 3 foxes and 220 s, one fox at first and 3^0.5 ≈
    /// 1.73 at 110 s, which allows a second fox.
    /// </summary>
    private float GetMaxFoxSpawnCount()
    {
        if (currentTime >= TimeToReachMaxFoxSpawnCount)
        {
            return MaxAllowedFoxes;
        }

        return Mathf.Clamp(Mathf.Pow(MaxAllowedFoxes, (currentTime) / TimeToReachMaxFoxSpawnCount), 0.0f, MaxAllowedFoxes);
    }

    /// <summary>
    /// Same shape as GetMaxSpawnRate: with 5 and 100 s, a 5 s gap at first, 5^0.5 ≈ 2.24 s at 50 s,
    /// then MinFoxSpawnRate from 100 s.
    /// </summary>
    private float GetMaxFoxSpawnRate()
    {
        if (currentTime >= TimeToReachMinFoxSpawnRate)
        {
            return MinFoxSpawnRate;
        }

        return Mathf.Clamp(Mathf.Pow(MaxFoxSpawnRate, 1.0f - (currentTime / TimeToReachMinFoxSpawnRate)), MinFoxSpawnRate, MaxFoxSpawnRate);
    }

    /// <summary>
    /// Negative while testTime lies in the future, as after DidBomb.
    /// </summary>
    private float TimeSince(float testTime)
    {
        return (Time.timeSinceLevelLoad - testTime);
    }

    /// <summary>
    /// Re-evaluated every frame; GameRateSwitch fires only when the tier changes, and since
    /// currentTime only grows the tier only moves upward.
    /// </summary>
    private void UpdateGameRate()
    {
        if(currentTime/TimeToReachMaxChickenSpawnCount >= 0.8)
        {
            if (currentGameRate != GameRate.GR_FAST)
            {
                GameRateSwitch(GameRate.GR_FAST);
            }
            currentGameRate = GameRate.GR_FAST;
        }
        else
            if (currentTime/TimeToReachMaxChickenSpawnCount >= 0.4f)
        {
            if (currentGameRate != GameRate.GR_MEDIUM)
            {
                GameRateSwitch(GameRate.GR_MEDIUM);
            }
            currentGameRate = GameRate.GR_MEDIUM;
        }
        else
        {
            if(currentGameRate != GameRate.GR_SLOW)
            {
                GameRateSwitch(GameRate.GR_SLOW);
            }
            currentGameRate = GameRate.GR_SLOW;
        }
    }

    /// <summary>
    /// Plays the cue for the new tier; no cue plays after game over.
    /// </summary>
    private void GameRateSwitch(GameRate newRate)
    {
        if (!bGameOver)
        {
            switch (newRate)
            {
                case GameRate.GR_SLOW:
                    Utilities.GetAudioManager().PlaySlowSound();
                    break;
                case GameRate.GR_MEDIUM:
                    Utilities.GetAudioManager().PlayMediumSound();
                    break;
                case GameRate.GR_FAST:
                    Utilities.GetAudioManager().PlayHighSound();
                    break;
            }
        }
    }

    /// <summary>
    /// Once the interval since the last chicken spawn has passed, tries up to
    /// MaxSimultaneousChickenSpawn spawns this frame. Each spawn tries up to 5 random spawners and
    /// skips any within 3 units of a chicken in play, including one spawned earlier this frame. If
    /// all attempts fail, LastChickenSpawnTime is unchanged and the next frame tries again.
    /// </summary>
    private void UpdateChickenSpawners ()
    {

        if (ChickenSpawners.Count == 0)
        {
            return;
        }

		if(TimeSince(LastChickenSpawnTime) < GetMaxSpawnRate())
		{
			return;
		}

        for (int csc = 0; csc < MaxSimultaneousChickenSpawn; ++csc)
        {
            // Re-checked on each spawn, since the list grows inside this loop.
            if (ChickensInPlay.Count >= GetMaxChickenSpawnCount() || bGameOver)
            {
                return;
            }

            //attempts: keep trying to find a suitable spawn point
            for(int attempts = 0; attempts < 5; ++attempts)
            {
                int spawnIndex = Random.Range(0, ChickenSpawners.Count);
                bool bTooCloseToAnother = false;

                //make sure we're not too close to any existing chicken.
                foreach(ChickenPawn existingChicken in ChickensInPlay)
                {
                    if((existingChicken.myTransform.position - ChickenSpawners[spawnIndex].myTransform.position).magnitude < 3.0f)
                    {
                        bTooCloseToAnother = true;
                        break;
                    }
                }

                if(bTooCloseToAnother)
                    continue;

                // Normal play: one spawn from SpawnChicken, which picks chicken or rooster itself;
                // the interval restarts even if the spawner returns null.
                if (!bStageThreeTutorial)
                {
                    LastChickenSpawnTime = Time.timeSinceLevelLoad;
                    GameObject spawnedChicken = ChickenSpawners[spawnIndex].SpawnChicken();

                    if (spawnedChicken != null)
                    {
                        ChickensInPlay.Add(spawnedChicken.GetComponent<ChickenPawn>());
                        AllPawnsInPlay.Add(spawnedChicken.GetComponent<ChickenPawn>());
                    }

                    break;
                }
                else
                {
                    // Stage three tutorial: six chicken spawns, then six rooster spawns, counted
                    // even when a spawn returns null; after twelve, no attempt spawns anything
                    // until ResetNumChickensAndRoosters clears the counts.
                    if (nNumberOfChickens < 6)
                    {
                        LastChickenSpawnTime = Time.timeSinceLevelLoad;
                        GameObject spawnedChicken = ChickenSpawners[spawnIndex].SpawnChickenType();

                        if (spawnedChicken != null)
                        {
                            ChickensInPlay.Add(spawnedChicken.GetComponent<ChickenPawn>());
                            AllPawnsInPlay.Add(spawnedChicken.GetComponent<ChickenPawn>());
                        }

                        nNumberOfChickens++;
                        break;
                    }
                    else
                        if (nNumberOfRoosters < 6)
                    {
                        LastChickenSpawnTime = Time.timeSinceLevelLoad;
                        GameObject spawnedChicken = ChickenSpawners[spawnIndex].SpawnRoosterType();

                        if (spawnedChicken != null)
                        {
                            ChickensInPlay.Add(spawnedChicken.GetComponent<ChickenPawn>());
                            AllPawnsInPlay.Add(spawnedChicken.GetComponent<ChickenPawn>());
                        }

                        nNumberOfRoosters++;
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// While foxes are at the cap or the game is over, LastFoxSpawnTime is held at now, so after a
    /// slot frees up the next fox waits a full interval. At most one fox spawns per frame, from up
    /// to 5 random spawners, skipping any within 3 units of a fox in play; the interval restarts
    /// even if SpawnFox returns null.
    /// </summary>
    private void UpdateFoxSpawners()
    {
        if (FoxSpawners.Count == 0)
        {
            return;
        }

        if (FoxesInPlay.Count >= GetMaxFoxSpawnCount() || bGameOver)
        {
            LastFoxSpawnTime = Time.timeSinceLevelLoad;
            return;
        }

        if (TimeSince(LastFoxSpawnTime) >= GetMaxFoxSpawnRate())
        {
            for (int attempts = 0; attempts < 5; ++attempts)
            {
                int spawnIndex = Random.Range(0, FoxSpawners.Count);
                bool bTooCloseToAnother = false;

                //make sure we're not too close to any existing fox.
                foreach (ChickenPawn existingFox in FoxesInPlay)
                {
                    if ((existingFox.myTransform.position - FoxSpawners[spawnIndex].myTransform.position).magnitude < 3.0f)
                    {
                        bTooCloseToAnother = true;
                        break;
                    }
                }

                if (bTooCloseToAnother)
                    continue;

                GameObject spawnedFox = FoxSpawners[spawnIndex].SpawnFox();
                LastFoxSpawnTime = Time.timeSinceLevelLoad;

                if (spawnedFox != null)
                {
                    FoxesInPlay.Add(spawnedFox.GetComponent<ChickenPawn>());
                    AllPawnsInPlay.Add(spawnedFox.GetComponent<ChickenPawn>());
                }

                break;
            }

        }
    }
	
	private void SetGameInfo()
	{
		myGameInfo = Utilities.GetGame();
	}

    /// <summary>
    /// Adds CaptureNumber to the score unscaled, unlike chicken captures, and removes the fox. The
    /// cap check runs before removal, so with 3 foxes at a cap of 3 the next fox waits
    /// FoxFullCaptureGracePeriod plus the interval. Because the count then drops below the cap,
    /// UpdateFoxSpawners does not overwrite that delay. A fox not in FoxesInPlay adds no score.
    /// </summary>
    public void NotifyFoxCapture(int CaptureNumber, ChickenPawn CapturedActor)
    {
        //if we're close to full foxes in the air, give us a breather after the fox succesfully gets away
        if (FoxesInPlay.Count >= GetMaxFoxSpawnCount())
        {
           LastFoxSpawnTime = Time.timeSinceLevelLoad + FoxFullCaptureGracePeriod;
        }

		if(myGameInfo == null)
		{
			SetGameInfo();
		}

        int CapturedIndex = FoxesInPlay.IndexOf(CapturedActor);
        if (CapturedIndex == -1)
        {
            return;
        }

        myGameInfo.AddScore(CaptureNumber);
        currentCaptured++;

        FoxesInPlay.RemoveAt(CapturedIndex);
        if (AllPawnsInPlay.Contains(CapturedActor))
        {
            AllPawnsInPlay.Remove(CapturedActor);
        }

        bNeedsFoxUpdate = true;
    }

    /// <summary>
    /// An untracked fox, for example one already reported, changes nothing; otherwise one chicken
    /// is lost, a red -1 appears at the fox's rigidbody position, and the fox leaves both lists.
    /// </summary>
    public void NotifyFailedFoxCapture(int CaptureNumber, ChickenPawn CapturedActor)
    {
        if (myGameInfo == null)
        {
            SetGameInfo();
        }

        int CapturedIndex = FoxesInPlay.IndexOf(CapturedActor);
        if (CapturedIndex == -1)
        {
            return;
        }

        myGameInfo.LostChicken();
		
		AddFloatingLivesLost(CapturedActor.rigidbody.position, -1);

        if (FoxesInPlay != null)
        {
            if (CapturedIndex < FoxesInPlay.Count)
            {
                FoxesInPlay.RemoveAt(CapturedIndex);
            }
        }
        if (AllPawnsInPlay.Contains(CapturedActor))
        {
            AllPawnsInPlay.Remove(CapturedActor);
        }

        bNeedsFoxUpdate = true;
    }
	
	/// <summary>
	/// Same as the failed fox case, for a tracked chicken.
	/// </summary>
	public void NotifyFailedChickenCapture(int CaptureNumber, ChickenPawn CapturedActor)
    {
		if(myGameInfo == null)
		{
			SetGameInfo();
		}

        int CapturedIndex = ChickensInPlay.IndexOf(CapturedActor);
        if (CapturedIndex == -1)
        {
            return;
        }

        myGameInfo.LostChicken();
		
		AddFloatingLivesLost(CapturedActor.rigidbody.position, -1);

        //extra check to make sure the index is valid before removing it
        if (CapturedIndex < ChickensInPlay.Count)
        {
            ChickensInPlay.RemoveAt(CapturedIndex);
        }

        if (AllPawnsInPlay.Contains(CapturedActor))
        {
            AllPawnsInPlay.Remove(CapturedActor);
        }

        bNeedsChickenUpdate = true;
    }

    /// <summary>
    /// Score is CaptureNumber times ChickenPower, e.g. 10 × 2 = 20, and the same scaled value
    /// floats up in green at the chicken.
    /// </summary>
    public void NotifyChickenCapture(int CaptureNumber, ChickenPawn CapturedActor)
    {
		if(myGameInfo == null)
		{
			SetGameInfo();
		}

        int CapturedIndex = ChickensInPlay.IndexOf(CapturedActor);
        if (CapturedIndex == -1)
        {
            return;
        }

        CaptureNumber *= myGameInfo.ChickenPower;

        myGameInfo.AddScore(CaptureNumber);
		
		AddFloatingScoreGained(CapturedActor.rigidbody.position, CaptureNumber);
        currentCaptured++;

        //extra check to make sure the index is valid before removing it
        if (CapturedIndex < ChickensInPlay.Count)
        {
	        ChickensInPlay.RemoveAt(CapturedIndex);
        }

        if (AllPawnsInPlay.Contains(CapturedActor))
        {
            AllPawnsInPlay.Remove(CapturedActor);
        }

        bNeedsChickenUpdate = true;
    }

    /// <summary>
    /// Removes the stolen chicken and the fox that took it, each only if tracked, and shows -1 only
    /// for a tracked chicken. LostChicken runs in every case, even when neither pawn was found.
    /// </summary>
    public void NotifyChickenStolen(ChickenPawn CapturedActor, ChickenPawn CapturingActor)
    {
        if (myGameInfo == null)
        {
            SetGameInfo();
        }


        int CapturedChickenIndex = ChickensInPlay.IndexOf(CapturedActor);
        int CapturingIndex = FoxesInPlay.IndexOf(CapturingActor);

        if ( CapturedChickenIndex != -1 )
        {
            bNeedsChickenUpdate = true;

            if (CapturedChickenIndex < ChickensInPlay.Count)
            {
                ChickensInPlay.RemoveAt(CapturedChickenIndex);
            }
			if (AllPawnsInPlay.Contains(CapturedActor))
	        {
	            AllPawnsInPlay.Remove(CapturedActor);
	        }
			
			AddFloatingLivesLost(CapturedActor.rigidbody.position, -1);
        }

        if (CapturingIndex != -1 )
        {
            bNeedsFoxUpdate = true;
            FoxesInPlay.RemoveAt(CapturingIndex);
			
			if (AllPawnsInPlay.Contains(CapturingActor))
	        {
	            AllPawnsInPlay.Remove(CapturingActor);
	        }
        }

        myGameInfo.LostChicken();
    }
	
	/// <summary>
	/// Red text for lives lost; needs myGameInfo set, which every caller does first.
	/// </summary>
	private void AddFloatingLivesLost(Vector3 thePos, int amount)
	{
		myGameInfo.AddFloatingTextEntry(thePos, amount.ToString(), new Color(1, 0, 0, 1), 2, 2, 0, 85, false);	
	}
	
	/// <summary>
	/// Green text for points gained, with its own numeric arguments; also needs myGameInfo set.
	/// </summary>
	private void AddFloatingScoreGained(Vector3 thePos, int amount)
	{
		myGameInfo.AddFloatingTextEntry(thePos, amount.ToString(), new Color(0, 1, 0, 1), 1.5f, 1.2f, 0, 85, false);
	}


    /// <summary>
    /// Drops a pawn removed by other means, with no score or loss: it checks chickens first, then
    /// foxes, and always tries AllPawnsInPlay.
    /// </summary>
    public void NotifyPawnDestroy(ChickenPawn DestroyedActor )
    {
        if (myGameInfo == null)
        {
            SetGameInfo();
        }

        int CheckIndex = ChickensInPlay.IndexOf( DestroyedActor );
        if(CheckIndex != -1)
        {
            bNeedsChickenUpdate = true;
            ChickensInPlay.RemoveAt(CheckIndex);
        }
        else
        {
			CheckIndex = FoxesInPlay.IndexOf(DestroyedActor);
			if(CheckIndex != -1)
			{
				bNeedsFoxUpdate = true;
            	FoxesInPlay.RemoveAt(CheckIndex);
			}
		}
		
		if (AllPawnsInPlay.Contains(DestroyedActor))
	    {
	        AllPawnsInPlay.Remove(DestroyedActor);
	    }
    }

    bool HasChickenSpawner(ChickenSpawner checkSpawner)
    {
        int checkIndex = ChickenSpawners.IndexOf(checkSpawner);
        if(checkIndex == -1)
        {
            return false;
        }

        return true;
    }

    bool HasFoxSpawner(ChickenSpawner checkSpawner)
    {
        int checkIndex = FoxSpawners.IndexOf(checkSpawner);
        if (checkIndex == -1)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Adds a spawner unless it is already listed, so registering twice has no effect.
    /// </summary>
    public void RegisterChickenSpawner(ChickenSpawner newSpawner)
    {
        int checkIndex = ChickenSpawners.IndexOf(newSpawner);
        
        if (checkIndex == -1)
        {
            ChickenSpawners.Add(newSpawner);
        }
    }

    public void RegisterFoxSpawner(ChickenSpawner newSpawner)
    {
        int checkIndex = FoxSpawners.IndexOf(newSpawner);

        if (checkIndex == -1)
        {
            FoxSpawners.Add(newSpawner);
        }
    }

    /// <summary>
    /// Returns the list itself, not a copy, so a caller's changes alter this manager's zones.
    /// </summary>
    public List<DangerZoneVolume> GetAvoidanceZones()
    {
        return AvoidanceZones;
    }

    public List<SafteyPoint> GetSafteyPoints()
    {
        return SafteyPoints;
    }

    /// <summary>
    /// Tutorial flags read only by the bomb hint logic in Update.
    /// </summary>
    public bool isTutorial;
    public bool isTutorialFour;
	public bool bDontShow;
    
    /// <summary>
    /// Spawn counts for the stage three tutorial, each capped at six by UpdateChickenSpawners and
    /// cleared by ResetNumChickensAndRoosters.
    /// </summary>
    public int nNumberOfChickens;
    public int nNumberOfRoosters;

}
