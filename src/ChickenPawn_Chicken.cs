using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Chicken Pawn
/// 
/// Description:
///  A chicken pawn that runs around. Subclasses this to make default chicken behavior.
/// </summary>
public class ChickenPawn_Chicken : ChickenPawn
{
    // Generic Aggro stats
    public float TimeOutBeginTime;
    
    // Aggro stat overrides
    private ChickenAI_Fox CarriedBy;
    /// <summary>
    /// Time of the last bump; reset from the saved snapshot whenever LoadDefaultValues runs.
    /// </summary>
    private float lastBumpTime;
    
    // Effects
    public TimeoutStage currentTimeOutStage;
    public GameObject CarriedPS; // Particle system for when chicken is grabbed by fox
    public GameObject CarriedTrailPS;
    public GameObject StageOneTimeOutPS;
    public GameObject StageTwoTimeOutPS;
    public GameObject StageThreeTimeOutPS;
    /// <summary>
    /// Cached in Awake from CarriedPS's children; PlayCarriedPS waits on the shortest maxEnergy
    /// among them.
    /// </summary>
    private ParticleEmitter[] emitters;
	
	// Fix the random time-out bug
	private float timer = 0.0f;

    /// <summary>
    /// Snapshot of per-instance state taken by SaveDefaultValues and restored by LoadDefaultValues,
    /// so a reused chicken starts from the same values each time.
    /// </summary>
    private struct DefaultValues
    {
        // Generic Aggro stats
        public float TimeOutTime;
        public float StageOneTimeOutWarningPct;
        public float StageTwoTimeOutWarningPct;
        public float StageThreeTimeOutWarningPct;
        public float ChainFollowDistance;
        public float TimeOutBeginTime;

        // Aggro stat overrides
        public ChickenAI_Fox CarriedBy;
        public float lastBumpTime;

        // Effects
        public TimeoutStage currentTimeOutStage;
        public GameObject CarriedPS; // Particle system for when chicken is grabbed by fox
        public GameObject CarriedTrailPS;
        public GameObject StageOneTimeOutPS;
        public GameObject StageTwoTimeOutPS;
        public GameObject StageThreeTimeOutPS;
        public ParticleEmitter[] emitters;
    }

    /// <summary>
    /// Starts zeroed; LoadDefaultValues before any SaveDefaultValues would copy zeros and nulls
    /// over every field.
    /// </summary>
    private DefaultValues defaultValues = new DefaultValues();

    // Generic Aggro stats
    public float TimeOutTime = 20;
    public float StageOneTimeOutWarningPct = .30f;
    public float StageTwoTimeOutWarningPct = .55f;
    public float StageThreeTimeOutWarningPct = .8f;
    private float ChainFollowDistance = 1.5f;

    /// <summary>
    /// Restores every field captured by SaveDefaultValues; the base values are loaded first so this
    /// class's values win.
    /// </summary>
    public override void LoadDefaultValues()
    {
        base.LoadDefaultValues();

        // Generic Aggro stats
        ChainFollowDistance = defaultValues.ChainFollowDistance;
        TimeOutBeginTime = defaultValues.TimeOutBeginTime;
        TimeOutTime = defaultValues.TimeOutTime;

        // Aggro stat overrides
        CarriedBy = defaultValues.CarriedBy;
        lastBumpTime = defaultValues.lastBumpTime;

        // Effects
        StageOneTimeOutWarningPct = defaultValues.StageOneTimeOutWarningPct;
        StageTwoTimeOutWarningPct = defaultValues.StageTwoTimeOutWarningPct;
        StageThreeTimeOutWarningPct = defaultValues.StageThreeTimeOutWarningPct;
        currentTimeOutStage = defaultValues.currentTimeOutStage;
        CarriedPS = defaultValues.CarriedPS;
        CarriedTrailPS = defaultValues.CarriedTrailPS;
        StageOneTimeOutPS = defaultValues.StageOneTimeOutPS;
        StageTwoTimeOutPS = defaultValues.StageTwoTimeOutPS;
        StageThreeTimeOutPS = defaultValues.StageThreeTimeOutPS;
        emitters = defaultValues.emitters;
    }

