using UnityEngine;

public class CubeRotator : MonoBehaviour
{

	private Transform cube;
	public float speed = 15f;
	
	private bool shouldRotate = true;

	// Use this for initialization
	void Start ()
	{
		cube = GetComponent<Transform>();
	}
	
	// Update is called once per frame
	void Update ()
	{
	
		if (shouldRotate)
		{
		// Spins about the local Z axis at speed degrees per second, independent of frame rate.
		cube.Rotate(Vector3.forward, Time.deltaTime * speed);
		}	
	}

	/// <summary>
	/// Each call flips the state, so calling it twice resumes spinning.
	/// </summary>
	public void togglePauseRotation ()
	{
		Debug.Log ("toggle pause");
		
		shouldRotate = !shouldRotate;
	}

}
