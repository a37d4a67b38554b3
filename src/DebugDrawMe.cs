/*
 * Clones the drawable at its own position and rotation every frequency seconds until maxCopies
 * clones exist.
 */
using UnityEngine;

public class DebugDrawMe : MonoBehaviour {
	public GameObject drawable;
	public float frequency = 0.5f;
	public int maxCopies=10;
	// Use this for initialization
	void Start () {
		InvokeRepeating ("MakeCopy", 0f, frequency);
	}

	void MakeCopy(){
		// The repeating call keeps firing after the count reaches zero but does nothing.
		if (maxCopies <= 0) {
			return;
		}
		Instantiate(drawable,drawable.transform.position,drawable.transform.rotation);
		maxCopies--;
	}
}
