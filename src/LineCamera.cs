/*
 * Tweens the object from where it starts to endPoint over duration seconds with the chosen ease
 * and loop type; a loopCount of -1 loops forever.
 */
using UnityEngine;
using DG.Tweening;

public class LineCamera : MonoBehaviour {
	public float duration=8f;
	public int loopCount=-1;
	public DG.Tweening.LoopType myLoop;
	public DG.Tweening.Ease myEase;
	public Transform endPoint;

	void Start(){
		if (endPoint) {
			DG.Tweening.DOTween.Init(false,true,DG.Tweening.LogBehaviour.ErrorsOnly);
			transform.DOMove(endPoint.position,duration).SetEase(myEase).SetLoops(loopCount, myLoop);
		}
	}
}
