/*
 * Applies an impulse explosion and a random spin to rigidbodies when the object starts. With
 * limitToMyHierarchy set, it affects only its own child rigidbodies. Otherwise it first sends a
 * hit to Walker or WalkerCop objects inside the sphere, then gathers every rigidbody whose
 * collider lies within radius on the mask layers. Each found body is filtered by mask again before
 * any force is applied.
 */
using UnityEngine;
using System.Collections.Generic;

public class AddExplosionForce : MonoBehaviour {
	public LayerMask mask = -1;

	Rigidbody[] children;
	public float power = 60.0F;
	public float radius = 2.7F;
	public float torque = 2.0F;

	public bool limitToMyHierarchy = true;

	// Use this for initialization
	void Start () {
		if(limitToMyHierarchy){
			children = GetComponentsInChildren<Rigidbody>();
		}
		else{
			KillWalkers();
			children = NearbyRigidbodies(transform.position, radius);
		}

		if(children != null){
			foreach (Rigidbody rb in children){
				MyDebug.Log("force finds: "+rb.gameObject.name);
	            // Layer test: shifting 1 by the layer index gives that layer's bit, e.g. layer 9
	            // gives 512, and that bit must be set in mask.
	            if (((1 << rb.gameObject.layer) & mask) != 0){
					MyDebug.Log("correct layer: "+rb.gameObject.name);
					// The spin is a random impulse about the local forward axis, between -torque
					// and +torque.
					if(torque > 0)	rb.AddTorque(transform.forward * Random.Range(-torque, torque), ForceMode.Impulse);
					// The upwards modifier of 3.0 throws bodies upward as well as outward from
					// this position.
					if(power != 0)	rb.AddExplosionForce(power, transform.position, radius, 3.0F, ForceMode.Impulse);
				}
			}
		}
	}

	private void KillWalkers(){
		Collider[] colliders;
		colliders = Physics.OverlapSphere(transform.position, radius, mask);
		for ( int i = 0; i < colliders.Length; i++ ){
			GameObject other = colliders[i].gameObject;
			if(other.GetComponent<Walker>() || other.GetComponent<WalkerCop>()){
				if(other.GetComponent<Osuma>()){
					other.GetComponent<Osuma>().Hit(1, true, false);
				}
			}
		}
	}

	/// <summary>
	/// Returns null, not an empty array, when no collider in range has a rigidbody; Start checks
	/// for this.
	/// </summary>
	private Rigidbody[] NearbyRigidbodies(Vector3 center, float radius){
		Rigidbody[] nearestRigidbodies = null;
		List<Rigidbody> l = new List<Rigidbody>();

		Collider[] colliders;
		colliders = Physics.OverlapSphere(center, radius, mask);
		for ( int i = 0; i < colliders.Length; i++ ){
			if(colliders[i].GetComponent<Rigidbody>() != null){
				l.Add(colliders[i].GetComponent<Rigidbody>());
			}
		}
		if(l.Count > 0){
			nearestRigidbodies = new Rigidbody[l.Count];
			for(int u=0; u< l.Count; u++){
				nearestRigidbodies[u] = l[u];
			}
		}

		return nearestRigidbodies;
	}

}
