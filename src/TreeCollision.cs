/*
 * Reacts when a rigidbody whose root is on a layer in mask enters the tree trigger. Every such
 * entry plays a sound, while only speeds above minimumMagnitude (6) shake the branches, play
 * particles and swing the trunk.
 */
using UnityEngine;

public class TreeCollision : MonoBehaviour {
	
	bool bump;
	Quaternion startRot;
	public Heilunta trunk;
	public Shake branches;
	public ParticleSystem particles;
	private float nextShake;
	float duration = 2.0f;
	float shakeRate = 0.8f;
	float minimumMagnitude = 6.0f;
	public LayerMask mask = -1;
	public float trunkRotationDuration = 0.4f;
	public AudioClip audioClip;

	void Start () {
		startRot = transform.rotation;
	}

	void OnTriggerEnter(Collider other) {
	
		if (Time.time < nextShake){
			return;
		}
		
		// Both the layer check and the rigidbody lookup use the root object, so a collider on any
		// child of a vehicle counts.
		if (((1 << other.transform.root.gameObject.layer) & mask) != 0){
			
			if(other.transform.root.gameObject.GetComponent<Rigidbody>() != null){

				if (SoundManager.Instance != null && audioClip != null){
					SoundManager.Instance.RandomizeSfx(audioClip, audioClip);
				}

				if(other.transform.root.gameObject.GetComponent<Rigidbody>().velocity.magnitude > minimumMagnitude){
					
					if(branches != null){
						branches.ShakeMe();
					}
					
					if(particles !=null){
						particles.Play();
					}
					
					if (trunkRotationDuration > 0){
						if (trunk != null){
							trunk.Aktivoi(trunkRotationDuration);
						}
					}
					
					// The cooldown starts only after a hard hit, so slow contacts can keep playing
					// the sound.
					nextShake = Time.time + shakeRate;
				}
			}
		}
	}
}
