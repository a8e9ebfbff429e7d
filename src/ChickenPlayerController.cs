using UnityEngine;

/// <summary>
/// Chicken Touch Controller
/// 
/// Description:
///  Handles the touch aggregation physics and raycstning for player interaction with Chicken Pawns.
/// </summary>
public class ChickenPlayerController : MonoBehaviour
{
    // Bomb variables
    private float LastBombTime;

    // Raycast variables
    private Vector3 touchPos; // Touched position of the mouse cursor or finger
    /// <summary>
    /// Radius of the grab sphere around the touch point; the closest pawn inside it is picked.
    /// </summary>
    public float DragRadius = 1.4f; // The radius of the bounding sphere that begins the grab

    public Dragger MyDragger;
    private bool bFirstTouch = true;
    public float LastTouchTime = 0.0f;

    /// <summary>
    /// Called when this class (script) is initially loading.
    /// </summary>
    private void Awake()
    {
        MyDragger = gameObject.GetComponent<Dragger>();
    }

    /// <summary>
    /// Called only once before Update is called.
    /// </summary>
    private void Start()
    {
    
    }

    /// <summary>
    /// Called every frame that the app is running.
    /// </summary>
    private void Update()
    {
        // Don't do anything when paused
        if (Utilities.GetGame().IsPaused())
            return;

        // Mouse button 0 also serves as the primary touch on device.
        if (Input.GetMouseButton(0))
        {
            // Track when the first touch down was fired so we
            // can ensure that we pass the passing finger and these
            // coordinates into any grab computation.
            if (bFirstTouch)
            {
                // Stamped once per press, then reset when the button is released.
                LastTouchTime = Time.timeSinceLevelLoad;
                bFirstTouch = false;
            }

            // If we already have a chicken dragged, don't get the input
            if (IsGrabbingPawn())
                return;

            GameObject grabbedChicken = null;
            // Large start value so the first pawn found in range is always closer.
            float closestDist = 100000;

            // Raycast Code
            RaycastHit hit; 
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            
            // Layer mask 256 limits the ray to layer 8. On a miss nothing is grabbed this frame.
            if (Physics.Raycast(ray, out hit, Mathf.Infinity, 256))
            {
                touchPos = hit.point;
            }
            else return;

            // Sphere Casting
            Collider[] hitColliders = Physics.OverlapSphere(touchPos, DragRadius);
            foreach (Collider coll in hitColliders)
            {
                if (coll != null && coll.gameObject != null && coll.gameObject.GetComponent<ChickenPawn>() != null)
                {
                    Vector3 PawnLevel = coll.gameObject.rigidbody.position;

                    // The touch height is matched to the pawn so only horizontal distance is
                    // compared.
                    touchPos.y = PawnLevel.y;

                    float distance = Vector3.Distance(touchPos, PawnLevel);

                    if (distance < closestDist)
                    {
                        closestDist = distance;
                        grabbedChicken = coll.gameObject;
                    }
                }
            }

            // If we drag a chicken pawn, notify it's dragged function
            if (grabbedChicken != null)
            {
                ChickenPawn touchedPawn = grabbedChicken.GetComponent<ChickenPawn>();

                // Touch is only reported if the pawn accepts this dragger, so a pawn held
                // elsewhere is not grabbed.
                if(touchedPawn.AllowDragging(MyDragger))
                    touchedPawn.NotifyTouch();
            }
        }
        else bFirstTouch = true;
    }

    /// <summary>
    /// Use the remaining bombs to clear the screen of Chickens and Foxes.
    /// </summary>
    /// <param name="myHUD"></param>
    public void ChickenBomb(ChickenHud myHUD)
    {
        ChickenGame gameMode = Utilities.GetGame();
        // Needs at least one bomb and 1.33 s since the last one, so a double tap uses only one
        // bomb.
        if (gameMode.NumChickenBombs <= 0 || (Time.timeSinceLevelLoad - LastBombTime) < 1.33f)
            return;

        LastBombTime = Time.timeSinceLevelLoad;
        gameMode.NumChickenBombs--;

        // Decrementing first makes the new count the index of the bomb icon to hide: with 3 bombs,
        // index 2 is hidden.
        myHUD.bombArray.theBombs[gameMode.NumChickenBombs].active = false;
        
        if (gameMode.NumChickenBombs <= 0)
            GameObject.Find("Bomb1").active = false;

        // Here we clear the lists of chickens and foxes because all objects in both lists, by design,
        // are bombs so they will be taken out of the play on destruction.
        Utilities.GetSpawnManager().DidBomb();

        // Don't check to see if there is time left! Always award the bomb!
        myHUD.FlashWhite();
        Utilities.GetAudioManager().PlayBombSound();
        // Iterates a copy, because DestroyObject and the removals below change the list while
        // looping.
        ChickenPawn[] iterableArray = Utilities.GetSpawnManager().AllPawnsInPlay.ToArray();
        foreach (ChickenPawn currPawn in iterableArray)
        {
            // Unlike ClearScreen, this removes every pawn whatever its bIsBombable flag.
            currPawn.DestroyObject();
            if (Utilities.GetSpawnManager().AllPawnsInPlay.Contains(currPawn))
                Utilities.GetSpawnManager().AllPawnsInPlay.Remove(currPawn);
            if (Utilities.GetSpawnManager().ChickensInPlay.Contains(currPawn))
                Utilities.GetSpawnManager().ChickensInPlay.Remove(currPawn);
            if (Utilities.GetSpawnManager().FoxesInPlay.Contains(currPawn))
                Utilities.GetSpawnManager().FoxesInPlay.Remove(currPawn);
        }
    }

    /// <summary>
    /// Use to clear the screen of bombable characters
    /// </summary>
    public void ClearScreen()
    {
        ChickenGame gameMode = Utilities.GetGame();

        // Here we clear the lists of chickens and foxes because all objects in both lists, by design,
        // are bombs so they will be taken out of the play on destruction.
        Utilities.GetSpawnManager().DidBomb();

        // Clear for us
        Utilities.GetSpawnManager().ResetNumChickensAndRoosters();

        // Don't check to see if there is time left! Always award the bomb!
        Utilities.GetAudioManager().PlayBombSound();
        // Copy of the list so removals during the loop are allowed.
        ChickenPawn[] iterableArray = Utilities.GetSpawnManager().AllPawnsInPlay.ToArray();
        foreach (ChickenPawn currPawn in iterableArray)
        {
            // Pawns with bIsBombable unset survive a screen clear.
            if(!currPawn.bIsBombable)
                continue;

            currPawn.DestroyObject();
            if (Utilities.GetSpawnManager().AllPawnsInPlay.Contains(currPawn))
                Utilities.GetSpawnManager().AllPawnsInPlay.Remove(currPawn);
            if (Utilities.GetSpawnManager().ChickensInPlay.Contains(currPawn))
                Utilities.GetSpawnManager().ChickensInPlay.Remove(currPawn);
            if (Utilities.GetSpawnManager().FoxesInPlay.Contains(currPawn))
                Utilities.GetSpawnManager().FoxesInPlay.Remove(currPawn);
        }
    }

    /// <summary>
    /// Return true if already grabbing a pawn, false otherwise.
    /// </summary>
    public bool IsGrabbingPawn()
    {
        // A grab counts while the dragger holds any chicken; Update stops looking for new touches
        // then.
        return MyDragger.DraggedChicken != null;
    }

    private void OnDrawGizmos()
    {
        Gizmos.DrawSphere(touchPos, 1.0f);
    }
}