    /// <summary>
    /// Any field added to DefaultValues needs a line here and in LoadDefaultValues, or it carries
    /// over from the last use.
    /// </summary>
    public override void SaveDefaultValues()
    {
        base.SaveDefaultValues();

        // Generic Aggro stats
        defaultValues.ChainFollowDistance = ChainFollowDistance;
        defaultValues.TimeOutBeginTime = TimeOutBeginTime;
        defaultValues.TimeOutTime = TimeOutTime;

        // Aggro stat overrides
        defaultValues.CarriedBy = CarriedBy;
        defaultValues.lastBumpTime = lastBumpTime;

        // Effects
        defaultValues.StageOneTimeOutWarningPct = StageOneTimeOutWarningPct;
        defaultValues.StageTwoTimeOutWarningPct = StageTwoTimeOutWarningPct;
        defaultValues.StageThreeTimeOutWarningPct = StageThreeTimeOutWarningPct;
        defaultValues.currentTimeOutStage = currentTimeOutStage;
        defaultValues.CarriedPS = CarriedPS; 
        defaultValues.CarriedTrailPS = CarriedTrailPS;
        defaultValues.StageOneTimeOutPS = StageOneTimeOutPS;
        defaultValues.StageTwoTimeOutPS = StageTwoTimeOutPS;
        defaultValues.StageThreeTimeOutPS = StageThreeTimeOutPS;
        defaultValues.emitters = emitters;
    }

    public override void Awake()
    {
        base.Awake();

        // Cache all the emitters with the CarriedParticleSystem Object
        // so that we can enable them all at once during runtime.
        emitters = CarriedPS.GetComponentsInChildren<ParticleEmitter>();
        // Carry effects start hidden and are only switched on by NotifyCarried through
        // PlayCarriedPS.
        ActivtateRecursively(CarriedPS, false);
        ActivtateRecursively(CarriedTrailPS, false);
        DisableStagesPS();
    }

    /// <summary>
    /// Programmatic start function.
    /// </summary>
    public override void Start()
    {
        // Set before base.Start so the base start logic sees these flags.
        bCheckAvoidanceZones = true;
        bIsBombable = true;

        base.Start();
    }

    /// <summary>
    /// Per-tick update logic.
    /// </summary>
    protected override void Update()
    {
		// Once destroyed the chicken stops all per-frame work, including the timeout count.
		if (bDestroyed)
            return;

        base.Update();

        // Here we handle timeout if chicken has been bumped by another.
        if (bTimeOutStarted)
            HandleTimeOutCount();
    }
    
    /// <summary>
    /// Update the animation as per the specific action being performed,
    /// or in idle.
    /// </summary>
    protected override void UpdateAnimation()
    {
        string AnimName = "idle";

        // If in a special state...
        switch (currentAnimState)
        {
            case AnimState.STATE_DRAGGED:
                // The loop sound is only started when idle, so it is not restarted every frame;
                // chained chickens stay silent.
                if (!DraggedLoop.isPlaying && !GamePaused && !bInChain)
                {
                    DraggedLoop.clip = DraggedSound;
                    DraggedLoop.Play();
                }

                AnimName = "dragged";
                break;
            case AnimState.STATE_CARRY:
                if (!bInChain && !DraggedLoop.isPlaying && !GamePaused)
                {
                    DraggedLoop.clip = DraggedSound;
                    DraggedLoop.Play();
                }
                
                AnimName = "carried";
                break;
            // Any state other than dragged or carried stops the drag loop before choosing idle or
            // walk.
            default:
                if(DraggedLoop.isPlaying)
                    DraggedLoop.Stop();

                //If moving, play the walk animation
                if (Vector3.Magnitude(myTransform.position - PreviousStandPosition) < .18f)
                    AnimName = "idle";
                else
                    AnimName = "walk";
                break;
        }

        // If this is the animation that we're already playing, just bail
        if (animation.IsPlaying(AnimName)) return;

        // Every clip is forced to loop, so one-shot clips would repeat here.
        animation[AnimName].wrapMode = WrapMode.Loop;
        animation.CrossFade(AnimName);
    }

