using UnityEngine;

/// <summary>
/// Fox behaviour: waits, hunts the nearest free chicken, grabs it on contact and drags it to the
/// nearest FoxVolume. A fox that barely moves between stuck checks drops its prey and reports a
/// failed capture.
/// </summary>
public class ChickenAI_Fox : ChickenAI
{
    private Dragger Grabber;
    public ChickenPawn_Chicken currentPrey;
    public ChickenPawn_Chicken currentGrabbedPrey;
    private FoxVolume DragBackVolume;
    public ChickenPawn_Fox myFoxPawn;
    private float StartTime;

    public float MinNonAggressiveTime = 0.5f;
    public float RestartHuntDelay = 0.5f;
    public float HuntSearchInterval = 0.2f;
    public override void Awake()
    {
        this.myFoxPawn = base.gameObject.GetComponent<ChickenPawn_Fox>();
        this.Grabber = base.gameObject.GetComponent<Dragger>();
        base.Awake();
        return;
    }

    public override void Start()
    {
        this.StartTime = Time.timeSinceLevelLoad;
        // The fox stays passive for MinNonAggressiveTime seconds before the first hunt attempt, so
        // it cannot grab a chicken the moment it spawns.
        base.Invoke("BeginHunt", this.MinNonAggressiveTime);
        this.StuckTimerCheckDelay = 5.5f;
        base.Start();
        return;
    }

    private void BeginHunt()
    {
        // If the pawn refuses to start hunting, the attempt is retried every HuntSearchInterval
        // seconds until it is allowed or the Passive state ends and cancels the pending invoke.
        if (this.myFoxPawn.AllowHuntBegin())
        {
            this.GoToState(ChickenAI.ChickenState.HuntPrey);
        }
        else
        {
            base.Invoke("BeginHunt", this.HuntSearchInterval);
        }
        return;
    }

    /// <summary>
    /// Both the chicken's holder and the chicken itself are told about the drop, and the reference
    /// is cleared only after that, so no later call still sees a released chicken as held.
    /// </summary>
    public void DropGrabbedActor()
    {
        if (this.currentGrabbedPrey != null)
        {
            ChickenPawn heldChicken = this.currentGrabbedPrey;
            if (heldChicken != null)
            {
                heldChicken.CurrentHolder.DropGrabbedActor();
                heldChicken.NotifyReleased(this.Grabber);
                this.currentGrabbedPrey = null;
            }
        }
        return;
    }

    /// <summary>
    /// When the fox itself is grabbed, it lets go of any chicken it carries before entering the
    /// Grabbed state. That way a chicken is never left attached to a fox that is being held.
    /// </summary>
    public override void NotifyGrabbed()
    {
        if (this.currentGrabbedPrey != null)
        {
            ChickenPawn heldChicken = this.currentGrabbedPrey;
            if (heldChicken != null)
            {
                heldChicken.NotifyReleased(this.Grabber);
                this.currentGrabbedPrey = null;
            }
        }
        this.GoToState(ChickenAI.ChickenState.Grabbed);
        return;
    }

    private void GetCarryPosition(out UnityEngine.Vector3 newLoc, out UnityEngine.Quaternion newRot)
    {
        this.myFoxPawn.GetCarryPosition(out newLoc, out newRot);
        return;
    }

