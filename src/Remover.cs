/*
 * Deactivates this object once, the first time GameManager reports game over.
 */
using UnityEngine;

public class Remover : MonoBehaviour {

	bool removed;

	void Start() {

		removed = false;
	}

	void Update() {

		if (GameManager.Instance != null) {

			if (GameManager.Instance.isGameOver () == true) {
				
				Remove ();
			}		
		}
	}

	void Remove() {

		if (removed == true)
			return;

		removed = true;

		gameObject.SetActive (false);
	}
}
