/*
 * Shows the currently selected upgrade mod. Every frame everything is hidden first, then, if
 * PerkButtonActive is 1, the mod's visual, the lock and a text label are shown. If the pref isn't
 * 1, the layout stays blank.
 */
using UnityEngine;

public class UpgradeLayout : MonoBehaviour {

	public GameObject lukko;
	public TextMesh teksti;
	public GameObject[] visuals;
	int lastActivity;

	void Awake () {
		HideAll();
	}

	void Update () {
		HideAll();

		if(PlayerPrefs.GetInt("PerkButtonActive") == 1){
			UnhideCurrent();
		}
		
	}

	void HideAll(){
		foreach(GameObject obj in visuals){
			if (obj != null){
				obj.SetActive(false);
			}
		}
		if(lukko != null){
			lukko.SetActive(false);
		}
		if (teksti != null){
			teksti.text = string.Empty;
		}
	}

	void UnhideCurrent(){

		// The visual is shown only when the mod index is in range and the slot isn't null.
		if (UpgradeManager.Instance.getCurrentMod() < visuals.Length && visuals[UpgradeManager.Instance.getCurrentMod()] != null){

			visuals[UpgradeManager.Instance.getCurrentMod()].SetActive(true);
			
		}

		// The lock is visible exactly while the current mod isn't bought.
		lukko.SetActive(!UpgradeManager.Instance.getCurrentModPurchaseStatus());

		if (!UpgradeManager.Instance.PopupPhase()){

			// Mod 0 gets no text.
			if (UpgradeManager.Instance.getCurrentMod () != 0) {
				teksti.text = UpgradeManager.Instance.getCurrentModName().ToUpper() 
							+ "\n" 
							+ UpgradeManager.Instance.getCurrentModInfo();
				if(!UpgradeManager.Instance.getCurrentModPurchaseStatus()){
					// Gives lines such as the name in upper case, then its info, then "$250" while
					// the mod is unbought.
					teksti.text = teksti.text + "\n$" + UpgradeManager.Instance.getCurrentModPrice();
				}
			} else{
				teksti.text = string.Empty;
			}
		} else{
			teksti.text = string.Empty;
		}
		
	}
}
