/*
 * Plays an idle animation on a character until it is hit, then swaps it for a ragdoll posed like
 * the live character and hides the original. A GotHit message, or a trigger or collision with
 * anything outside layers 1, 8, 11, 12 and 15, calls Bump, which runs at most once. Alert instead
 * detaches the character, switches its colliders, enables a NavMeshAgent and Walker, and removes
 * this component so the Walker takes over.
 */
using UnityEngine;

public class Poser : MonoBehaviour {

	private Animation anim;
	private Rigidbody rb;
	private string idleAnim = "driver_sadkeanu";

	public CurrentVisibility currentVisibility;

	private bool bump = false;

	public GameObject exploPrefab;

	public GameObject ragdoll;

	// Use this for initialization
	void Start () {
	
		rb = GetComponent<Rigidbody> ();

		anim = GetComponent<Animation> ();
		anim.Play (idleAnim);
	}

	void Bump() {
		

		if (bump == true)
			return;

		bump = true;

		Destroy (rb);


		GameObject ragoll = Instantiate (ragdoll);

		// Copy the live pose onto the ragdoll so it starts from the character's current stance
		// rather than its prefab pose.
		CopyTransformsRecurse (transform, ragoll);



		foreach (Transform child in transform) {
			child.gameObject.SetActive (false);
		}

		if (exploPrefab)
			Instantiate (exploPrefab, transform.position, Quaternion.identity);

		gameObject.SetActive (false);
	}


	/// <summary>
	/// Walks the ragdoll's hierarchy and matches each child to a source child with the same name; a
	/// ragdoll bone with no same-named source keeps its prefab transform, and its subtree is
	/// skipped.
	/// </summary>
	void CopyTransformsRecurse(Transform src, GameObject dst)
	{
		dst.transform.position = src.position;
		dst.transform.rotation = src.rotation;

		foreach (Transform child in dst.transform)
		{
			var curSrc = src.Find(child.name);
			if (curSrc)
			{
				CopyTransformsRecurse(curSrc, child.gameObject);
			}
		}
	}

	void GotHit(int damage) {
		Bump ();
	}

	void OnTriggerEnter(Collider other) {

		if (bump == true)
			return;		

		// Contact with these layers is ignored; contact with any other layer knocks the character
		// over.
		if (other.gameObject.layer == 1 || other.gameObject.layer == 8 || other.gameObject.layer == 11 || other.gameObject.layer == 12 || other.gameObject.layer == 15) {

		} else {
			Bump ();
		}
	}

	void OnCollisionEnter(Collision collision) {	

		if (bump == true)
			return;		

		if (collision.gameObject.layer == 1 || collision.gameObject.layer == 8 || collision.gameObject.layer == 11 || collision.gameObject.layer == 12 || collision.gameObject.layer == 15) {

		} else {
			Bump ();
		}
	}

	void Alert() {
		MyDebug.Log ("keanu alerted");

		transform.parent = null;

		if (GetComponent<SphereCollider> ()) 
			GetComponent<SphereCollider> ().enabled = false;
		if (GetComponent<CapsuleCollider> ()) 
			GetComponent<CapsuleCollider> ().enabled = true;
		if (GetComponent<UnityEngine.AI.NavMeshAgent> ()) 
			GetComponent<UnityEngine.AI.NavMeshAgent> ().enabled = true;

		if (GetComponent<Walker> ()) {

			Walker walk = GetComponent<Walker> ();
			walk.enabled = true;
			walk.Start ();
			walk.Alert ();
		}
		
		// With this component removed, triggers and collisions no longer reach Bump after control
		// passes to Walker.
		Destroy (this);
	}
}
