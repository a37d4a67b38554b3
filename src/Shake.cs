/*
 * Jitters the local position around its starting point until duration runs out. Duration counts
 * down in unscaled time, multiplied by decreaseFactor. The inspector values captured in Awake are
 * the defaults the ShakeMe overloads restart from.
 */
using UnityEngine;

public class Shake : MonoBehaviour {
	private Vector3 originalPos;
	public float duration = 0.4f;
	private float initDuration = 0.4f;
	public float amplitude = 0.2f;
	private float initAmplitude = 0.2f;
	private float maxAmplitude = 10f;
	public float decreaseFactor = 2.0f;
	public bool autoShake = false;

	void Awake() {
		originalPos = transform.localPosition;
		initDuration = duration;
		initAmplitude = amplitude;
		// Duration starts at zero, so nothing shakes until ShakeMe runs or autoShake calls it.
		duration = 0f;
		if (autoShake) {
			ShakeMe();
		}
	}

	void Update () {
		Shaking();
	}

	public void ShakeMe() {
		amplitude = initAmplitude;
		duration = initDuration;
	}

	public void ShakeMe(int power) {
		// power/10 is integer division: power 25 adds 2, giving 2.2, and any power under 10 adds
		// nothing.
		amplitude = (initAmplitude + (power / 10));
		if (amplitude > maxAmplitude) {
			amplitude = maxAmplitude;
		}
		duration = initDuration;
	}

	public void ShakeMe(float presetPower, float presetDuration) {
		amplitude = presetPower;
		if (amplitude > maxAmplitude) {
			amplitude = maxAmplitude;
		}
		duration = presetDuration;
	}

	void Shaking() {
		// Without a GameManager, or after game over, the object snaps back to originalPos.
		if (duration > 0.0f && GameManager.Instance != null && ! GameManager.Instance.isGameOver()) {
			transform.localPosition = originalPos + Random.insideUnitSphere*amplitude;
			// With the defaults of 0.4 and factor 2, a shake lasts 0.2 real seconds.
			duration -= Time.unscaledDeltaTime*decreaseFactor;
		} else {
			duration = 0f;
			transform.localPosition = originalPos;
		}
	}
}
