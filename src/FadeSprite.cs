/*
 * Shows the sprite at full alpha, fades it out with a tween after a start delay, and deactivates
 * the object once the delay plus the fade time have passed. Start raises a slowed time scale back
 * to 1. Update hides the sprite while the game is paused.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

/// <summary>
/// Destroys the flash with some effect
/// </summary>
public class FadeSprite : MonoBehaviour {
	
	public SpriteRenderer mySprite;
	
	public float startDelay = 0.2f;
	
	public float duration = 2.0f;
	
	public bool hideIfPaused = true;
	
	private float hideTime = 5.0f;
	
	private IEnumerator coroutine;
	
	void Awake () {
		
		if(mySprite != null) {
			Color tempCol = mySprite.color;
			tempCol.a = 1.0f;
			mySprite.color = tempCol;
		}
		
		// With the defaults, the object is deactivated 2.2 s after Awake.
		hideTime = Time.time + startDelay + duration;
	}
	
	// Use this for initialization
	void Start () {
		coroutine = StartFadeIn ();
		
		if(Time.timeScale < 1.0f)
			Time.timeScale = 1.0f;
		
		StartCoroutine (coroutine);
	}
	
	// Update is called once per frame
	void Update () {
		
		if(hideIfPaused && GameManager.Instance != null && GameManager.Instance.isPaused)
			mySprite.enabled = false;
		
		if(Time.time > hideTime)
			gameObject.SetActive(false);
	}
	
	IEnumerator StartFadeIn() {
		
		yield return new WaitForSeconds (startDelay);
		
		if(mySprite) {
			DG.Tweening.DOTween.Init(false, true, DG.Tweening.LogBehaviour.ErrorsOnly);
			mySprite.DOFade(0.0f, duration);
		}
	}
}
