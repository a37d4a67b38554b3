// Stand-in for Unity's Rigidbody: each physics step it moves its transform by velocity and angularVelocity; forces change
// those by mass and ForceMode (the inertia is taken as the mass about every axis). With useGravity it falls by
// Physics.gravity and comes to rest on the first non-trigger collider beneath it; Physics pushes overlapping bodies
// apart sideways; no other collision response.
using System;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32,
		FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
	}

	public class Rigidbody : Component
	{
		public float mass = 1f, drag = 0f, angularDrag = 0.05f, maxAngularVelocity = 7f;
		public bool useGravity = true;
		public RigidbodyConstraints constraints;
		public Vector3 centerOfMass;

		Vector3 m_Velocity, m_AngularVelocity;
		bool m_IsKinematic;
		// Pending changes for the next step: accelerations (scaled by the step) and instant velocity changes.
		Vector3 accel, dv, angAccel, dw;
		Vector3? movePosition;
		bool sleeping;
		// Pending changes belong to the step they were made for; a body that sat that step out (its object
		// inactive) drops them, as Unity takes an inactive body out of the simulation. steps counts the steps run.
		internal static int steps;
		int pendingStep;
		// What the body rests on (null in the air); in the step it lands, the velocity it came in with and its
		// lowest collider, for the collision that landing reports.
		internal Collider ground, landedBy;
		internal Vector3? landing;

		// Made kinematic, the body stops: its velocities are cleared.
		public bool isKinematic { get => m_IsKinematic; set { m_IsKinematic = value; if (value) m_Velocity = m_AngularVelocity = Vector3.zero; } }
		public Vector3 velocity { get => m_Velocity; set { m_Velocity = value; sleeping = false; } }
		public Vector3 angularVelocity { get => m_AngularVelocity; set { m_AngularVelocity = value; sleeping = false; } }
		public Vector3 position { get => transform.position; set => transform.position = value; }
		public Vector3 worldCenterOfMass => transform.TransformPoint(centerOfMass);

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { Add(ref accel, ref dv, force, mode); }
		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { Add(ref angAccel, ref dw, torque, mode); }
		public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { AddTorque(transform.TransformDirection(torque), mode); }

		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
		{
			AddForce(force, mode);
			AddTorque(Vector3.Cross(position - worldCenterOfMass, force), mode);
		}

		// Pushes away from the explosion (its centre taken upwardsModifier lower for the direction), falling off
		// linearly to nothing at explosionRadius; a radius of 0 means full force at any distance.
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
		{
			Vector3 c = worldCenterOfMass;
			float dist = Vector3.Distance(c, explosionPosition);
			if (explosionRadius > 0f && dist > explosionRadius) return;
			float f = explosionRadius > 0f ? explosionForce * (1f - dist / explosionRadius) : explosionForce;
			Vector3 dir = (c - (explosionPosition - Vector3.up * upwardsModifier)).normalized;
			AddForce((dir.sqrMagnitude > 0f ? dir : Vector3.up) * f, mode);
		}

		void Add(ref Vector3 perSecond, ref Vector3 instant, Vector3 v, ForceMode mode)
		{
			float m = mass > 0f ? mass : 1f;
			switch (mode)
			{
				case ForceMode.Force: perSecond += v / m; break;
				case ForceMode.Acceleration: perSecond += v; break;
				case ForceMode.Impulse: instant += v / m; break;
				default: instant += v; break;
			}
			sleeping = false;
			pendingStep = steps;
		}

		public void MovePosition(Vector3 position) { movePosition = position; sleeping = false; pendingStep = steps; }

		public void Sleep() { m_Velocity = m_AngularVelocity = Vector3.zero; sleeping = true; }
		public bool IsSleeping() => sleeping;

		internal void Step(float dt)
		{
			Transform t = transform;
			landing = null;
			if (pendingStep != steps) { movePosition = null; accel = dv = angAccel = dw = Vector3.zero; }
			if (movePosition.HasValue) { t.position = movePosition.Value; movePosition = null; }
			Vector3 a = accel, v = dv, aa = angAccel, w = dw;
			accel = dv = angAccel = dw = Vector3.zero;
			if (isKinematic) return;
			if (useGravity) a += Physics.gravity;
			m_Velocity = (m_Velocity + a * dt + v) * Math.Max(0f, 1f - drag * dt);
			m_AngularVelocity = (m_AngularVelocity + aa * dt + w) * Math.Max(0f, 1f - angularDrag * dt);
			if (m_AngularVelocity.magnitude > maxAngularVelocity) m_AngularVelocity = m_AngularVelocity.normalized * maxAngularVelocity;
			int c = (int)constraints;
			if ((c & 2) != 0) m_Velocity.x = 0f;
			if ((c & 4) != 0) m_Velocity.y = 0f;
			if ((c & 8) != 0) m_Velocity.z = 0f;
			if ((c & 16) != 0) m_AngularVelocity.x = 0f;
			if ((c & 32) != 0) m_AngularVelocity.y = 0f;
			if ((c & 64) != 0) m_AngularVelocity.z = 0f;
			if (useGravity && (c & 4) == 0) Fall(dt);
			if (m_Velocity.sqrMagnitude > 0f) t.position += m_Velocity * dt;
			float turn = m_AngularVelocity.magnitude;
			if (turn > 0f) t.rotation = Quaternion.AngleAxis(turn * dt * Mathf.Rad2Deg, m_AngularVelocity / turn) * t.rotation;
			// At rest (Unity's default sleep threshold on the kinetic energy per mass) the body counts as asleep.
			sleeping = 0.5f * (m_Velocity.sqrMagnitude + m_AngularVelocity.sqrMagnitude) < 0.005f;
		}

		// The body's lowest collider (wheels included) stops on the first non-trigger collider beneath the body that it
		// would reach in this step, sunk 1 mm into it so the two keep touching, and the body stops falling.
		void Fall(float dt)
		{
			Collider low = null;
			Bounds all = default;
			float bottom = 0f;
			foreach (Collider c in GetComponentsInChildren<Collider>())
			{
				if (!c.enabled || c.isTrigger || c.attachedRigidbody != this) continue;
				Bounds b = c.bounds;
				if (low == null) all = b; else all.Encapsulate(b);
				if (low == null || b.min.y < bottom) { low = c; bottom = b.min.y; }
			}
			Collider under = low == null || m_Velocity.y > 0f ? null : Physics.Beneath(all, this);
			float to = under ? under.bounds.max.y - 0.001f : 0f;
			if (under == null || bottom + m_Velocity.y * dt > to) { ground = null; return; }
			if (ground == null) { landing = m_Velocity; landedBy = low; }
			ground = under;
			m_Velocity.y = 0f;
			transform.position += new Vector3(0f, to - bottom, 0f);
		}
	}
}
