/*
 * Keeps a rigidbody kinematic until its first collision with an object whose own or root tag is
 * Player or Enemy, then hands it to physics with gravity; later collisions are ignored.
 */
using UnityEngine;

public class Pushable : MonoBehaviour {


	private Rigidbody rb;
	private bool collided = false;
	void Start () {
		rb = GetComponent <Rigidbody>();

		rb.isKinematic = true;
	}

	void OnCollisionEnter(Collision collision) {		

		if (collided == true)
		return;

		if (collision.gameObject.tag == "Player" || collision.gameObject.tag == "Enemy" || collision.transform.root.gameObject.tag == "Player" || collision.transform.root.gameObject.tag == "Enemy") {
			collided = true;
			rb.isKinematic = false;
			rb.useGravity = true;

		}
	}
}
