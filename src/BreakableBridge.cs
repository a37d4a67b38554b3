/*
 * Keeps a bridge rigidbody frozen and without gravity until it breaks, either through
 * ManualCollision or after more than 2 seconds of continuous contact from a Player-rooted trigger
 * or a layer 19 collider. While unbroken, exit callbacks reset the contact timer. Once broken,
 * Update frees all constraints each frame and eases drag toward 0.01.
 */
using UnityEngine;

public class BreakableBridge : MonoBehaviour {

	public bool broken = false;

	public Rigidbody rb;
	public float collisionTime;

	Quaternion deltaRot;
	
	private void Start()
	{
		if( rb )
		{
			rb.useGravity = false;
			rb.Sleep();
			rb.constraints = RigidbodyConstraints.FreezeAll;
		}
		broken = false;

	}

	void Update()
	{
		if( broken && rb )
		{
			rb.constraints = RigidbodyConstraints.None;
			// The factor deltaTime*10 closes about a sixth of the remaining gap per frame at 60
			// fps.
			rb.drag = Mathf.Lerp( rb.drag, 0.01f, Time.deltaTime * 10f );
		}
	}

	public void ManualCollision()
	{

		broken = true;
		if( rb ) rb.useGravity = true;
	}

	void OnTriggerEnter( Collider other )
	{
		if( broken )
		{
			return;
		}
	}

	void OnTriggerStay( Collider other )
	{
		if( broken )
		{
			return;
		}

		if( other.transform.root.gameObject.tag != "Player" )
		{
			return;
		}


		// The timer is shared with OnCollisionStay, so trigger and collision contact time add up.
		collisionTime += Time.deltaTime;
		if( collisionTime > 2f )
		{
			broken = true;
			if( rb ) rb.useGravity = true;
		}
	}

	void OnTriggerExit( Collider other )
	{
		if( broken )
		{
			return;
		}
		collisionTime = 0f;

	}

	void OnCollisionEnter( Collision collision )
	{
		print( "dsadsa sad " + collision.gameObject.name );
	}

	void OnCollisionStay( Collision collisionInfo )
	{

		if( broken )
		{
			return;
		}

		if( collisionInfo.gameObject.layer != 19 )
		{
			return;
		}

		collisionTime += Time.deltaTime;
		if( collisionTime > 2f )
		{
			broken = true;
			if( rb ) rb.useGravity = true;
		}

	}

	void OnCollisionExit( Collision collisionInfo )
	{
		if( broken )
		{
			return;
		}
		collisionTime = 0f;

	}
	
}
