// Stand-in for Unity's Collider and its box, sphere, capsule and mesh kinds: a shape whose world bounds (from center,
// size/radius/height, the transform's position, rotation and lossyScale) the physics queries and contacts test. As in
// Unity, a collider that is off (disabled, or its object inactive) has empty bounds.
using System;

namespace UnityEngine
{
	public class PhysicMaterial : Object { }

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public PhysicMaterial material;

		public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
		public Bounds bounds => enabled && gameObject.activeInHierarchy ? WorldBounds() : new Bounds(Vector3.zero, Vector3.zero);

		internal virtual Bounds WorldBounds() => Box(Vector3.zero, Vector3.one);

		// World axis-aligned bounds of a local box turned and scaled by the transform.
		internal Bounds Box(Vector3 center, Vector3 size)
		{
			Transform t = transform;
			Vector3 s = Vector3.Scale(t.lossyScale, size * 0.5f);
			Quaternion r = t.rotation;
			Vector3 ax = r * new Vector3(s.x, 0f, 0f), ay = r * new Vector3(0f, s.y, 0f), az = r * new Vector3(0f, 0f, s.z);
			Vector3 e = new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x), Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y), Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
			return new Bounds(t.TransformPoint(center), e * 2f);
		}

		internal Bounds Sphere(Vector3 center, float radius)
		{
			Vector3 s = transform.lossyScale;
			float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			return new Bounds(transform.TransformPoint(center), Vector3.one * (2f * r));
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		internal override Bounds WorldBounds() => Box(center, size);
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		internal override Bounds WorldBounds() => Sphere(center, radius);
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f, height = 2f;
		public int direction = 1;

		internal override Bounds WorldBounds()
		{
			float d = 2f * radius, h = Math.Max(height, d);
			return Box(center, direction == 0 ? new Vector3(h, d, d) : direction == 2 ? new Vector3(d, d, h) : new Vector3(d, h, d));
		}
	}

	public class MeshCollider : Collider
	{
		public bool convex;

		// The box around the vertices of the object's MeshFilter mesh; a unit box when there is none.
		internal override Bounds WorldBounds()
		{
			MeshFilter f = GetComponent<MeshFilter>();
			Vector3[] v = f && f.mesh ? f.mesh.vertices : null;
			if (v == null || v.Length == 0) return Box(Vector3.zero, Vector3.one);
			Vector3 lo = v[0], hi = v[0];
			foreach (Vector3 p in v) { lo = Vector3.Min(lo, p); hi = Vector3.Max(hi, p); }
			return Box((lo + hi) * 0.5f, hi - lo);
		}
	}
}
