/*
 * A physics missile that drops under gravity, then ignites and steers toward the object tagged
 * "Player". Start saves the cruise speed, sets the live speed to zero and schedules Ignite
 * (gravity off, smoke on) and then Detonate. FixedUpdate does nothing until Detonate sets its
 * flag. After that it ramps speed, pulls the velocity toward the missile's forward axis, and
 * begins turning toward the target once it is moving fast enough. A hit on a qualifying layer
 * spawns deathPrefab, leaves the smoke behind and destroys the missile.
 */
using UnityEngine;

public class Missile : MonoBehaviour
{

	public float speed = 10f;
	public float acceleration = 2f;
	public int damage = 1;
	public float homingSpeed = 0.4f;
	public ParticleSystem mySmoke;
	float initSpeed;
	public Rigidbody rb;
	public GameObject deathPrefab;
	Vector3 targetPos;
	Transform target;
	Quaternion targetRotation;
	public bool homing;
	public float detonateTime = 0.5f;
	bool detonated;
	bool homingActivated;
	// Use this for initialization
	void Start ()
	{
		// Speed starts at zero so the Lerp in FixedUpdate ramps it up from rest toward the saved
		// cruise speed.
		initSpeed = speed;
		speed = 0f;
		detonated = false;
		homingActivated = false;
		mySmoke.SetEmissionRate(0f);
		if (GameObject.FindWithTag ("Player") != null) {
			target = GameObject.FindWithTag ("Player").transform;
			targetPos = target.position;
		} else {
			Debug.Log ("missile has no target");
			Destroy (gameObject);
		}
		
		if (rb == null) {
			rb = GetComponent<Rigidbody> ();
		}
		rb.useGravity = true;
		// With the default detonateTime of 0.5, Ignite runs at 0.3 s and Detonate at 0.5 s.
		Invoke ("Ignite", detonateTime - 0.2f);
		Invoke ("Detonate", detonateTime);

	}

	void Ignite ()
	{
		rb.useGravity = false;

		mySmoke.SetEmissionRate (20f);
	}

	void Detonate ()
	{
		detonated = true;
	}

	void FixedUpdate ()
	{
		if (rb == null) {
			return;
		}
		if (!detonated) {
			return;
		}
		// Example: acceleration 2 and a 0.02 s step close 4% of the remaining gap each step, so
		// speed goes from 0 to 0.4 toward a cruise speed of 10 on the first step.
		speed = Mathf.Lerp (speed, initSpeed, Time.deltaTime * acceleration);
		if (homing) {
			ReTarget ();
		}
		// homingActivated is never reset, so once the speed passes 20 the missile keeps turning
		// toward the target.
		if (rb.velocity.magnitude > 20f) {
			homingActivated = true; //Go forward first to avoid spinning in the air
		}
		if (homingActivated) {
			RotateTowardsTarget ();
		}

		Move ();
	}

	void ReTarget ()
	{
		// The missile aims one unit above the target. Without homing, targetPos keeps the position
		// read in Start.
		targetPos = target.position + Vector3.up;
	}

	void Move ()
	{
		rb.velocity = Vector3.Lerp (rb.velocity, transform.forward * speed, Time.deltaTime * acceleration);
	}

	void RotateTowardsTarget ()
	{
		targetRotation = Quaternion.LookRotation (targetPos - transform.position);

		// With homingSpeed 0.4 and a 0.02 s step, each step turns 0.8% of the remaining angle.
		transform.rotation = Quaternion.Slerp (transform.rotation, targetRotation, homingSpeed * Time.deltaTime);
	}

	void OnCollisionEnter (Collision collision)
	{
		if (collision.gameObject == gameObject) {
			return;
		}

		if (collision.gameObject.transform.root.gameObject == gameObject) {
			return;
		}

		// Hits on any layer other than 0, 15 or 16 are ignored, and the missile flies on.
		if (collision.gameObject.layer != 16 &&
		    collision.gameObject.layer != 15 &&
		    collision.gameObject.layer != 0) {
			return;
		}
		if (deathPrefab) {
			Instantiate (deathPrefab, transform.position, Quaternion.identity);
		}
		mySmoke.SetEmissionRate (0f);
		// The smoke is unparented so it outlives the destroyed missile and its existing particles
		// can fade out.
		mySmoke.gameObject.transform.parent = null;
		Destroy (gameObject);
	}


}
