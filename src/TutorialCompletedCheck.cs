/*
 * On activation, clears the saved tutorialDisabled flag and turns this object off again.
 */
using UnityEngine;

public class TutorialCompletedCheck : MonoBehaviour {

	void Awake () {
		PlayerPrefsX.SetBool("tutorialDisabled", false);
		gameObject.SetActive(false);
	}
}
