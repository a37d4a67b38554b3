/*
 * Sets the renderer's material to startColor, then tweens it to toColor forever with DOTween,
 * using the chosen ease and loop type.
 */
using UnityEngine;
using DG.Tweening;

public class AnimColor : MonoBehaviour {
	public float duration = 5f;
	public Color startColor = Color.green;
	public Color toColor = Color.red;
	public Ease myEase;
	public LoopType myLoop;
	private Renderer rendi;

	void Start() {
		// Without a Renderer it logs the object's name and stops, so no tween starts.
		if( GetComponent<Renderer>() == null ){
			MyDebug.Log("Missing renderer in "+gameObject.name );
			return;
		}
		rendi = GetComponent<Renderer>();
		rendi.material.color = startColor;
		DOTween.Init (false, true, LogBehaviour.ErrorsOnly);
		rendi.material.DOColor(toColor, duration).SetEase(myEase).SetLoops(-1, myLoop);
	}
}