    /// <summary>
    /// Here we handle the amount of time the chicken has left
    /// before it returns to the Henhouse. If a timeout warning
    /// occurs we flag the chicken so that the
    /// warning AI knows that this chicken needs help.
    /// </summary>
    protected override void HandleTimeOutCount()
    {
		// This is a temporary bug fix for random time-out (probably negative delta-time?)
		if (timer > Time.timeSinceLevelLoad) {
			// Keeps timer from running ahead of the level clock, for example after a level reload
			// resets timeSinceLevelLoad.
			timer = Time.timeSinceLevelLoad;
		}
		// Every 30 seconds of one count halves TimeOutTime: 20 becomes 10 after 30 s, then 5 after
		// 60 s, so warnings and timeout arrive ever sooner.
		while (timer > 30.0f) {
			TimeOutTime *= 0.5f;
			timer -= 30.0f;
		}
		timer += Time.deltaTime;

        // A destroyed chicken only ends the count; no failure is reported.
        if (bDestroyed)
        {
            EndTimeOut();
            return;
        }

        ChickenSpawnManager spawnManager = Utilities.GetSpawnManager();

        // Branches run from the latest stage down, so only the highest stage reached shows. With
        // TimeOutTime 20: stage one at 6 s, two at 11 s, three at 16 s, timeout at 20 s.
        if (Time.timeSinceLevelLoad - TimeOutBeginTime >= TimeOutTime)
        {
            EndTimeOut();

            // Notify Spawn manager that we timed out
            if (spawnManager != null)
                spawnManager.NotifyFailedChickenCapture(BaseFailedPointValue, this);

            // Notify Spawn manage that we were stolen
            bTimedOut = true;
            // Passing null marks the loss as a timeout rather than a steal by a holder.
            HandleStolen(null);
        }
        else if (Time.timeSinceLevelLoad - TimeOutBeginTime >= (TimeOutTime * StageThreeTimeOutWarningPct))
        {
            // Returns early so the effect is not restarted every frame while the stage is
            // unchanged and its effect is still showing.
            if (currentTimeOutStage == TimeoutStage.TO_STAGE_THREE && StageThreeTimeOutPS.active)
                return;

            DisableStagesPS();
            ActivtateRecursively(StageThreeTimeOutPS, true);
            currentTimeOutStage = TimeoutStage.TO_STAGE_THREE;
        }
        else if (Time.timeSinceLevelLoad - TimeOutBeginTime >= (TimeOutTime * StageTwoTimeOutWarningPct))
        {
            if (currentTimeOutStage == TimeoutStage.TO_STAGE_TWO && StageTwoTimeOutPS.active)
                return;

            DisableStagesPS();
            ActivtateRecursively(StageTwoTimeOutPS, true);
            currentTimeOutStage = TimeoutStage.TO_STAGE_TWO;
        }
        else if (Time.timeSinceLevelLoad - TimeOutBeginTime >= (TimeOutTime * StageOneTimeOutWarningPct))
        {
            if (currentTimeOutStage == TimeoutStage.TO_STAGE_ONE && StageOneTimeOutPS.active)
                return;

            DisableStagesPS();
            ActivtateRecursively(StageOneTimeOutPS, true);
            currentTimeOutStage = TimeoutStage.TO_STAGE_ONE;
        }
    }

    /// <summary>
    /// Allowing the chain to be dragged.
    /// </summary>
    /// <param name="attemptedGrabber"></param>
    /// <returns></returns>
    public override bool AllowDragging(Dragger attemptedGrabber)
    {
        // Both branches return base.AllowDragging whenever the grabber is non-null, so the extra
        // checks do not change the result.
        if (attemptedGrabber != null && base.AllowDragging(attemptedGrabber) && !bInChain && CarriedBy == null)
            return true;
        else
            return base.AllowDragging(attemptedGrabber);
    }

