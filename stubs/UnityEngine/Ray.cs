// Stand-in for UnityEngine.Ray (Unity 3): a half-line from an origin along a unit direction (Camera.ScreenPointToRay, Physics.Raycast).
namespace UnityEngine
{
	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;

		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }

		public Vector3 GetPoint(float distance) { return origin + direction * distance; }
		public override string ToString() { return "Origin: " + origin + ", Dir: " + direction; }
	}
}
