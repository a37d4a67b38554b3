/*
 * Deactivates this object when GameManager reports the tutorial complete and tutorialDisabled is
 * set.
 */
using UnityEngine;

public class TutorialDisableIfCompleted : MonoBehaviour {

	void Start () {

		if (GameManager.Instance != null && GameManager.Instance.getCompleteStatus("tutorial")){

				if (PlayerPrefsX.GetBool("tutorialDisabled")){
					gameObject.SetActive(false);
				}
		}
	
	}
}
