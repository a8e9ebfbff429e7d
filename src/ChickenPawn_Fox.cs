using UnityEngine;
using System;

/// <summary>
/// Chicken Pawn - Fox Derived
/// 
/// Description:
///  A fox controlled chicken. Subclasses this to make default fox chicken behavior.
/// </summary>
public class ChickenPawn_Fox : ChickenPawn
{
    private Quaternion currentDesiredRotation;
    /// <summary>
    /// Snapshot restored by LoadDefaultValues so a reused fox starts from the same state.
    /// </summary>
    private struct DefaultValues
    {
        public Quaternion currentDesiredRotation;
        public GameObject BiteSocket;
        public AudioClip CarryingSound;

        public FoxVolume OccupiedFoxVolume;
        public ChickenAI_Fox myFoxAIController; // Controller responsible for this chicken
    }

    public GameObject BiteSocket; // Socket where a grabbed chicken is zeroed to on fox
    public AudioClip CarryingSound;

    private DefaultValues defaultValues = new DefaultValues();

    private FoxVolume OccupiedFoxVolume;
    private ChickenAI_Fox myFoxAIController; // Controller responsible for this chicken

    public override void SaveDefaultValues()
    {
        // Always SaveDefaults at the top so inherited values applied
        base.SaveDefaultValues();

        // Save defaults for this class
        defaultValues.BiteSocket = BiteSocket;
        defaultValues.CarryingSound = CarryingSound;
        defaultValues.currentDesiredRotation = currentDesiredRotation;
        defaultValues.myFoxAIController = myFoxAIController;
        defaultValues.OccupiedFoxVolume = OccupiedFoxVolume;
    }

    public override void LoadDefaultValues()
    {
        // Always call the inherited load first so that it exists before
        // the subclass may try to override some of the values.
        base.LoadDefaultValues();

        // Load the defaults for the class
        BiteSocket = defaultValues.BiteSocket;
        CarryingSound = defaultValues.CarryingSound;
        currentDesiredRotation = defaultValues.currentDesiredRotation;
        myFoxAIController = defaultValues.myFoxAIController;
        OccupiedFoxVolume = defaultValues.OccupiedFoxVolume;
    }

    public override void Awake()
    {
        // Looked up before base.Awake so the controller is set before the base Awake runs.
        myFoxAIController = gameObject.GetComponent<ChickenAI_Fox>();
        base.Awake();
    }

    /// <summary>
    /// Programmatic start function.
    /// </summary>
    public override void Start()
    {
        bIsBombable = true;
        PlaySound(SpawnSound);
        
        base.Start();
    }

    /// <summary>
    /// Per-tick update logic.
    /// </summary>
    protected override void Update()
    {
        // Here we check to see if for some reason the game renders a Fox Spawned off screen outside the
        // fox spawn manager zones. If this happens we destroy the object to avoid a buildup of fox
        // pawns on the map. Strange hack, would be nice to know why this is happening in the first place.
        if (bDestroyed)
            return;

        // A fox whose "bRoot" child is not visible to any camera is destroyed, so off-screen foxes
        // do not pile up.
        foreach(Transform transChild in  transform)
        {
            // Only the first "bRoot" child is checked; after destruction the loop stops.
            if(transChild.name == "bRoot" && !transChild.renderer.isVisible)
            {
                DestroyObject();
                break;
            }
        }

        base.Update();
    }

    public void NotifyInFoxVolume(FoxVolume EnteredVolume, ChickenSpawnManager SpawnManager)
    {
        OccupiedFoxVolume = EnteredVolume;
        // Entering a fox volume counts as a finished steal at once if the fox holds prey.
        HandleSuccessfulSteal(SpawnManager);
    }

    public void NotifyLeaveFoxVolume(FoxVolume EnteredVolume)
    {
        OccupiedFoxVolume = null;
    }

    /// <summary>
    /// Checks to see if the current volume is occupied by the pawn we are steering.
    /// If we are no longer in the volume we allow steak spawning.
    /// </summary>
    /// <returns>True or False if steak allowed to finish.</returns>
    public bool AllowHuntBegin()
    {
        // Hunting may start when no volume is recorded or the fox is still inside it. The first
        // check after leaving clears the volume and returns false once.
        if (OccupiedFoxVolume == null)
            return true;
        else
        {
            if (OccupiedFoxVolume.EncompassesPoint(myTransform.position))
            {
                return true;
            }
            else
            {
                OccupiedFoxVolume = null;
                return false;
            }
        }
    }

    public void GetCarryPosition(out Vector3 newLoc, out Quaternion newRot)
    {
        newLoc = BiteSocket.transform.position;
        // Only yaw and roll are kept, so a carried chicken never pitches with the fox.
        newRot = Quaternion.Euler(0.0f, myTransform.rotation.eulerAngles.y, myTransform.rotation.eulerAngles.z);
    }

    public void BeginDragging()
    {
        // Each call scales speed again, so calls without EndDragging compound the slowdown.
        GroundSpeed *= CarrySpeedScalar;
    }

    public void EndDragging()
    {
        GroundSpeed = DefaultGroundSpeed;
    }

    /// <summary>
    /// Handle Capture through Bomb.
    /// </summary>
    public override void HandleCapture(ChickenSpawnManager SpawnManager, bool bPlayCaptureSound, bool bPlayCaptureFX, int BonusMult)
    {
        base.HandleCapture(SpawnManager, bPlayCaptureSound, bPlayCaptureFX, BonusMult);

        // A fox capture scores BasePointValue with no BonusMult, unlike a chicken.
        SpawnManager.NotifyFoxCapture(BasePointValue, this);

        Utilities.GetAudioManager().PlayChickenSound(CapturedSound);

        DestroyObject();
    }

    /// <summary>
    /// Handle when Fox is not successfully killed by a chain but by some other game machanism.
    /// </summary>
    public override void HandleFailedCapture(ChickenSpawnManager spawnManager)
    {
        base.HandleFailedCapture(spawnManager);

        if (spawnManager != null)
            spawnManager.NotifyFailedFoxCapture(BaseFailedPointValue, this);

        DestroyObject();
    }

    /// <summary>
    /// Handle when Fox gets permamently stuck.
    /// </summary>
    public void HandleStuckCapture(ChickenSpawnManager spawnManager)
    {
        // Removes the fox from tracking itself, since no failed-capture report is sent for it.
        if (spawnManager.FoxesInPlay.Contains(this))
            spawnManager.FoxesInPlay.Remove(this);

        if (spawnManager.AllPawnsInPlay.Contains(this))
            spawnManager.AllPawnsInPlay.Remove(this);

        DestroyObject();
    }

    public ChickenPawn GetHeldPrey()
    {
        if (myFoxAIController.currentGrabbedPrey == null)
            return null;
        else
            return myFoxAIController.currentGrabbedPrey;
    }

    private void HandleSuccessfulSteal(ChickenSpawnManager SpawnManager)
    {
        // With no prey held the fox stays in the volume and nothing is scored.
        if (GetHeldPrey() == null) return;

        // Fox kills the thing it picked up
        SpawnManager.NotifyChickenStolen(GetHeldPrey(), this);
        // The stolen notice is sent before the prey handles its own removal and before the fox is
        // destroyed.
        GetHeldPrey().HandleStolen(CurrentHolder);

        // and it fucks off
        DestroyObject();
    }

    public override void HandleGameOver()
    {
        if (Utilities.GetSpawnManager().FoxesInPlay.Contains(this))
            Utilities.GetSpawnManager().FoxesInPlay.Remove(this);

        base.HandleGameOver();
    }
}
