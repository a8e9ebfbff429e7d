using UnityEngine;

/// <summary>
/// Holds a vertical offset, 1 by default, for other code to read.
/// </summary>
public class ShiftDown : MonoBehaviour {
	public float yShift = 1.0f;
	
	// Use this for initialization
	void Start () {
	}
	
	
}
