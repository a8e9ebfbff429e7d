/*
 * Decides what happens when a chicken is released over this pen. A matching type is captured and
 * reported as true. A mismatch counts as a failed capture, except in a fox pen.
 */
using UnityEngine;

public class PenVolume : Volume {
	
	public ChickenPawnType Triggertype;
	
	private ChickenSpawnManager mySpawnManager;
	
	// Use this for initialization
	void Start () {
	}
	
	public bool NotifyReleased( ChickenPawnType releasedType, ChickenPawn myChicken )
	{
		if( myChicken == null )
		{
			return false;
		}
		
		// The spawn manager is looked up on the first release and cached for later calls.
		if( mySpawnManager == null )
		{
			mySpawnManager = Utilities.GetSpawnManager();
		}
		
		// Dropped into the matching pen
		if( releasedType == Triggertype )
		{
			myChicken.HandleCapture(mySpawnManager, true, true, 1);
			return true;
		}
		
		if( Triggertype != ChickenPawnType.FOX_PEN )
		{
			myChicken.HandleFailedCapture(mySpawnManager);
		}
		
		return false;
	}
}
