/*
 * Runs a per-chicken state machine that steers an AIFollow follower by setting its target
 * position. Update dispatches the current state's action at most once per 0.1 s through
 * LastTimeMakeAction. Wandering projects points ahead of the chicken, and moving to safety heads
 * for a random SafteyPoint from the spawn manager, while the hunt, drag and carry methods are
 * empty virtual hooks. Transitions go through GoToState, which pairs EndState for the old state
 * with BeginState for the new one to toggle the AI and the physics layer. Collisions feed Bump,
 * and a repeating stuck check drops wander points the chicken is not reaching.
 */
using UnityEngine;
using System.Collections.Generic;


public class ChickenAI : MonoBehaviour
{
	public enum ChickenState {Wander,Grabbed,Carried,MoveToSaftey,HuntPrey,DragPrey,Passive };
	public int DefaultLayer;
	public int DraggedLayer;
	public int ChainedLayer;
	//chicken properties
	public ChickenState CurrentState;
	/// <summary>
	/// Length of each wander step in world units, measured from the chicken's position along its
	/// heading.
	/// </summary>
	public float MinMovementDistance = 200f;
	public bool bForceRotationChange;
	protected float LastTimeMakeAction;
	protected float PreviousRotationChange;
	protected float TimeSinceLastBump;
	protected float TimeSinceLastRotate;
	/// <summary>
	/// Seconds used both as the minimum gap between bumps that count and as the wait after a
	/// heading change before a random change may be rolled.
	/// </summary>
	public float RandRotateTime = 10.5f;

	//Wanderpoint
	public Vector3 currentWanderPoint;
	protected bool bHasWanderPoint;
	protected float StuckTimerCheckDelay = 0.1f;
	protected Vector3 PreviousStandLocation;
	protected float LastStuckTimerCheck;

	//drag point
	protected Vector3 currentDragPoint;

	//Saftey Point
	protected ChickenSpawnManager spawnerMang;
	protected SafteyPoint currentSafteyPoint;
	protected float TimeSinceBeganSafteyMove;
	protected float SafteyTimeCheck = 3f;
	public DangerZoneVolume CurrentDangerZone;
	public bool bStopAI;

	//chcken references
	protected Transform myTransform;
	public AIFollow MyAIFollow;
	protected ChickenPawn myPawn;
	protected GameObject myGameObject;

	/// <summary>
	/// Snapshot of the AI fields taken at the end of Start. As a struct it copies values, but the
	/// Transform, component and object fields still refer to the same instances.
	/// </summary>
	struct DefaultValues {
		public int DefaultLayer;
		public int DraggedLayer;
		public int ChainedLayer;
		public ChickenState CurrentState;
		public float MinMovementDistance;
		public bool bForceRotationChange;
		public float LastTimeMakeAction;
		public float PreviousRotationChange;
		public float TimeSinceLastBump;
		public float TimeSinceLastRotate;
		public float RandRotateTime;
		public Vector3 currentWanderPoint;
		public bool bHasWanderPoint;
		public Vector3 PreviousStandLocation;
		public float StuckTimerCheckDelay;
		public float LastStuckTimerCheck;
		public Vector3 currentDragPoint;
		public ChickenSpawnManager spawnerMang;
		public SafteyPoint currentSafteyPoint;
		public float TimeSinceBeganSafteyMove;
		public float SafteyTimeCheck;
		public DangerZoneVolume CurrentDangerZone;
		public bool bStopAI;
		public Transform myTransform;
		public AIFollow MyAIFollow;
		public ChickenPawn myPawn;
		public GameObject myGameObject;
	}
	
	private DefaultValues defaultValues = new DefaultValues();

