/*
 * Drives a rigidbody forward at a fixed speed while grounded and turns it toward target in the
 * horizontal plane each physics step. ChaserSteering turns the direction to the target into a
 * steering value, FixedUpdate rotates by that value, and close records whether the target is
 * within followDistance.
 */
using UnityEngine;

public class DebugNavigator : MonoBehaviour {

	public Rigidbody rb;
	
	public Transform target;
	Vector3 dirToTarget = Vector3.forward;
	private float steerDot;
	private float tmpSteer;
	private float amplifiedTurnSpeed;

	private float speed = 3f;
	private float turnSpeed = 3f;

	private float followDistance = 3f;
	[SerializeField]
	private bool close= false;

	private bool grounded = true;
	[Tooltip("Alta nollan, niin target on takana. 0.5 = 45 astetta")]
	private float targetAngleMin = 0.6f;

	Vector3 targetRot = Vector3.forward;
	Vector3 localVelocity = Vector3.zero;

	// Use this for initialization
	void Start () {
	}
	
	public void ChangeTarget(Transform uusi)
	{
		target = uusi;
	}

	// Update is called once per frame
	void FixedUpdate () {
		
	
		if(grounded)
			rb.velocity = transform.forward*speed;
		localVelocity = transform.InverseTransformDirection (rb.velocity);
		ChaserSteering ();
		targetRot = Vector3.up*tmpSteer*(turnSpeed+amplifiedTurnSpeed);
		// rotate
		transform.Rotate(targetRot*Time.deltaTime*60);
		// Comparing squared lengths avoids a square root; with followDistance 3, close is true
		// within 3 units.
		close = (dirToTarget.sqrMagnitude <= Mathf.Pow(followDistance,2));
	}

	// seuraa
	void ChaserSteering()
	{
		dirToTarget = target.position - transform.position;
		dirToTarget.y = 0f;

		Vector3 dirRight = transform.right;
		dirRight.y = 0f;
		dirRight.Normalize();

		// Positive when the target lies to the right and negative to the left. It is zero straight
		// ahead and straight behind, so a target directly behind gives no steer.
		steerDot = Vector3.Dot(dirRight, dirToTarget.normalized);
		
		// anna laskea. arvot aina -1-1 jakamisen
		tmpSteer = steerDot;
	}
}
