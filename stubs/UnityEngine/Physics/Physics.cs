// Stand-in for Unity's Physics: ray, box and sphere queries against the enabled colliders' world bounds and layer masks,
// and the step (Physics.Simulate, called by the Host after FixedUpdate) that moves the bodies (falling by gravity onto
// what is beneath them) and sends OnTrigger/OnCollision Enter, Stay and Exit for bounds that begin, go on or stop
// overlapping, and OnCollisionEnter for a body that landed on its wheels; after those, overlapping dynamic bodies are
// pushed apart sideways.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 4, DefaultRaycastLayers = -5, AllLayers = -1;
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
			=> Cast(origin, direction, Vector3.zero, out _, maxDistance, layerMask, queryTriggerInteraction, null);

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
			=> Cast(origin, direction, Vector3.zero, out hitInfo, maxDistance, layerMask, queryTriggerInteraction, null);

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
			=> Cast(ray.origin, ray.direction, Vector3.zero, out hitInfo, maxDistance, layerMask, queryTriggerInteraction, null);

		public static bool BoxCast(Vector3 center, Vector3 halfExtents, Vector3 direction, out RaycastHit hitInfo, Quaternion orientation, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			Vector3 ax = orientation * new Vector3(halfExtents.x, 0f, 0f), ay = orientation * new Vector3(0f, halfExtents.y, 0f), az = orientation * new Vector3(0f, 0f, halfExtents.z);
			Vector3 e = new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x), Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y), Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
			return Cast(center, direction, e, out hitInfo, maxDistance, layerMask, queryTriggerInteraction, null);
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			var found = new List<Collider>();
			foreach (Collider c in Live(layerMask, queryTriggerInteraction))
				if (c.bounds.SqrDistance(position) <= radius * radius) found.Add(c);
			return found.ToArray();
		}

		static List<Collider> Live(int layerMask, QueryTriggerInteraction q)
		{
			var list = new List<Collider>();
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
				if (c.enabled && !(c is WheelCollider) && (layerMask & (1 << c.gameObject.layer)) != 0 && !(c.isTrigger && q == QueryTriggerInteraction.Ignore))
					list.Add(c);
			return list;
		}

		// Sweeps a box of half extents ext (zero for a ray) from origin; the nearest collider whose bounds it enters within
		// maxDistance is hit. As in Unity, colliders the cast starts inside of are not hit. ignore skips one body's colliders.
		internal static bool Cast(Vector3 origin, Vector3 direction, Vector3 ext, out RaycastHit hit, float maxDistance, int layerMask, QueryTriggerInteraction q, Rigidbody ignore)
		{
			hit = default;
			if (direction.sqrMagnitude == 0f) return false;
			Ray ray = new Ray(origin, direction);
			float best = maxDistance;
			bool found = false;
			foreach (Collider c in Live(layerMask, q))
			{
				if (ignore && c.attachedRigidbody == ignore) continue;
				Bounds b = c.bounds, grown = b;
				grown.extents += ext;
				if (!grown.IntersectRay(ray, out float d) || d < 0f || d > best) continue;
				best = d;
				found = true;
				Vector3 at = ray.GetPoint(d), rel = at - grown.center, g = grown.extents;
				float fx = g.x > 0f ? Math.Abs(rel.x) / g.x : 0f, fy = g.y > 0f ? Math.Abs(rel.y) / g.y : 0f, fz = g.z > 0f ? Math.Abs(rel.z) / g.z : 0f;
				Vector3 n = fx >= fy && fx >= fz ? new Vector3(Math.Sign(rel.x), 0f, 0f) : fy >= fz ? new Vector3(0f, Math.Sign(rel.y), 0f) : new Vector3(0f, 0f, Math.Sign(rel.z));
				hit = new RaycastHit { point = b.ClosestPoint(at), normal = n, distance = d, collider = c };
			}
			return found;
		}

		// The non-trigger collider, not one of self's, under bounds b: the highest top no higher than b's middle.
		internal static Collider Beneath(Bounds b, Rigidbody self)
		{
			Collider best = null;
			float top = float.NegativeInfinity;
			foreach (Collider c in Live(AllLayers, QueryTriggerInteraction.Ignore))
			{
				Bounds o = c.bounds;
				if (o.max.y > b.center.y || o.max.y <= top || o.min.x >= b.max.x || o.max.x <= b.min.x || o.min.z >= b.max.z || o.max.z <= b.min.z) continue;
				if (c.attachedRigidbody == self) continue;
				best = c;
				top = o.max.y;
			}
			return best;
		}

		// ---- the step ----

		class Touch { public Collider a, b; public bool trigger; }

		static Dictionary<(int, int), Touch> touching = new Dictionary<(int, int), Touch>();

		internal static void Simulate(float dt)
		{
			Rigidbody[] bodies = Object.FindObjectsOfType<Rigidbody>();
			// Wheels are in no contact pair: a body that landed on them in the last step gets its OnCollisionEnter now,
			// after the FixedUpdate that found its wheels on the ground, as wheels touch before the body in Unity.
			foreach (Rigidbody r in bodies)
				if (r && r.landing.HasValue && r.landedBy is WheelCollider && r.landedBy && r.ground) Send(new Touch { a = r.landedBy, b = r.ground }, "Enter");
			foreach (Rigidbody r in bodies) r.Step(dt);
			Rigidbody.steps++;
			foreach (WheelCollider w in Object.FindObjectsOfType<WheelCollider>()) if (w.enabled) w.Step(dt);
			Contacts();
		}

		// Pairs need a rigidbody on one side (not both the same body); a collision, as against a trigger contact,
		// needs a body that is not kinematic.
		static void Contacts()
		{
			var cols = new List<Collider>();
			foreach (Collider c in Object.FindObjectsOfType<Collider>()) if (c.enabled && !(c is WheelCollider)) cols.Add(c);
			int n = cols.Count;
			var bounds = new Bounds[n];
			var bodies = new Rigidbody[n];
			for (int i = 0; i < n; i++) { bounds[i] = cols[i].bounds; bodies[i] = cols[i].attachedRigidbody; }
			var now = new Dictionary<(int, int), Touch>();
			var pushed = new List<Touch>();
			for (int i = 0; i < n; i++)
				for (int j = i + 1; j < n; j++)
				{
					Rigidbody ra = bodies[i], rb = bodies[j];
					if (ra == null && rb == null || ra != null && ra == rb) continue;
					bool trigger = cols[i].isTrigger || cols[j].isTrigger;
					if (!trigger && !(ra != null && !ra.isKinematic) && !(rb != null && !rb.isKinematic)) continue;
					if (!bounds[i].Intersects(bounds[j])) continue;
					int ia = cols[i].GetInstanceID(), ib = cols[j].GetInstanceID();
					var t = now[ia < ib ? (ia, ib) : (ib, ia)] = new Touch { a = cols[i], b = cols[j], trigger = trigger };
					if (!trigger && ra != null && !ra.isKinematic && rb != null && !rb.isKinematic) pushed.Add(t);
				}
			var before = touching;
			touching = now;
			foreach (var kv in now)
				Send(kv.Value, before.TryGetValue(kv.Key, out Touch old) && old.trigger == kv.Value.trigger ? "Stay" : "Enter");
			// Apart again: Exit. A collider that was destroyed, disabled or deactivated gets none, as in Unity.
			foreach (var kv in before)
				if (!now.ContainsKey(kv.Key) && Present(kv.Value.a) && Present(kv.Value.b)) Send(kv.Value, "Exit");
			foreach (Touch t in pushed) Separate(t.a, t.b);
		}

		// Two dynamic bodies that overlap are pushed apart (the lighter the further) along x or z, whichever they overlap
		// less, to 1 mm apart (bounds that touch still overlap). One whose middle is above the other's top stands on it:
		// that is the fall's part.
		static void Separate(Collider a, Collider b)
		{
			if (!Present(a) || !Present(b)) return;
			Bounds x = a.bounds, y = b.bounds;
			if (!x.Intersects(y)) return;
			Vector3 pen = Vector3.Min(x.max, y.max) - Vector3.Max(x.min, y.min), away = x.center - y.center;
			if (x.center.y > y.max.y || y.center.y > x.max.y) return;
			Vector3 push = pen.x <= pen.z ? new Vector3((away.x < 0f ? -1f : 1f) * (pen.x + 0.001f), 0f, 0f)
				: new Vector3(0f, 0f, (away.z < 0f ? -1f : 1f) * (pen.z + 0.001f));
			Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
			float share = ra.mass + rb.mass > 0f ? rb.mass / (ra.mass + rb.mass) : 0.5f;
			ra.transform.position += push * share;
			rb.transform.position -= push * (1f - share);
		}

		static bool Present(Collider c) => c && c.enabled && c.gameObject.activeInHierarchy;

		static void Send(Touch t, string phase)
		{
			if (t.trigger)
			{
				Deliver(t.a, "OnTrigger" + phase, t.b);
				Deliver(t.b, "OnTrigger" + phase, t.a);
			}
			else
			{
				Deliver(t.a, "OnCollision" + phase, Hit(t.a, t.b));
				Deliver(t.b, "OnCollision" + phase, Hit(t.b, t.a));
			}
		}

		// To the collider's object and, if it is another, to the object of the body it belongs to.
		static void Deliver(Collider self, string message, object arg)
		{
			if (!Present(self)) return;
			GameObject go = self.gameObject;
			go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
			Rigidbody body = self.attachedRigidbody;
			if (body && body.gameObject != go && body.gameObject.activeInHierarchy) body.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}

		// A body that has just landed counts with the velocity it came down with.
		static Vector3 Velocity(Rigidbody r) => r ? r.landing ?? r.velocity : Vector3.zero;

		// The collision as self sees it: one contact at the middle of the bounds' overlap, its normal along the axis of
		// least overlap pointing from the other toward self.
		static Collision Hit(Collider self, Collider other)
		{
			if (!self || !other) return null;
			Bounds a = self.bounds, b = other.bounds;
			Vector3 lo = Vector3.Max(a.min, b.min), hi = Vector3.Min(a.max, b.max), pen = hi - lo, away = a.center - b.center;
			Vector3 normal = pen.x <= pen.y && pen.x <= pen.z ? new Vector3(away.x < 0f ? -1f : 1f, 0f, 0f)
				: pen.y <= pen.z ? new Vector3(0f, away.y < 0f ? -1f : 1f, 0f) : new Vector3(0f, 0f, away.z < 0f ? -1f : 1f);
			Rigidbody mine = self.attachedRigidbody, theirs = other.attachedRigidbody;
			return new Collision
			{
				collider = other,
				rigidbody = theirs,
				relativeVelocity = Velocity(theirs) - Velocity(mine),
				contacts = new[] { new ContactPoint { point = (lo + hi) * 0.5f, normal = normal, thisCollider = self, otherCollider = other, separation = -Math.Min(pen.x, Math.Min(pen.y, pen.z)) } }
			};
		}
	}
}
