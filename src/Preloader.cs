using UnityEngine;

public class Preloader : MonoBehaviour {
	private bool enableReset;
	private int maxCycles = 3;

	void Awake () {
		// When the title scene loads without a GameManager, the preload scene is loaded again, up
		// to maxCycles tries in total.
		if (GameManager.Instance == null  && MySceneLoader.loadedLevelName() == "title") { // First run will show the INTRO scene some times
			enableReset = true;
			Debug.Log("<color=#ff3300>No gamemanager found, return to splash screen</color>");
			int tempi = PlayerPrefs.GetInt("Preloader");
			tempi++;
			PlayerPrefs.SetInt("Preloader",tempi);
			if (tempi < maxCycles) {
				MySceneLoader.LoadLevel("preload");
			} else { // Something is definitely wrong
				Debug.Log("ERROR: GameManager not found");
				PlayerPrefs.SetInt("Preloader",0);
			}
		} else {
			enableReset = false;
			// A start that got this far gives the next failed one all its tries again.
			PlayerPrefs.SetInt("Preloader",0);
		}

		// The title scene always allows the Backspace hard reset.
		if (MySceneLoader.loadedLevelName() == "title") {
			enableReset = true;
		}
	}

	void Update () {
		if (! enableReset) { return; }
		if (Input.GetKeyDown(KeyCode.Backspace)) {
			MySceneLoader.LoadLevel("hardReset");
		}
	}
}
