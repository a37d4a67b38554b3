/*
 * Keeps a sprite hidden for a two-second start delay, then shows it while its scale grows from
 * startScale toward endScale. If fade is set, its alpha fades out after fadeDelay. After lifespan
 * more seconds it deactivates itself and resets its scale, and the sprite stays hidden while the
 * game is paused.
 */
using UnityEngine;

public class AnimateScale : MonoBehaviour {
	public UnityEngine.SpriteRenderer rendi;
	public float startScale = 0.5f;
	public float endScale = 1.5f;
	public float speed = 5.0f;
	public float lifespan = 5.0f;
	public bool scaling = true;
	public float fadeSpeed = 1f;
	public float fadeDelay = 2f;
	public bool fade;

	private float readyTime;
	private float fadeStartTime = 2f;
	private float startDelay = 2f;
	private Vector3 wantedScale = Vector3.one;
	private float removeTime = 2f;
	private bool removed;

	void Awake () {
		if(!rendi) rendi = GetComponent<UnityEngine.SpriteRenderer>();
		rendi.enabled = false;
		// Timeline from Awake with the defaults: visible at +2, fading from +4, removed at +9.
		readyTime = Time.time+ startDelay;
		fadeStartTime = readyTime+ fadeDelay;
		removeTime = fadeStartTime + lifespan;
		transform.localScale = Vector3.one * startScale;
		wantedScale = Vector3.one * endScale;
	}

	void Update () {
		if(removed || Time.time < readyTime) {
			return;
		}
		rendi.enabled = true;
		if(fade){
			FadeOut();
		}
		if(scaling){
			Scaling();
		}
		if(GameManager.Instance != null){
			rendi.enabled = !GameManager.Instance.getPauseStatus();
		}
		if(Time.time > removeTime){
			Remove();
		}
	}
	void Scaling () {
		// MoveTowards changes the scale by speed units per second and stops exactly at
		// wantedScale.
		transform.localScale = Vector3.MoveTowards(transform.localScale, wantedScale, Time.deltaTime * speed);
	}

	void FadeOut(){
		if(rendi == null || Time.time < fadeStartTime) {
			return;
		}
		Color newColor = rendi.color;
		newColor.a = Mathf.MoveTowards(newColor.a, 0f, Time.deltaTime * fadeSpeed);
		rendi.color = newColor;
	}

	/// <summary>
	/// removed makes Update return early from now on, and the scale goes back to startScale.
	/// </summary>
	void Remove(){
		removed = true;
		gameObject.SetActive (false);
		transform.localScale = Vector3.one * startScale;
	}
}
