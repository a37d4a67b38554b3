/*
 * Tweens the object's local position along one chosen axis to targetCoordinate over duration,
 * looping forever with the chosen ease and loop type.
 */
using UnityEngine;
using DG.Tweening;

public class AnimMover : MonoBehaviour {
	public float duration = 8f;
	[Tooltip("X, Y, or Z movement") ]
	public MovementAxis chosenAxis;
	[Tooltip("The end X, Y, or Z coordinate") ]
	public float targetCoordinate;
	public Ease myEase;
	public LoopType myLoop;

	void Start() {
		DOTween.Init (false, true, LogBehaviour.ErrorsOnly);
		switch(chosenAxis){
		case MovementAxis.X:

			// Only the chosen coordinate moves; the false argument turns off snapping to whole
			// numbers.
			transform.DOLocalMoveX(targetCoordinate, duration, false).SetEase(myEase).SetLoops(-1, myLoop);
			break;
		case MovementAxis.Y:
			
			transform.DOLocalMoveY(targetCoordinate, duration, false).SetEase(myEase).SetLoops(-1, myLoop);
			break;
		case MovementAxis.Z:
			
			transform.DOLocalMoveZ(targetCoordinate, duration, false).SetEase(myEase).SetLoops(-1, myLoop);
			break;
		}
	}

	/// <summary>
	/// Picks which local coordinate Start tweens.
	/// </summary>
	public enum MovementAxis { X, Y, Z };
}
