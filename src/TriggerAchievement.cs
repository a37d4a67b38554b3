/*
 * Sets triggered once, the first time a collider tagged Player, or one whose root is tagged
 * Player, enters.
 */
using UnityEngine;

public class TriggerAchievement : MonoBehaviour {

	bool triggered;

	void OnTriggerEnter(Collider other){

		if (triggered){
			return;
		}

		if (other.gameObject.tag == "Player"){
			triggered = true;
		} else if (other.transform.root.gameObject.tag == "Player"){
			triggered = true;
		}
	}
}
