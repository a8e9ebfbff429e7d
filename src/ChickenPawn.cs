/*
 * Drives one draggable game piece: the player grabs it with the mouse, drags it across a plane by
 * velocity, chains same-type pieces behind it and drops it into pens, while a fox-type Dragger can
 * carry it off instead. Update polls the mouse button and releases the piece once it is up.
 * FixedUpdate raycasts the cursor and turns the gap into rigidbody velocity through
 * UpdateDragLocation. On release, NotifyReleased finds the pen under the piece and lets the pen
 * claim it; otherwise it frees the chain and picks an AI state. Start snapshots the fields into
 * defaultValues, and DestroyObject restores them before the object goes back to the pool.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System;

public class ChickenPawn : MonoBehaviour
{
    /// <summary>
    /// Selects which animation clip and which looping drag sound UpdateAnimation uses.
    /// </summary>
    public enum AnimState
    {
        STATE_MOVEMENT,
        STATE_CARRY,
        STATE_DRAGGED
    }

    /// <summary>
    /// Mirror of the resettable fields, filled by SaveDefaultValues and copied back by
    /// LoadDefaultValues so a pooled piece starts its next use in its spawn state.
    /// </summary>
    private struct DefaultValues {

        public ChickenPawnType myType;
        public float GroundSpeed;
        public float DefaultGroundSpeed;
        public float MaxDragSpeed;
        public float CarrySpeedScalar;
        public bool GamePaused;
        public int BasePointValue;
        public int BaseFailedPointValue;
        public ChickenAI_Fox TargetedBy;
        public Vector3 velocity;
        public float MinDragDistance;
        public float MaxDragDistance;
        public float DragTimeoutTime;
        public bool bIsBombable;
        public float LastWithinDragDistance;
        public float DraggableRadius;
        public float RigidVelocity;
        public int MaxChainPointBonus;
        public bool bCheckAvoidanceZones;
        public bool bTimeOutStarted;
        public Dragger CurrentHolder;
        public PenVolume OccupiedPen;
        public Vector3 PeviousLocation;
        public Quaternion PreviousRotation;
        public int MaxChainSize;
        public bool bInChain;
        public bool bTimedOut;
        public List<ChickenPawn> ChainedActors;
        public ChickenGame Game;
        public bool bPlayCaptureSound;
        public ChickenAI myAIController;
        public AnimState currentAnimState;
        public Vector3 PreviousStandPosition;
        public Transform myTransform;
    }

    /// <summary>
    /// Filled once, at the end of Start, and read back only through LoadDefaultValues.
    /// </summary>
    private DefaultValues defaultValues = new DefaultValues();
    
    [HideInInspector]
    public int		ID;

    public ChickenPawnType	myType;
    /// <summary>
    /// Overwritten with DefaultGroundSpeed every time the piece is released.
    /// </summary>
    public float	GroundSpeed						= 150;
    /// <summary>
    /// Copied from GroundSpeed in Awake, then handed to the AI follower as both its current and
    /// default speed in Start.
    /// </summary>
    public float	DefaultGroundSpeed;
    /// <summary>
    /// Drag speed reached when the cursor target is exactly MaxDragDistance away; nearer targets
    /// scale it down linearly.
    /// </summary>
    public float	MaxDragSpeed					= 25000;
    protected float	CarrySpeedScalar				= 0.7f;
    protected bool	GamePaused;
    public int		BasePointValue					= 1;
    public int		BaseFailedPointValue			= 1;
    public ChickenAI_Fox TargetedBy;
    /// <summary>
    /// Drag velocity set by UpdateDragLocation and applied by MoveChicken only while a Player-type
    /// holder has the piece.
    /// </summary>
    public Vector3	velocity;
    /// <summary>
    /// Dead zone: targets closer than this stop the piece instead of pulling it.
    /// </summary>
    public float	MinDragDistance					= 50;
    public float	MaxDragDistance					= 2000;
    public float	DragTimeoutTime					= 1;
    public bool		bIsBombable						= true;
    private float	LastWithinDragDistance;
    public float	DraggableRadius					= 74;
    /// <summary>
    /// Rigidbody speed sampled at the end of every FixedUpdate.
    /// </summary>
    public float 	RigidVelocity;
    public int		MaxChainPointBonus				= 5;
    public bool		bCheckAvoidanceZones;
    public bool		bTimeOutStarted;
    public AudioClip DraggedSound;
    public AudioClip PickedUpSound;
    public AudioClip PickedUpByPlayerSound;
    public AudioClip SpawnSound;
    public AudioClip DiedSound;
    public AudioClip TimedOutSound;
    public AudioClip CapturedSound;
    public AudioClip ChainSound;
    public AudioSource DraggedLoop;
    public AudioSource MainAudioSource;
    public GameObject GrabbedLoopPS;
    public GameObject GrabbedPS;
    public GameObject CapturedPS;
    public GameObject FailedCapturedPS;
    public GameObject KilledPS;
    public GameObject GreenHighlight;
    public GameObject BlueHighlight;
    /// <summary>
    /// Non-null while something holds the piece; its Type decides whether the mouse or a fox moves
    /// it.
    /// </summary>
    public Dragger	CurrentHolder;
    /// <summary>
    /// Set by the pen scan in NotifyReleased or by the pen notifications, and offered the piece on
    /// release.
    /// </summary>
    private PenVolume OccupiedPen;
    private Vector3	PeviousLocation;
    /// <summary>
    /// Last facing while dragged, reapplied inside the dead zone so the piece does not spin back to
    /// identity.
    /// </summary>
    private Quaternion PreviousRotation;
    
    //Player Grabbing Variables
    public bool		bCanBeGrabbed					= true;
    /// <summary>
    /// Limit on the chainer's list length, checked in IsChainable against this piece's own value.
    /// </summary>
    public int		MaxChainSize					= 10;
    public bool		bInChain;
    public bool		bTimedOut;
    /// <summary>
    /// Pieces pulled along behind this one; each is released and the list cleared by ReleaseChain.
    /// </summary>
    protected List<ChickenPawn> ChainedActors		= new List<ChickenPawn>();
    public ChickenGame Game;
    /// <summary>
    /// Chooses between reusing the object through ObjectPool and really destroying or instantiating
    /// objects.
    /// </summary>
    protected bool EnablePool						= true;
    private bool bPlayCaptureSound;
    
    //Current Animation State
    protected ChickenAI myAIController;
    protected AnimState currentAnimState;

    /// <summary>
    /// Sampled every half second by SetStandPosition; UpdateAnimation compares against it to pick
    /// idle or walk.
    /// </summary>
    protected Vector3 PreviousStandPosition;

    public Transform myTransform;
    
    /// <summary>
    /// Needs at least two AudioSource components on the object: the first becomes the looping drag
    /// sound, the second the one-shot source for PlaySound.
    /// </summary>
    public virtual void Awake() {
		myTransform = gameObject.transform;
		// Captured before any drag or release code can change GroundSpeed.
		DefaultGroundSpeed = GroundSpeed;
		AudioSource[] audioSources = gameObject.GetComponents<AudioSource>();
		DraggedLoop = audioSources[0];
		MainAudioSource = audioSources[1];
		DraggedLoop.loop = true;
		MainAudioSource.loop = false;
		ActivtateRecursively(GrabbedLoopPS, false);
		ActivtateRecursively(GrabbedPS, false);
		ActivtateRecursively(CapturedPS, false);
		ActivtateRecursively(FailedCapturedPS, false);
		ActivtateRecursively(KilledPS, false);
		rigidbody.detectCollisions = true;
	}

	/// <summary>
	/// Depth first: every child is switched before its parent, using the legacy active flag.
	/// </summary>
	public void ActivtateRecursively(GameObject go, bool activate) {
		for(int i = 0; i < go.transform.GetChildCount(); i++)
		{
			ActivtateRecursively(go.transform.GetChild(i).gameObject, activate);
		}
		go.active = activate;
	}

    /// <summary>
    /// Runs at the end of Start, so the snapshot already holds Game, the AI controller and
    /// STATE_MOVEMENT.
    /// </summary>
    public virtual void SaveDefaultValues() {
        defaultValues.BaseFailedPointValue = BaseFailedPointValue;
        defaultValues.BasePointValue = BasePointValue;
        defaultValues.bCheckAvoidanceZones = bCheckAvoidanceZones;
        defaultValues.bInChain = bInChain;
        defaultValues.bIsBombable = bIsBombable;
        defaultValues.bTimedOut = bTimedOut;
        defaultValues.bTimeOutStarted = bTimeOutStarted;
        defaultValues.DefaultGroundSpeed = DefaultGroundSpeed;
        defaultValues.DraggableRadius = DraggableRadius;
        defaultValues.DragTimeoutTime = DragTimeoutTime;
        defaultValues.GroundSpeed = GroundSpeed;
        defaultValues.MaxChainPointBonus = MaxChainPointBonus;
        defaultValues.MaxChainSize = MaxChainSize;
        defaultValues.MaxDragDistance = MaxDragDistance;
        defaultValues.MaxDragSpeed = MaxDragSpeed;
        defaultValues.MinDragDistance = MinDragDistance;
        defaultValues.RigidVelocity = RigidVelocity;
        defaultValues.velocity = velocity;
        defaultValues.bPlayCaptureSound = bPlayCaptureSound;
        defaultValues.CarrySpeedScalar = CarrySpeedScalar;
        defaultValues.currentAnimState = currentAnimState;
        defaultValues.CurrentHolder = CurrentHolder;
        defaultValues.Game = Game;
        defaultValues.GamePaused = GamePaused;
        defaultValues.LastWithinDragDistance = LastWithinDragDistance;
        defaultValues.myAIController = myAIController;
        defaultValues.myTransform = myTransform;
        defaultValues.myType = myType;
        defaultValues.OccupiedPen = OccupiedPen;
        defaultValues.PeviousLocation = PeviousLocation;
        defaultValues.PreviousRotation = PreviousRotation;
        defaultValues.PreviousStandPosition = PreviousStandPosition;
        defaultValues.TargetedBy = TargetedBy;
    }

    /// <summary>
    /// ChainedActors is not restored from the snapshot but replaced with a new empty list, dropping
    /// any chain references.
    /// </summary>
    public virtual void LoadDefaultValues() {
        BaseFailedPointValue = defaultValues.BaseFailedPointValue;
        BasePointValue = defaultValues.BasePointValue;
        bCheckAvoidanceZones = defaultValues.bCheckAvoidanceZones;
        bInChain = defaultValues.bInChain;
        bIsBombable = defaultValues.bIsBombable;
        bTimedOut = defaultValues.bTimedOut;
        bTimeOutStarted = defaultValues.bTimeOutStarted;
        DefaultGroundSpeed = defaultValues.DefaultGroundSpeed;
        DraggableRadius = defaultValues.DraggableRadius;
        DragTimeoutTime = defaultValues.DragTimeoutTime;
        GroundSpeed = defaultValues.GroundSpeed;
        MaxChainPointBonus = defaultValues.MaxChainPointBonus;
        MaxChainSize = defaultValues.MaxChainSize;
        MaxDragDistance = defaultValues.MaxDragDistance;
        MaxDragSpeed = defaultValues.MaxDragSpeed;
        MinDragDistance = defaultValues.MinDragDistance;
        RigidVelocity = defaultValues.RigidVelocity;
        velocity = defaultValues.velocity;
        bPlayCaptureSound = defaultValues.bPlayCaptureSound;
        CarrySpeedScalar = defaultValues.CarrySpeedScalar;
        ChainedActors = new List<ChickenPawn>();
        currentAnimState = defaultValues.currentAnimState;
        CurrentHolder = defaultValues.CurrentHolder;
        Game = defaultValues.Game;
        GamePaused = defaultValues.GamePaused;
        LastWithinDragDistance = defaultValues.LastWithinDragDistance;
        myAIController = defaultValues.myAIController;
        myTransform = defaultValues.myTransform;
        myType = defaultValues.myType;
        OccupiedPen = defaultValues.OccupiedPen;
        PeviousLocation = defaultValues.PeviousLocation;
        PreviousRotation = defaultValues.PreviousRotation;
        PreviousStandPosition = defaultValues.PreviousStandPosition;
        TargetedBy = defaultValues.TargetedBy;
    }

    /// <summary>
    /// Order matters: the AI controller must be fetched before its follower speed is set, and
    /// SaveDefaultValues runs last so the snapshot sees every value set here.
    /// </summary>
    public virtual void Start() {
        bDestroyed = false;
		ID = gameObject.GetInstanceID();
		Game = Utilities.GetGame();
		myAIController = gameObject.GetComponent<ChickenAI>();
		myAIController.MyAIFollow.speed = DefaultGroundSpeed;
		myAIController.MyAIFollow.Defaultspeed = DefaultGroundSpeed;
		SetAnimState(AnimState.STATE_MOVEMENT);

		if(Game != null)
		{
			BeginTimeOut();
		}
		// Starts sampling at once and repeats every 0.5 seconds for the life of the component.
		InvokeRepeating("SetStandPosition", 0f, .5f);

        SaveDefaultValues();
	}

	public void ResetTimeoutTimer() {

	}
	
	private void SetStandPosition() {
		PreviousStandPosition = myTransform.position;
	}

	/// <summary>
	/// Applies player drag velocity, re-aims the head of the chain at the cursor, levels a free
	/// piece and records its speed.
	/// </summary>
	private void FixedUpdate()
	{
		// Fox-held pieces are not moved here.
		if(Vector3.Magnitude(velocity) != 0 && CurrentHolder != null && CurrentHolder.Type == GrabberType.Player)
		{
			MoveChicken();
		}

		// Only the head of a chain follows the cursor.
		if (CurrentHolder != null && CurrentHolder.Type == GrabberType.Player && !bInChain)
			UpdateDragLocation(CheckPlaneLocation(Input.mousePosition).point, CurrentHolder.gameObject, false, Quaternion.identity);
		else if(CurrentHolder == null)
		{
			// A free piece tipped to 15 degrees of pitch becomes (0, y, z), so it stands upright
			// again.
			if(myTransform.rotation.eulerAngles.x != 0)
			{
				myTransform.rotation = Quaternion.Euler(0f, myTransform.rotation.eulerAngles.y, myTransform.rotation.eulerAngles.z);
			}
		}

		RigidVelocity = rigidbody.velocity.magnitude;
	}

	/// <summary>
	/// Mouse release is checked first, then the animation is refreshed for the resulting state.
	/// </summary>
	protected virtual void Update()
	{
		CheckHolding();
		UpdateAnimation();
	}

	protected virtual void BeginTimeOut() {

	}

	protected virtual void EndTimeOut() {

	}

	protected virtual void HandleTimeOutCount() {
	}

	/// <summary>
	/// Flattening y keeps the drag from lifting or sinking the piece.
	/// </summary>
	private void MoveChicken()
	{
		velocity.y = 0f;
		rigidbody.velocity = velocity;
	}

	/// <summary>
	/// Editor-only line showing the current drag velocity from the piece's position.
	/// </summary>
	private void OnDrawGizmos()
	{
		Gizmos.DrawLine(transform.position, transform.position + velocity);
	}

	/// <summary>
	/// The first pen containing the rigidbody wins. If none does, OccupiedPen keeps its previous
	/// value.
	/// </summary>
	public virtual void NotifyReleased(Dragger Grabber)
	{
		List<DangerZoneVolume> DangerZones;
		bool foundVal = false;

		PenVolume[] AllPens;
		AllPens = Utilities.GetPenVolumes();
		GroundSpeed = DefaultGroundSpeed;
		DraggedLoop.Stop();

		for(int x = 0; x < AllPens.Length; x++)
		{
			PenVolume penVolume = AllPens[x];
			if(!penVolume.EncompassesPoint(rigidbody.position))
				continue;

			OccupiedPen = penVolume;
			break;
		}
		
		CurrentHolder = null;

		if (!bInChain) {
			GreenHighlight.renderer.enabled = false;
		}
		else {
			BlueHighlight.renderer.enabled = false;
		}

		// Only a piece that is not a chain member is offered to the pen; if the pen accepts it,
		// the method returns before the chain is released, the AI state is changed or the timeout
		// restarts.
		if (OccupiedPen != null && !bInChain)
		{
			if(OccupiedPen.NotifyReleased(myType, this))
				return;
		}

		// CurrentHolder was already cleared above, so each chained piece is released with a null
		// holder.
		ReleaseChain();
		
		bInChain = false;

		if (GrabbedLoopPS != null)
		{
			GrabbedLoopPS.active = false;
		}

		SetAnimState(AnimState.STATE_MOVEMENT);

		// The first danger zone holding the piece is handed to the AI, which then heads for
		// safety; with no match, or with zone checks off, it wanders.
		if(bCheckAvoidanceZones)
		{
			DangerZones = Utilities.GetSpawnManager().GetAvoidanceZones();

			foreach(DangerZoneVolume DangerZone in DangerZones)
			{
				if (DangerZone == null)
				{
					continue;
				}

				if (DangerZone.EncompassesPoint(rigidbody.position))
				{
					if (myAIController)
					{
						myAIController.CurrentDangerZone = DangerZone;
						foundVal = true;
						break;
					}
				}
			}

			if(foundVal)
			{
				myAIController.GoToState(ChickenAI.ChickenState.MoveToSaftey);
			}
			else
			{
				myAIController.GoToState(ChickenAI.ChickenState.Wander);
			}
		}
		else
		{
			myAIController.GoToState(ChickenAI.ChickenState.Wander);
		}
		// Timeout counting resumes only on this path, not when a pen accepts the piece.
		BeginTimeOut();
	}

	/// <summary>
	/// bInChain is set before NotifyGrabbed so the member takes the chain branch: blue highlight,
	/// ChainSound, and no claim on the holder's DraggedChicken. Chain size and type are not checked
	/// here.
	/// </summary>
	public void AddtoChain(ChickenPawn newChainMember)
	{
		newChainMember.bInChain = true;
		ChainedActors.Add(newChainMember);
		newChainMember.NotifyGrabbed(CurrentHolder);
	}

	/// <summary>
	/// Shows the grab burst for the root emitter's maxEnergy seconds, then hides it again;
	/// GrabbedPS needs a ParticleEmitter.
	/// </summary>
	IEnumerator PlayGrabbedPS()
	{
		ActivtateRecursively(GrabbedPS, true);		
		yield return new WaitForSeconds(GrabbedPS.GetComponent<ParticleEmitter>().maxEnergy);
		ActivtateRecursively(GrabbedPS, false);
	}

	/// <summary>
	/// Builds the pool key suffix: a ChickenPawn_Chicken of type CHICKEN_PEN gives "Chicken", any
	/// other ChickenPawn_Chicken "Rooster", anything else "Fox".
	/// </summary>
	string GetStringIdentifier()
	{
		if (gameObject.GetComponent<ChickenPawn_Chicken>() != null)
		{ 
			if(myType == ChickenPawnType.CHICKEN_PEN)
			{
				return "Chicken";
			}
			else
			{
				return "Rooster";
			}
		}
		else
		{ 
			return "Fox";
		}
	}

	/// <summary>
	/// The pooled path fetches, for example, "PSCapturedChicken", restarts each
	/// SelfDestructPooledPS by calling Start directly and moves the effect onto the piece. The
	/// unpooled path spawns a copy at CapturedPS's own transform.
	/// </summary>
	void PlayCapturedPS()
	{
		if(EnablePool)
		{

			string emitterStr = "PSCaptured"+ GetStringIdentifier();
			GameObject tempFX = ObjectPool.instance.GetObjectForType(emitterStr, true);
			SelfDestructPooledPS[] chickenFXs = tempFX.GetComponentsInChildren<SelfDestructPooledPS>();
			for(int i = 0; i < chickenFXs.Length; i++)
				chickenFXs[i].Start();
			tempFX.transform.position = myTransform.position;
			tempFX.transform.rotation = myTransform.rotation;
		}
		else
		{
			GameObject toBeDestroyed = (GameObject)Instantiate (CapturedPS,CapturedPS.transform.position,CapturedPS.transform.rotation);
		}
	}
	/// <summary>
	/// Same pooled or instantiated pattern as PlayCapturedPS, with the "PSFailedCaptured" prefix.
	/// </summary>
	void PlayFailedCapturedPS()
	{
		if(EnablePool)
		{
			
			string emitterStr = "PSFailedCaptured"+ GetStringIdentifier();
			GameObject tempFX = ObjectPool.instance.GetObjectForType(emitterStr, true);
			SelfDestructPooledPS[] chickenFXs = tempFX.GetComponentsInChildren<SelfDestructPooledPS>();
			for(int i = 0; i < chickenFXs.Length; i++)
				chickenFXs[i].Start();
			tempFX.transform.position = myTransform.position;
			tempFX.transform.rotation = myTransform.rotation;
		}
		else
		{
			GameObject toBeDestroyed = (GameObject)Instantiate (FailedCapturedPS,FailedCapturedPS.transform.position,FailedCapturedPS.transform.rotation);
		}
	}

	/// <summary>
	/// Same pattern again, with the "PSKilled" prefix.
	/// </summary>
	void PlayKilledPS()
	{
		if(EnablePool)
		{			
			string emitterStr = "PSKilled"+ GetStringIdentifier();
			GameObject tempFX = ObjectPool.instance.GetObjectForType(emitterStr, true);
			SelfDestructPooledPS[] chickenFXs = tempFX.GetComponentsInChildren<SelfDestructPooledPS>();
			for(int i = 0; i < chickenFXs.Length; i++)
				chickenFXs[i].Start();
			tempFX.transform.position = myTransform.position;
			tempFX.transform.rotation = myTransform.rotation;
		}
		else
		{
			GameObject toBeDestroyed = (GameObject)Instantiate (KilledPS,KilledPS.transform.position,KilledPS.transform.rotation);
		}
	}

	/// <summary>
	/// Only the chain head becomes the holder's DraggedChicken and gets the green highlight, grab
	/// burst, pickup sound and loop effect; chain members get the blue highlight and ChainSound.
	/// The timeout stops while held.
	/// </summary>
	public virtual void NotifyGrabbed(Dragger Grabber)
	{
		CurrentHolder = Grabber;

		if (!bInChain)
			CurrentHolder.DraggedChicken = this;

		if (!bInChain) {
			GreenHighlight.renderer.enabled = true;		
		}
		else {
			BlueHighlight.renderer.enabled = true;		
		}
		
		SetAnimState(AnimState.STATE_DRAGGED);

		ChickenAI chickenAI = gameObject.GetComponent<ChickenAI>();
		chickenAI.NotifyGrabbed();

		if (!bInChain) {
			StartCoroutine("PlayGrabbedPS");
			PlaySound(PickedUpByPlayerSound);
		}
		else {
			PlaySound(ChainSound);
		}

		if(!bInChain && GrabbedLoopPS != null) {
			GrabbedLoopPS.active = true;
		}

		EndTimeOut();
	}

	/// <summary>
	/// For example, with MaxChainSize 10 a chainer already holding 10 pieces returns false. Both
	/// pieces must be free of membership in a chain and share the same myType.
	/// </summary>
	public bool IsChainable(ChickenPawn Chainer)
	{
		ChickenPawn holderRef = Chainer;

		if (holderRef == null || holderRef.ChainedActors.Count >= MaxChainSize)
			return false;
			
		if(holderRef.bInChain || bInChain)
			return false;
			
		return myType == holderRef.myType;
	}

	/// <summary>
	/// Releases only when button 0 is up and the holder is the player; fox holders are ignored.
	/// </summary>
	private void CheckHolding()
	{
		
		if (!Input.GetMouseButton(0) && CurrentHolder != null && CurrentHolder.Type == GrabberType.Player)
		{
			NotifyUntouch();
		}
	}
	
	
	
	public RaycastHit CheckPlaneLocation(Vector3 mousePosition)
	{
		List<GameObject> InterpolatedChoices = new List<GameObject>();
		Camera PlaneCamera = Camera.main;
		// Cast from the main camera through the given screen point.
		Ray CameraRay = PlaneCamera.ScreenPointToRay(mousePosition);
		
		RaycastHit planeHit;
		// Only layer 8 is tested. If nothing on that layer is hit, the point is the piece's own
		// position, so a drag there holds it in place.
		if (!Physics.Raycast(CameraRay, out planeHit, float.PositiveInfinity, 1 << 8))
			planeHit.point = rigidbody.position;
		
		return planeHit;
	}

	public void NotifyTouch()
	{
		HoldChicken();
	}

	/// <summary>
	/// Chain members ignore touches; the grab goes to the player controller's dragger, and only
	/// while bCanBeGrabbed is set.
	/// </summary>
	private void HoldChicken()
	{		
		if(bInChain) return;

		ChickenPlayerController myCPC = Utilities.GetGame().GetPlayerController();

		if(bCanBeGrabbed)
		{
			NotifyGrabbed(myCPC.MyDragger);
		}

	}

	/// <summary>
	/// Each member is a chain piece, so its NotifyReleased skips the pen offer and clears its own
	/// bInChain.
	/// </summary>
	public void ReleaseChain() {

		ChickenPlayerController myCPC = Utilities.GetGame().GetPlayerController();

		foreach (ChickenPawn chainedChicken in ChainedActors)
		{
			chainedChicken.NotifyReleased(CurrentHolder);
		}
		ChainedActors.Clear();
	}

	public void NotifyUntouch()
	{
			ReleaseChicken();
	}

	/// <summary>
	/// Relies on a holder being set, which CheckHolding checks first; zeroing velocity stops
	/// FixedUpdate from moving the piece.
	/// </summary>
	private void ReleaseChicken()
	{
		CurrentHolder.DropGrabbedActor();
		CurrentHolder = null;
		velocity *= 0f;
	}

	public void NotifyPlacedInPen(PenVolume enteredPen)
	{
		OccupiedPen = enteredPen;
	}

	/// <summary>
	/// Clears the pen whichever pen reports the exit.
	/// </summary>
	public void NotifyRemovedFromPen(PenVolume leftPen)
	{
		OccupiedPen = null;
	}

	//May be used to check if targeted actor is valid for dragging
	public virtual bool AllowDragging(Dragger attemptedGrabber)
	{
		// Free only when not held, not a chain member and not flagged as destroyed.
		if (CurrentHolder == null && !bInChain && !bDestroyed)
		{
			return true;
		}
		return false;
	}

	public void SetTargeted(ChickenAI_Fox newTargeter)
	{
		TargetedBy = newTargeter;
	}

	/// <summary>
	/// bSetLocation teleports the rigidbody. Otherwise speed grows with distance: with MaxDragSpeed
	/// 25000 and MaxDragDistance 2000, a target 100 units away gives 25000 × 100 / 2000 = 1250
	/// toward it. At 50 units or less the piece halts.
	/// </summary>
	public void UpdateDragLocation(Vector3 NewDragLocation, GameObject HitActor, bool bSetLocation, Quaternion newRotation)
	{

		if(bSetLocation)
		{
			rigidbody.rotation = newRotation;
			rigidbody.position = NewDragLocation;
		}
		else
		{
			
			//Fixed to one plane
			NewDragLocation.y = rigidbody.position.y;
			
			UpdateChain();
			
			if (HitActor != null)
			{
				Vector3 tempVelocity = Vector3.Normalize(NewDragLocation - rigidbody.position) 
					* MaxDragSpeed 
					* (Vector3.Magnitude(rigidbody.position - NewDragLocation)/MaxDragDistance);
				
				if(Vector3.Magnitude(rigidbody.position - NewDragLocation) > MinDragDistance)
				{
					//Tumble
					PreviousRotation = Quaternion.LookRotation(Vector3.Normalize(NewDragLocation - rigidbody.position));
					// Strips any pitch and roll terms, so the piece turns toward the target only
					// around its vertical axis.
					PreviousRotation.x = 0;
					PreviousRotation.z = 0;
					rigidbody.rotation = PreviousRotation;

					velocity = tempVelocity;
				} 
				else
				{
					//Keep last forward vector
					rigidbody.rotation = PreviousRotation;
					
					//Force previous rotation back to forwards facing so we don't start tumbling
					PreviousRotation.x = 0;
					PreviousRotation.z = 0;
					velocity *= 0f;
					rigidbody.velocity *= 0f;
				}

			}
			else
			{
				//drop if we've detached
				if(Vector3.Magnitude(rigidbody.position - NewDragLocation) > 1.91f)
				{
					CurrentHolder.DropGrabbedActor();
				}
			}
		}
	}

	//By default don't instantly set the location, we use velocity
	public void UpdateDragLocation(Vector3 NewDragLocation, GameObject HitActor)
	{
		UpdateDragLocation(NewDragLocation, HitActor, false, Quaternion.identity);
	}

	//
	//Handling pen capture
	//
	public virtual void HandleCapture(ChickenSpawnManager SpawnManager,bool bPlayCaptureSound, bool bPlayCaptureFX, int BonusMult)
	{
		if(bPlayCaptureSound)
		{
			PlaySound(CapturedSound);
		}
		if(bPlayCaptureFX)
		{
			PlayCapturedPS();
		}
	}
	
	//
	//Handling carry across playing area
	//
	public virtual void HandleFailedCapture(ChickenSpawnManager SpawnManager)
	{
		PlayFailedCapturedPS();
		PlaySound(DiedSound);
		DraggedLoop.Stop();
	}
	
	//
	//NotifyCarried
	//
	public virtual void NotifyCarried(Dragger Grabber)
	{
		PlaySound(PickedUpSound);
		CurrentHolder = Grabber;
		SetAnimState(AnimState.STATE_CARRY);
		myAIController.NotifyCarried();
		EndTimeOut();
	}
	
	//
	//Handling Stolen
	//
	public virtual void HandleStolen(Dragger Grabber)
	{
		if(bTimedOut)
		{
			PlaySound(TimedOutSound);
		}
		
		PlaySound(DiedSound);
		PlayKilledPS();
		DraggedLoop.Stop();

		if(!EnablePool)
		{ 
            Destroy(gameObject.GetComponent<AIFollow>());
            Destroy(gameObject.GetComponent<Seeker>());
		}
		Utilities.GetAudioManager().PlayChickenSound(DiedSound);
		DestroyObject();
		
	}

    /// <summary>
    /// Set by DestroyObject and cleared in Start; AllowDragging refuses while it is set.
    /// </summary>
    public bool bDestroyed;

	
	/// <summary>
	/// The pooled path disables every audio source, resets the AI, follower, seeker and
	/// DontGoThroughThings, detaches from any holder and pools the object. LoadDefaultValues runs
	/// after these resets and overwrites fields such as CurrentHolder with the Start snapshot.
	/// </summary>
	public void DestroyObject() {
        bDestroyed = true;
		if (EnablePool)
		{

			if (GetComponent<AudioSource>() != null) {
				AudioSource[] temp = GetComponents<AudioSource>();
				foreach(AudioSource atemp in temp) {
					atemp.enabled = false;
				}
			}

            EndTimeOut();
		    myAIController.GoToState(ChickenAI.ChickenState.Wander);
            myAIController.MyAIFollow.LoadDefaultValues();
            if (myAIController.MyAIFollow.seeker != null)
            {
                myAIController.MyAIFollow.seeker.LoadDefaultValues();
            }
            gameObject.GetComponent<DontGoThroughThings>().LoadDefaultValues();

			if(CurrentHolder != null)
			{
				CurrentHolder.DraggedChicken = null;
				// A fox holder also has its current prey cleared.
				if(CurrentHolder.Type == GrabberType.Fox)
				{
					CurrentHolder.gameObject.GetComponent<ChickenAI_Fox>().currentGrabbedPrey = null;
				}
			}

			GreenHighlight.renderer.enabled = false;
			BlueHighlight.renderer.enabled = false;

			CurrentHolder = null;

			ObjectPool.instance.PoolObject(gameObject);

			velocity *= 0f;
			rigidbody.velocity *= 0f;

			LoadDefaultValues();

			ChickenSpawnManager myManager = Utilities.GetSpawnManager();
			if(myManager != null)
			{
				myManager.NotifyPawnDestroy(this);
			}
			
			if (GrabbedLoopPS != null)
			{
				GrabbedLoopPS.active = false;
			}
		}
		else
		{
			Destroy(gameObject);
		}
	}
	

	/// <summary>
	/// One non-looping source, so a new clip cuts off the one playing. Nothing plays if the clip or
	/// source is null.
	/// </summary>
	public void PlaySound(AudioClip myClip)
	{
		if(MainAudioSource != null && myClip != null)
		{
			MainAudioSource.clip = myClip;
			MainAudioSource.Play();
		}
	}
	
	//Logic for when a chick is in a chain
	public virtual void UpdateChain()
	{

	}
	
	/// <summary>
	/// Reports removal to the spawn manager just as the pooled path does, so both ways of removal
	/// are counted.
	/// </summary>
	protected virtual void OnDestroy()
	{
		ChickenSpawnManager myManager = Utilities.GetSpawnManager();
		if(myManager != null)
		{
			myManager.NotifyPawnDestroy(this);
		}
		
		if (GrabbedLoopPS != null)
		{
			GrabbedLoopPS.active = false;
		}
	}
	
	//Animation Scripts
	public virtual void SetAnimState(AnimState newState)
	{
		currentAnimState = newState;
	}
	
	/// <summary>
	/// GamePaused stops UpdateAnimation from restarting the loop until PlayDraggedSound clears it.
	/// </summary>
	public void StopDraggedSound()
	{
		DraggedLoop.Stop();
		GamePaused = true;
	}
	
	public void PlayDraggedSound()
	{
		DraggedLoop.Play();
		GamePaused = false;
	}
	
	/// <summary>
	/// Dragged and carried states loop the drag sound. In movement, a shift under 0.18 since the
	/// last half-second sample means idle, otherwise walk at 1.5× speed. A clip is cross-faded in
	/// over 0.1 seconds only if not already playing.
	/// </summary>
	protected virtual void UpdateAnimation()
	{
		string AnimToPlay = "idle";
		switch(currentAnimState)
		{
		case AnimState.STATE_DRAGGED:
			if (!DraggedLoop.isPlaying && !GamePaused)
			{
				DraggedLoop.clip = DraggedSound;
				DraggedLoop.Play();
			}
			AnimToPlay = "dragged";
			break;
		case AnimState.STATE_CARRY:
			// Carried chain members never start the drag loop.
			if (!bInChain && !DraggedLoop.isPlaying && !GamePaused)
			{
				DraggedLoop.clip = DraggedSound;
				DraggedLoop.Play();
			}
			AnimToPlay = "carry";
			break;
		default: //movement
			if (DraggedLoop.isPlaying)
			{
				DraggedLoop.Stop();
			}
			if(Vector3.Magnitude(myTransform.position - PreviousStandPosition) < 0.18f)
			{
				AnimToPlay = "idle";
			}
			else
			{
				AnimToPlay = "walk";
				animation[AnimToPlay].speed = 1.5f;
			}
			break;
		}
		
		if (!animation.IsPlaying(AnimToPlay))
		{
			animation[AnimToPlay].wrapMode = WrapMode.Loop;
			animation.CrossFade(AnimToPlay,.1f);
		}
		
	}	



    /// <summary>
    /// Takes the piece out of the spawn manager's live list before it is destroyed or pooled.
    /// </summary>
    public virtual void HandleGameOver()
    {
        if (Utilities.GetSpawnManager().AllPawnsInPlay.Contains(this))
        {
            Utilities.GetSpawnManager().AllPawnsInPlay.Remove(this);
        }
        DestroyObject();
    }
}
