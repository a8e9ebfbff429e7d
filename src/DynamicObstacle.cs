using UnityEngine;

/// <summary>
/// Keeps the A* graph in step with a moving obstacle by calling SetNodes over its bounds.
/// </summary>
public class DynamicObstacle : MonoBehaviour {
		
		bool hitAnotherDynamicObstacle = false;
		Vector3 LastPosition = Vector3.zero;
		
		void Update () {
			// Runs only after a move of more than 0.1 units since the last update and after
			// touching another DynamicObstacle. LastPosition starts at the origin.
			if ((transform.position-LastPosition).magnitude > 0.1f && hitAnotherDynamicObstacle)
			{
				AstarPath.active.SetNodes(false,collider.bounds, true);
				LastPosition = transform.position;
				hitAnotherDynamicObstacle = false;
			}
		}
		
		//This callback will help us know that we are in contact with dynamic obstacle
		//and therefore to prioritize the update of dynamic a little later
		void OnControllerColliderHit(ControllerColliderHit hit) {
			// Called only for CharacterController movement, so an obstacle moved any other way
			// never sets the flag.
			if ( hit.gameObject.GetComponent<DynamicObstacle>() != null)
				hitAnotherDynamicObstacle = true;
		}
		
		/// <summary>
		/// Calls SetNodes with true over its bounds. Without a collider, its own renderer or the
		/// first child renderer supplies the bounds. With neither, the graph is left as it is.
		/// </summary>
		void OnDisable () {;
			if (collider != null)
				AstarPath.active.SetNodes(true, collider.bounds, true);
			else
			{
				Renderer rend = renderer;
				if (rend == null)
				{
					foreach (Renderer r in GetComponentsInChildren<Renderer>())
					{
						rend = r;
						break;
					}
				}
				
				if (rend == null)
				{
					Debug.Log("missing collider for dynamic obstacle: " + gameObject.name);
					return;
				}
				
				AstarPath.active.SetNodes(true, rend.bounds, true);
			}
		}
	}
