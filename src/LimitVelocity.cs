/*
 * Each frame rescales the rigidbody's velocity to velLimit when it is faster, keeping direction;
 * 50 becomes 40.
 */
using UnityEngine;

public class LimitVelocity : MonoBehaviour {
	public Rigidbody rb;
	public float velLimit = 40f;

	void Start(){
		if (rb == null) {
			rb = GetComponent<Rigidbody>();
		}
	}

	void Update(){
		if (rb.velocity.magnitude>velLimit) {
			rb.velocity= rb.velocity.normalized*velLimit;
		}
	} 
}
