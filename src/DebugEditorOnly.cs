/*
 * Deactivates its own game object as soon as it starts.
 */
using UnityEngine;

public class DebugEditorOnly : MonoBehaviour {

	void Start () {
		gameObject.SetActive(false);
	}
}
