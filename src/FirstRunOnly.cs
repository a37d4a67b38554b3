/*
 * Deactivates this object at start once the game manager reports the first run done.
 */
using UnityEngine;

public class FirstRunOnly : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		if(GameManager.Instance != null && GameManager.Instance.isFirstRunDone()) {
			gameObject.SetActive(false);
		}
	}
}
