/*
 * Tests for the garage shop. Stash writes a saved playerInfo.dat holding only the stash money, and
 * Garage builds a garage scene with a purchase popup and one focused UpgradeButton row. Purchases
 * go through the popup: the first Return opens it and the second confirms. The tests check
 * payment, saving, refusals when money runs short or a skill is maxed, browsing and buying cars on
 * a turntable, and mod locks and paint wrapping. Key fails the test as soon as any script has
 * thrown.
 */
using System.IO;
using InControl;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using T = ButtonScriptCS.ButtonType;
using Skill = UpgradeButton.CarSkill;

public class J18_Shop : GameTest
{
	/// <summary>The stash an earlier run saved in playerInfo.dat.</summary>
	void Stash(int money)
	{
		// Data-contract XML where every field is zero or empty except stashMoney, which becomes
		// the stash the game loads.
		File.WriteAllText(Path.Combine(dataDir, "playerInfo.dat"),
			"<PlayerData xmlns=\"http://schemas.datacontract.org/2004/07/\"><achievements/><bestTime>0</bestTime><currentHitpoints>0</currentHitpoints>"
			+ "<currentMoney>0</currentMoney><maps/><stashMoney>" + money + "</stashMoney></PlayerData>");
	}

	/// <summary>
	/// Shared between Garage and the tests; it is replaced on each Garage call.
	/// </summary>
	static Popup popup;

	/// <summary>A garage scene: the purchase popup and one upgrade row that has focus.</summary>
	static UpgradeButton Garage(Skill skill, System.Action<UpgradeButton> more = null)
	{
		UpgradeButton row = null;
		Menu("garage", () => {
			popup = Make<Popup>();
			popup.myText = popup.gameObject.AddComponent<TextMesh>();
			var b = Button("Row", 0f, T.UpgradePurchase, true);
			row = b.gameObject.AddComponent<UpgradeButton>();
			row.carSkill = skill;
			row.buttonScript = b;
			row.teksti = b.GetComponent<TextMesh>();
			row.popupGO = popup.gameObject;
			if (more != null) more(row);
		}, 5);
		return row;
	}