	public void SaveDefaultValues() {
		defaultValues.bForceRotationChange = bForceRotationChange;
		defaultValues.bHasWanderPoint = bHasWanderPoint;
		defaultValues.bStopAI = bStopAI;
		defaultValues.ChainedLayer = ChainedLayer;
		defaultValues.CurrentDangerZone = CurrentDangerZone;
		defaultValues.currentDragPoint = currentDragPoint;
		defaultValues.currentSafteyPoint = currentSafteyPoint;
		defaultValues.CurrentState = CurrentState;
		defaultValues.currentWanderPoint = currentWanderPoint;
		defaultValues.DefaultLayer = DefaultLayer;
		defaultValues.DraggedLayer = DraggedLayer;
		defaultValues.LastStuckTimerCheck = LastStuckTimerCheck;
		defaultValues.LastTimeMakeAction = LastTimeMakeAction;
		defaultValues.MinMovementDistance = MinMovementDistance;
		defaultValues.MyAIFollow = MyAIFollow;
		defaultValues.myGameObject = myGameObject;
		defaultValues.myPawn = myPawn;
		defaultValues.myTransform = myTransform;
		defaultValues.PreviousRotationChange = PreviousRotationChange;
		defaultValues.PreviousStandLocation = PreviousStandLocation;
		defaultValues.RandRotateTime = RandRotateTime;
		defaultValues.SafteyTimeCheck = SafteyTimeCheck;
		defaultValues.spawnerMang = spawnerMang;
		defaultValues.StuckTimerCheckDelay = StuckTimerCheckDelay;
		defaultValues.TimeSinceBeganSafteyMove = TimeSinceBeganSafteyMove;
		defaultValues.TimeSinceLastBump = TimeSinceLastBump;
		defaultValues.TimeSinceLastRotate = TimeSinceLastRotate;
	}

	/// <summary>
	/// Restores only the snapshot fields; AIFollow's speed, command and enabled flag stay as they
	/// are until StartAISystem runs or a state's BeginState calls it.
	/// </summary>
	public void LoadDefaultValues() {
		bForceRotationChange = defaultValues.bForceRotationChange;
		bHasWanderPoint = defaultValues.bHasWanderPoint;
		bStopAI = defaultValues.bStopAI;
		ChainedLayer = defaultValues.ChainedLayer;
		CurrentDangerZone = defaultValues.CurrentDangerZone;
		currentDragPoint = defaultValues.currentDragPoint;
		currentSafteyPoint = defaultValues.currentSafteyPoint;
		CurrentState = defaultValues.CurrentState;
		currentWanderPoint = defaultValues.currentWanderPoint;
		DefaultLayer = defaultValues.DefaultLayer;
		DraggedLayer = defaultValues.DraggedLayer;
		LastStuckTimerCheck = defaultValues.LastStuckTimerCheck;
		LastTimeMakeAction = defaultValues.LastTimeMakeAction;
		MinMovementDistance = defaultValues.MinMovementDistance;
		MyAIFollow = defaultValues.MyAIFollow;
		myGameObject = defaultValues.myGameObject;
		myPawn = defaultValues.myPawn;
		myTransform = defaultValues.myTransform;
		PreviousRotationChange = defaultValues.PreviousRotationChange;
		PreviousStandLocation = defaultValues.PreviousStandLocation;
		RandRotateTime = defaultValues.RandRotateTime;
		SafteyTimeCheck = defaultValues.SafteyTimeCheck;
		spawnerMang = defaultValues.spawnerMang;
		StuckTimerCheckDelay = defaultValues.StuckTimerCheckDelay;
		TimeSinceBeganSafteyMove = defaultValues.TimeSinceBeganSafteyMove;
		TimeSinceLastBump = defaultValues.TimeSinceLastBump;
		TimeSinceLastRotate = defaultValues.TimeSinceLastRotate;
	}

	public virtual void Awake()
	{
		myGameObject = gameObject;
		myTransform = gameObject.transform;
		MyAIFollow = gameObject.GetComponent<AIFollow>();
		myPawn = gameObject.GetComponent<ChickenPawn>();
	}

