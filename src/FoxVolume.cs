/*
 * Trigger volume that notifies a fox pawn when its collider enters or leaves. On entry it also
 * passes the spawn manager fetched at start.
 */
using UnityEngine;

public class FoxVolume : Volume 
{
	public ChickenSpawnManager spawnMang;
	// Use this for initialization
	void Start () 
	{
		spawnMang = Utilities.GetSpawnManager();
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	
	void OnTriggerExit(Collider other)
	{
		ChickenPawn_Fox fox = other.gameObject.GetComponent<ChickenPawn_Fox>();
		if(fox != null)
		{
			fox.NotifyLeaveFoxVolume(this);	
		}
	}
	
	void OnTriggerEnter(Collider other)
	{
		ChickenPawn_Fox fox = other.gameObject.GetComponent<ChickenPawn_Fox>();
		if(fox == null)
		{
			return;
		}

		fox.NotifyInFoxVolume(this, spawnMang);
	}
}
