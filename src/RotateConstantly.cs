/*
 * Spins its object each frame about every enabled local axis, in degrees per second per axis, and
 * stops while GameManager reports pause or photo mode.
 */
using UnityEngine;

public class RotateConstantly : MonoBehaviour {
	public bool x;
	public bool z;
	public bool ignoreGameManager;
	public int spinni = 10; // x
	public int spinniY = 10;
	public int spinniZ = 10;
	public bool y = true;

	
	void Start () {
	}
	

	void Update () {
		// Without a GameManager the object keeps spinning; ignoreGameManager skips the check
		// entirely.
		if ((! ignoreGameManager) && GameManager.Instance != null) {
			if (GameManager.Instance.isPaused || GameManager.Instance.isPhotoMode()) { return; }
		}

		if (x ) {
			transform.Rotate(Vector3.right * Time.deltaTime * spinni);
		}
		if (y ) {
			transform.Rotate(Vector3.up * Time.deltaTime * spinniY);
		}
		if (z ) {
			transform.Rotate(Vector3.forward * Time.deltaTime * spinniZ);
		}
	}
}
