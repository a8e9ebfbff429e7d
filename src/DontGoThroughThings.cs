/*
 * Keeps a fast rigidbody from passing through colliders in layerMask between physics steps. When a
 * step moves it farther than its smallest bounds half-extent, it raycasts along that move and, on
 * a hit, puts the body back just short of the hit point.
 */
using UnityEngine;

public class DontGoThroughThings : MonoBehaviour {
	
	/// make sure we aren't in this layer 
	public LayerMask 		layerMask;
	
	/// probably doesn't need to be changed 
	public float 		skinWidth 		= 0.1f; 
	
	/// <summary>
	/// Computed once in Awake from the collider's world bounds.
	/// </summary>
	private float 		minimumExtent; 
	private float 			partialExtent; 
	private float 			sqrMinimumExtent; 

	private Vector3 		previousPosition; 
	private Rigidbody 		myRigidbody; 
	
	struct DefaultValues 
	{ 
        public LayerMask layerMask;
        public float skinWidth;
        public float minimumExtent;
        public float partialExtent;
        public float sqrMinimumExtent;
        public Vector3 previousPosition;
        public Rigidbody myRigidbody;
	} 
	
	private DefaultValues defaultValues= new DefaultValues(); 


	public void LoadDefaultValues() 
	{ 
		layerMask = defaultValues.layerMask; 
		minimumExtent = defaultValues.minimumExtent; 
		myRigidbody = defaultValues.myRigidbody; 
		partialExtent = defaultValues.partialExtent; 
		previousPosition = defaultValues.previousPosition; 
		skinWidth = defaultValues.skinWidth; 
		sqrMinimumExtent = defaultValues.sqrMinimumExtent; 
	} 
	
	
	void SaveDefaultValues() 
	{ 
		defaultValues.layerMask = layerMask; 
		defaultValues.minimumExtent = minimumExtent; 
		defaultValues.myRigidbody = myRigidbody; 
		defaultValues.partialExtent = partialExtent; 
		defaultValues.previousPosition = previousPosition; 
		defaultValues.skinWidth = skinWidth; 
		defaultValues.sqrMinimumExtent = sqrMinimumExtent; 
	} 
	
	public void Awake() 
	{ 
        myRigidbody = rigidbody;
        previousPosition = myRigidbody.position;
        minimumExtent = Mathf.Min(Mathf.Min(collider.bounds.extents.x, collider.bounds.extents.y), collider.bounds.extents.z);
        // Stops the body slightly short: an extent of 0.5 and a skin of 0.1 give 0.45.
        partialExtent = minimumExtent * (1.0f - skinWidth);
        sqrMinimumExtent = minimumExtent * minimumExtent; 
	} 
	
	public void Start() 
	{ 
		// Runs after Awake, so the saved defaults hold the computed extents; LoadDefaultValues
		// restores them, together with the position from this moment.
		SaveDefaultValues(); 
	} 
	
	void FixedUpdate () 
	{ 
        Vector3 movementThisStep = myRigidbody.position - previousPosition;
        float movementSqrMagnitude = movementThisStep.sqrMagnitude;

		// Squared comparison avoids a square root: an extent of 0.5 gives 0.25, so a 0.6 move
		// (0.36) is checked.
		if (movementSqrMagnitude > sqrMinimumExtent) 
		{ 
			float movementMagnitude = Mathf.Sqrt(movementSqrMagnitude); 
			RaycastHit hitInfo; 
		
			if (Physics.Raycast(previousPosition, movementThisStep, out hitInfo, movementMagnitude, layerMask.value)) 
			{ 
				// Moves the body back along the direction of travel to partialExtent before the
				// hit point.
				myRigidbody.position = hitInfo.point - (movementThisStep/movementMagnitude)*partialExtent; 
			} 
							 
		} 
		// Updated every step, also after a correction, so the next move is measured from the
		// corrected place.
		previousPosition = myRigidbody.position; 
	} 
} 
