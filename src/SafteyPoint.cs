using UnityEngine;

/// <summary>
/// Marks a position in the scene; Location is filled from the transform once, in Start.
/// </summary>
public class SafteyPoint : MonoBehaviour {
	
	public Vector3 Location;
	
	// Use this for initialization
	void Start () 
	{
		Location = gameObject.transform.position;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
