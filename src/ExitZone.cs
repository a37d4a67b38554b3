/*
 * Sends the player home once when a collider rooted on a Player-tagged object enters or stays in
 * this trigger. It does nothing after game over, and the flag prevents repeat calls.
 */
using UnityEngine;

public class ExitZone : MonoBehaviour {

	private bool playerEntered = false;
	
	void OnTriggerEnter(Collider other) {
		
		if(playerEntered || GameManager.Instance.isGameOver())
			return;
		
		if(other.transform.root.gameObject.tag == "Player")
			PlayerEntered();
	}
	
	void OnTriggerStay (Collider other) {
		
		if(playerEntered || GameManager.Instance.isGameOver())
			return;
		if(other.transform.root.gameObject.tag == "Player")
			PlayerEntered();
	}
	
	void PlayerEntered() {
		
		if(playerEntered)
			return;
		
		playerEntered = true;
		GameManager.Instance.Home();
	}
}
