/*
 * Exposes a TextMesh slot for the inspector; its Start method is empty, so it does nothing at
 * runtime.
 */
using UnityEngine;

public class AchievementsLister : MonoBehaviour {
	public TextMesh teksti;

	void Start () {
	}
}
