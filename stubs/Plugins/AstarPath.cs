// Stand-in for the A* pathfinding library's AstarPath (the scene's grid graph): a grid of nodes
// over the field in world x,z, with walkable flags, connected areas and an A* search. Written for
// the callers in src/ (DynamicObstacle, Utilities.Reset) and for Seeker/AIFollow in this folder.
using System.Collections.Generic;
using UnityEngine;

public class AstarPath : MonoBehaviour
{
	// Set by the host's scene: node (i,j) has its centre at origin + ((i+0.5)*nodeSize, 0, (j+0.5)*nodeSize).
	public Vector3 origin;
	public int width;
	public int depth;
	public float nodeSize = 1f;

	static AstarPath current;
	// The scene's graph; found again in the loaded scene after a Reset or a scene change.
	public static new AstarPath active
	{
		get
		{
			if (current == null) current = FindObjectOfType(typeof(AstarPath)) as AstarPath;
			return current;
		}
	}
	// Drops the reference a previous scene left; the next use of `active` finds the loaded scene's graph.
	public static void Reset() { current = null; }

	bool[] walkable;
	int[] area;            // connected region per node (-1: not walkable); neighbours by edge (8-way moves never cut corners)
	bool areasDirty = true;
	Vector3 builtOrigin; int builtWidth = -1, builtDepth = -1; float builtSize;

	void Awake() { current = this; EnsureGrid(); }

	void EnsureGrid()
	{
		if (walkable != null && builtWidth == width && builtDepth == depth && builtSize == nodeSize && builtOrigin == origin) return;
		builtWidth = Mathf.Max(0, width); builtDepth = Mathf.Max(0, depth); builtSize = nodeSize; builtOrigin = origin;
		walkable = new bool[builtWidth * builtDepth];
		for (int k = 0; k < walkable.Length; k++) walkable[k] = true;
		area = new int[walkable.Length];
		areasDirty = true;
	}

	public int NodeCount { get { EnsureGrid(); return walkable.Length; } }

	public Vector3 NodePosition(int i, int j) { return new Vector3(origin.x + (i + 0.5f) * nodeSize, origin.y, origin.z + (j + 0.5f) * nodeSize); }

	int CellX(float x) { return (int)System.Math.Floor((x - origin.x) / nodeSize); }
	int CellZ(float z) { return (int)System.Math.Floor((z - origin.z) / nodeSize); }
	bool Inside(int i, int j) { return i >= 0 && j >= 0 && i < builtWidth && j < builtDepth; }
	bool Open(int i, int j) { return Inside(i, j) && walkable[i + j * builtWidth]; }

	// The node holding the point, if the point lies on the grid.
	public bool GetNode(Vector3 p, out int i, out int j)
	{
		EnsureGrid();
		i = CellX(p.x); j = CellZ(p.z);
		return Inside(i, j);
	}

	public bool IsWalkable(Vector3 p) { int i, j; return GetNode(p, out i, out j) && walkable[i + j * builtWidth]; }

	// Marks the nodes whose centres lie inside the bounds (x,z) walkable or not; a bounds smaller than
	// a node marks the node under its centre. With refresh the connected areas are worked out at once,
	// otherwise at the next query.
	public void SetNodes(bool walkable, Bounds bounds, bool refresh)
	{
		EnsureGrid();
		if (this.walkable.Length == 0) return;
		Vector3 c = bounds.center, e = bounds.extents;
		int i0 = (int)System.Math.Ceiling((c.x - e.x - origin.x) / nodeSize - 0.5f), i1 = (int)System.Math.Floor((c.x + e.x - origin.x) / nodeSize - 0.5f);
		int j0 = (int)System.Math.Ceiling((c.z - e.z - origin.z) / nodeSize - 0.5f), j1 = (int)System.Math.Floor((c.z + e.z - origin.z) / nodeSize - 0.5f);
		if (i0 > i1 || j0 > j1) { i0 = i1 = CellX(c.x); j0 = j1 = CellZ(c.z); }
		for (int i = Mathf.Max(0, i0); i <= Mathf.Min(builtWidth - 1, i1); i++)
			for (int j = Mathf.Max(0, j0); j <= Mathf.Min(builtDepth - 1, j1); j++)
				this.walkable[i + j * builtWidth] = walkable;
		areasDirty = true;
		if (refresh) UpdateAreas();
	}

