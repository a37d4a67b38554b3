/*
 * Rewrites a TextMesh every frame with the shop entry for the vehicle UpgradeManager currently
 * shows. The text is blank during the popup phase. An owned car gets its name, a purchased note
 * (with a fully upgraded variant) and its description; any other car gets a buy prompt with price,
 * specs and description. The colour tags rely on TextMesh rich text.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PriceTag : MonoBehaviour {

	public TextMesh myText;
	
	// Update is called once per frame
	void Update () {

		if (gameObject.activeInHierarchy == false || !myText) {
			return;
		}

		if (UpgradeManager.Instance.PopupPhase())
			myText.text = string.Empty;
		else if (UpgradeManager.Instance.getCurrentVehiclePurchaseStatus()) {

			if (UpgradeManager.Instance.isCVFullyUpgraded())
				myText.text = "\"" + UpgradeManager.Instance.getCVName().ToUpper() + "\"\n" + "<color=#11FF33>ALREADY PURCHASED\nAND FULLY UPGRADED!</color>" + "\n\n" + UpgradeManager.Instance.getCVDescription();
			else
				myText.text = "\"" + UpgradeManager.Instance.getCVName().ToUpper() + "\"\n" + "<color=#11FF33>ALREADY PURCHASED</color>.\nUPGRADE THIS CAR IN YOUR GARAGE." + "\n\n" + UpgradeManager.Instance.getCVDescription();
		}
		else
			myText.text = "<color=#FF6611>BUY THIS CAR:</color>" + "\n" + "\"" + UpgradeManager.Instance.getCVName().ToUpper() + "\"" + ", $" + UpgradeManager.Instance.getCurrentVehiclePrice() + "\n\n" + UpgradeManager.Instance.getCVSpecs() + "\n\n" + UpgradeManager.Instance.getCVDescription();

	}
}
