/*
 * Keeps the garage's lasting progress in one instance that survives scene loads. Awake turns the
 * tables of cars, weapons and mods into Perk objects, lays down defaults and then overwrites them
 * with whatever the JSON save files hold. Menu buttons browse and equip through the setters, and
 * most of these save at once. A purchase takes two steps: a Prepare method builds a pending step
 * that getPurchaseText shows, and ConfirmPurchase pays for it through GameManager. During a round
 * the item boxes draw perk cards, and each scene change clears the active cards and recharges the
 * mod. Card unlocks and trophy levels come from the XP stored in PlayerPrefs, not from these
 * files.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

using UnityEngine.SceneManagement;

/// <summary>
/// Persistent shop and garage: the cars with their paint and speed/armor/firepower levels, the
/// weapons, the mods, the perk deck whose cards the item boxes hand out, trophy levels and mileage.
/// Saved in carInfo.dat, weaponInfo.dat, patchInfo.dat and deckInfo.dat.
/// </summary>
public class UpgradeManager : MonoBehaviour {
	/// <summary>
	/// The single live instance; Awake destroys any later copy.
	/// </summary>
	public static UpgradeManager Instance = null;

	/////////////////////////////////////
	// Inspector data

	// Cars: the name is the save key, the nickname is shown. Levels go by UpgradeButton.CarSkill:
	// speed, handling, armor, firepower.
	private string[] carNames = { "Compact", "Sedan", "Pickup", "Muscle", "Van" };
	/// <summary>
	/// Shown names, kept apart from carNames so renaming a car does not break the save keys.
	/// </summary>
	private string[] carNicknames = { "Rustbucket", "Family Sedan", "Farm Pickup", "Muscle Car", "Armored Van" };
	/// <summary>
	/// Read by getCVDescription at the index of the current car, so there must be one entry per
	/// car.
	/// </summary>
	private string[] carDescriptions = {
		"SMALL AND CHEAP. GETS YOU THERE, MOSTLY.",
		"ROOM FOR THE WHOLE CREW AND THEIR BAGS.",
		"HEAVY AND TOUGH, SLOW OFF THE LINE.",
		"ALL ENGINE. THE COPS HATE IT.",
		"A BANK VAULT ON WHEELS."
	};
	/// <summary>
	/// Size class per car, passed to VehicleDimensions; getCVSpecs shows its sizeClassName.
	/// </summary>
	private int[] carSizes = { 0, 1, 2, 1, 2 };
	private float[] carAxles = { 0.75f, 0.85f, 1f, 0.9f, 1.05f };
	/// <summary>
	/// Starting level per car for each of the four skills, in the order speed, handling, armor,
	/// firepower. Defaults copies these into levels, and the upgrade counts measure from them.
	/// </summary>
	private int[][] startLevels = { new int[] { 0, 0, 0, 0 }, new int[] { 1, 0, 1, 0 }, new int[] { 0, 0, 2, 1 }, new int[] { 2, 0, 1, 1 }, new int[] { 1, 0, 3, 2 } };
	/// <summary>
	/// Highest level per car and skill. Handling is 0 for every car, so isMaxed(1) always holds and
	/// handling can never be prepared for purchase.
	/// </summary>
	private int[][] maxLevels = { new int[] { 3, 0, 3, 2 }, new int[] { 4, 0, 4, 3 }, new int[] { 3, 0, 5, 3 }, new int[] { 5, 0, 4, 4 }, new int[] { 3, 0, 6, 5 } };
	/// <summary>
	/// HP floor per car; getCVSpecs adds 5 HP per armor level, e.g. the sedan at armor 1 shows 10 +
	/// 1 * 5 = 15.
	/// </summary>
	private int[] baseArmor = { 8, 10, 12, 10, 15 };
	/// <summary>
	/// A price of 0 makes a car owned from the start, both in Defaults and in every Load.
	/// </summary>
	private int[] carPrices = { 0, 5000, 12000, 25000, 50000 };
	/// <summary>
	/// Scales each upgrade price by car, e.g. speed 2 -&gt; 3 on the muscle car is 400 * 3 * 3 =
	/// 3600.
	/// </summary>
	private float[] upgradeMultipliers = { 1f, 1.5f, 2f, 3f, 4f };
	private string[] skillNames = { "TURBO", "HANDLING", "ARMOR", "FIREPOWER" };
	/// <summary>
	/// Base price per level for each skill; handling's 0 is never used because handling is always
	/// maxed.
	/// </summary>
	private int[] skillPrices = { 400, 0, 300, 500 };

	// GunControl2's weapons, by its gunType.
	private string[] weaponNames = { "Pistol", "Shotgun", "Minigun", "Sniper rifle", "Grenades", "Bazooka", "Submachine gun", "Sawed-off Shotgun", "Flamethrower", "Heavy pistol", "Assault Rifle", "Laser Gun", "Lazy" };
	/// <summary>
	/// The pistol costs 0, so weapon 0 is always owned and serves as the fallback in
	/// CheckPurchased.
	/// </summary>
	private int[] weaponPrices = { 0, 2000, 8000, 6000, 5000, 12000, 3000, 4000, 10000, 2500, 7000, 15000, 20000 };

	// Mods as PC.UseItem runs them; 0 is none.
	private string[] modNames = { "None", "Bullet Time", "Shockwave", "TNT", "Rocket" };
	private string[] modInfos = { "", "SLOWS TIME FOR 4 SECONDS", "BLASTS AWAY EVERYTHING NEARBY", "DROPS MINES BEHIND,\nONE PER FIREPOWER LEVEL", "FIRES A ROCKET AHEAD" };
	/// <summary>
	/// Mod 0 costs nothing and is never usable, so CheckPurchased can always fall back to it.
	/// </summary>
	private int[] modPrices = { 0, 3000, 5000, 4000, 6000 };
	/// <summary>
	/// Seconds before a mod can be used again; mod 0's 0 makes getCurrentModPercent return 1 at
	/// once.
	/// </summary>
	private float[] modCooldowns = { 0f, 20f, 15f, 10f, 8f };

	// Perk cards by item id (isItemActive), with the XP that unlocks each.
	private const int EXTRA_LIFE = 1;
	/// <summary>
	/// The first argument is the item id used by isItemActive and EXTRA_LIFE, and it differs from
	/// the position in this array (Mechanic sits at position 1 with id 5). deckOrder and nextItem
	/// hold positions, not ids.
	/// </summary>
	private PerkItem[] perks = {
		new PerkItem(1, "ExtraLife", false, "ONE MORE TRY AFTER A CRASH", 0),
		new PerkItem(5, "Mechanic", false, "REPAIRS THE CAR BIT BY BIT", 5000),
		new PerkItem(3, "BigBoost", false, "A BIGGER TURBO", 10000),
		new PerkItem(18, "FirstAid", false, "EVERY ROBBER PICKED UP REPAIRS THE CAR", 20000),
		new PerkItem(17, "BumpSmash", false, "ENEMY CARS BUMPED FLY AWAY", 35000),
		new PerkItem(22, "HealthThief", false, "WRECKED ENEMIES MAY REPAIR THE CAR", 50000),
		new PerkItem(2, "HeliKiller", true, "MISSILES DOWN THE HELICOPTER ON SIGHT", 75000),
		new PerkItem(14, "ReflectiveArmor", true, "HALF OF THE BULLETS BOUNCE OFF", 100000),
		new PerkItem(21, "ElectroShield", true, "ENEMY CARS TOUCHING YOU GET A SHOCK", 150000),
		new PerkItem(16, "DeathTouch", true, "ENEMY CARS TOUCHED IN TURBO EXPLODE", 200000)
	};

	/// <summary>
	/// Steps in rising XP order; getCurrentTrophyLevel depends on that order, because it keeps the
	/// last step reached.
	/// </summary>
	private TrophyStep[] trophies = {
		new TrophyStep(0, "Empty Garage", 0),
		new TrophyStep(1, "Small Timer", 10000),
		new TrophyStep(2, "Getaway Driver", 50000),
		new TrophyStep(3, "Crew Boss", 150000),
		new TrophyStep(4, "Kingpin", 350000)
	};

	// NaviManager's levels.
	private string[] mapNames = { "tutorial", "desert", "winter", "coast", "peaks", "dtroit", "vegas" };

	/////////////////////////////////////
	// State

	private Perk[] cars;
	/// <summary>
	/// One per car, in the same order as cars.
	/// </summary>
	private VehicleDimensions[] dimensions;
	/// <summary>
	/// Ownership and price per weapon, indexed like weaponNames.
	/// </summary>
	private Perk[] weapons;
	private Perk[] mods;
	/// <summary>
	/// For example, the pickup's armor is levels[2 * 4 + 2] = levels[10].
	/// </summary>
	private int[] levels;		// car * 4 + skill
	/// <summary>
	/// Paint index per car, wrapped into GameManager's texture count by Paint.
	/// </summary>
	private int[] paint;
	private int[] mileage;
	/// <summary>
	/// The browsed car. It may not be owned yet until CheckPurchased runs.
	/// </summary>
	private int currentCar;
	/// <summary>
	/// The car to fall back on when the browsed car is not owned; it is set on a car purchase or by
	/// cacheIndex.
	/// </summary>
	private int cachedCar;
	/// <summary>
	/// Four weapon slots; the shop, Weapon and ConfirmPurchase only change slot 0.
	/// </summary>
	private int[] currentWeapon = new int[4];
	private int currentMod;
	/// <summary>
	/// Time.time of the last mod use; -999 makes the mod count as charged.
	/// </summary>
	private float modLastUsed;
	private bool manualDeck;
	/// <summary>
	/// A permutation of perk positions after SetupDeck; the manual deck hands out cards in this
	/// order.
	/// </summary>
	private int[] deckOrder;
	/// <summary>
	/// Position in perks of the card the next item box gives, or -1 when none has been picked yet.
	/// </summary>
	private int nextItem = -1;
	/// <summary>
	/// At most one of purchase and levelPurchase is set, because each Prepare method clears the
	/// other.
	/// </summary>
	private MoneyStep purchase;
	private ExperienceStep levelPurchase;
	private bool popupPhase;
	/// <summary>
	/// Frame on which the popup last closed, read by PopupPhase().
	/// </summary>
	private int popupClosedFrame = -1;

	/// <summary>
	/// Shapes of the four save files. JsonUtility needs the [Serializable] attribute and public
	/// fields to write them.
	/// </summary>
	[Serializable] class CarSave { public int current; public bool[] purchased; public int[] levels; public int[] paint; public int[] mileage; }
	[Serializable] class WeaponSave { public int[] current; public bool[] purchased; }
	[Serializable] class PatchSave { public int current; public bool[] purchased; }
	[Serializable] class DeckSave { public bool manual; public int[] order; }

	/// <summary>
	/// The setup order matters: the Perks must exist before Defaults sets their flags, and Load
	/// only overwrites what the files contain.
	/// </summary>
	void Awake() {
		if (Instance == null)
			Instance = this;

		// A duplicate returns before it subscribes to scene changes, so OnDestroy has nothing to
		// undo for it.
		if (Instance != this) {
			Destroy(gameObject);
			return;
		}
		DontDestroyOnLoad(gameObject);

		cars = new Perk[carNames.Length];
		dimensions = new VehicleDimensions[carNames.Length];
		for (int i = 0; i < cars.Length; i++) {
			int[] s = startLevels[i], m = maxLevels[i];
			// Passes only the speed, armor and firepower entries (indices 0, 2 and 3) of the start
			// and max tables; the handling entry is not passed.
			cars[i] = new Perk(i, carNames[i], s[0], s[2], s[3], m[0], m[2], m[3], 0, carPrices[i], carPrices[i] == 0, upgradeMultipliers[i]);
			cars[i].UpdateNickname(carNicknames[i]);
			dimensions[i] = new VehicleDimensions(i, carNicknames[i], carSizes[i], carAxles[i]);
		}
		weapons = new Perk[weaponNames.Length];
		for (int i = 0; i < weapons.Length; i++) {
			weapons[i] = new Perk(i, weaponNames[i], 0, 0, 0, 0, 0, 0, 0, weaponPrices[i], weaponPrices[i] == 0, 1f);
		}
		mods = new Perk[modNames.Length];
		for (int i = 0; i < mods.Length; i++) {
			mods[i] = new Perk(i, modNames[i], 0, 0, 0, 0, 0, 0, 0, modPrices[i], modPrices[i] == 0, 1f);
			// Marks these Perks as mods and gives each its cooldown.
			mods[i].type = 1;
			mods[i].cooldownTime = modCooldowns[i];
		}
		Defaults();
		Load();
		// Subscribed last, so a duplicate that is destroyed never receives scene events.
		SceneManager.activeSceneChanged += activeSceneChanged;
	}

	void OnDestroy() {
		if (Instance == this) {
			// Only the live instance subscribed, so only it unsubscribes.
			SceneManager.activeSceneChanged -= activeSceneChanged;
		}
	}

	/// <summary>
	/// Each scene starts a new round: no items, the mod charged, no purchase pending.
	/// </summary>
	private void activeSceneChanged(Scene oldScene, Scene newScene) {
		// Every card, ExtraLife included, is taken away on a scene change.
		foreach (PerkItem p in perks) {
			p.active = false;
		}
		nextItem = -1;
		modLastUsed = -999f;
		purchase = null;
		levelPurchase = null;
		popupPhase = false;
		// XP may have changed during the last round, so the unlocks are read again.
		CheckPerkUnlocks();
	}

	/////////////////////////////////////
	// Saves

	private void Defaults() {
		// Allocates four slots per car, laid out as car * 4 + skill.
		levels = new int[cars.Length * 4];
		paint = new int[cars.Length];
		mileage = new int[cars.Length];
		for (int i = 0; i < cars.Length; i++) {
			cars[i].purchased = cars[i].price == 0;
			Array.Copy(startLevels[i], 0, levels, i * 4, 4);
		}
		foreach (Perk p in weapons) p.purchased = p.price == 0;
		foreach (Perk p in mods) p.purchased = p.price == 0;
		currentCar = cachedCar = currentMod = 0;
		currentWeapon = new int[4];
		manualDeck = false;
		deckOrder = new int[perks.Length];
		// Identity order 0..n-1 until a save or the player reorders it.
		for (int i = 0; i < deckOrder.Length; i++) deckOrder[i] = i;
		modLastUsed = -999f;
		// Locks or unlocks the cards by the XP now stored, which a hard reset does not touch here.
		CheckPerkUnlocks();
	}

	public void Save() {
		// Writes all four files on every call, whatever changed; Owned(cars) takes a snapshot of
		// the purchase flags.
		Write("carInfo.dat", new CarSave { current = currentCar, purchased = Owned(cars), levels = levels, paint = paint, mileage = mileage });
		Write("weaponInfo.dat", new WeaponSave { current = currentWeapon, purchased = Owned(weapons) });
		Write("patchInfo.dat", new PatchSave { current = currentMod, purchased = Owned(mods) });
		Write("deckInfo.dat", new DeckSave { manual = manualDeck, order = deckOrder });
	}

	/// <summary>
	/// A missing or unreadable file keeps the defaults; a file from a shorter list fills what it has.
	/// </summary>
	public void Load() {
		CarSave c = Read<CarSave>("carInfo.dat");
		if (c != null) {
			currentCar = c.current;
			// Merges the saved flags: a free item stays owned even if the file says otherwise.
			Owned(c.purchased, cars);
			// A shorter saved array leaves the tail at its defaults; for example, 16 saved levels
			// against 20 slots leave the last car at its start levels.
			Fill(c.levels, levels);
			Fill(c.paint, paint);
			Fill(c.mileage, mileage);
		}
		WeaponSave w = Read<WeaponSave>("weaponInfo.dat");
		if (w != null) {
			Fill(w.current, currentWeapon);
			Owned(w.purchased, weapons);
		}
		PatchSave p = Read<PatchSave>("patchInfo.dat");
		if (p != null) {
			currentMod = p.current;
			Owned(p.purchased, mods);
		}
		DeckSave d = Read<DeckSave>("deckInfo.dat");
		if (d != null) {
			manualDeck = d.manual;
			Fill(d.order, deckOrder);
		}
		// The indices from the files are clamped, so a save from a longer list cannot point past
		// these arrays.
		currentCar = cachedCar = Mathf.Clamp(currentCar, 0, cars.Length - 1);
		currentMod = Mathf.Clamp(currentMod, 0, mods.Length - 1);
		for (int i = 0; i < currentWeapon.Length; i++) currentWeapon[i] = Mathf.Clamp(currentWeapon[i], 0, weapons.Length - 1);
		// Repairs the deck order that was read into a permutation of the current cards.
		SetupDeck();
	}

	/// <summary>
	/// Wipes the files and the progress held here (hard reset).
	/// </summary>
	public void Delete() {
		foreach (string f in new string[] { "carInfo.dat", "weaponInfo.dat", "patchInfo.dat", "deckInfo.dat" }) {
			// Only files that exist are deleted; then Defaults resets the state held in memory
			// without writing new files.
			if (File.Exists(Application.persistentDataPath + "/" + f)) {
				File.Delete(Application.persistentDataPath + "/" + f);
			}
		}
		Defaults();
	}

	/// <summary>
	/// Back to the starting car, weapon and mod with nothing bought; money and XP stay.
	/// </summary>
	public void ResetStats() {
		Defaults();
		Save();
	}

	public void ValuesChanged(bool status) {
		if (status) Save();
	}

	private void Write(string file, object data) {
		// Overwrites the whole file each time, in the folder given by persistentDataPath.
		File.WriteAllText(Application.persistentDataPath + "/" + file, JsonUtility.ToJson(data));
	}

	private T Read<T>(string file) where T : class {
		string path = Application.persistentDataPath + "/" + file;
		// A missing file gives null, and the caller keeps its defaults.
		if (!File.Exists(path)) return null;
		try {
			return JsonUtility.FromJson<T>(File.ReadAllText(path));
		} catch (Exception e) {
			MyDebug.Log(file + " unreadable: " + e.Message);
			return null;
		}
	}

	private static bool[] Owned(Perk[] list) {
		bool[] owned = new bool[list.Length];
		for (int i = 0; i < list.Length; i++) owned[i] = list[i].purchased;
		return owned;
	}

	private static void Owned(bool[] from, Perk[] to) {
		// Stops at the shorter of the two lists; a null array leaves every flag as it is.
		for (int i = 0; from != null && i < from.Length && i < to.Length; i++) to[i].purchased = from[i] || to[i].price == 0;
	}

	private static void Fill(int[] from, int[] to) {
		// Copies min(from, to) entries, so neither list length can overflow the other.
		if (from != null) Array.Copy(from, to, Mathf.Min(from.Length, to.Length));
	}

	private static int Wrap(int i, int count) {
		// Gives a non-negative index for a negative input, e.g. Wrap(-1, 5) = ((-1 % 5) + 5) % 5 =
		// 4; a count below 1 gives 0.
		return (count < 1) ? 0 : ((i % count) + count) % count;
	}

	/////////////////////////////////////
	// Cars

	public int getCarCount() { return cars.Length; }
	public int getCurrentVehicleIndex() { return currentCar; }
	public int getCVIndex() { return currentCar; }
	/// <summary>
	/// Stores the index without a clamp or a save; CheckPurchased clamps it when it reads it.
	/// </summary>
	public void cacheIndex(int indeksi) { cachedCar = indeksi; }
	public int getCachedIndex() { return cachedCar; }

	/// <summary>
	/// Browsing sets it every frame, so it is saved only when it changes.
	/// </summary>
	public void CurrentVehicle(int indeksi) {
		indeksi = Mathf.Clamp(indeksi, 0, cars.Length - 1);
		// Only a change of car triggers the file writes.
		if (indeksi == currentCar) return;
		currentCar = indeksi;
		Save();
	}

	public string getCarName(int i) { return cars[Mathf.Clamp(i, 0, cars.Length - 1)].savename; }
	public string getCarNickname(int i) { return cars[Mathf.Clamp(i, 0, cars.Length - 1)].nickname; }
	public bool getVehiclePurchaseStatus(int i) { return cars[Mathf.Clamp(i, 0, cars.Length - 1)].purchased; }
	public int getVehiclePaint(int i) { return paint[Mathf.Clamp(i, 0, cars.Length - 1)]; }
	public string getCVName() { return getCarName(currentCar); }
	public string getCVDescription() { return carDescriptions[currentCar]; }
	public int getCurrentVehiclePrice() { return cars[currentCar].price; }
	public bool getCurrentVehiclePurchaseStatus() { return cars[currentCar].purchased; }
	public int getCurrentVehiclePaint() { return paint[currentCar]; }

	public string getCVSpecs() {
		// For example, the starting sedan reads "TURBO 1/4  ARMOR 1/4  FIREPOWER 0/3".
		return "TURBO " + getCVSpeed() + "/" + getCurrentMaxSpeed() + "  ARMOR " + getCVArmor() + "/" + getCurrentMaxArmor() + "  FIREPOWER " + getCVFirepower() + "/" + getCurrentMaxFirepower()
			+ "\nSIZE: " + dimensions[currentCar].sizeClassName + ", HP: " + (getCurrentMinArmor() + getCVArmor() * 5);
	}

	public void Paint(int suunta) {
		if (GameManager.Instance == null) return;
		// Steps the paint index through GameManager's textures with wrap-around; with no textures
		// the index becomes 0.
		paint[currentCar] = Wrap(paint[currentCar] + suunta, GameManager.Instance.getTextureCount());
		Save();
	}

	/// <summary>
	/// Reads a skill level of the current car from the flat levels array.
	/// </summary>
	private int level(int skill) { return levels[currentCar * 4 + skill]; }

	public int getCVSpeed() { return level(0); }
	public int getCVArmor() { return level(2); }
	public int getCVFirepower() { return level(3); }
	public int getCurrentMaxSpeed() { return maxLevels[currentCar][0]; }
	public int getCurrentMaxArmor() { return maxLevels[currentCar][2]; }
	public int getCurrentMaxFirepower() { return maxLevels[currentCar][3]; }
	public int getCurrentMinArmor() { return baseArmor[currentCar]; }

	public bool isMaxed(int skill) {
		// A skill outside 0..3 counts as maxed, so Prepare and ConfirmPurchase refuse it.
		return skill < 0 || skill > 3 || level(skill) >= maxLevels[currentCar][skill];
	}

	public bool isCVFullyUpgraded() {
		// Handling (1) is left out; it is maxed for every car anyway.
		return isMaxed(0) && isMaxed(2) && isMaxed(3);
	}

	/// <summary>
	/// The next level's price grows with the level and the car, e.g. armor 2 -> 3 on the sedan is
	/// 300 * 3 * 1.5 = 1350.
	/// </summary>
	private int upgradePrice(int skill) {
		return Mathf.RoundToInt(skillPrices[skill] * (level(skill) + 1) * upgradeMultipliers[currentCar]);
	}

	public int getSpeedPrice() { return upgradePrice(0); }
	public int getArmorPrice() { return upgradePrice(2); }
	public int getFirepowerPrice() { return upgradePrice(3); }

	/// <summary>
	/// Multiplies the time between shots: each firepower level shortens it by a tenth, to half at most.
	/// </summary>
	public float getRateOfFire() {
		// For example, firepower 3 gives 0.7, and firepower 5 or more gives the floor of 0.5.
		return Mathf.Max(0.5f, 1f - 0.1f * getCVFirepower());
	}

	public void UpdateMileage(int matka) {
		// Adds to the current car's total and saves on every call.
		mileage[currentCar] += matka;
		Save();
	}

	public int getCurrentMileage() { return mileage[currentCar]; }

	/// <summary>
	/// Before a level: what was browsed but not bought goes back to what is owned.
	/// </summary>
	public void CheckPurchased() {
		if (!cars[currentCar].purchased) {
			// Falls back to the cached car if that one is owned, otherwise to car 0, which is
			// free.
			currentCar = cars[Mathf.Clamp(cachedCar, 0, cars.Length - 1)].purchased ? cachedCar : 0;
		}
		for (int i = 0; i < currentWeapon.Length; i++) {
			// Relies on currentWeapon being in range, which Load and EquipWeapon keep by clamping.
			if (!weapons[currentWeapon[i]].purchased) currentWeapon[i] = 0;
		}
		if (!mods[currentMod].purchased) currentMod = 0;
		Save();
	}

	/////////////////////////////////////
	// Weapons and mods

	public int getWeaponCount() { return weapons.Length; }
	public int getCurrentWeapon() { return currentWeapon[0]; }
	public int getCurrentWeapon(int pelaaja) { return currentWeapon[Mathf.Clamp(pelaaja, 0, currentWeapon.Length - 1)]; }
	public string getWeaponName(int i) { return weapons[Mathf.Clamp(i, 0, weapons.Length - 1)].nickname; }
	public bool getWeaponPurchaseStatus(int i) { return weapons[Mathf.Clamp(i, 0, weapons.Length - 1)].purchased; }
	public string getCurrentWeaponName() { return getWeaponName(currentWeapon[0]); }
	public int getCurrentWeaponPrice() { return weapons[currentWeapon[0]].price; }
	public bool getCurrentWeaponPurchaseStatus() { return weapons[currentWeapon[0]].purchased; }

	public void EquipWeapon(int pelaaja, int ase) {
		// Clamps both the slot and the weapon, so any input lands on a valid entry.
		currentWeapon[Mathf.Clamp(pelaaja, 0, currentWeapon.Length - 1)] = Mathf.Clamp(ase, 0, weapons.Length - 1);
		Save();
	}

	public void Weapon(int suunta) {
		// Browses slot 0 with wrap-around, e.g. stepping back from weapon 0 lands on the last
		// weapon.
		EquipWeapon(0, Wrap(currentWeapon[0] + suunta, weapons.Length));
	}

	public int getModCount() { return mods.Length; }
	public int getCurrentMod() { return currentMod; }
	public string getModName(int i) { return mods[Mathf.Clamp(i, 0, mods.Length - 1)].nickname; }
	public bool getModPurchaseStatus(int i) { return mods[Mathf.Clamp(i, 0, mods.Length - 1)].purchased; }
	public string getCurrentModName() { return getModName(currentMod); }
	public string getCurrentModInfo() { return modInfos[currentMod]; }
	public int getCurrentModPrice() { return mods[currentMod].price; }
	public bool getCurrentModPurchaseStatus() { return mods[currentMod].purchased; }

	public void EquipMod(int i) {
		currentMod = Mathf.Clamp(i, 0, mods.Length - 1);
		Save();
	}

	public void Perk(int suunta) {
		EquipMod(Wrap(currentMod + suunta, mods.Length));
	}

	public bool isCurrentModUsable() {
		// Mod 0 and unowned mods never count as usable.
		return currentMod > 0 && mods[currentMod].purchased;
	}

	/// <summary>
	/// 0 right after use, 1 once the mod's cooldown has passed.
	/// </summary>
	public float getCurrentModPercent() {
		float cooldown = mods[currentMod].cooldownTime;
		// For example, Shockwave (15 s) used 6 s ago gives 6 / 15 = 0.4.
		return (cooldown <= 0f) ? 1f : Mathf.Clamp01((Time.time - modLastUsed) / cooldown);
	}

	public bool getCurrentModReadiness() {
		return getCurrentModPercent() >= 1f;
	}

	public void setCurrentModLastUsed(float aika) {
		modLastUsed = aika;
	}

	public string strPerkStatus() {
		if (!isCurrentModUsable()) return string.Empty;
		// For example, "SHOCKWAVE 40%" while charging and "SHOCKWAVE READY" once charged.
		return getCurrentModName().ToUpper() + (getCurrentModReadiness() ? " READY" : " " + Mathf.FloorToInt(getCurrentModPercent() * 100f) + "%");
	}

	/////////////////////////////////////
	// Items: perk cards the item boxes hand out during a round

	private PerkItem perk(int id) {
		// Searches linearly by item id, not by position.
		foreach (PerkItem p in perks) {
			if (p.getIndex() == id) return p;
		}
		return null;
	}

	public bool isItemActive(int id) {
		PerkItem p = perk(id);
		return p != null && p.active;
	}

	/// <summary>
	/// The manual deck's first unlocked card not in use yet, or -1.
	/// </summary>
	private int nextCard() {
		foreach (int i in deckOrder) {
			// Walks deckOrder, so the first free unlocked card in the player's order wins.
			if (perks[i].unlocked && !perks[i].active) return i;
		}
		return -1;
	}

	/// <summary>
	/// Picks the card the next item box gives: in deck order, or at random among the unlocked
	/// cards not in use.
	/// </summary>
	public void PrepareNextItem() {
		nextItem = -1;
		// HARD gives no reward items.
		if (GameManager.Instance != null && GameManager.Instance.getDifficulty() > 0) return;
		if (manualDeck) {
			nextItem = nextCard();
			return;
		}
		List<int> vapaat = new List<int>();
		for (int i = 0; i < perks.Length; i++) {
			if (perks[i].unlocked && !perks[i].active) vapaat.Add(i);
		}
		// Picks uniformly among the free cards; an active card is skipped, so no card is given
		// twice in one round.
		if (vapaat.Count > 0) nextItem = vapaat[UnityEngine.Random.Range(0, vapaat.Count)];
	}

	public void ActivateNextItem() {
		// Picks on demand if no box has prepared a card; -1 after the pick means no card is free.
		if (nextItem < 0) PrepareNextItem();
		if (nextItem < 0) return;
		PerkItem p = perks[nextItem];
		// Cleared so that the next box picks again rather than repeating this card.
		nextItem = -1;
		p.active = true;
		MyDebug.Log("Item activated: " + p.getName());
		if (p.getIndex() == EXTRA_LIFE && GameManager.Instance != null) {
			// ExtraLife also adds one life on GameManager, besides marking the card active.
			GameManager.Instance.setExtraLife(GameManager.Instance.getExtraLife() + 1);
		}
	}

	public void ResetItemsExceptExtraLife() {
		foreach (PerkItem p in perks) {
			// ExtraLife stays active, and because of that no box hands it out again this round.
			if (p.getIndex() != EXTRA_LIFE) p.active = false;
		}
	}

	public string strItemList() {
		string lista = string.Empty;
		foreach (PerkItem p in perks) {
			if (p.active) lista += p.getName() + "\n";
		}
		return lista;
	}

	/////////////////////////////////////
	// The perk deck

	public bool getDeckType() { return manualDeck; }
	public int getDeckCount() { return deckOrder.Length; }
	public string getManualCardName(int slot) { return perks[deckOrder[slot]].getName(); }
	public bool getManualCardUnlockStatus(int slot) { return perks[deckOrder[slot]].unlocked; }

	public void ChooseDeck() {
		manualDeck = !manualDeck;
		Save();
	}

	/// <summary>
	/// Keeps every card in the manual deck once, e.g. after a save from a different card list.
	/// </summary>
	public void SetupDeck() {
		List<int> jarjestys = new List<int>();
		foreach (int i in deckOrder) {
			// Drops out-of-range and repeated entries, keeping the first one. For example, 2, 2,
			// 9, 0, 4, 5, 6, 7, 8, 9 becomes 2, 9, 0, 4, 5, 6, 7, 8 before the missing 1 and 3 are
			// appended.
			if (i >= 0 && i < perks.Length && !jarjestys.Contains(i)) jarjestys.Add(i);
		}
		for (int i = 0; i < perks.Length; i++) {
			if (!jarjestys.Contains(i)) jarjestys.Add(i);
		}
		deckOrder = jarjestys.ToArray();
		CheckPerkUnlocks();
	}

	public void OrderCardUp(int slot) {
		// Swaps the card with the one above it; slot 0 cannot move up.
		if (slot < 1 || slot >= deckOrder.Length) return;
		int tmp = deckOrder[slot - 1];
		deckOrder[slot - 1] = deckOrder[slot];
		deckOrder[slot] = tmp;
		Save();
	}

	public void OrderCardDown(int slot) {
		if (slot < 0 || slot >= deckOrder.Length - 1) return;
		// Moving a slot down is the same as moving the next slot up; the last slot is ignored.
		OrderCardUp(slot + 1);
	}

	/// <summary>
	/// Shows the slot's card on the scene's "PerkDescription" text.
	/// </summary>
	public void PerkDescription(int slot) {
		GameObject g = GameObject.Find("PerkDescription");
		if (g == null || g.GetComponent<TextMesh>() == null) return;
		PerkItem p = perks[deckOrder[slot]];
		g.GetComponent<TextMesh>().text = p.unlocked ? p.getName() + "\n" + p.getDescription() : "LOCKED\nUNLOCKS AT " + p.getXpStep() + " XP";
	}

	public string getNextCardName() {
		int i = nextCard();
		return (i < 0) ? "NONE" : perks[i].getName();
	}

	/// <summary>
	/// A card is unlocked while the XP reaches its step, so a reset XP locks it again.
	/// </summary>
	public void CheckPerkUnlocks() {
		// With no stored XP this reads 0, which leaves only ExtraLife (step 0) unlocked.
		int xp = PlayerPrefs.GetInt("nExperience");
		foreach (PerkItem p in perks) {
			// Unlock() runs only when a card changes from locked to unlocked.
			if (xp < p.getXpStep()) p.unlocked = false;
			else if (!p.unlocked) p.Unlock();
		}
	}

	/////////////////////////////////////
	// Trophies

	public int getCurrentTrophyLevel() {
		int xp = PlayerPrefs.GetInt("nExperience");
		int taso = 1;
		foreach (TrophyStep t in trophies) {
			// Keeps the level of the last step reached, e.g. 60000 XP gives the Getaway Driver
			// step's level.
			if (xp >= t.getStep()) taso = t.getLevel();
		}
		return taso;
	}

	public string getCurrentTrophyLevelName() {
		return trophies[getCurrentTrophyLevel() - 1].getName();
	}

	/// <summary>
	/// Levels count from 1; a level past the last is never reached.
	/// </summary>
	public int getXPForTrophyLevel(int taso) {
		if (taso > trophies.Length) return int.MaxValue;
		return trophies[Mathf.Max(taso, 1) - 1].getStep();
	}

	/////////////////////////////////////
	// Buying

	public bool PopupPhase() {
		// The frame that closed the popup still counts, so its confirm press opens nothing else.
		return popupPhase || Time.frameCount == popupClosedFrame;
	}

	public void PopupPhase(bool status) {
		// The frame is recorded only when the popup changes from open to closed.
		if (popupPhase && !status) popupClosedFrame = Time.frameCount;
		popupPhase = status;
	}

	public bool CreditOK(int hinta) {
		// With no GameManager nothing is affordable.
		return GameManager.Instance != null && GameManager.Instance.getStashMoney() >= hinta;
	}

	/// <summary>
	/// Upgrade of the current car by UpgradeButton.CarSkill: 0 speed, 2 armor, 3 firepower.
	/// </summary>
	public void Prepare(int skill) {
		purchase = null;
		levelPurchase = null;
		// Leaves no purchase pending for a maxed or invalid skill, so the popup shows nothing.
		if (isMaxed(skill)) return;
		// The type codes match ConfirmPurchase: 0 weapon, 1 car, 2 upgrade, 3 mod. For example,
		// the sedan's armor at level 1 becomes "ARMOR 2/4" for 300 * 2 * 1.5 = 900.
		purchase = new MoneyStep(skillNames[skill] + " " + (level(skill) + 1) + "/" + maxLevels[currentCar][skill], upgradePrice(skill), 2, skill);
	}

	public void PrepareCarPurchase(int i) {
		levelPurchase = null;
		purchase = new MoneyStep(cars[i].nickname, cars[i].price, 1, i);
	}

	public void PrepareWeaponPurchase(int i) {
		levelPurchase = null;
		purchase = new MoneyStep(weapons[i].nickname, weapons[i].price, 0, i);
	}

	public void PreparePerkPurchase(int i) {
		levelPurchase = null;
		purchase = new MoneyStep(getModName(i), mods[i].price, 3, i);
	}

	/// <summary>
	/// Maps open by XP, not money: the popup tells how much the selected map needs and buys nothing.
	/// The caller's fixed argument selects nothing.
	/// </summary>
	public void PrepareLevelPurchase(int tyyppi) {
		purchase = null;
		string kartta = PlayerPrefs.GetString("CurrentLevel");
		// Needs GameManager to exist, unlike most callers here.
		levelPurchase = new ExperienceStep(kartta, GameManager.Instance.NeededXP(kartta));
	}

	public string getPurchaseText() {
		// The map notice takes precedence; it has no BUY prompt, since ConfirmPurchase ignores it.
		if (levelPurchase != null) {
			return "MAP \"" + GameManager.Instance.getMapNickname(levelPurchase.getName()).ToUpper() + "\"\nUNLOCKS AT " + levelPurchase.getStep() + " XP";
		}
		return (purchase == null) ? string.Empty : purchase.getPriceTag() + "\nBUY?";
	}

	/// <summary>
	/// Pays the prepared purchase from the stash, then owns and equips it.
	/// </summary>
	public void ConfirmPurchase() {
		// Takes the pending step and clears it first, so a repeated confirm does nothing.
		MoneyStep ostos = purchase;
		purchase = null;
		levelPurchase = null;
		if (ostos == null) return;
		// Checks the maxed state again in case the level has changed since Prepare; a failed
		// payment plays the error sound and changes nothing.
		if ((ostos.getType() == 2 && isMaxed(ostos.getIndex())) || GameManager.Instance == null || !GameManager.Instance.SpendMoney(ostos.price)) {
			if (SoundManager.Instance != null) SoundManager.Instance.MenuError();
			return;
		}
		int i = ostos.getIndex();
		switch (ostos.getType()) {
		case 0:
			weapons[i].purchased = true;
			currentWeapon[0] = i;
			break;
		case 1:
			cars[i].purchased = true;
			// Owning a new car also makes it the fallback for CheckPurchased.
			currentCar = cachedCar = i;
			break;
		case 2:
			// Increments the current car's level, which assumes the car has not changed since
			// Prepare.
			levels[currentCar * 4 + i]++;
			break;
		case 3:
			mods[i].purchased = true;
			currentMod = i;
			break;
		}
		MyDebug.Log("Purchased: " + ostos.getSpecs());
		Save();
		if (SoundManager.Instance != null) SoundManager.Instance.MenuActivate();
	}

	public void Level(int suunta) {
		if (NaviManager.Instance != null) NaviManager.Instance.LevelSelect(suunta);
	}

	/////////////////////////////////////
	// Counts for the ResetStats summary

	private static int ownedCount(Perk[] list, int alku) {
		int n = 0;
		// Counting from alku lets the mod count skip the free "None" mod.
		for (int i = alku; i < list.Length; i++) {
			if (list[i].purchased) n++;
		}
		return n;
	}

	public int getPurchaseCount() { return ownedCount(cars, 0); }
	public int getTotalCarCount() { return cars.Length; }
	public int getWeaponPurchaseCount() { return ownedCount(weapons, 0); }
	public int getTotalWeaponCount() { return weapons.Length; }
	public int getModPurchaseCount() { return ownedCount(mods, 1); }
	/// <summary>
	/// Minus one so that "None" does not count as a mod.
	/// </summary>
	public int getTotalModCount() { return mods.Length - 1; }

	public int getUpgradePurchaseCount() {
		int n = 0;
		// Counts the levels bought above the start; for example, the sedan at armor 3 adds 3 - 1 =
		// 2.
		for (int i = 0; i < levels.Length; i++) n += levels[i] - startLevels[i / 4][i % 4];
		return n;
	}

	public int getTotalUpgradeCount() {
		int n = 0;
		// With these tables the sum is 8 + 9 + 8 + 9 + 8 = 42; handling adds 0 for every car.
		for (int i = 0; i < levels.Length; i++) n += maxLevels[i / 4][i % 4] - startLevels[i / 4][i % 4];
		return n;
	}

	public int getPerkUnlockCount() {
		int n = 0;
		foreach (PerkItem p in perks) {
			if (p.unlocked) n++;
		}
		return n;
	}

	public int getTotalPerkCount() { return perks.Length; }

	public int getMapUnlockCount() {
		int n = 0;
		foreach (string m in mapNames) {
			// Without a GameManager no map is counted.
			if (GameManager.Instance != null && GameManager.Instance.isMapUnlocked(m)) n++;
		}
		return n;
	}

	public int getTotalMapCount() { return mapNames.Length; }
}