	void UpdateAreas()
	{
		if (!areasDirty) return;
		areasDirty = false;
		for (int k = 0; k < area.Length; k++) area[k] = -1;
		Queue<int> queue = new Queue<int>();
		int next = 0;
		for (int k = 0; k < area.Length; k++)
		{
			if (!walkable[k] || area[k] >= 0) continue;
			area[k] = next; queue.Enqueue(k);
			while (queue.Count > 0)
			{
				int n = queue.Dequeue(), i = n % builtWidth, j = n / builtWidth;
				for (int d = 0; d < 4; d++)
				{
					int a = i + (d == 0 ? 1 : d == 1 ? -1 : 0), b = j + (d == 2 ? 1 : d == 3 ? -1 : 0);
					if (!Open(a, b) || area[a + b * builtWidth] >= 0) continue;
					area[a + b * builtWidth] = next; queue.Enqueue(a + b * builtWidth);
				}
			}
			next++;
		}
	}

	// The walkable node nearest to the point (a point off the grid is clamped onto it first).
	public bool GetNearestWalkable(Vector3 p, out int i, out int j)
	{
		EnsureGrid();
		i = j = -1;
		if (walkable.Length == 0) return false;
		int ci = Mathf.Clamp(CellX(p.x), 0, builtWidth - 1), cj = Mathf.Clamp(CellZ(p.z), 0, builtDepth - 1);
		if (walkable[ci + cj * builtWidth]) { i = ci; j = cj; return true; }   // the clamped node is the nearest of all
		float best = float.MaxValue;
		// Search outward ring by ring from the clamped node; a ring r nodes away is at least (r-1)*nodeSize from p.
		for (int r = 0; r < builtWidth + builtDepth; r++)
		{
			if (i >= 0 && (r - 1) * nodeSize > System.Math.Sqrt(best) + DistToCell(p, ci, cj)) break;
			for (int a = ci - r; a <= ci + r; a++)
				for (int b = cj - r; b <= cj + r; b += (a == ci - r || a == ci + r) ? 1 : System.Math.Max(1, 2 * r))
				{
					if (!Open(a, b)) continue;
					Vector3 q = NodePosition(a, b);
					float d = (q.x - p.x) * (q.x - p.x) + (q.z - p.z) * (q.z - p.z);
					if (d < best) { best = d; i = a; j = b; }
				}
		}
		return i >= 0;
	}

	float DistToCell(Vector3 p, int i, int j)
	{
		Vector3 q = NodePosition(i, j);
		return (float)System.Math.Sqrt((q.x - p.x) * (q.x - p.x) + (q.z - p.z) * (q.z - p.z));
	}

	// Position of the walkable node nearest to the point, or (-1,-1,-1) when there is none.
	public Vector3 GetNearestNode(Vector3 p)
	{
		int i, j;
		return GetNearestWalkable(p, out i, out j) ? NodePosition(i, j) : new Vector3(-1f, -1f, -1f);
	}

	// True when the point's node is walkable and joined to the node nearest to `from`.
	public bool IsReachable(Vector3 from, Vector3 to)
	{
		int ti, tj, si, sj;
		if (!GetNode(to, out ti, out tj) || !walkable[ti + tj * builtWidth]) return false;
		if (!GetNearestWalkable(from, out si, out sj)) return false;
		UpdateAreas();
		return area[si + sj * builtWidth] == area[ti + tj * builtWidth];
	}

