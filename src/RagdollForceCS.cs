/*
 * On a Push message, launches the rigidbody along the player's direction of travel tilted upward,
 * scaled by the player's speed times force.
 */
using UnityEngine;

public class RagdollForceCS : MonoBehaviour {
    
	public Rigidbody rb;
	
	// Use this for initialization
	void Start () {

		if (rb == null)
			rb = GetComponent<Rigidbody> ();
	}
	
	void Push(int force) {
		
		if (rb != null) {

			// Caps speed times force near 500; speed 50 with force 20 gives 1000, so force becomes
			// 10. At speed zero the product is 0, so no division happens.
			if (GameManager.Instance.getPlayerMagnitude () * force > 500.0f)
				force = (int) (500.0f / GameManager.Instance.getPlayerMagnitude ());
			
			rb.AddForce ((GameManager.Instance.getPlayerVelocity ().normalized + Vector3.up) * GameManager.Instance.getPlayerMagnitude () * force, ForceMode.Impulse);
			
			MyDebug.Log ("pushing: " + GameManager.Instance.getPlayerMagnitude () * force);
		}
		
		
		
		
	}
}
