/*
 * Unless the saved IsGameCompleted key exists, Awake moves this object to moveTarget and/or
 * deactivates it, so by default it is hidden until the game has been completed.
 */
using UnityEngine;

public class IsGameCompleted : MonoBehaviour {

	public bool move;
	public bool disable = true;
	public Vector3 moveTarget = Vector3.zero;

	private void Awake() {
		if(PlayerPrefs.HasKey("IsGameCompleted")) {
			MyDebug.Log("Player has completed the game");
		}
		else {
			if(move) {
				transform.localPosition = moveTarget;
			}
			if(disable) {
				gameObject.SetActive(false);
			}
		}
	}
}
