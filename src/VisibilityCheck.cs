using UnityEngine;

public class VisibilityCheck : MonoBehaviour {

	/// <summary>
	/// Turning the object itself off would stop its renderer and with it these messages, so its
	/// children are switched off while it is out of view and on again when it comes back.
	/// </summary>
	void OnBecameVisible() {
		foreach(Transform child in transform) child.gameObject.SetActive(true);
	}

	void OnBecameInvisible() {
		foreach(Transform child in transform) child.gameObject.SetActive(false);
	}

}
