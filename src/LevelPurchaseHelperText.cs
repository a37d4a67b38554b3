/*
 * Each frame shows current over needed XP for the selected level, such as "120/300", when the
 * tutorial is done, its map is locked and no popup is open; otherwise it clears the text.
 */
using UnityEngine;

public class LevelPurchaseHelperText : MonoBehaviour 
{
	public TextMesh myText;

	void Update () {
		if (myText == null) {
			return;
		}
		string wanted = string.Empty;
		if (GameManager.Instance.isTutorialDone() && !GameManager.Instance.isMapUnlocked (PlayerPrefs.GetString("CurrentLevel")) && !UpgradeManager.Instance.PopupPhase()) {
			wanted="<color=#FF9933FF>NEED MORE XP</color>";
			wanted+="\n"+PlayerPrefs.GetInt("nExperience")+"/"+GameManager.Instance.NeededXP(PlayerPrefs.GetString("CurrentLevel"));
		} 
		myText.text = wanted;
	}
}
