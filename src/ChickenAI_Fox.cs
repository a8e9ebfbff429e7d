/*
 * Runs a fox's behaviour as a state machine layered on ChickenAI. After a short delay, and once
 * the pawn allows it, the fox enters HuntPrey. In that state it reserves the nearest free chicken
 * with SetTargeted and steers toward it. The first draggable chicken it touches switches it to
 * DragPrey, where it steers to the closest FoxVolume and polls for arrival so the pawn can be
 * told. BeginState and EndState start and cancel the invoked timers each state owns: BeginHunt
 * retries, CheckVolumeEntry polling and the one-shot CheckStuckTimer. The stuck check drops any
 * carried chicken and reports a failed capture when the fox has barely moved.
 */
using UnityEngine;

public class ChickenAI_Fox : ChickenAI
{
    /// <summary>
    /// The Dragger on this GameObject. It is the identity handed to chickens in AllowDragging,
    /// NotifyCarried and NotifyReleased, so those checks are made against this fox specifically.
    /// </summary>
    private Dragger Grabber;
    /// <summary>
    /// The chicken being chased. It is reserved via SetTargeted(this) so that FindPrey in other
    /// foxes skips it, and the reservation is released in EndState when HuntPrey ends.
    /// </summary>
    public ChickenPawn_Chicken currentPrey;
    /// <summary>
    /// The chicken actually being carried; it is non-null from a successful grab until it is
    /// dropped or released.
    /// </summary>
    public ChickenPawn_Chicken currentGrabbedPrey;
    /// <summary>
    /// The drag destination chosen by FindDragPoint. It keeps its old value when a later search
    /// finds nothing.
    /// </summary>
    private FoxVolume DragBackVolume;
    public ChickenPawn_Fox myFoxPawn;
    private float StartTime;

    public float MinNonAggressiveTime = 0.5f;
    public float RestartHuntDelay = 0.5f;
    public float HuntSearchInterval = 0.2f;
    /// <summary>
    /// Caches the pawn and Dragger from the same GameObject.
    /// </summary>
    public override void Awake()
    {
        myFoxPawn = gameObject.GetComponent<ChickenPawn_Fox>();
        Grabber = gameObject.GetComponent<Dragger>();
        base.Awake();
    }

    /// <summary>
    /// The first hunt attempt is delayed by MinNonAggressiveTime (0.5 s by default).
    /// StuckTimerCheckDelay is set here and later used as the one-shot delay for CheckStuckTimer in
    /// both hunting and dragging.
    /// </summary>
    public override void Start()
    {
        StartTime = Time.timeSinceLevelLoad;
        Invoke("BeginHunt", MinNonAggressiveTime);
        StuckTimerCheckDelay = 5.5f;
        base.Start();
    }

    /// <summary>
    /// Polls every HuntSearchInterval (0.2 s by default) until the pawn allows hunting. The chain
    /// of retries stops either when HuntPrey is entered or when EndState leaves Passive and cancels
    /// it.
    /// </summary>
    private void BeginHunt()
    {
        if (myFoxPawn.AllowHuntBegin())
        {
            GoToState(ChickenState.HuntPrey);
        }
        else
        {
            Invoke("BeginHunt", HuntSearchInterval);
        }
    }

    /// <summary>
    /// Makes the chicken's current holder drop it, notifies the chicken of release by this Grabber,
    /// and clears the carried reference. It does nothing when no chicken is carried.
    /// </summary>
    public void DropGrabbedActor()
    {
        if (currentGrabbedPrey != null)
        {
            ChickenPawn heldChicken = currentGrabbedPrey;
            if (heldChicken != null)
            {
                heldChicken.CurrentHolder.DropGrabbedActor();
                heldChicken.NotifyReleased(Grabber);
                currentGrabbedPrey = null;
            }
        }
    }

    /// <summary>
    /// Called when this fox is itself grabbed. Unlike DropGrabbedActor, it only notifies the
    /// carried chicken of release and does not call its holder's DropGrabbedActor before entering
    /// the Grabbed state.
    /// </summary>
    public override void NotifyGrabbed()
    {
        if (currentGrabbedPrey != null)
        {
            ChickenPawn heldChicken = currentGrabbedPrey;
            if (heldChicken != null)
            {
                heldChicken.NotifyReleased(Grabber);
                currentGrabbedPrey = null;
            }
        }
        GoToState(ChickenState.Grabbed);
    }

