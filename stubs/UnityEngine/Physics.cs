// Stand-in for the Unity 3 engine's physics: Rigidbody (velocity integrated each fixed step, no
// gravity, no collision response), box colliders with world bounds, contact messages
// (OnTrigger*/OnCollision*), Physics.Raycast against collider bounds and Physics.OverlapSphere.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool detectCollisions = true;
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		/// <summary>
		/// The base class gives a box of zero size at the object's position, whereas Unity's
		/// Collider.bounds is the world box that the collider's shape fills.
		/// </summary>
		public virtual Bounds bounds { get { return new Bounds(transform.position, new Vector3(0f, 0f, 0f)); } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = new Vector3(1f, 1f, 1f);
		public override Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				Vector3 c = transform.position + transform.rotation * new Vector3(center.x * s.x, center.y * s.y, center.z * s.z);
				Vector3 e = new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z));
				// The box turned about y: its world extents on the ground plane.
				float yaw = transform.rotation.eulerAngles.y * Mathf.Deg2Rad;
				// Only the yaw enters the extents. A box pitched or rolled keeps its unrotated y
				// extent and ground-plane widths here, whereas Unity's bounds enclose the box
				// under its full rotation.
				float cos = Math.Abs((float)Math.Cos(yaw)), sin = Math.Abs((float)Math.Sin(yaw));
				return new Bounds(c, new Vector3(e.x * cos + e.z * sin, e.y, e.x * sin + e.z * cos));
			}
		}
	}

	public class Collision
	{
		public Collider collider;
		public GameObject gameObject { get { return collider.gameObject; } }
	}

	public class ControllerColliderHit
	{
		public Collider collider;
		public GameObject gameObject { get { return collider.gameObject; } }
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider.transform; } }
	}

	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
	}

	public static class Physics
	{
		static HashSet<long> touching = new HashSet<long>();

		static List<Collider> Colliders()
		{
			List<Collider> list = new List<Collider>();
			foreach (Collider c in EngineHost.LiveComponents<Collider>()) if (c.enabled) list.Add(c);
			return list;
		}

		internal static void Step(float dt)
		{
			foreach (Rigidbody body in EngineHost.LiveComponents<Rigidbody>())
				if (body.velocity.x != 0f || body.velocity.y != 0f || body.velocity.z != 0f)
					body.transform.position = body.transform.position + body.velocity * dt;

			List<Collider> all = Colliders();
			HashSet<long> now = new HashSet<long>();
			List<KeyValuePair<Collider, Collider>> pairs = new List<KeyValuePair<Collider, Collider>>();
			for (int i = 0; i < all.Count; i++)
			{
				Rigidbody ra = all[i].GetComponent<Rigidbody>();
				Bounds ba = all[i].bounds;
				for (int j = i + 1; j < all.Count; j++)
				{
					if (all[i].gameObject == all[j].gameObject) continue;
					Rigidbody rb = all[j].GetComponent<Rigidbody>();
					if (ra == null && rb == null) continue;
					if ((ra != null && !ra.detectCollisions) || (rb != null && !rb.detectCollisions)) continue;
					if (!ba.Intersects(all[j].bounds)) continue;
					long key = Key(all[i], all[j]);
					now.Add(key);
					pairs.Add(new KeyValuePair<Collider, Collider>(all[i], all[j]));
				}
			}
			Dictionary<int, Collider> byId = new Dictionary<int, Collider>();
			foreach (Collider c in all) byId[c.GetInstanceID()] = c;
			foreach (KeyValuePair<Collider, Collider> p in pairs)
			{
				bool stay = touching.Contains(Key(p.Key, p.Value));
				Contact(p.Key, p.Value, stay ? "Stay" : "Enter");
			}
			foreach (long key in touching)
			{
				Collider a, b;
				if (now.Contains(key) || !byId.TryGetValue((int)(key >> 32), out a) || !byId.TryGetValue((int)(key & 0xffffffff), out b)) continue;
				Contact(a, b, "Exit");
			}
			touching = now;
		}

		static long Key(Collider a, Collider b)
		{
			int x = Math.Min(a.GetInstanceID(), b.GetInstanceID()), y = Math.Max(a.GetInstanceID(), b.GetInstanceID());
			return ((long)x << 32) | (uint)y;
		}

		static void Contact(Collider a, Collider b, string phase)
		{
			bool trigger = a.isTrigger || b.isTrigger;
			Send(a.gameObject, trigger ? "OnTrigger" + phase : "OnCollision" + phase, trigger ? (object)b : new Collision { collider = b });
			Send(b.gameObject, trigger ? "OnTrigger" + phase : "OnCollision" + phase, trigger ? (object)a : new Collision { collider = a });
		}

		static void Send(GameObject go, string message, object arg)
		{
			if (!go.destroyed) go.SendMessage(message, arg);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			Vector3 dir = ray.direction.normalized;
			bool found = false;
			foreach (Collider c in Colliders())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				float t;
				if (!Hit(c.bounds, ray.origin, dir, out t) || t > distance || (found && t >= hitInfo.distance)) continue;
				found = true;
				hitInfo = new RaycastHit { point = ray.origin + dir * t, distance = t, collider = c };
			}
			return found;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, distance, layerMask);
		}

		// Slab test of a ray against a box: the distance to the first point inside it.
		static bool Hit(Bounds b, Vector3 origin, Vector3 dir, out float t)
		{
			float near = 0f, far = float.PositiveInfinity;
			float[] o = { origin.x, origin.y, origin.z }, d = { dir.x, dir.y, dir.z };
			float[] min = { b.min.x, b.min.y, b.min.z }, max = { b.max.x, b.max.y, b.max.z };
			t = 0f;
			for (int i = 0; i < 3; i++)
			{
				if (d[i] == 0f) { if (o[i] < min[i] || o[i] > max[i]) return false; continue; }
				float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
				if (near > far) return false;
			}
			// When the ray starts inside a box, near stays 0, so the hit is reported at distance
			// 0; Unity's Physics.Raycast does not report a collider that contains the ray's
			// origin.
			t = near;
			return true;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			List<Collider> found = new List<Collider>();
			foreach (Collider c in Colliders())
			{
				Bounds b = c.bounds;
				Vector3 p = new Vector3(Mathf.Clamp(position.x, b.min.x, b.max.x), Mathf.Clamp(position.y, b.min.y, b.max.y), Mathf.Clamp(position.z, b.min.z, b.max.z));
				if ((p - position).sqrMagnitude <= radius * radius) found.Add(c);
			}
			return found.ToArray();
		}
	}
}
