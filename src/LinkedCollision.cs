/*
 * Keeps the linked rigidbody kinematic and gravity-free until this object first hits something off
 * layer 15 other than that body, then releases it to physics once.
 */
using UnityEngine;

public class LinkedCollision : MonoBehaviour {
	public Rigidbody linkedRB;
	public bool collided;

	void Start(){
		if (linkedRB == null) {
			return;
		}
		linkedRB.isKinematic = true;
		linkedRB.useGravity = false;
	}

	void OnCollisionEnter(Collision collision) {
		if (collided || linkedRB == null) {
			return;
		}
		if (collision.gameObject.layer != 15 && collision.gameObject != linkedRB.gameObject) {
			linkedRB.isKinematic = false;
			linkedRB.useGravity = true;
			collided = true;
		}
	}

}
