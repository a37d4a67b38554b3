/*
 * Kills the player once when a collider whose root is tagged Player enters or stays in this
 * trigger. The flag blocks repeat kills.
 */
using UnityEngine;

public class DestroyZone : MonoBehaviour {

	private bool playerEntered = false;
	
	void OnTriggerEnter(Collider other) {
		
		if(playerEntered)
			return;
		
		if(other.transform.root.gameObject.tag == "Player")
			PlayerEntered();
	}
	
	void OnTriggerStay (Collider other) {
		
		if(playerEntered)
			return;
		
		if(other.transform.root.gameObject.tag == "Player")
			PlayerEntered();
	}
	
	void PlayerEntered() {
		
		if(playerEntered)
			return;
		
		playerEntered = true;
		GameManager.Instance.KillPlayer();
	}
}
