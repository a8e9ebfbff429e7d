using UnityEngine;

public class Volume : MonoBehaviour {

	// Inherited public variables
	public Transform	myTransform;
	

	// Use this for initialization
	void Awake () 
	{
		myTransform					= gameObject.transform;	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	
	}
	
	void Start()
	{
	}

	/// <summary>
	/// This uses the collider's axis-aligned world bounds, so a rotated collider covers more space
	/// than its shape. Points on the boundary count as inside.
	/// </summary>
	public bool EncompassesPoint(Vector3 point)
	{
		if(collider.bounds.Contains(point))
		{
			return true;
		}
		
		return false;
	}
}
