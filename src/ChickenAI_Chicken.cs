/*
 * Chicken-specific AI that links chickens into chains on contact and passes fox contacts to the
 * fox's hunt check.
 */
using UnityEngine;

public class ChickenAI_Chicken : ChickenAI {

	private void OnCollisionEnter(Collision collision)
	{
		// While grabbed, touching a chainable pawn joins it to this chain and skips Bump; in other
		// states Bump runs without the base class's wall-layer check.
		if (CurrentState == ChickenState.Grabbed)
		{
			ChickenPawn chickenCollisionPawn = collision.collider.gameObject.GetComponent<ChickenPawn>();
			if (chickenCollisionPawn == null)
				return;
			if (chickenCollisionPawn.IsChainable(myPawn))
			{
				myPawn.AddtoChain(chickenCollisionPawn);
			}
			
		}
		else
		{
		Bump(collision);
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		if (other.gameObject != null && other.gameObject.GetComponent<ChickenAI_Fox>() != null)
		{
			other.gameObject.GetComponent<ChickenAI_Fox>().CheckHunt(collider);
		}
		else if (other.gameObject != null && other.gameObject.GetComponent<ChickenAI_Chicken>() != null)
		{
			ChickenPawn chickenPawn = other.gameObject.GetComponent<ChickenPawn>();
			// Skips objects without a pawn and this chicken's own pawn.
			if (chickenPawn == null || chickenPawn == this.myPawn)
			{
				return;
			}
			if (chickenPawn.IsChainable(myPawn))
			{
				myPawn.AddtoChain(chickenPawn);
			}

		}
	}
	
	// Update is called once per frame
	override public void Update () 
	{
		base.Update ();
	}
}
