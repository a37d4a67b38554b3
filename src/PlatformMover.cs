/*
 * Moves the object's local position back and forth on each axis between its start and start plus
 * the given offset, following a cosine of real time. An axis with zero offset stays at its start.
 * Movement is switched off when all offsets or all speeds are zero. It also freezes while
 * GameManager is in photo mode, or paused unless ignoreGameManager is set.
 */
using UnityEngine;

public class PlatformMover : MonoBehaviour
{

	Vector3 wantedLocalPos = Vector3.zero;
	public float xSiirtyma;
	public float ySiirtyma;
	public float zSiirtyma;
	public float xNopeus = 0.1f;
	public float yNopeus = 0.1f;
	public float zNopeus = 0.1f;
	float startX;
	float startY;
	float startZ;
	float xWeight;
	float yWeight;
	float zWeight;
	public bool ignoreGameManager;
	bool disabled;

	void Start ()
	{
		startX = transform.localPosition.x;
		startY = transform.localPosition.y;
		startZ = transform.localPosition.z;
		wantedLocalPos = transform.localPosition;
		if (xSiirtyma == 0f && ySiirtyma == 0f && zSiirtyma == 0f) {
			disabled = true;
		}
		if (xNopeus == 0f && yNopeus == 0f && zNopeus == 0f) {
			disabled = true;
		}
	}

	void Update ()
	{
		if (disabled) {
			return;
		}
		// By operator precedence, ignoreGameManager only bypasses the pause check; photo mode
		// freezes the platform in every case.
		if (!ignoreGameManager && GameManager.Instance != null && GameManager.Instance.isPaused || GameManager.Instance != null && GameManager.Instance.isPhotoMode ()) {
			return;
		}
		if (xSiirtyma != 0f) {
			// The weight runs 1, 0, 1 over one period of 1/xNopeus seconds. Example: with xNopeus
			// 0.1 the period is 10 s, and at 2.5 s the weight is 0.5. Real time keeps advancing
			// while frozen, so after a freeze the platform jumps to its current phase.
			xWeight = Mathf.Cos (Time.realtimeSinceStartup * xNopeus * 2f * Mathf.PI) * 0.5f + 0.5f;
		}
		if (ySiirtyma != 0) {
			yWeight = Mathf.Cos (Time.realtimeSinceStartup * yNopeus * 2f * Mathf.PI) * 0.5f + 0.5f;
		}
		if (zSiirtyma != 0) {
			zWeight = Mathf.Cos (Time.realtimeSinceStartup * zNopeus * 2f * Mathf.PI) * 0.5f + 0.5f;
		}
		if (xSiirtyma != 0f) {
			// This equals startX + xSiirtyma × xWeight, so the platform sits at start plus the
			// full offset when the weight is 1.
			wantedLocalPos.x = (startX + xSiirtyma) * xWeight + (startX) * (1 - xWeight);
		}
		if (ySiirtyma != 0f) {
			wantedLocalPos.y = (startY + ySiirtyma) * yWeight + (startY) * (1 - yWeight);
		}
		if (zSiirtyma != 0f) {
			wantedLocalPos.z = (startZ + zSiirtyma) * zWeight + (startZ) * (1 - zWeight);	    
		}

		transform.localPosition = wantedLocalPos;
	}

    
}
