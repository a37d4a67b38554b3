/*
 * Applies the same experience thresholds as the child-toggling trophy script, but switches this
 * object's own renderer.
 */
using UnityEngine;

public class TrophyVisibility : MonoBehaviour {

	public bool hideAfterMaximum;
	Renderer rendi;
	public int minimumLevel = 1;
	public int maximumLevel = 9999;
	public int minimumExp = 100;
	public int maximumExp = 999999;
	int xp = 10;

	void Awake(){

		if (GetComponent<Renderer>() != null){
			rendi = GetComponent<Renderer>();
		} else {
			Debug.Log ("Renderer missing");
			// Returning here leaves xp at 10 and rendi null, so Start changes nothing.
			return;
		}
		xp = PlayerPrefs.GetInt("nExperience");
	}

	void Start () {
	
		if(xp < UpgradeManager.Instance.getXPForTrophyLevel(minimumLevel) || (hideAfterMaximum && xp >= UpgradeManager.Instance.getXPForTrophyLevel(maximumLevel))){
			if (rendi != null){
				rendi.enabled = false;
			}
		} else {
			if (rendi != null){
				rendi.enabled = true;
			}
		}
	}
	

}
