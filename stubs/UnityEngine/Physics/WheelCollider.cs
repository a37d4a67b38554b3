// Stand-in for Unity's WheelCollider: probes the ground with a ray down its suspension, rolls with the body's speed
// when grounded and spins up by motor torque (and down by brake torque) in the air; holds the car's tuning values.
using System;

namespace UnityEngine
{
	[Serializable]
	public struct JointSpring { public float spring, damper, targetPosition; }

	[Serializable]
	public struct WheelFrictionCurve { public float extremumSlip, extremumValue, asymptoteSlip, asymptoteValue, stiffness; }

	public struct WheelHit
	{
		public Collider collider;
		public Vector3 point, normal;
	}

	public class WheelCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f, suspensionDistance = 0.3f, mass = 20f;
		public float motorTorque, brakeTorque, steerAngle;
		public JointSpring suspensionSpring = new JointSpring { spring = 35000f, damper = 4500f, targetPosition = 0.5f };
		public WheelFrictionCurve forwardFriction = new WheelFrictionCurve { extremumSlip = 0.4f, extremumValue = 1f, asymptoteSlip = 0.8f, asymptoteValue = 0.5f, stiffness = 1f };
		public WheelFrictionCurve sidewaysFriction = new WheelFrictionCurve { extremumSlip = 0.2f, extremumValue = 1f, asymptoteSlip = 0.5f, asymptoteValue = 0.75f, stiffness = 1f };

		float spin, spinAngle; // radians per second, degrees

		public float rpm => spin * 60f / (2f * Mathf.PI);
		public bool isGrounded => Probe(out _, out _);

		public bool GetGroundHit(out WheelHit hit) => Probe(out hit, out _);

		public void GetWorldPose(out Vector3 pos, out Quaternion quat)
		{
			Transform t = transform;
			float travel = Probe(out _, out float dist) ? Math.Max(0f, dist - radius) : suspensionDistance;
			pos = t.TransformPoint(center) - t.up * travel;
			quat = t.rotation * Quaternion.Euler(spinAngle, steerAngle, 0f);
		}

		internal override Bounds WorldBounds() => Sphere(center, radius);

		// The ray from the wheel's centre down through suspension and radius, past its own body's colliders and triggers.
		bool Probe(out WheelHit hit, out float distance)
		{
			Transform t = transform;
			bool ok = Physics.Cast(t.TransformPoint(center), -t.up, Vector3.zero, out RaycastHit rh, suspensionDistance + radius,
				Physics.AllLayers, QueryTriggerInteraction.Ignore, attachedRigidbody);
			hit = new WheelHit { collider = rh.collider, point = rh.point, normal = rh.normal };
			distance = rh.distance;
			return ok;
		}

		internal void Step(float dt)
		{
			float r = Math.Max(radius, 0.01f);
			Rigidbody body = attachedRigidbody;
			if (body && Probe(out _, out _))
			{
				Transform t = transform;
				Vector3 arm = t.TransformPoint(center) - body.worldCenterOfMass;
				Vector3 v = body.velocity + Vector3.Cross(body.angularVelocity, arm);
				spin = Vector3.Dot(v, t.rotation * Quaternion.Euler(0f, steerAngle, 0f) * Vector3.forward) / r;
			}
			else
			{
				float inertia = 0.5f * Math.Max(mass, 0.01f) * r * r;
				spin = Mathf.MoveTowards(spin + motorTorque / inertia * dt, 0f, brakeTorque / inertia * dt);
			}
			spinAngle = (spinAngle + spin * dt * Mathf.Rad2Deg) % 360f;
		}
	}
}
