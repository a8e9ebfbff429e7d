// Stand-in for the A* pathfinding library's Seeker: the component on a walker that asks the
// scene's grid graph (AstarPath) for a path and keeps the last one found. Written for AIFollow and
// for ChickenPawn.DestroyObject (LoadDefaultValues before pooling).
using System.Collections.Generic;
using UnityEngine;

public class Seeker : MonoBehaviour
{
	List<Vector3> path;
	Vector3 pathTarget;
	List<Vector3> startPath; Vector3 startTarget; bool started;

	// The last path found (way points to walk through), or null.
	public List<Vector3> lastPath { get { return path; } }
	public Vector3 lastTarget { get { return pathTarget; } }

	void Start() { startPath = path == null ? null : new List<Vector3>(path); startTarget = pathTarget; started = true; }

	// Finds a path on the grid from `from` to `to` (A* over the walkable nodes); null when none exists.
	public List<Vector3> StartPath(Vector3 from, Vector3 to)
	{
		AstarPath graph = AstarPath.active;
		pathTarget = to;
		path = graph == null ? null : graph.FindPath(from, to);
		return path;
	}

	// Back to what it held at Start (no path for a fresh walker).
	public void LoadDefaultValues()
	{
		if (!started) { path = null; return; }
		path = startPath == null ? null : new List<Vector3>(startPath);
		pathTarget = startTarget;
	}
}
