/*
 * Plays a particle effect when an object on a layer in mask enters, at most once every 5 s and not
 * before the game has started.
 */
using UnityEngine;

public class TriggerParticle : MonoBehaviour {

	public ParticleSystem myParticle;
	public LayerMask mask = -1;
	/// <summary>
	/// Starts at 5, so nothing plays during the first 5 s of Time.time.
	/// </summary>
	float nextTime = 5.0f;
	float rate = 5.0f;


	void OnTriggerEnter(Collider other) {
		if (Time.time < nextTime){
			return;
		}

		// Without a GameManager, the started check is skipped.
		if (GameManager.Instance != null){
			if(!GameManager.Instance.isGameStarted()){
				return;
			}
		}

		if (((1 << other.gameObject.layer) & mask) != 0){
			myParticle.Play ();
			nextTime = Time.time + rate;
		}

	}
}