    /// <summary>
    /// Here we update the location of the chain so that if this chicken which
    /// is the chain leader moves we update the positions based on this one.
    /// </summary>
    public override void UpdateChain()
    {
        // Only the chain leader positions the chain; followers and empty chains return at once.
        if (ChainedActors.Count <= 0 || bInChain)
            return;

        Vector3 followOffsetSticky;
        for (int i = 0; i < ChainedActors.Count; i++)
        {
            if (i == 0)
            {
                // Each follower is placed ChainFollowDistance behind the one in front, at that
                // one's height; with 1.5 the third chicken sits about 3 units behind the leader
                // when the chain is straight.
                followOffsetSticky = myTransform.position - (myTransform.forward * ChainFollowDistance);
                followOffsetSticky.y = myTransform.position.y;
                // The leader's gameObject is passed for every follower, not the chicken directly
                // ahead.
                ChainedActors[i].UpdateDragLocation(followOffsetSticky, gameObject);
            }
            else
            {
                followOffsetSticky = ChainedActors[i - 1].myTransform.position - (ChainedActors[i - 1].myTransform.forward * ChainFollowDistance);
                followOffsetSticky.y = ChainedActors[i - 1].myTransform.position.y;
                ChainedActors[i].UpdateDragLocation(followOffsetSticky, gameObject);
            }
        }
    }

    /// <summary>
    /// Here we apply point bonuses for chains and late chain additions
    /// and count them as towards total power chicken power.
    /// </summary>
    public override void HandleCapture(ChickenSpawnManager SpawnManager, bool bPlayCaptureSound, bool bPlayCaptureFX, int BonusMult)
    {
        // Base capture runs first, before any chained actor is captured or this object is
        // destroyed.
        base.HandleCapture(SpawnManager, bPlayCaptureSound, bPlayCaptureFX, BonusMult);

        // Get Chain length to praise the player at the end of the game for doing
        // such a great job and being efficient.
        int Length = ChainedActors.Count + 1;

        // Notify all chained actors
        for (int i = 0; i < ChainedActors.Count; i++)
        {
            // Follower i gets multiplier i + 2 capped at MaxChainPointBonus: the first follower
            // scores double, the second triple. The capture sound is skipped for them and played
            // once below.
            ChainedActors[i].HandleCapture(SpawnManager, false, true,
                Mathf.Clamp(i + 2, 1, MaxChainPointBonus));
        }

        SpawnManager.NotifyChickenCapture(BasePointValue * BonusMult, this);

        // Only the leader adds to ChickenPower, so one chain adds one however long it is.
        if (!bInChain)
        {
            Game.ChickenPower++;
            Game.TimeSinceChickenPowerChanged = 0;
            Game.ChickenPowerIncreased();
        }

        // Pathing components are only removed when pooling is off, so pooled chickens keep them
        // for reuse.
        if (!EnablePool)
        {
            Destroy(gameObject.GetComponent<AIFollow>());
            Destroy(gameObject.GetComponent<Seeker>());
        }

        Utilities.GetAudioManager().PlayChickenSound(CapturedSound);

        // The achievement checks run after DestroyObject, so they must not depend on this object
        // still being live.
        DestroyObject();

        // Stats tracking
        ChickenAchievementsManager.GetInstance().CheckToUnlockAchievement(ChickenAchievementsManager.EAchievementCheckSet.EAC_CHAIN_LENGTH, Length);
        ChickenAchievementsManager.GetInstance().CheckToUnlockAchievement(ChickenAchievementsManager.EAchievementCheckSet.EAC_CHICKEN_POWER, Utilities.GetGame().ChickenPower);
    }

    public override void HandleFailedCapture(ChickenSpawnManager SpawnManager)
    {
        base.HandleFailedCapture(SpawnManager);

        SpawnManager.NotifyFailedChickenCapture(BaseFailedPointValue, this);

        if (!EnablePool)
        {
            Destroy(gameObject.GetComponent<AIFollow>());
            Destroy(gameObject.GetComponent<Seeker>());
        }

        Utilities.GetAudioManager().PlayChickenSound(DiedSound);

        // The chain is released before destruction so followers are not left tied to a removed
        // leader.
        ReleaseChain();

        DestroyObject();
    }

    /// <summary>
    /// Here we clear the carried state and change the appearance of the chicken.
    /// </summary>
    /// <param name="Grabber"></param>
    public override void NotifyReleased(Dragger Grabber)
    {
        // Dropping the carrier also clears warning effects and the trail, so nothing stays
        // attached after release.
        DisableStagesPS();
        CarriedBy = null;
        ActivtateRecursively(CarriedTrailPS, false);
        base.NotifyReleased(Grabber);
    }

    /// <summary>
    /// Here we do nothing special.
    /// </summary>
    /// <param name="dangerVolume"></param>
    public void NotifyLeaveDangerVolume(DangerZoneVolume dangerVolume)
    {
    }

