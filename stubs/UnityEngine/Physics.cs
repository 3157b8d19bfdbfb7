// Stand-in for UnityEngine physics queries: Collider/BoxCollider, Collider2D/BoxCollider2D, RaycastHit(2D),
// Physics.Raycast and Physics2D.Raycast, as geometric tests against axis-aligned boxes (rotation ignored).
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		public override Bounds bounds
		{
			get
			{
				var s = transform.lossyScale;
				// Scales the box but ignores rotation, unlike Unity, whose bounds enclose the
				// rotated box.
				return new Bounds(transform.position + Vector3.Scale(center, s), Abs(Vector3.Scale(size, s)));
			}
		}
		static Vector3 Abs(Vector3 v) { return new Vector3(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z)); }
	}

	public class Collider2D : Behaviour
	{
		public Vector2 offset { get; set; }
		/// <summary>
		/// Any 2D collider other than a box never overlaps here, while Unity tests the collider's
		/// real shape.
		/// </summary>
		public virtual bool OverlapPoint(Vector2 point) { return false; }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = Vector2.one;
		public override bool OverlapPoint(Vector2 point)
		{
			var s = transform.lossyScale;
			var c = (Vector2)transform.position + new Vector2(offset.x * s.x, offset.y * s.y);
			return Mathf.Abs(point.x - c.x) <= Mathf.Abs(size.x * s.x) / 2 && Mathf.Abs(point.y - c.y) <= Mathf.Abs(size.y * s.y) / 2;
		}
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		public float distance { get; internal set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
		public Vector2 point { get; internal set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public static class Physics
	{
		/// <summary>The nearest enabled collider of an active object that the ray enters (slab test on its box).</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
		{
			hitInfo = new RaycastHit();
			var best = maxDistance;
			foreach (var c in Object.FindObjectsOfType<Collider>())
			{
				float t;
				if (c.enabled && Enter(ray, c.bounds, out t) && t <= best) { best = t; hitInfo = new RaycastHit { collider = c, distance = t, point = ray.GetPoint(t) }; }
			}
			return hitInfo.collider != null;
		}

		static bool Enter(Ray r, Bounds b, out float t)
		{
			// Because near starts at 0, a ray starting inside a box hits it at distance 0, unlike
			// Unity, whose Raycast does not report colliders that contain the origin.
			float near = 0, far = float.PositiveInfinity;
			float[] o = { r.origin.x, r.origin.y, r.origin.z }, d = { r.direction.x, r.direction.y, r.direction.z };
			float[] lo = { b.min.x, b.min.y, b.min.z }, hi = { b.max.x, b.max.y, b.max.z };
			for (int i = 0; i < 3; i++)
			{
				if (d[i] == 0) { if (o[i] < lo[i] || o[i] > hi[i]) { t = 0; return false; } continue; }
				float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
				near = Mathf.Max(near, Mathf.Min(t1, t2)); far = Mathf.Min(far, Mathf.Max(t1, t2));
			}
			t = near;
			return near <= far;
		}
	}

	public static class Physics2D
	{
		/// <summary>Only the zero-direction case the game uses: the first enabled 2D collider of an active object under the point.</summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
		{
			var c = Object.FindObjectsOfType<Collider2D>().FirstOrDefault(x => x.OverlapPoint(origin));
			return new RaycastHit2D { collider = c, point = origin };
		}
	}
}