	/// <summary>
	/// Awake has already cached MyAIFollow when StartAISystem runs here, and the snapshot is taken
	/// last, so it records the AI in its running configuration.
	/// </summary>
	public virtual void Start()
	{
		TimeSinceLastRotate = Time.timeSinceLevelLoad;
		spawnerMang = Utilities.GetSpawnManager();
		StartAISystem();
		SaveDefaultValues();
	}
	private void PreventPenetratingOthers()
	{
		if (GetComponent<DontGoThroughThings>() != null)
		{
			GetComponent<DontGoThroughThings>().enabled = true;
		}
	}
	private void FindSafteyPoint()
	{
		if (spawnerMang != null)
		{
			List<SafteyPoint> Points = spawnerMang.GetSafteyPoints();
			// Random.Range with int bounds excludes the upper bound, so any index from 0 to
			// Count-1 can be picked; an empty list makes the lookup throw.
			currentSafteyPoint = Points[UnityEngine.Random.Range(0, Points.Count)];
		}
	}
	public virtual void Update()
	{
		// Actions are throttled to one per 0.1 s. Grabbed keeps refreshing the timestamp, so the
		// first action after release waits a full interval.
		if (CurrentState == ChickenState.Wander && Time.timeSinceLevelLoad - LastTimeMakeAction > 0.1f)
		{
			//set a new wander point if necessary
			DoWanderAction();
			LastTimeMakeAction = Time.timeSinceLevelLoad;
		}
		else if (CurrentState == ChickenState.Grabbed)
		{
			LastTimeMakeAction = Time.timeSinceLevelLoad;
		}
		else if (CurrentState == ChickenState.Carried)
		{

		}
		// This chain is separate from the one above, which only covers Wander, Grabbed and
		// Carried, so these three states are handled here.
		if (CurrentState == ChickenState.DragPrey && Time.timeSinceLevelLoad - LastTimeMakeAction > 0.1f)
		{
			DoDragPrey();
			LastTimeMakeAction = Time.timeSinceLevelLoad;
		}
		else if (CurrentState == ChickenState.MoveToSaftey && Time.timeSinceLevelLoad - LastTimeMakeAction > 0.1f)
		{
			DoMoveToSaftyPointAction();
			LastTimeMakeAction = Time.timeSinceLevelLoad;
		}
		else if (CurrentState == ChickenState.HuntPrey && Time.timeSinceLevelLoad - LastTimeMakeAction > 0.1f)
		{
			DoHuntPreyAction();
			LastTimeMakeAction = Time.timeSinceLevelLoad;
		}
	}

	/// <summary>
	/// Runs every frame in any state, after all Update calls, so an override sees positions already
	/// updated for this frame.
	/// </summary>
	private void LateUpdate() {
		UpdateCarriedChicken();
	}

	public virtual void DoHuntPreyAction()
	{

	}
	/// <summary>
	/// While grabbed, the drag point only moves when the new location is more than 1.9 units away,
	/// so smaller changes are ignored; while carried it takes every update.
	/// </summary>
	private void UpdateDragLocation(Vector3 NewDragLocation)
	{
		if (CurrentState == ChickenState.Grabbed)
		{
			if (Vector3.Magnitude(currentDragPoint - NewDragLocation) > 1.9f)
			{
				currentDragPoint = NewDragLocation;
			}
		}
		else if (CurrentState == ChickenState.Carried)
		{
			currentDragPoint = NewDragLocation;
		}
	}
	public virtual void DoDragPrey()
	{
	}

	public virtual void UpdateCarriedChicken()
	{
		
	}

	private void DoMoveToSaftyPointAction()
	{
		if (currentSafteyPoint == null)
		{
			//generatesafteypont
			FindSafteyPoint();
		}
		else
		{
			// A reachable point becomes the target. If the chicken is still inside the danger zone
			// the point is dropped so the next tick picks another; otherwise the chicken goes back
			// to wandering.
			if (MyAIFollow.IsReachable(currentSafteyPoint.Location))
			{
				MyAIFollow.targetPosition = currentSafteyPoint.Location;
				if (CurrentDangerZone.EncompassesPoint(myTransform.position) == true)
				{
					currentSafteyPoint = null;
				}
				else
				{
					GoToState(ChickenState.Wander);
				}
				//IsSafe
			}
			else
			{
				//get neareast node
				Vector3 NearestReachablePoint = MyAIFollow.GetNearestNode(currentSafteyPoint.Location);
				// When GetNearestNode returns (-1,-1,-1), the previous target is left in place.
				if (NearestReachablePoint != new Vector3(-1, -1, -1))
				{
					MyAIFollow.targetPosition = NearestReachablePoint;
				}
			}
			// Whatever the reachability, once SafteyTimeCheck seconds (3 by default) have passed
			// since BeginState, the inside-or-outside test runs again on every tick.
			if (Time.timeSinceLevelLoad - TimeSinceBeganSafteyMove > SafteyTimeCheck)
			{
				if (CurrentDangerZone != null && CurrentDangerZone.EncompassesPoint(myTransform.position) == true)
				{
					currentSafteyPoint = null;
				}
				else 
				{
					GoToState(ChickenState.Wander);
				}
			}
			
		}

	}
	public virtual void NotifyGrabbed()
	{
		
		GoToState(ChickenState.Grabbed);
	}
	public void NotifyCarried()
	{
		GoToState(ChickenState.Carried);
	}
	public void NotifyEnteredDangerZone(DangerZoneVolume dangerVolume)
	{
		if (CurrentState == ChickenState.Wander)
		{
			CurrentDangerZone = dangerVolume;
		}
	}
	private void DoWanderAction()
	{

		// The flag is cleared as soon as AIFollow gets the target, so every tick (0.1 s) projects
		// a fresh point from the current position and heading. If generation fails, the old target
		// stays and the next tick tries again.
		if (bHasWanderPoint == false)
		{
			//we need a new wander point
			if (GenerateWanderPoint() == true)
			{
				bHasWanderPoint = true;
			}
		}
		if (bHasWanderPoint == true)
		{
			PreviousStandLocation = myTransform.position;
			// IsInvoking keeps a second repeating stuck check from being scheduled; EndState
			// cancels it when leaving Wander or MoveToSaftey.
			if (IsInvoking("CheckStuckTimer") == false)
			{
			InvokeRepeating("CheckStuckTimer", 0, StuckTimerCheckDelay);
			}
			MyAIFollow.targetPosition = currentWanderPoint;
			bHasWanderPoint = false;
		}
	}


