/*
 * Reports enemy birth on enable and death on disable to the game manager. On disable, it also
 * places pooled debris one unit ahead of itself.
 */
using UnityEngine;

public class Enemy : MonoBehaviour {

	void OnEnable() {
		if(GameManager.Instance != null)
			GameManager.Instance.EnemyBirth();
	}
	
	void OnDisable () {
		
		GameObject debris = ExplosionPooler.current.getPoliceDebris(0);
		if(debris != null) {
			debris.transform.position = transform.position + transform.forward;
			debris.SetActive(true);
		}
		
		if(GameManager.Instance != null)
			GameManager.Instance.EnemyDeath();
	}
}
