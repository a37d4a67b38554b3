using UnityEngine;

public class Unparent : MonoBehaviour {

	/// <summary>
	/// Detaches on disable, so the object lives on separately from its old parent. The hierarchy
	/// can't change while a parent is being deactivated, so the detach waits for the next frame.
	/// </summary>
	void OnDisable () {
		Invoke ("Detach", 0f);
	}

	void Detach () {
		transform.parent = null;
	}
	
}