	/// <summary>
	/// Runs every StuckTimerCheckDelay seconds (0.1 by default), and movement of less than 0.1457
	/// units since the stored position counts as no progress. In MoveToSaftey that ends the move.
	/// Otherwise the wander point is dropped, a heading change is forced, and the stored position
	/// moves forward for the next check.
	/// </summary>
	public virtual void CheckStuckTimer()
	{
		if (CurrentState == ChickenState.MoveToSaftey)
		{
			//using wander behavior to save time
			if (Vector3.Magnitude(myTransform.position - PreviousStandLocation) < 0.1457f)
			{
				//found saftey point and got there; resume wander
				GoToState(ChickenState.Wander);
		}
		}
		else
		{
			if (Vector3.Magnitude(myTransform.position - PreviousStandLocation) < 0.1457f)
			{
			//wander point is unreachable
				bHasWanderPoint = false;
				bForceRotationChange = true;
			}
			PreviousStandLocation = myTransform.position;
		}
	}

	public void GoToState(ChickenState state)
	{

		// EndState runs while CurrentState still holds the old state and BeginState after it holds
		// the new one. Swapping the order would make each clean up or set up the wrong state.
		// Re-entering the same state runs both for that state.
		ChickenState PreviousState = CurrentState;
		EndState(state);
		CurrentState = state;
		BeginState(PreviousState);
	}

	public virtual void EndState(ChickenState nextState)
	{
		if (CurrentState == ChickenState.Wander)
		{

			bHasWanderPoint = false;
			if (IsInvoking("CheckStuckTimer") == true)
			{
				CancelInvoke("CheckStuckTimer");
			}


		}
		else if (CurrentState == ChickenState.Grabbed)
		{
			// Zeroes the velocity and undoes the drag speed and layer that BeginState set for
			// Grabbed.
			myPawn.velocity *= 0f;
			myPawn.GroundSpeed = myPawn.DefaultGroundSpeed;
			myGameObject.layer = DefaultLayer;

		}
		else if (CurrentState == ChickenState.Carried)
		{
			myPawn.velocity *= 0f;
			myGameObject.layer = DefaultLayer;
		}
		else if (CurrentState == ChickenState.MoveToSaftey)
		{
			CurrentDangerZone = null;
			currentSafteyPoint = null;
			CancelInvoke("CheckStuckTimer");
		}
		else if (CurrentState == ChickenState.DragPrey)
		{
			myGameObject.layer = DefaultLayer;

		}
		else if (CurrentState == ChickenState.HuntPrey)
		{

		}
	}


	/// <summary>
	/// Freezes the follower by zeroing speed and turning, stopping target searches and disabling
	/// the component. StartAISystem reverses each setting from AIFollow's stored defaults.
	/// </summary>
	public void StopAISystem()
	{
		MyAIFollow.speed = 0.0f;
		MyAIFollow.rotationSpeed = 0.0f;
		MyAIFollow.command = AIFollow.Command.Stay;
		MyAIFollow.continousTargetSearch = false;
		MyAIFollow.canSearchAgain = false;
		bStopAI = true;
		MyAIFollow.enabled = false;
	}
	public void StartAISystem()
	{
		MyAIFollow.speed = MyAIFollow.Defaultspeed;
		MyAIFollow.rotationSpeed = MyAIFollow.DefaultrotationSpeed;
		MyAIFollow.command = AIFollow.Command.Walk;
		MyAIFollow.continousTargetSearch = true;
		MyAIFollow.canSearchAgain = true;
		bStopAI = false;
		MyAIFollow.enabled = true;
	}

