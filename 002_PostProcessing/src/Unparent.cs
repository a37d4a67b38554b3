using UnityEngine;

public class Unparent : MonoBehaviour {

	/// <summary>
	/// Detaches on disable, so the object lives on separately from its old parent.
	/// </summary>
	void OnDisable () {
		transform.parent = null;
	}
	
}
