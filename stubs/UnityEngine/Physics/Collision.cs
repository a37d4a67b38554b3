// Stand-in for Unity's Collision, ContactPoint and RaycastHit: what a contact or a query reports.
using System;

namespace UnityEngine
{
	public struct ContactPoint
	{
		public Vector3 point, normal;
		public Collider thisCollider, otherCollider;
		public float separation;
	}

	public class Collision
	{
		/// <summary>
		/// These are plain writable fields here; in Unity they are read-only properties.
		/// </summary>
		public Collider collider;
		public Rigidbody rigidbody;
		public Vector3 relativeVelocity;
		public ContactPoint[] contacts;

		public GameObject gameObject => rigidbody ? rigidbody.gameObject : collider.gameObject;
		public Transform transform => rigidbody ? rigidbody.transform : collider.transform;
	}

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;

		public Transform transform => rigidbody ? rigidbody.transform : collider ? collider.transform : null;
		public Rigidbody rigidbody => collider ? collider.attachedRigidbody : null;
	}
}
