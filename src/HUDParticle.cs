/*
 * Moves the object once, at start, to the screen's horizontal centre and 30% of its height, in
 * pixels.
 */
using UnityEngine;

public class HUDParticle : MonoBehaviour 
{
	void Start () 
	{
		transform.position = new Vector3(Screen.width*0.5f, Screen.height*0.3f, 0);
	}
	
	void Update () 
	{
		
	}
}