    /// <summary>
    /// Claims the nearest chicken that can be dragged, is not at timeout stage three and is not
    /// already targeted by another fox. Marking it as targeted keeps two foxes from chasing the
    /// same bird.
    /// </summary>
    private bool FindPrey()
    {
        ChickenPawn_Chicken closestPrey = null;
        float distance = 0f;
        // 9999 acts as "no candidate yet". A chicken 9999 or more units away is never chosen.
        float minDistance = 9999f;
        // The list is copied to an array first, so the loop runs over a snapshot of the chickens
        // in play.
        ChickenPawn[] chickens = Utilities.GetSpawnManager().ChickensInPlay.ToArray();
        foreach (ChickenPawn_Chicken chicken in chickens)
        {
            if (!chicken.AllowDragging(this.Grabber) || chicken.currentTimeOutStage == TimeoutStage.TO_STAGE_THREE)
            {
                continue;
            }
            if (chicken.TargetedBy != null)
            {
                continue;
            }
            distance = Vector3.Magnitude(chicken.myTransform.position - this.myTransform.position);
            if (distance < minDistance)
            {
                minDistance = distance;
                closestPrey = chicken;
            }
        }
        if (closestPrey != null)
        {
            closestPrey.SetTargeted(this);
            this.currentPrey = closestPrey;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Picks the FoxVolume nearest the fox's rigidbody as the drop-off target. It returns false and
    /// leaves DragBackVolume unchanged when no volume exists.
    /// </summary>
    public bool FindDragPoint()
    {
        float distance = 0f;
        float minDistance = 9999f;
        FoxVolume closestDragVolume = null;
        FoxVolume[] foxVolumeArray = Utilities.GetFoxVolumes();
        foreach (FoxVolume foxVolume in foxVolumeArray)
        {
            if (foxVolume == null)
            {
                continue;
            }
            distance = Vector3.Magnitude(foxVolume.myTransform.position - this.rigidbody.position);
            if (distance < minDistance)
            {
                minDistance = distance;
                closestDragVolume = foxVolume;
            }
        }
        if (closestDragVolume != null)
        {
            this.DragBackVolume = closestDragVolume;
            return true;
        }
        return false;
    }

    /// <summary>
    /// The prey stays valid only while its object is active, it can still be dragged by this fox's
    /// Dragger, and its target mark still points at this fox. An inactive prey is forgotten here.
    /// </summary>
    public bool IsPreyValid()
    {
        if (this.currentPrey == null)
        {
            return false;
        }
        if ((!this.currentPrey.gameObject.active))
        {
            this.currentPrey = null;
            return false;
        }
        return this.currentPrey.AllowDragging(this.Grabber) && this.currentPrey.TargetedBy == this;
    }

    /// <summary>
    /// Each state's cleanup undoes what its BeginState or per-frame action started: pending hunt
    /// retries, volume polling, stuck checks, and the target mark on the chased chicken.
    /// </summary>
    public override void EndState(ChickenAI.ChickenState nextState)
    {
        if (this.CurrentState == ChickenAI.ChickenState.Passive)
        {
            if (base.IsInvoking("BeginHunt"))
            {
                base.CancelInvoke("BeginHunt");
            }
        }
        else if (this.CurrentState == ChickenAI.ChickenState.DragPrey)
        {
            this.myFoxPawn.EndDragging();
            base.CancelInvoke("CheckVolumeEntry");
            base.CancelInvoke("CheckStuckTimer");
        }
        else if (this.CurrentState == ChickenAI.ChickenState.HuntPrey)
        {
            base.CancelInvoke("CheckStuckTimer");
            if (this.currentPrey != null)
            {
                // Releases the target mark so other foxes may pick this chicken in FindPrey.
                this.currentPrey.SetTargeted(null);
            }
        }
        base.EndState(nextState);
        return;
    }

    /// <summary>
    /// Entry work for each state. A destroyed pawn does not schedule another hunt when it returns
    /// to Passive.
    /// </summary>
    public override void BeginState(ChickenAI.ChickenState previousState)
    {
        if (this.CurrentState == ChickenAI.ChickenState.Passive)
        {
            if ((!this.myPawn.bDestroyed))
            {
                base.Invoke("BeginHunt", this.RestartHuntDelay);
            }
        }
        else if (this.CurrentState == ChickenAI.ChickenState.DragPrey)
        {
            this.FindDragPoint();
            // Checks every 0.25 s, starting at once, whether the fox has reached its drop-off
            // volume.
            base.InvokeRepeating("CheckVolumeEntry", 0f, 0.25f);
            this.myFoxPawn.BeginDragging();
        }
        else if (this.CurrentState == ChickenAI.ChickenState.HuntPrey)
        {
            this.FindPrey();
            // A BeginHunt still pending from an earlier schedule is cancelled, so it cannot
            // re-enter HuntPrey while the hunt is already running.
            base.CancelInvoke("BeginHunt");
        }
        base.BeginState(previousState);
        return;
    }

    /// <summary>
    /// Runs on each stuck check while hunting or dragging. If the fox moved less than 0.01952 units
    /// since the last check, it drops what it holds and the capture counts as failed. The base
    /// class handles the other states.
    /// </summary>
    public override void CheckStuckTimer()
    {
        if (this.CurrentState == ChickenAI.ChickenState.HuntPrey)
        {
            if ((Vector3.Magnitude(this.myTransform.position - this.PreviousStandLocation) < 0.01952f))
            {
                this.DropGrabbedActor();
                this.myFoxPawn.HandleFailedCapture(null);
            }
            // The reference point is stored after each check, so the next check measures movement
            // from this moment.
            this.PreviousStandLocation = this.myTransform.position;
        }
        else if (this.CurrentState == ChickenAI.ChickenState.DragPrey)
        {
            if ((Vector3.Magnitude(this.myTransform.position - this.PreviousStandLocation) < 0.01952f))
            {
                this.DropGrabbedActor();
                this.myFoxPawn.HandleFailedCapture(null);
            }
            this.PreviousStandLocation = this.myTransform.position;
        }
        else
        {
            base.CheckStuckTimer();
        }
        return;
    }

    public override void Update()
    {
        base.Update();
        return;
    }

    /// <summary>
    /// The same grab logic runs in OnCollisionEnter/Stay and in OnTriggerEnter/Stay, so a chicken
    /// is taken whether it hits the fox's solid collider or only its trigger. The Stay variants
    /// also catch a chicken that became draggable while already touching the fox.
    /// </summary>
    private void OnCollisionEnter(UnityEngine.Collision hit)
    {
        ChickenPawn_Chicken chicken = null;
        if (this.CurrentState == ChickenAI.ChickenState.HuntPrey)
        {
            chicken = hit.collider.gameObject.GetComponent<ChickenPawn_Chicken>();
            if ((chicken != null && (chicken.AllowDragging(this.Grabber))))
            {
                chicken.NotifyCarried(this.Grabber);
                // Once grabbed, the chicken moves from currentPrey to currentGrabbedPrey. Its
                // target mark is cleared because it is now carried rather than chased.
                this.currentGrabbedPrey = chicken;
                if (this.currentGrabbedPrey != null)
                {
                    this.currentGrabbedPrey.SetTargeted(null);
                }
                this.myFoxPawn.PlaySound(this.myFoxPawn.CarryingSound);
                this.GoToState(ChickenAI.ChickenState.DragPrey);
                this.currentPrey = null;
            }
        }
        else
        {
            // Outside the hunt, contact only bumps.
            this.Bump(hit);
        }
        return;
    }

    private void OnTriggerEnter(UnityEngine.Collider other)
    {
        this.CheckHunt(other);
        return;
    }

    private void OnTriggerStay(UnityEngine.Collider other)
    {
        this.CheckHunt(other);
        return;
    }

    public void CheckHunt(UnityEngine.Collider other)
    {
        ChickenPawn_Chicken chicken = null;
        if (this.CurrentState == ChickenAI.ChickenState.HuntPrey)
        {
            chicken = other.gameObject.GetComponent<ChickenPawn_Chicken>();
            if ((chicken != null && (chicken.AllowDragging(this.Grabber))))
            {
                chicken.NotifyCarried(this.Grabber);
                this.currentGrabbedPrey = chicken;
                if (this.currentGrabbedPrey != null)
                {
                    this.currentGrabbedPrey.SetTargeted(null);
                }
                this.myFoxPawn.PlaySound(this.myFoxPawn.CarryingSound);
                this.GoToState(ChickenAI.ChickenState.DragPrey);
                this.currentPrey = null;
            }
        }
        return;
    }

    private void OnCollisionStay(UnityEngine.Collision hit)
    {
        ChickenPawn_Chicken chicken = null;
        if (this.CurrentState == ChickenAI.ChickenState.HuntPrey)
        {
            chicken = hit.collider.gameObject.GetComponent<ChickenPawn_Chicken>();
            if ((chicken != null && (chicken.AllowDragging(this.Grabber))))
            {
                chicken.NotifyCarried(this.Grabber);
                this.currentGrabbedPrey = chicken;
                if (this.currentGrabbedPrey != null)
                {
                    this.currentGrabbedPrey.SetTargeted(null);
                }
                this.myFoxPawn.PlaySound(this.myFoxPawn.CarryingSound);
                this.GoToState(ChickenAI.ChickenState.DragPrey);
                this.currentPrey = null;
            }
        }
        else
        {
            this.Bump(hit);
        }
        return;
    }

    private void CheckVolumeEntry()
    {
        if (this.DragBackVolume != null)
        {
            // Being inside the volume is what the pawn is told about. Any handling after that
            // belongs to the pawn.
            if (this.DragBackVolume.EncompassesPoint(this.myTransform.position))
            {
                this.myFoxPawn.NotifyInFoxVolume(this.DragBackVolume, this.DragBackVolume.spawnMang);
            }
        }
        return;
    }

    public override void DoDragPrey()
    {
        // The drop-off point is searched again if none is known. With no volume at all, the fox
        // simply does nothing this frame.
        if (this.DragBackVolume == null)
        {
            if ((!this.FindDragPoint()))
            {
                return;
            }
        }
        // A repeat rate of 0 with InvokeRepeating gives a single call after StuckTimerCheckDelay
        // (5.5 s, set in Start). The IsInvoking guard keeps frame-by-frame calls from stacking
        // timers, and the check measures from where the fox stood when it was scheduled.
        if ((!this.IsInvoking("CheckStuckTimer")))
        {
            this.PreviousStandLocation = this.myTransform.position;
            base.InvokeRepeating("CheckStuckTimer", this.StuckTimerCheckDelay, 0f);
        }
        // If the volume cannot be reached, the fox heads to the graph node nearest it instead.
        // (-1,-1,-1) is the "no node" result, and the old target is kept in that case.
        if (this.MyAIFollow.IsReachable(this.DragBackVolume.transform.position))
        {
            this.MyAIFollow.targetPosition = this.DragBackVolume.transform.position;
        }
        else
        {
            UnityEngine.Vector3 nearestNode = this.MyAIFollow.GetNearestNode(this.DragBackVolume.transform.position);
            if (nearestNode != new UnityEngine.Vector3(-1f, -1f, -1f))
            {
                this.MyAIFollow.targetPosition = nearestNode;
            }
        }
        return;
    }

    public override void UpdateCarriedChicken()
    {
        if (this.currentGrabbedPrey != null)
        {
            UnityEngine.Vector3 newLoc;
            UnityEngine.Quaternion newRot;
            this.GetCarryPosition(out newLoc, out newRot);
            // The carried chicken is moved to the pawn's carry position and rotation on every
            // update.
            this.currentGrabbedPrey.UpdateDragLocation(newLoc, base.gameObject, true, newRot);
        }
        return;
    }

    public override void DoHuntPreyAction()
    {
        if (this.currentPrey == null)
        {
            // If no prey is found, a Wander transition is requested. The validity check below also
            // fails when currentPrey is null, so the frame ends there.
            if (!this.FindPrey())
            {
                this.GoToState(ChickenAI.ChickenState.Wander);
            }
        }
        if ((!this.IsPreyValid()))
        {
            this.GoToState(ChickenAI.ChickenState.Wander);
            return;
        }
        if ((!this.IsInvoking("CheckStuckTimer")))
        {
            base.InvokeRepeating("CheckStuckTimer", this.StuckTimerCheckDelay, 0f);
        }
        if (this.MyAIFollow.IsReachable(this.currentPrey.transform.position))
        {
            this.MyAIFollow.targetPosition = this.currentPrey.transform.position;
        }
        else
        {
            UnityEngine.Vector3 nearestNode = this.MyAIFollow.GetNearestNode(this.currentPrey.transform.position);
            if (nearestNode != new UnityEngine.Vector3(-1f, -1f, -1f))
            {
                this.MyAIFollow.targetPosition = nearestNode;
            }
        }
        return;
    }
}
