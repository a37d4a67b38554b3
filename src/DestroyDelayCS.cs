/*
 * On enable, unless manually triggered, schedules Perform, which spawns the optional explosion and
 * deactivates the object. Disabling cancels the pending call.
 */
using UnityEngine;

public class DestroyDelayCS: MonoBehaviour {
	
	public Transform explosionPrefab;
	public float delay = 3.0f;
	public bool randomize = false;
	public bool manualTrigger = false;
	
	// Use this for initialization
	void OnEnable () {
		if(manualTrigger)
			return;
		
		float d = delay;
		// Randomizing varies the wait by up to a fifth, so 3 s becomes 2.4 to 3.6 s.
		if(randomize)
			d += Random.Range(-delay/5.0f, delay/5.0f);
		
		Invoke("Perform", d);
	}

	void OnDisable() {
		CancelInvoke();
	}
	
	void Perform() {
		if(explosionPrefab)
			Instantiate(explosionPrefab, transform.position, Quaternion.identity);
		
		gameObject.SetActive(false);
	}
}
