/*
 * Each frame sets music and ambient volume from SoundManager, and pauses both sources while the
 * application is unfocused or paused.
 */
using UnityEngine;

public class MenuMusicVolume : MonoBehaviour 
{
	public AudioSource myAudio;
	public AudioSource mySecondaryAudio;
	bool isPaused;
	void Start(){
		if (myAudio) { 
			// Ignoring listener volume keeps AudioListener.volume from scaling these sources.
			myAudio.ignoreListenerVolume = true;
		}
		if (mySecondaryAudio != null) {
			mySecondaryAudio.ignoreListenerVolume = true;
		}
	}

	void Update () {
	
		if (!myAudio || SoundManager.Instance == null) {
			return;
		}

		myAudio.volume = SoundManager.Instance.getMusicVol ();
		if (mySecondaryAudio) {
			// Ambient volume is divided by 100, so 50 becomes 0.5.
			mySecondaryAudio.volume = SoundManager.Instance.getAmbientVolume()/100f;
		}
		if (isPaused) {
			if (myAudio.isPlaying) {
				myAudio.Pause();
			}
			if (mySecondaryAudio && mySecondaryAudio.isPlaying) {
				mySecondaryAudio.Pause();
			}
		} else {
			myAudio.UnPause();
			if (mySecondaryAudio) {
				mySecondaryAudio.UnPause();
			}
		}
	}

	/// <summary>
	/// The focus and pause callbacks both write isPaused, so the latest one decides.
	/// </summary>
	void OnApplicationFocus(bool hasFocus){
		isPaused = !hasFocus;
	}

	void OnApplicationPause(bool pauseStatus){
		isPaused = pauseStatus;
	}
}
