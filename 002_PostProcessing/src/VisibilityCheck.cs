using UnityEngine;

public class VisibilityCheck : MonoBehaviour {

	/// <summary>
	/// Turning the object off stops its renderer, so OnBecameVisible cannot switch it back on; a
	/// hidden object stays off.
	/// </summary>
	void OnBecameVisible() {
		gameObject.SetActive(true);
	}

	void OnBecameInvisible() {
		gameObject.SetActive(false);
	}

}
