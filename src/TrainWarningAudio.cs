/*
 * Plays a warning sound when an object on layer 21 enters the trigger, at most once per 10 s.
 */
using UnityEngine;

public class TrainWarningAudio : MonoBehaviour {

	public Renderer myRend;
	public AudioSource myAudio;
	private float warningTime;
	private float warningMinimumCycle = 10.0f;
	public LayerMask mask = -1;

	void Start () {
	
		if (myRend != null){
			myRend.enabled = false;
		}
	}
	
	void PlayAudio(){

		if (myAudio != null && !myAudio.isPlaying){
			myAudio.Play();
		}
		// Set even if the sound is already playing, so repeated entries keep pushing the next
		// allowed time forward.
		warningTime = Time.time + warningMinimumCycle;
	}

	void OnTriggerEnter(Collider other) {
		if (other.gameObject.layer == 21 && Time.time > warningTime){
			PlayAudio();
		}
	}

}
