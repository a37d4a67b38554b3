/*
 * Shows or hides all child objects once at startup, based on the saved experience in the
 * nExperience key. Children are hidden in Awake. Start shows them only if xp reaches the threshold
 * for minimumLevel and, when hideAfterMaximum is set, is still below the threshold for
 * maximumLevel.
 */
using UnityEngine;

public class TrophyActivity : MonoBehaviour {

	public bool hideAfterMaximum;
	public int minimumLevel = 1;
	public int maximumLevel = 9999;
	public int minimumExp = 100;
	public int maximumExp = 999999;
	int xp = 10;

	void Awake(){

		if (maximumExp <= 0){
			hideAfterMaximum = false;
		}

		SetChildrenActive(false);
		xp = PlayerPrefs.GetInt("nExperience");
	}

	void Start () {
	
		// With thresholds of 500 and 2000, xp 1200 shows the children; xp 2500 shows them only if
		// hideAfterMaximum is false.
		if(xp < UpgradeManager.Instance.getXPForTrophyLevel(minimumLevel) || (hideAfterMaximum && xp >= UpgradeManager.Instance.getXPForTrophyLevel(maximumLevel))){
			SetChildrenActive(false);
		} else {
			SetChildrenActive(true);
		}
	}

	void SetChildrenActive(bool status){
		foreach(Transform child in transform){
			child.gameObject.SetActive(status);
		}
	}
}