    private void GetCarryPosition(out Vector3 newLoc, out Quaternion newRot)
    {
        myFoxPawn.GetCarryPosition(out newLoc, out newRot);
    }

    /// <summary>
    /// Picks the closest chicken that this Grabber may drag, that is not at
    /// TimeoutStage.TO_STAGE_THREE, and that no fox has targeted. Because minDistance starts at
    /// 9999, a chicken 9999 or more units away is never chosen. The winner is reserved and stored
    /// in currentPrey. When nothing qualifies, the method returns false and leaves currentPrey
    /// unchanged.
    /// </summary>
    private bool FindPrey()
    {
        ChickenPawn_Chicken closestPrey = null;
        float minDistance = 9999f;
        ChickenPawn[] chickens = Utilities.GetSpawnManager().ChickensInPlay.ToArray();
        foreach (ChickenPawn_Chicken chicken in chickens)
        {
            if (!chicken.AllowDragging(Grabber) || chicken.currentTimeOutStage == TimeoutStage.TO_STAGE_THREE)
            {
                continue;
            }
            if (chicken.TargetedBy != null)
            {
                continue;
            }
            float distance = Vector3.Magnitude(chicken.myTransform.position - myTransform.position);
            if (distance < minDistance)
            {
                minDistance = distance;
                closestPrey = chicken;
            }
        }
        if (closestPrey != null)
        {
            closestPrey.SetTargeted(this);
            currentPrey = closestPrey;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Chooses the FoxVolume nearest to the rigidbody position and skips null entries. The result
    /// is stored in DragBackVolume only when one is found.
    /// </summary>
    public bool FindDragPoint()
    {
        float minDistance = 9999f;
        FoxVolume closestDragVolume = null;
        FoxVolume[] foxVolumeArray = Utilities.GetFoxVolumes();
        foreach (FoxVolume foxVolume in foxVolumeArray)
        {
            if (foxVolume == null)
            {
                continue;
            }
            float distance = Vector3.Magnitude(foxVolume.myTransform.position - rigidbody.position);
            if (distance < minDistance)
            {
                minDistance = distance;
                closestDragVolume = foxVolume;
            }
        }
        if (closestDragVolume != null)
        {
            DragBackVolume = closestDragVolume;
            return true;
        }
        return false;
    }

    /// <summary>
    /// A prey that has become inactive is also cleared here, so the next DoHuntPreyAction searches
    /// again. An active prey is valid only if this Grabber can still drag it and its TargetedBy is
    /// still this fox.
    /// </summary>
    public bool IsPreyValid()
    {
        if (currentPrey == null)
        {
            return false;
        }
        if (!currentPrey.gameObject.active)
        {
            currentPrey = null;
            return false;
        }
        return currentPrey.AllowDragging(Grabber) && currentPrey.TargetedBy == this;
    }

    /// <summary>
    /// Teardown uses CurrentState, which is still the state being left. DragPrey stops dragging and
    /// both of its timers. HuntPrey cancels the stuck check and releases the prey reservation so
    /// that other foxes can target that chicken.
    /// </summary>
    public override void EndState(ChickenAI.ChickenState nextState)
    {
        if (CurrentState == ChickenState.Passive)
        {
            if (IsInvoking("BeginHunt"))
            {
                CancelInvoke("BeginHunt");
            }
        }
        else if (CurrentState == ChickenState.DragPrey)
        {
            myFoxPawn.EndDragging();
            CancelInvoke("CheckVolumeEntry");
            CancelInvoke("CheckStuckTimer");
        }
        else if (CurrentState == ChickenState.HuntPrey)
        {
            CancelInvoke("CheckStuckTimer");
            if (currentPrey != null)
            {
                currentPrey.SetTargeted(null);
            }
        }
        base.EndState(nextState);
    }

    /// <summary>
    /// CurrentState already holds the new state here. Passive schedules another hunt attempt unless
    /// the pawn is destroyed. DragPrey picks a volume and polls for entry every 0.25 s starting
    /// immediately. HuntPrey finds a target and cancels any pending BeginHunt so that it cannot
    /// fire again mid-hunt.
    /// </summary>
    public override void BeginState(ChickenAI.ChickenState previousState)
    {
        if (CurrentState == ChickenState.Passive)
        {
            if (!myPawn.bDestroyed)
            {
                Invoke("BeginHunt", RestartHuntDelay);
            }
        }
        else if (CurrentState == ChickenState.DragPrey)
        {
            FindDragPoint();
            InvokeRepeating("CheckVolumeEntry", 0f, 0.25f);
            myFoxPawn.BeginDragging();
        }
        else if (CurrentState == ChickenState.HuntPrey)
        {
            FindPrey();
            CancelInvoke("BeginHunt");
        }
        base.BeginState(previousState);
    }

    /// <summary>
    /// A move of less than 0.01952 units since PreviousStandLocation counts as stuck. For example,
    /// a fox that has moved 0.01 units in the 5.5 s since scheduling drops its chicken and reports
    /// a failed capture. The stand location is then updated. Because the timer fires only once,
    /// IsInvoking turns false afterwards and the next DoHuntPreyAction or DoDragPrey schedules a
    /// fresh check.
    /// </summary>
    public override void CheckStuckTimer()
    {
        if (CurrentState == ChickenState.HuntPrey)
        {
            if (Vector3.Magnitude(myTransform.position - PreviousStandLocation) < 0.01952f)
            {
                DropGrabbedActor();
                myFoxPawn.HandleFailedCapture(null);
            }
            PreviousStandLocation = myTransform.position;
        }
        else if (CurrentState == ChickenState.DragPrey)
        {
            if (Vector3.Magnitude(myTransform.position - PreviousStandLocation) < 0.01952f)
            {
                DropGrabbedActor();
                myFoxPawn.HandleFailedCapture(null);
            }
            PreviousStandLocation = myTransform.position;
        }
        else
        {
            base.CheckStuckTimer();
        }
    }

    public override void Update()
    {
        base.Update();
    }

    /// <summary>
    /// While hunting, touching any draggable chicken grabs it, even if it is not currentPrey.
    /// currentPrey is cleared only after GoToState, so EndState(HuntPrey) can still release the
    /// hunted chicken's reservation. In every other state the contact is passed to Bump.
    /// </summary>
    private void OnCollisionEnter(Collision hit)
    {
        if (CurrentState == ChickenState.HuntPrey)
        {
            ChickenPawn_Chicken chicken = hit.collider.gameObject.GetComponent<ChickenPawn_Chicken>();
            if (chicken != null && chicken.AllowDragging(Grabber))
            {
                chicken.NotifyCarried(Grabber);
                currentGrabbedPrey = chicken;
                if (currentGrabbedPrey != null)
                {
                    currentGrabbedPrey.SetTargeted(null);
                }
                myFoxPawn.PlaySound(myFoxPawn.CarryingSound);
                GoToState(ChickenState.DragPrey);
                currentPrey = null;
            }
        }
        else
        {
            Bump(hit);
        }
    }

    /// <summary>
    /// Trigger contacts grab chickens the same way as collisions but never call Bump.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        CheckHunt(other);
    }

    private void OnTriggerStay(Collider other)
    {
        CheckHunt(other);
    }

    /// <summary>
    /// Runs on both trigger enter and trigger stay. Once the state becomes DragPrey, further
    /// contacts are ignored.
    /// </summary>
    public void CheckHunt(Collider other)
    {
        if (CurrentState == ChickenState.HuntPrey)
        {
            ChickenPawn_Chicken chicken = other.gameObject.GetComponent<ChickenPawn_Chicken>();
            if (chicken != null && chicken.AllowDragging(Grabber))
            {
                chicken.NotifyCarried(Grabber);
                currentGrabbedPrey = chicken;
                if (currentGrabbedPrey != null)
                {
                    currentGrabbedPrey.SetTargeted(null);
                }
                myFoxPawn.PlaySound(myFoxPawn.CarryingSound);
                GoToState(ChickenState.DragPrey);
                currentPrey = null;
            }
        }
    }

    /// <summary>
    /// Repeats the OnCollisionEnter logic so that a chicken already in contact when hunting begins,
    /// or that only became draggable later, is still grabbed.
    /// </summary>
    private void OnCollisionStay(Collision hit)
    {
        if (CurrentState == ChickenState.HuntPrey)
        {
            ChickenPawn_Chicken chicken = hit.collider.gameObject.GetComponent<ChickenPawn_Chicken>();
            if (chicken != null && chicken.AllowDragging(Grabber))
            {
                chicken.NotifyCarried(Grabber);
                currentGrabbedPrey = chicken;
                if (currentGrabbedPrey != null)
                {
                    currentGrabbedPrey.SetTargeted(null);
                }
                myFoxPawn.PlaySound(myFoxPawn.CarryingSound);
                GoToState(ChickenState.DragPrey);
                currentPrey = null;
            }
        }
        else
        {
            Bump(hit);
        }
    }

    /// <summary>
    /// Runs every 0.25 s during DragPrey. It notifies the pawn on every poll while the fox is
    /// inside the volume, until leaving DragPrey cancels the polling.
    /// </summary>
    private void CheckVolumeEntry()
    {
        if (DragBackVolume != null)
        {
            if (DragBackVolume.EncompassesPoint(myTransform.position))
            {
                myFoxPawn.NotifyInFoxVolume(DragBackVolume, DragBackVolume.spawnMang);
            }
        }
    }

    /// <summary>
    /// When no volume is known and none can be found, the fox is not steered this call.
    /// </summary>
    public override void DoDragPrey()
    {
        if (DragBackVolume == null)
        {
            if (!FindDragPoint())
            {
                return;
            }
        }
        // A repeat rate of 0 with InvokeRepeating gives a single call after StuckTimerCheckDelay
        // (5.5 s, set in Start). The IsInvoking guard keeps frame-by-frame calls from stacking
        // timers, and the check measures from where the fox stood when it was scheduled.
        if (!IsInvoking("CheckStuckTimer"))
        {
            PreviousStandLocation = myTransform.position;
            InvokeRepeating("CheckStuckTimer", StuckTimerCheckDelay, 0f);
        }
        // A reachable volume is targeted directly. Otherwise the nearest navigation node is used,
        // and a result equal to (-1,-1,-1) leaves the previous target in place.
        if (MyAIFollow.IsReachable(DragBackVolume.transform.position))
        {
            MyAIFollow.targetPosition = DragBackVolume.transform.position;
        }
        else
        {
            Vector3 nearestNode = MyAIFollow.GetNearestNode(DragBackVolume.transform.position);
            if (nearestNode != new Vector3(-1f, -1f, -1f))
            {
                MyAIFollow.targetPosition = nearestNode;
            }
        }
    }

    /// <summary>
    /// Places the carried chicken at the pawn's carry pose each time it is called, passing this
    /// GameObject as the dragger.
    /// </summary>
    public override void UpdateCarriedChicken()
    {
        if (currentGrabbedPrey != null)
        {
            Vector3 newLoc;
            Quaternion newRot;
            GetCarryPosition(out newLoc, out newRot);
            currentGrabbedPrey.UpdateDragLocation(newLoc, gameObject, true, newRot);
        }
    }

    /// <summary>
    /// Searches for prey only when none is held. An unusable prey sends the fox to Wander.
    /// Otherwise a stuck check is scheduled if none is pending. Unlike DoDragPrey, this path does
    /// not reset PreviousStandLocation when scheduling, so the check compares against the position
    /// recorded by the last check or an earlier setter.
    /// </summary>
    public override void DoHuntPreyAction()
    {
        if (currentPrey == null)
        {
            if (!FindPrey())
            {
                GoToState(ChickenState.Wander);
            }
        }
        if (!IsPreyValid())
        {
            GoToState(ChickenState.Wander);
            return;
        }
        if (!IsInvoking("CheckStuckTimer"))
        {
            InvokeRepeating("CheckStuckTimer", StuckTimerCheckDelay, 0f);
        }
        // This uses the same reachable-or-nearest-node steering as DoDragPrey, aimed at the prey's
        // current position on each call.
        if (MyAIFollow.IsReachable(currentPrey.transform.position))
        {
            MyAIFollow.targetPosition = currentPrey.transform.position;
        }
        else
        {
            Vector3 nearestNode = MyAIFollow.GetNearestNode(currentPrey.transform.position);
            if (nearestNode != new Vector3(-1f, -1f, -1f))
            {
                MyAIFollow.targetPosition = nearestNode;
            }
        }
    }
}
