using UnityEngine;

public class DontDestroy : MonoBehaviour {
	
	// Use this for initialization
	void Awake () {
		// Keeps this whole object alive across scene loads.
		DontDestroyOnLoad(transform.gameObject);
	}
}
