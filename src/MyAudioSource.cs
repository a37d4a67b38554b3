/*
 * Plays a sound each time the object is enabled. It either plays the local AudioSource directly or
 * sends audioClip through SoundManager, choosing in order of priority: override, randomised,
 * channel-1 or default playback.
 */
using UnityEngine;

public class MyAudioSource : MonoBehaviour
{
	public AudioClip audioClip;
	public int channelSet;
	public bool randomize;
	public bool overrideChannel;
	public bool ignoreSoundManager;
	public AudioSource myAudio;
	// Use this for initialization
	void OnEnable ()
	{
		if (ignoreSoundManager) {
			if (myAudio) {
				myAudio.Play ();
			}

		} else {
			if (SoundManager.Instance != null && audioClip != null) {
				if (overrideChannel) {
					SoundManager.Instance.OverridePlaySingle (audioClip);
				} else if (randomize) {
					SoundManager.Instance.RandomizeSfx (audioClip, audioClip);
				} else {
					// A channelSet above zero selects PlaySingle1; zero or a negative value uses
					// PlaySingle.
					if (channelSet > 0) {
						SoundManager.Instance.PlaySingle1 (audioClip);
					} else {
						SoundManager.Instance.PlaySingle (audioClip);
					}
				}
			} 
		}
	}
}
