/*
 * In the level named tutorial, if tutorialDisabled is false, turns the compass on, sets its
 * direction to 1 and deactivates this object.
 */
using UnityEngine;

public class TutorialDisable : MonoBehaviour {

	void Start () {

		if (MySceneLoader.loadedLevelName() == "tutorial"){
			
			if (PlayerPrefsX.GetBool("tutorialDisabled") == false){
				GameManager.Instance.Compass(true);
				GameManager.Instance.setCompassDir(1);
				gameObject.SetActive(false);
			}
		}

	}

}
