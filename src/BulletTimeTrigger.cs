/*
 * An invisible one-shot trigger that starts GameManager bullet time for duration seconds when the
 * player enters.
 */
using UnityEngine;

public class BulletTimeTrigger : MonoBehaviour {

	bool triggered = false;
	public float duration = 2f;

	private void Awake()
	{
		if( GetComponent<Renderer>() != null )
		{
			GetComponent<Renderer>().enabled = false;
		}
	}

	void OnTriggerEnter(Collider other)
	{
		if( triggered )
		{
			return;
		}

		// The Player tag is accepted on either the collider's root or its own object.
		if( other.transform.root.gameObject.tag == "Player" || other.gameObject.tag == "Player" )
		{
			triggered = true;
			GameManager.Instance.BulletTime( duration );
		}

	}
}
