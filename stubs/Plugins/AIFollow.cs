// Stand-in for the A* pathfinding library's AIFollow: walks its object along the Seeker's path to
// targetPosition at `speed` units per second, turning it towards the way it goes, keeping its
// height. Written from the callers in src/ (ChickenAI, ChickenAI_Fox, ChickenPawn).
using System.Collections.Generic;
using UnityEngine;

public class AIFollow : MonoBehaviour
{
	public enum Command { Walk, Stay }

	public float speed = 3f;
	// How fast it turns: each frame it closes rotationSpeed * deltaTime of the remaining angle (capped at all of it).
	public float rotationSpeed = 5f;
	public float Defaultspeed = 3f;
	public float DefaultrotationSpeed = 5f;
	public Command command = Command.Walk;
	public bool continousTargetSearch = true;   // a changed target is searched for again
	public bool canSearchAgain = true;          // likewise
	public Seeker seeker;                      // the Seeker on its object (found at Awake when not set)

	Vector3 target; bool hasTarget, targetChanged;
	// Where to walk; setting a different point makes it search for a new path.
	public Vector3 targetPosition
	{
		get { return target; }
		set
		{
			if (!hasTarget || Dist2(value, target) > 1e-6f) targetChanged = true;
			target = value; hasTarget = true;
		}
	}

	List<Vector3> path; int wayPoint;
	public bool HasPath { get { return path != null && wayPoint < path.Count; } }

	class Saved { public float speed, rotationSpeed, Defaultspeed, DefaultrotationSpeed; public Command command; public bool continous, again, hasTarget; public Vector3 target; }
	Saved saved;

	void Awake() { if (seeker == null) seeker = GetComponent<Seeker>(); }

	void Start()
	{
		saved = new Saved { speed = speed, rotationSpeed = rotationSpeed, Defaultspeed = Defaultspeed, DefaultrotationSpeed = DefaultrotationSpeed,
			command = command, continous = continousTargetSearch, again = canSearchAgain, hasTarget = hasTarget, target = target };
	}

	// Back from a disable (dragged, carried, pooled): search again from wherever it now stands.
	void OnEnable() { path = null; if (hasTarget) targetChanged = true; }

	// Restores the values saved at its Start and forgets the path.
	public void LoadDefaultValues()
	{
		path = null; wayPoint = 0; targetChanged = false;
		if (saved == null) { hasTarget = false; return; }
		speed = saved.speed; rotationSpeed = saved.rotationSpeed; Defaultspeed = saved.Defaultspeed; DefaultrotationSpeed = saved.DefaultrotationSpeed;
		command = saved.command; continousTargetSearch = saved.continous; canSearchAgain = saved.again;
		target = saved.target; hasTarget = saved.hasTarget;
	}

	// A path exists on the grid from where it stands to the node of that point.
	public bool IsReachable(Vector3 point)
	{
		AstarPath graph = AstarPath.active;
		return graph != null && graph.IsReachable(transform.position, point);
	}

	// The position of the walkable node nearest to the point, or (-1,-1,-1) when there is none.
	public Vector3 GetNearestNode(Vector3 point)
	{
		AstarPath graph = AstarPath.active;
		return graph == null ? new Vector3(-1f, -1f, -1f) : graph.GetNearestNode(point);
	}

	void SearchPath()
	{
		targetChanged = false;
		Vector3 from = transform.position;
		if (seeker != null) path = seeker.StartPath(from, target);
		else { AstarPath graph = AstarPath.active; path = graph == null ? null : graph.FindPath(from, target); }
		wayPoint = 0;
	}

	void Update()
	{
		if (command != Command.Walk || speed <= 0f || !hasTarget) return;
		if (targetChanged && (path == null || continousTargetSearch || canSearchAgain)) SearchPath();
		if (!HasPath) return;
		Vector3 pos = transform.position;
		float step = speed * Time.deltaTime, dx = 0f, dz = 0f;
		while (step > 0f && wayPoint < path.Count)
		{
			Vector3 w = path[wayPoint];
			float ex = w.x - pos.x, ez = w.z - pos.z, d = (float)System.Math.Sqrt(ex * ex + ez * ez);
			if (d > 1e-5f) { dx = ex; dz = ez; }
			if (d <= step) { pos = new Vector3(w.x, pos.y, w.z); step -= d; wayPoint++; }
			else { pos = new Vector3(pos.x + ex / d * step, pos.y, pos.z + ez / d * step); step = 0f; }
		}
		transform.position = pos;
		if ((dx != 0f || dz != 0f) && rotationSpeed > 0f) TurnTowards(dx, dz);
	}

	void TurnTowards(float dx, float dz)
	{
		Vector3 e = transform.rotation.eulerAngles;
		float want = (float)(System.Math.Atan2(dx, dz) * 180.0 / System.Math.PI);
		float delta = want - e.y;
		while (delta > 180f) delta -= 360f;
		while (delta < -180f) delta += 360f;
		float t = Mathf.Clamp(rotationSpeed * Time.deltaTime, 0f, 1f);
		transform.rotation = Quaternion.Euler(e.x, e.y + delta * t, e.z);
	}

	static float Dist2(Vector3 a, Vector3 b) { float x = a.x - b.x, y = a.y - b.y, z = a.z - b.z; return x * x + y * y + z * z; }
}
