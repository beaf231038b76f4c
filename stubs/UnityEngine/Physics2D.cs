// Stand-in for UnityEngine (Unity 4.6): not the engine, a small replacement that lets the game run.
// Physics2D: point, ray and circle queries over the enabled BoxCollider2Ds of active objects.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		public bool OverlapPoint(Vector2 point)
		{
			Bounds b = bounds;
			Vector3 min = b.min, max = b.max;
			return point.x >= min.x && point.x <= max.x && point.y >= min.y && point.y <= max.y;
		}
	}

	// Axis aligned in world space: centre = TransformPoint(center), half size = size / 2 * |lossyScale|.
	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one, center;
		public Vector2 offset { get { return center; } set { center = value; } }
		/// <summary>
		/// Rotation of the transform is left out here, so a turned box keeps its unturned extents.
		/// In Unity a BoxCollider2D turns with its object, and its bounds grow to enclose the
		/// turned box.
		/// </summary>
		public override Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.TransformPoint(center), new Vector3(size.x * Math.Abs(s.x), size.y * Math.Abs(s.y), 0));
			}
		}
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public Vector2 point;
		public float distance;
		public Transform transform { get { return (object)collider == null ? null : collider.transform; } }
		public static implicit operator bool(RaycastHit2D h) { return (object)h.collider != null; }
	}

	public static class Physics2D
	{
		public const int DefaultRaycastLayers = ~4;

		static List<Collider2D> Colliders(int layerMask)
		{
			List<Collider2D> r = new List<Collider2D>();
			foreach (GameObject g in Engine.objects)
			{
				if (g.destroyed || (layerMask & (1 << g.layer)) == 0 || !g.activeInHierarchy) continue;
				foreach (Component c in g.comps) if (c is Collider2D && !c.destroyed && ((Collider2D)c).enabled) r.Add((Collider2D)c);
			}
			return r;
		}

		public static int OverlapCircleNonAlloc(Vector2 point, float radius, Collider2D[] results, int layerMask = DefaultRaycastLayers)
		{
			int n = 0;
			foreach (Collider2D c in Colliders(layerMask))
			{
				if (n >= results.Length) break;
				Bounds b = c.bounds;
				Vector3 min = b.min, max = b.max;
				float dx = point.x - Mathf.Clamp(point.x, min.x, max.x), dy = point.y - Mathf.Clamp(point.y, min.y, max.y);
				if (dx * dx + dy * dy <= radius * radius) results[n++] = c;
			}
			return n;
		}

		// A zero direction or distance is a point test; depth is the collider's world z.
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity,
			int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
		{
			List<RaycastHit2D> hits = new List<RaycastHit2D>();
			Vector2 d = direction.normalized;
			bool point = d.sqrMagnitude == 0 || distance == 0;
			foreach (Collider2D c in Colliders(layerMask))
			{
				float z = c.transform.position.z;
				if (z < minDepth || z > maxDepth) continue;
				float t = 0;
				if (point) { if (!c.OverlapPoint(origin)) continue; }
				else if (!Slab(c.bounds, origin, d, distance, out t)) continue;
				hits.Add(new RaycastHit2D { collider = c, point = origin + d * t, distance = t });
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits.ToArray();
		}

		static bool Slab(Bounds b, Vector2 o, Vector2 d, float len, out float t)
		{
			float lo = 0, hi = len;
			for (int i = 0; i < 2; i++)
			{
				float min = b.min[i], max = b.max[i];
				if (Math.Abs(d[i]) < 1e-9f) { if (o[i] < min || o[i] > max) { t = 0; return false; } continue; }
				float a = (min - o[i]) / d[i], e = (max - o[i]) / d[i];
				lo = Math.Max(lo, Math.Min(a, e)); hi = Math.Min(hi, Math.Max(a, e));
			}
			t = lo;
			return lo <= hi;
		}
	}
}