	public virtual void BeginState(ChickenState previousState)
	{
		if (CurrentState == ChickenState.Wander)
		{
			StartAISystem();
			TimeSinceLastRotate = Time.timeSinceLevelLoad;
		}
		else if (CurrentState == ChickenState.Grabbed)
		{
			StopAISystem();
			myPawn.GroundSpeed = myPawn.MaxDragSpeed;
			CancelInvoke("BeginHunt");
			// A chicken that is already in a chain gets ChainedLayer instead of DraggedLayer while
			// it is held.
			if (myPawn.bInChain == false)
			{
				myGameObject.layer = DraggedLayer;
			}
			else
			{
				myGameObject.layer = ChainedLayer;
			}
		}
		else if (CurrentState == ChickenState.Carried)
		{
			StopAISystem();
			myGameObject.layer = 11;
			//turn off AI System
		}
		else if (CurrentState == ChickenState.MoveToSaftey)
		{
			StartAISystem();
			FindSafteyPoint();
			// Starts the SafteyTimeCheck window that DoMoveToSaftyPointAction reads.
			TimeSinceBeganSafteyMove = Time.timeSinceLevelLoad;
		}
		else if (CurrentState == ChickenState.DragPrey)
		{
			StartAISystem();
			myGameObject.layer = 12;
		}
		else if (CurrentState == ChickenState.HuntPrey)
		{
			StartAISystem();
		}
	}

	private float GetNewWanderRotation()
	{

		// Adds a random multiple of 45 degrees (0 to 315, because the int upper bound 8 is
		// excluded) to the last turn and wraps the result below 360. For example, 270 plus 4 steps
		// of 45 gives 450, which is stored as 90.
		return (PreviousRotationChange + 45 * UnityEngine.Random.Range(0, 8)) % 360f;

	}
	private void OnCollisionEnter(Collision collision)
	{
		if (collision.collider.gameObject.layer == 8)
		{
			//stuck on wall
			return;
		}
		Bump(collision);
	}

	public virtual void Bump(Collision hit)
	{
		if (CurrentState == ChickenState.Wander)
		{
			// A bump counts only if no heading change is already pending and RandRotateTime
			// seconds have passed since the last counted bump. TimeSinceLastBump starts at 0, so
			// with the defaults, bumps in the first 10.5 s after level load are ignored.
			if (bForceRotationChange == true || ((Time.timeSinceLevelLoad - TimeSinceLastBump) < RandRotateTime))
			{
				return;
			}
			bForceRotationChange = true;
			bHasWanderPoint = false;
			TimeSinceLastBump = Time.timeSinceLevelLoad;
		}
		else if (CurrentState == ChickenState.MoveToSaftey)
		{
			// The same filter applies here; a bump that counts abandons the safety move and
			// returns to wandering with a new heading pending.
			if (bForceRotationChange == true || ((Time.timeSinceLevelLoad - TimeSinceLastBump) < RandRotateTime))
			{
				return;
			}
			bHasWanderPoint = false;
			bForceRotationChange = true;
			TimeSinceLastBump = Time.timeSinceLevelLoad;
			GoToState(ChickenState.Wander);
			return;
		}


	}
	private bool GenerateWanderPoint()
	{
		Vector3 endPosition, direction;
		Quaternion randRotation = Quaternion.identity;
		// Without a forced turn the point lies straight ahead; the Y-axis rotation is applied only
		// when bForceRotationChange is set.
		direction = Vector3.Normalize(myTransform.forward) * MinMovementDistance;
		if (bForceRotationChange == true)
		{
			PreviousRotationChange = GetNewWanderRotation();
			randRotation.eulerAngles = new Vector3(0, PreviousRotationChange, 0);
			direction = randRotation * direction;
			direction = Vector3.Normalize(direction) * MinMovementDistance;

			bForceRotationChange = false;
			TimeSinceLastRotate = Time.timeSinceLevelLoad;

		}
		// Produces tenths from 0.0 to 0.9, and 3 of those 10 values are 0.7 or more. So once
		// RandRotateTime has passed without a turn, each call has a 30% chance to schedule a turn
		// for the next call.
		float randomPoint = UnityEngine.Random.Range(0, 10) / 10f;
		if (Time.timeSinceLevelLoad - TimeSinceLastRotate > RandRotateTime && randomPoint >= 0.7f)
		{
			bForceRotationChange = true;
		}

		endPosition = myTransform.position + direction;
		// An unreachable point returns false and leaves currentWanderPoint unchanged.
		if (MyAIFollow.IsReachable(endPosition))
		{
			currentWanderPoint = endPosition;
			return true;
		}
		return false;
	}
};