	// A* over the walkable nodes (8 neighbours, no corner cutting) from the node nearest `from` to
	// the node of `to` (or the walkable node nearest it). Returns the way points to walk through,
	// ending at `to` itself when it lies in the last node, or null when no path exists.
	public List<Vector3> FindPath(Vector3 from, Vector3 to)
	{
		int si, sj, gi, gj;
		if (!GetNearestWalkable(from, out si, out sj)) return null;
		if (!GetNode(to, out gi, out gj) || !walkable[gi + gj * builtWidth])
			if (!GetNearestWalkable(to, out gi, out gj)) return null;
		UpdateAreas();
		int start = si + sj * builtWidth, goal = gi + gj * builtWidth;
		if (area[start] != area[goal]) return null;
		int n = walkable.Length;
		float[] g = new float[n]; int[] parent = new int[n]; bool[] closed = new bool[n];
		for (int k = 0; k < n; k++) { g[k] = float.MaxValue; parent[k] = -1; }
		PriorityQueue<int, float> open = new PriorityQueue<int, float>();
		g[start] = 0; open.Enqueue(start, Heuristic(si, sj, gi, gj));
		const float diag = 1.41421356f;
		while (open.Count > 0)
		{
			int cur = open.Dequeue();
			if (closed[cur]) continue;
			closed[cur] = true;
			if (cur == goal) break;
			int ci = cur % builtWidth, cj = cur / builtWidth;
			for (int dx = -1; dx <= 1; dx++)
				for (int dz = -1; dz <= 1; dz++)
				{
					if (dx == 0 && dz == 0) continue;
					int a = ci + dx, b = cj + dz;
					if (!Open(a, b)) continue;
					if (dx != 0 && dz != 0 && (!Open(ci + dx, cj) || !Open(ci, cj + dz))) continue;
					int m = a + b * builtWidth;
					if (closed[m]) continue;
					float cost = g[cur] + (dx != 0 && dz != 0 ? diag : 1f);
					if (cost >= g[m]) continue;
					g[m] = cost; parent[m] = cur;
					open.Enqueue(m, cost + Heuristic(a, b, gi, gj));
				}
		}
		if (!closed[goal]) return null;
		List<Vector3> nodes = new List<Vector3>();
		for (int k = goal; k >= 0; k = parent[k]) nodes.Add(NodePosition(k % builtWidth, k / builtWidth));
		nodes.Reverse();
		int ti, tj;
		if (GetNode(to, out ti, out tj) && ti == gi && tj == gj) nodes[nodes.Count - 1] = new Vector3(to.x, origin.y, to.z);
		return Smooth(from, nodes);
	}

	static float Heuristic(int i, int j, int gi, int gj)
	{
		int dx = System.Math.Abs(i - gi), dz = System.Math.Abs(j - gj);
		return System.Math.Max(dx, dz) + 0.41421356f * System.Math.Min(dx, dz);
	}

	// Drops way points that can be skipped walking straight over walkable ground.
	List<Vector3> Smooth(Vector3 from, List<Vector3> nodes)
	{
		List<Vector3> result = new List<Vector3>();
		Vector3 cur = from;
		int k = 0;
		while (k < nodes.Count)
		{
			int far = k;
			while (far + 1 < nodes.Count && LineOfSight(cur, nodes[far + 1])) far++;
			result.Add(nodes[far]);
			cur = nodes[far];
			k = far + 1;
		}
		return result;
	}

	bool LineOfSight(Vector3 a, Vector3 b)
	{
		float dx = b.x - a.x, dz = b.z - a.z, len = (float)System.Math.Sqrt(dx * dx + dz * dz);
		int steps = (int)System.Math.Ceiling(len / (nodeSize * 0.25f)) + 1;
		float half = nodeSize * 0.3f;   // keep clear of blocked corners on either side of the line
		float px = len > 0 ? -dz / len * half : 0, pz = len > 0 ? dx / len * half : 0;
		for (int s = 0; s <= steps; s++)
		{
			float t = (float)s / steps, x = a.x + dx * t, z = a.z + dz * t;
			if (!Open(CellX(x), CellZ(z)) || !Open(CellX(x + px), CellZ(z + pz)) || !Open(CellX(x - px), CellZ(z - pz))) return false;
		}
		return true;
	}
}
