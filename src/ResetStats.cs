/*
 * Builds a stats summary on a TextMesh. From UpgradeManager it shows unlocked against total for
 * maps, cars, upgrades, weapons, mods and perks. It adds stash money from GameManager and
 * experience from PlayerPrefs. Start fills the text once, and Update refreshes it every frame
 * unless dontUpdate is set.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ResetStats : MonoBehaviour {

	public TextMesh myText;

	public bool dontUpdate;

	// Use this for initialization
	void Start () {

		if (myText == null)			
			return;

		UpdateText ();

	}
	
	// Update is called once per frame
	void Update () {

		if (myText == null)			
			return;

		if (dontUpdate == false)
		UpdateText ();	
	}

	void UpdateText() {
		string tempString = string.Empty;

		tempString += "MAPS: " + UpgradeManager.Instance.getMapUnlockCount() + "/" + UpgradeManager.Instance.getTotalMapCount () + "\n";
		tempString += "CARS: " + UpgradeManager.Instance.getPurchaseCount() + "/" + UpgradeManager.Instance.getTotalCarCount () + "\n";
		tempString += "UPGRADES: " + UpgradeManager.Instance.getUpgradePurchaseCount() + "/" + UpgradeManager.Instance.getTotalUpgradeCount () + "\n";
		tempString += "WEAPONS: " + UpgradeManager.Instance.getWeaponPurchaseCount() + "/" + UpgradeManager.Instance.getTotalWeaponCount () + "\n";
		tempString += "MODS: " + UpgradeManager.Instance.getModPurchaseCount() + "/" + UpgradeManager.Instance.getTotalModCount () + "\n";
		tempString += "PERKS: " + UpgradeManager.Instance.getPerkUnlockCount() + "/" + UpgradeManager.Instance.getTotalPerkCount () + "\n";
		tempString += "\n";
		tempString += "MONEY: $" + GameManager.Instance.getStashMoney () + "\n";
		tempString += "XP: $" + formattedThousands(PlayerPrefs.GetInt("nExperience")) + "\n";

		myText.text = tempString;
	}

	/// <summary>
	/// Values below 1000, negatives included, are returned as plain numbers. Larger ones are
	/// divided by 1000 and rounded to three decimals: 1500 becomes 1.5k and 2000 becomes 2k.
	/// </summary>
	public string formattedThousands(int luku) 
	{

		float temp = 0;

		if (luku < 1000)
			return string.Empty + luku;

		temp = luku / 1000.0f;

		temp = Mathf.Round (temp * 1000) / 1000;



		return temp + "k";

	}


}