	/// <summary>A click, and no script has thrown.</summary>
	static void Key(KeyCode key)
	{
		Click(key);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void Buying_armor_through_the_popup_pays_from_the_stash_and_is_saved()
	{
		Stash(1000);
		var row = Garage(Skill.armor);
		// Armor costs 300, 600 and 900 for its three levels, and the row shows the price of the
		// next one.
		Assert.EndsWith("$300", row.teksti.text);

		Key(KeyCode.Return);
		Assert.True(popup.gameObject.activeSelf);
		Assert.StartsWith("GARAGE\n\"ARMOR 1/3\", $300\nBUY?", popup.myText.text);
		Assert.Equal(0, UpgradeManager.Instance.getCVArmor());

		Key(KeyCode.Return);
		Assert.False(popup.gameObject.activeSelf);
		Assert.Equal(1, UpgradeManager.Instance.getCVArmor());
		// 1000 - 300 leaves 700, and the row moves on to the second level's price.
		Assert.Equal(700, GameManager.Instance.getStashMoney());
		Assert.EndsWith("$600", row.teksti.text);

		Host.Reset();
		Menu("title", () => { }, 5);
		// After a reset, the armor level and the stash are loaded back from disk.
		Assert.Equal(1, UpgradeManager.Instance.getCVArmor());
		Assert.Equal(700, GameManager.Instance.getStashMoney());
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void Short_money_or_a_maxed_skill_opens_no_popup_and_a_cancelled_popup_buys_nothing()
	{
		Stash(299);
		Garage(Skill.armor);
		Key(KeyCode.Return);
		// 299 is one short of the 300 price, so no popup opens.
		Assert.False(popup.gameObject.activeSelf);
		Assert.Equal(0, UpgradeManager.Instance.getCVArmor());
		UpgradeManager.Instance.PrepareCarPurchase(1);
		// A direct car purchase with too little money changes neither ownership nor the stash.
		UpgradeManager.Instance.ConfirmPurchase();
		Assert.False(UpgradeManager.Instance.getVehiclePurchaseStatus(1));
		Assert.Equal(299, GameManager.Instance.getStashMoney());

		Host.Reset();
		Stash(10000);
		var row = Garage(Skill.armor);
		Key(KeyCode.Return);
		// Escape closes the popup without paying.
		Key(KeyCode.Escape);
		Assert.False(popup.gameObject.activeSelf);
		Assert.Equal(10000, GameManager.Instance.getStashMoney());
		for (int i = 0; i < 3; i++) { Key(KeyCode.Return); Key(KeyCode.Return); }
		Assert.Equal(3, UpgradeManager.Instance.getCVArmor());
		Assert.EndsWith("MAX", row.teksti.text);
		Key(KeyCode.Return);
		Assert.False(popup.gameObject.activeSelf);
		// All three levels cost 1800 in total, leaving 8200; once maxed, Return opens no popup.
		Assert.Equal(10000 - 300 - 600 - 900, GameManager.Instance.getStashMoney());
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void A_car_browsed_to_is_priced_bought_and_shown_and_leaving_on_an_unowned_one_goes_back()
	{
		Stash(6000);
		PriceTag tag = null;
		GameObject place = null;
		var row = Garage(Skill.vehicle, r => {
			place = new GameObject("Turntable");
			place.AddComponent<RotateRightStick>();
			r.paikka = place.transform;
			r.useCache = true;
			tag = Make<PriceTag>();
			tag.myText = tag.gameObject.AddComponent<TextMesh>();
		});
		// Five cars are laid out on the turntable.
		Assert.Equal(5, place.transform.childCount);
		Assert.Contains("ALREADY PURCHASED", tag.myText.text);

		Key(KeyCode.RightArrow);
		// Right moves to car 1, shows only that model, and prices it at $5000.
		Assert.Contains("BUY THIS CAR:</color>\n\"SEDAN\", $5000", tag.myText.text);
		Assert.True(place.transform.GetChild(1).gameObject.activeSelf);
		Assert.False(place.transform.GetChild(0).gameObject.activeSelf);

		Key(KeyCode.Return);
		Key(KeyCode.Return);
		Assert.True(UpgradeManager.Instance.getVehiclePurchaseStatus(1));
		// 6000 - 5000 leaves 1000.
		Assert.Equal(1000, GameManager.Instance.getStashMoney());
		Assert.Contains("ALREADY PURCHASED", tag.myText.text);

		var pad = new InputDevice("Pad 1");
		InputManager.AttachDevice(pad);
		pad.SetControl(InputControlType.RightStickX, 1f);
		Host.Step();
		// The right stick turns the turntable.
		Assert.NotEqual(0f, place.transform.eulerAngles.y);
		pad.SetControl(InputControlType.RightStickX, 0f);
		pad.SetControl(InputControlType.RightTrigger, 1f);
		Host.Step(2);
		// The right trigger moves on to car 2.
		Assert.Equal(2, UpgradeManager.Instance.getCurrentVehicleIndex());

		Host.RegisterScene("title", () => { });
		SceneManager.LoadScene("title");
		// Leaving on car 2 sets the current vehicle back to car 1, which was just bought.
		Assert.Equal(1, UpgradeManager.Instance.getCurrentVehicleIndex());
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void A_mod_row_shows_its_lock_until_bought_and_paint_wraps_around()
	{
		Stash(3000);
		UpgradeLayout layout = null;
		GameObject lukko = null;
		Garage(Skill.perk, r => {
			layout = Make<UpgradeLayout>();
			lukko = new GameObject("Lock");
			layout.lukko = lukko;
			layout.teksti = layout.gameObject.AddComponent<TextMesh>();
			layout.visuals = new GameObject[0];
		});
		Key(KeyCode.RightArrow);
		// Right moves from mod 0 to mod 1, which shows its lock, description and price.
		Assert.Equal(1, UpgradeManager.Instance.getCurrentMod());
		Assert.True(lukko.activeSelf);
		Assert.Equal("BULLET TIME\nSLOWS TIME FOR 4 SECONDS\n$3000", layout.teksti.text);
		Key(KeyCode.Return);
		Key(KeyCode.Return);
		Assert.True(UpgradeManager.Instance.isCurrentModUsable());
		Assert.False(lukko.activeSelf);
		// Buying the $3000 mod empties the stash and hides the lock.
		Assert.Equal(0, GameManager.Instance.getStashMoney());

		Host.Reset();
		var paint = Garage(Skill.paint);
		var pad = new InputDevice("Pad 1");
		InputManager.AttachDevice(pad);
		pad.SetControl(InputControlType.LeftTrigger, 1f);
		Host.Step(2);
		// The left trigger from the first paint wraps around to the last, 7/7.
		Assert.Contains("7/7", paint.teksti.text);
		// The mod choice made before the reset is still selected.
		Assert.Equal(1, UpgradeManager.Instance.getCurrentMod());
		Assert.Empty(Host.Exceptions);
	}
}
