/*
 * Shows a "finish the tutorial first" message each frame while the tutorial isn't done, the
 * current level isn't the tutorial and no upgrade popup is open.
 */
using UnityEngine;

public class TutorialNag : MonoBehaviour {

	public Renderer myRend;
	public TextMesh myText;

	void Update () {
		if (Rajoite("tutorial") && !UpgradeManager.Instance.PopupPhase()){
			ShowMe(true);
		} else{
			ShowMe(false);
		}
	}

	void ShowMe(bool juu){
		if (myRend == null || myText == null){
			return;
		}

		myRend.enabled = juu;
		myText.text = juu ? "Finish the tutorial first!" : string.Empty;
	}

	bool Rajoite(string levelname){

		// True only outside the named level and only while GameManager says the tutorial isn't
		// done.
		return (PlayerPrefs.GetString("CurrentLevel") != levelname && !GameManager.Instance.isTutorialDone());
	}
}
