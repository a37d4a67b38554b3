/*
 * When enabled, sends an Alert message to every Civilian- or Enemy-tagged collider, including
 * triggers, within 20 units on layer mask 4096.
 */
using UnityEngine;

public class Alert : MonoBehaviour {
	private float radius = 20.0f;

	void OnEnable() {
		Collider[] hitColliders = Physics.OverlapSphere(transform.position, radius, 4096, QueryTriggerInteraction.Collide );
		foreach(Collider hitCollider in hitColliders){
			if(hitCollider.gameObject.tag == "Civilian" || hitCollider.gameObject.tag == "Enemy"){
				hitCollider.gameObject.SendMessage("Alert");
			}
		}
	}
}
