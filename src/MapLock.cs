/*
 * Each frame shows the lock renderer only while the current level's map is locked and no popup is
 * open.
 */
using UnityEngine;

public class MapLock : MonoBehaviour {
	public Renderer myRend;

	void Update(){
		if (GameManager.Instance == null) {
			return;
		}

		if (!GameManager.Instance.isMapUnlocked (PlayerPrefs.GetString ("CurrentLevel")) && !UpgradeManager.Instance.PopupPhase()) {
			ShowMe (true);
		} else {
			ShowMe (false);
		}
	}

	void ShowMe(bool juu){
		if (!myRend) {
			return;
		}
		myRend.enabled = juu;
	}
}
