/*
 * Tweens the local rotation to the x, y, z angles over duration with DOTween, looping forever.
 */
using UnityEngine;
using DG.Tweening;

public class AnimRotator : MonoBehaviour {
	// rotation around these 3 axises
	public float x;
	public float y;
	public float z;
	public float duration = 5f;
	public Ease myEase;
	public LoopType myLoop;

	/// <summary>
	/// Only nonzero angles take the seed, so an axis that does not rotate stays still; e.g. y=90
	/// with seed 0.3 becomes 90.3.
	/// </summary>
	public void Randomize(float seed){
		if(x != 0){
			x = x + seed;
		}
		if(y != 0){
			y = y + seed;
		}
		if(z !=0 ){
			z = z+seed;
		}
	}

	void Start() {
		DOTween.Init (false, true, LogBehaviour.ErrorsOnly);

		transform.DOLocalRotate(new Vector3(x,y,z), duration).SetEase(myEase).SetLoops(-1, myLoop);
	}
}
