/*
 * Keeps every part rigidbody kinematic and without gravity until a Player-rooted collision, then
 * turns off the main collider and lets every part fall.
 */
using UnityEngine;

public class BreakableBuilding : MonoBehaviour {
	
	public Rigidbody[] myParts;
	public bool broken = false;
	public Collider colli;

	void Awake()
	{
		foreach( Rigidbody rb in myParts )
		{
			rb.isKinematic = true;
			rb.useGravity = false;
		}
	}
	private void Rumble()
	{
		broken = true;
		// Turning off the main collider stops the released parts from resting on it.
		colli.isTrigger = true;
		colli.enabled = false;

		foreach( Rigidbody rb in myParts )
		{
			rb.isKinematic = false;
			rb.useGravity = true;
		}

	}

	void OnCollisionEnter( Collision collision )
	{
		if( broken || collision.transform.root.gameObject.tag != "Player" )
		{
			return;
		}

		Rumble();
	}

}