    /// <summary>
    /// Here we notify the AI controller that it has entered the DangerZone Volume.
    /// </summary>
    /// <param name="dangerVolume"></param>
    public void NotifyEnteredDangerZone(DangerZoneVolume dangerVolume)
    {
        myAIController.NotifyEnteredDangerZone(dangerVolume);
    }

    /// <summary>
    /// Handling the playing and managing of the play queue.
    /// We only want it to play once when the player has initially
    /// picked up the item not in every frame interval.
    /// </summary>
    /// <returns></returns>
    IEnumerator PlayCarriedPS()
    {
        ActivtateRecursively(CarriedPS, true);

        // Large starting value so the first emitter's maxEnergy always becomes the minimum; with
        // no emitters the wait is 1,000,000 seconds.
        float minEnergy = 1000000;
        foreach(ParticleEmitter emitter in emitters)
        {
            if(emitter.maxEnergy < minEnergy)
                minEnergy = emitter.maxEnergy;                
        }

        // Waits one shortest particle lifetime, so the burst shows once per pickup, not every
        // frame.
        yield return new WaitForSeconds(minEnergy);            
         
        ActivtateRecursively(CarriedPS, false);
        // The trail only comes on if a fox still holds the chicken when the burst ends.
        if (CarriedBy != null)
            ActivtateRecursively(CarriedTrailPS, true);
    }

    private void DisableStagesPS()
    {
        ActivtateRecursively(StageOneTimeOutPS, false);
        ActivtateRecursively(StageTwoTimeOutPS, false);
        ActivtateRecursively(StageThreeTimeOutPS, false);
    }

    public override void NotifyCarried(Dragger Grabber)
    {
        // Here we notify the game that the chicken was picked up for the achievement
        if (Grabber.Type == GrabberType.Fox)
            Game.NotifyFoxPickup();

        // Started by name so it is a coroutine that can be stopped by name.
        StartCoroutine("PlayCarriedPS");    
        DisableStagesPS();

        CurrentHolder = Grabber;
        CurrentHolder.DraggedChicken = this;

        // Null when the grabber is not a fox, so CarriedBy is only set for fox carries.
        CarriedBy = Grabber.gameObject.GetComponent<ChickenAI_Fox>();

        base.NotifyCarried(Grabber);
    }

    public override void NotifyGrabbed(Dragger Grabber)
    {
        base.NotifyGrabbed(Grabber);
        DisableStagesPS();
    }

    protected override void BeginTimeOut()
    {
        // A negative TimeOutTime turns the timeout off for this chicken.
        if (TimeOutTime < 0.0f)
            return;
        // Each count starts its own 30 s measure, so time counted before a release is not added.
        timer = 0.0f;

        // A chicken that already had a warning resumes further along, at the next stage's
        // threshold. With TimeOutTime 20, from stage one the count restarts at 11 of 20 s. Stages
        // two and three both resume at the stage-three point.
        switch (currentTimeOutStage)
        {
            case TimeoutStage.TO_STAGE_NONE:
                TimeOutBeginTime = Time.timeSinceLevelLoad;
                break;
            case TimeoutStage.TO_STAGE_ONE:
                TimeOutBeginTime = Time.timeSinceLevelLoad - (TimeOutTime * StageTwoTimeOutWarningPct);
                break;
            case TimeoutStage.TO_STAGE_TWO:
                TimeOutBeginTime = Time.timeSinceLevelLoad - (TimeOutTime * StageThreeTimeOutWarningPct);
                break;
            case TimeoutStage.TO_STAGE_THREE:
                TimeOutBeginTime = Time.timeSinceLevelLoad - (TimeOutTime * StageThreeTimeOutWarningPct);
                break;
        }
        
        bTimeOutStarted = true;
    }

    protected override void EndTimeOut()
    {
        bTimeOutStarted = false;
    }

    public override void HandleGameOver()
    {
        // The Contains result is discarded, so this check has no effect before the base call.
        if(Utilities.GetSpawnManager().AllPawnsInPlay.Contains(this))
            Utilities.GetSpawnManager().ChickensInPlay.Contains(this);

        base.HandleGameOver();
    }
}
