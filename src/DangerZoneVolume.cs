/*
 * Trigger volume that tells chickens when they enter or leave it.
 */
using UnityEngine;

public class DangerZoneVolume : Volume
{
	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    void OnTriggerExit(Collider other)
    {
        // Looks only on the collider's own GameObject, so the ChickenPawn_Chicken must sit beside
        // the collider; other objects are ignored.
        ChickenPawn_Chicken NotifyMeChicken = other.gameObject.GetComponent<ChickenPawn_Chicken>();
        if (NotifyMeChicken != null)
        {
            NotifyMeChicken.NotifyLeaveDangerVolume(this);
        }
    }

    void OnTriggerEnter(Collider other)
    {

        ChickenPawn_Chicken NotifyMeChicken = other.gameObject.GetComponent<ChickenPawn_Chicken>();
        if (NotifyMeChicken != null)
        {
            NotifyMeChicken.NotifyEnteredDangerZone(this);
        }
    }
}
