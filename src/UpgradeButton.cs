/*
 * Drives one garage menu button, and carSkill decides what it shows and buys. Each frame, Update
 * redraws the text from UpgradeManager. While its ButtonScriptCS is active, it writes a per-skill
 * flag to PlayerPrefs and turns confirm input into Upgrade and left or right input into Browse.
 * Upgrade checks the level cap or ownership and the credit, then opens a popup and passes this
 * object to it. For the vehicle skill, Awake builds one display car per vehicle index, and
 * browsing hides, repaints and reveals the selected car. With useCache, Awake stores the current
 * vehicle index and OnDisable restores it.
 */
using UnityEngine;

public class UpgradeButton : MonoBehaviour
{

	/// <summary>
	/// Start overwrites this from carSkill, so a value set in the inspector is replaced.
	/// </summary>
	public string myType = string.Empty;
	public GameObject popupGO;
	/// <summary>
	/// Every switch in this class branches on this value, and its enum position is also passed to
	/// UpgradeManager as an int.
	/// </summary>
	public CarSkill carSkill;

	public bool uppercase;

	/// <summary>
	/// Filled by UpdateButton each frame and read by the meter and text methods that follow it.
	/// </summary>
	private int currentLevel;
	private int currentMax;
	private int currentMin;

	public TextMesh teksti;
	public TextMesh tekstiBG;

	public ButtonScriptCS buttonScript;

	/// <summary>
	/// One display instance per vehicle index, rebuilt in Awake for the vehicle skill; HideAll,
	/// Repaint and UnhideCurrent index into it.
	/// </summary>
	[SerializeField] private GameObject[] garageVehicles;
	[SerializeField] private Renderer[] carParts;
	[SerializeField] private Texture2D myPaint;

	/// <summary>
	/// Parent for every car when multiplePlaces is off; with it on, car i goes under paikat[i]
	/// instead.
	/// </summary>
	public Transform paikka;
	public bool multiplePlaces;

	public bool useCache;

	public Transform[] paikat;

	public enum CarSkill
	{
		speed, handling, armor, firepower, paint, vehicle, weapon, perk, level
	}

	public Transform camTarget;

	public bool purchasedCarsOnly;

	/// <summary>
	/// Index of the vehicle being viewed, kept within 0 to getCarCount() - 1 by Browse.
	/// </summary>
	private int current;

	/// <summary>
	/// Same code as arrowRight; myAscii repeats its character once per meter step.
	/// </summary>
	int asciiCode = 9658;
	/// <summary>
	/// Vertical local offset per vehicle index, applied in Awake; indices past the array's 26
	/// entries stay at zero height.
	/// </summary>
	float[] offsets = { 0.35f, 0.45f, 0.35f, 0.45f, 0.35f, 0.35f, 0.45f, 0.35f, 0.84f, 0.35f, 0.35f, 0.35f, 0.503f, 0.45f, 0.35f, 0.45f, 0.35f, 0.35f, 0.35f, 0.35f, 0.35f, 0.35f, 0.35f, 0.35f, 0.35f, 0.45f };
	int arrowLeft = 9668;
	int arrowRight = 9658;
	/// <summary>
	/// Fallback arrows, replaced in Awake by MyUtils.intToAscii of the two codes above.
	/// </summary>
	string cacheArrowLeft = "<";
	string cacheArrowRight = ">";

	string currentPrice = "$";
	public bool showMyName = true;

	/*
     * OnDestroy disables immediatelly, so it will look for eg. GameDataManager without success
     * OnDisable will happen only on scene changes. 
     * http://docs.unity3d.com/ScriptReference/MonoBehaviour.OnDisable.html
     */
	void OnDisable()
	{
		// UpdateVehicleVisuals re-caches only purchased vehicles. So leaving while an unbought car
		// is shown sets the current vehicle back to the last purchased one viewed, or to the one
		// current when Awake ran.
		if (useCache && UpgradeManager.Instance != null)
		{
			UpgradeManager.Instance.CurrentVehicle(UpgradeManager.Instance.getCachedIndex());
			MyDebug.Log("<color=#FFFF00>last car reset: </color>" + UpgradeManager.Instance.getCachedIndex() + " --> " + UpgradeManager.Instance.getCurrentVehicleIndex());
		}
	}

	void Awake()
	{
		// Records the vehicle that is current on entry, so OnDisable can put it back.
		if (useCache && UpgradeManager.Instance != null)
		{
			UpgradeManager.Instance.cacheIndex(UpgradeManager.Instance.getCurrentVehicleIndex());
			MyDebug.Log("<color=#FFFF00>last car was no:</color>" + UpgradeManager.Instance.getCachedIndex());
		}

		cacheArrowLeft = MyUtils.intToAscii(arrowLeft);
		cacheArrowRight = MyUtils.intToAscii(arrowRight);

		switch (carSkill)
		{
			case CarSkill.vehicle:
				// With no GameManager, Awake stops here and garageVehicles stays as serialized.
				if (GameManager.Instance == null) return;

				garageVehicles = null;
				garageVehicles = new GameObject[GameManager.Instance.getVehicleCount()];

				for (int i = 0; i < garageVehicles.Length; ++i)
				{
					GameObject prefab = GameManager.Instance.MeshOnlyFromVehiclePrefab(i);

					if (multiplePlaces)
					{
						// Each car takes its own place; a car past the last place falls back to the
						// first place.
						if (i < paikat.Length)
						{
							paikka = paikat[i];
						}
						else
						{
							MyDebug.Log("WARNING.. ");
							paikka = paikat[0];
						}
					}

					// After parenting, the local reset puts the car exactly on the place's origin
					// and orientation.
					prefab.transform.parent = paikka;
					prefab.transform.rotation = paikka.rotation;
					prefab.transform.position = paikka.position;

					prefab.transform.localRotation = Quaternion.identity;
					prefab.transform.localPosition = Vector3.zero;

					// Example: vehicle 8 ends up at local position (0, 0.84, 0).
					if (i < offsets.Length)
					{
						Vector3 backpos = Vector3.zero;
						backpos.y = offsets[i];
						prefab.transform.localPosition = backpos;
					}

					garageVehicles[i] = prefab;

					// Each car is painted with its own stored paint, not with the current
					// vehicle's paint.
					Repaint(garageVehicles[i], i);

					// Cars are activated here only with multiplePlaces; in single-place mode
					// UnhideCurrent shows just the selected one.
					if (multiplePlaces)
					{
						prefab.SetActive(true);
					}
				}
				break;
		}
	}

	void Start()
	{
		myType = carSkill.ToString();

		// The speed skill is labelled and keyed as turbo.
		if (myType == "speed") myType = "turbo";

		if (buttonScript == null) Debug.Log(this.gameObject.name + " missing script");

		switch (carSkill)
		{
			case CarSkill.vehicle:
				// current stays at its default 0 unless the current vehicle is purchased.
				if (UpgradeManager.Instance.getVehiclePurchaseStatus(UpgradeManager.Instance.getCurrentVehicleIndex()))
				{
					current = UpgradeManager.Instance.getCurrentVehicleIndex();
				}
				UpdateVehicleVisuals();
				break;
			case CarSkill.weapon:
				// If the current weapon is not purchased, EquipWeapon(0, 0) is called before the
				// menu is used.
				if (!UpgradeManager.Instance.getCurrentWeaponPurchaseStatus())
				{
					UpgradeManager.Instance.EquipWeapon(0, 0);
				}
				break;
		}
	}

	void Update()
	{

		// While a popup is showing, the text is not refreshed and input is ignored.
		if (UpgradeManager.Instance.PopupPhase()) return;
		UpdateButton();

		// An inactive button still refreshed its text above, but it clears its PlayerPrefs flag
		// and takes no input this frame.
		if (buttonScript == null || !buttonScript.active)
		{
			switch (carSkill)
			{
				case CarSkill.perk:
					PlayerPrefs.SetInt("PerkButtonActive", 0);
					break;
				case CarSkill.weapon:
					PlayerPrefs.SetInt("WeaponButtonActive", 0);
					break;
				case CarSkill.level:
					PlayerPrefs.SetInt("LevelButtonActive", 0);
					break;
			}
			return;
		}

		switch (carSkill)
		{
			case CarSkill.perk:
				PlayerPrefs.SetInt("PerkButtonActive", 1);
				break;
			case CarSkill.weapon:
				PlayerPrefs.SetInt("WeaponButtonActive", 1);
				break;
			case CarSkill.level:
				PlayerPrefs.SetInt("LevelButtonActive", 1);
				break;
		}

		// Confirm wins over browsing in the same frame.
		if (GamepadManager.Instance.Confirm())
		{
			Upgrade(1);
		}
		else
		{
			switch (carSkill)
			{
				case CarSkill.paint:

					// Gamepad browsing applies here only when the list is not horizontal.
					if (buttonScript != null && !buttonScript.horizontalList)
					{
						if (GamepadManager.Instance.RightToggle() || GamepadManager.Instance.RightTrigger())
						{
							Browse(1);
						}
						else if (GamepadManager.Instance.LeftToggle() || GamepadManager.Instance.LeftTrigger())
						{
							Browse(-1);
						}
					}

					break;
				case CarSkill.vehicle:

					if (buttonScript != null && !buttonScript.horizontalList)
					{
						if (GamepadManager.Instance.RightTrigger() || GamepadManager.Instance.RightToggle())
						{
							Browse(1);
						}
						else if (GamepadManager.Instance.LeftTrigger() || GamepadManager.Instance.LeftToggle())
						{
							Browse(-1);
						}
					}

					break;
				case CarSkill.weapon:

					if (buttonScript != null && !buttonScript.horizontalList)
					{
						if (GamepadManager.Instance.RightTrigger() || GamepadManager.Instance.RightToggle())
						{
							Browse(1);
						}
						else if (GamepadManager.Instance.LeftTrigger() || GamepadManager.Instance.LeftToggle())
						{
							Browse(-1);
						}
					}
					break;
				case CarSkill.perk:

					if (buttonScript != null && !buttonScript.horizontalList)
					{
						if (GamepadManager.Instance.RightTrigger() || GamepadManager.Instance.RightToggle())
						{
							Browse(1);
						}
						else if (GamepadManager.Instance.LeftTrigger() || GamepadManager.Instance.LeftToggle())
						{
							Browse(-1);
						}
					}
					break;
				case CarSkill.level:

					if (buttonScript != null && !buttonScript.horizontalList)
					{
						if (GamepadManager.Instance.RightTrigger() || GamepadManager.Instance.RightToggle())
						{
							Browse(1);
						}
						else if (GamepadManager.Instance.LeftTrigger() || GamepadManager.Instance.LeftToggle())
						{
							Browse(-1);
						}
					}
					break;
			}
		}
	}

	/*
     * Repaints the given vehicle with its own paint
     */

	void Repaint(GameObject pellit, int indeksi)
	{
		// The guard checks the current vehicle index against the array, not indeksi. The paint
		// stored for indeksi goes onto every Renderer under pellit.
		if (garageVehicles != null && UpgradeManager.Instance.getCurrentVehicleIndex() < garageVehicles.Length)
		{
			carParts = pellit.gameObject.GetComponentsInChildren<Renderer>();
			myPaint = GameManager.Instance.getTexture(UpgradeManager.Instance.getVehiclePaint(indeksi));
			for (int i = 0; i < carParts.Length; ++i)
			{
				carParts[i].material.mainTexture = myPaint;
			}
		}
	}

	/*
     * Repaints only current viewing vehicle
     */

	void Repaint()
	{
		// Paints the displayed car with the current vehicle's paint. The guard keeps the index
		// inside garageVehicles.
		if (garageVehicles != null && UpgradeManager.Instance.getCurrentVehicleIndex() < garageVehicles.Length)
		{
			carParts = garageVehicles[UpgradeManager.Instance.getCurrentVehicleIndex()].gameObject.GetComponentsInChildren<Renderer>();
			myPaint = GameManager.Instance.getTexture(UpgradeManager.Instance.getCurrentVehiclePaint());
			for (int i = 0; i < carParts.Length; ++i)
			{
				carParts[i].material.mainTexture = myPaint;
			}
		}
	}

	public void Browse(int value)
	{
		// value is the direction: +1 or -1 from the input in Update. The vehicle skill steps
		// current itself, and the other skills leave the stepping to UpgradeManager.
		switch (carSkill)
		{
			case CarSkill.paint:
				SoundManager.Instance.MenuSelection();
				UpgradeManager.Instance.Paint(value);
				break;
			case CarSkill.weapon:
				SoundManager.Instance.MenuSelection();
				UpgradeManager.Instance.Weapon(value);
				break;
			case CarSkill.level:
				SoundManager.Instance.MenuSelection();
				MyDebug.Log("Level dir " + value);
				UpgradeManager.Instance.Level(value);
				break;
			case CarSkill.perk:
				SoundManager.Instance.MenuSelection();
				UpgradeManager.Instance.Perk(value);
				break;
			case CarSkill.vehicle:
				SoundManager.Instance.MenuSelection();
				HideAll();

				// Example with 5 cars: 4 plus 1 wraps to 0, and 0 minus 1 wraps to 4.
				current += value;
				if (current < 0) current = UpgradeManager.Instance.getCarCount() - 1;
				else if (current > UpgradeManager.Instance.getCarCount() - 1) current = 0;

				// Walks from current in the browse direction for at most getCarCount() steps until
				// a purchased car is found. Example: 5 cars, 0 and 3 owned, browsing +1 from 0
				// tries 1 and 2, then lands on 3. If none is owned, current keeps its wrapped
				// value.
				if (purchasedCarsOnly)
				{
					bool found = false;
					int candidate = 0;

					candidate = current;

					if (value > 0)
					{
						for (int i = 0; i < UpgradeManager.Instance.getCarCount(); ++i)
						{
							if (UpgradeManager.Instance.getVehiclePurchaseStatus(candidate))
							{
								found = true;
								break;
							}
							candidate++;
							if (candidate < 0) candidate = UpgradeManager.Instance.getCarCount() - 1;
							else if (candidate > UpgradeManager.Instance.getCarCount() - 1) candidate = 0;
						}
					}
					else if (value < 0)
					{

						for (int i = 0; i < UpgradeManager.Instance.getCarCount(); ++i)
						{
							if (UpgradeManager.Instance.getVehiclePurchaseStatus(candidate))
							{
								found = true;
								break;
							}
							candidate--;
							if (candidate < 0) candidate = UpgradeManager.Instance.getCarCount() - 1;
							else if (candidate > UpgradeManager.Instance.getCarCount() - 1) candidate = 0;
						}
					}

					if (found) current = candidate;
				}

				else
				{
					if (current < 0) current = UpgradeManager.Instance.getCarCount() - 1;
					else if (current > UpgradeManager.Instance.getCarCount() - 1) current = 0;
				}

				// Pushes current into UpgradeManager and refreshes which car is shown.
				UpdateVehicleVisuals();
				break;
		}
	}

	public void Upgrade(int value)
	{
		// Paint applies at once. handling and level have no case here, so for them only
		// ValuesChanged runs.
		switch (carSkill)
		{
			case CarSkill.speed:
				// (int)carSkill is the enum position: speed 0, armor 2, firepower 3.
				if (!UpgradeManager.Instance.isMaxed((int)carSkill) && UpgradeManager.Instance.CreditOK(UpgradeManager.Instance.getSpeedPrice()))
				{
					ShowPopup();
				}
				else
				{
					MyDebug.Log("CANCEL: " + this.gameObject.name);
					SoundManager.Instance.MenuError();
				}
				break;
			case CarSkill.armor:
				if (!UpgradeManager.Instance.isMaxed((int)carSkill) && UpgradeManager.Instance.CreditOK(UpgradeManager.Instance.getArmorPrice()))
				{
					ShowPopup();
				}
				else
				{
					MyDebug.Log("CANCEL: " + this.gameObject.name);
					SoundManager.Instance.MenuError();
				}
				break;
			case CarSkill.firepower:
				if (!UpgradeManager.Instance.isMaxed((int)carSkill) && UpgradeManager.Instance.CreditOK(UpgradeManager.Instance.getFirepowerPrice()))
				{
					ShowPopup();
				}
				else
				{
					MyDebug.Log("CANCEL: " + this.gameObject.name);
					SoundManager.Instance.MenuError();
				}
				break;
			case CarSkill.paint:
				SoundManager.Instance.MenuSelection();
				UpgradeManager.Instance.Paint(value);
				break;
			case CarSkill.vehicle:
				// A vehicle can only be bought when it is not owned yet and the credit covers its
				// price.
				if (!UpgradeManager.Instance.getCurrentVehiclePurchaseStatus() && UpgradeManager.Instance.CreditOK(UpgradeManager.Instance.getCurrentVehiclePrice()))
				{
					ShowPopupCar();
				}
				else
				{
					MyDebug.Log("CANCEL: " + this.gameObject.name);
					SoundManager.Instance.MenuError();
				}
				break;
			case CarSkill.weapon:
				if (!UpgradeManager.Instance.getCurrentWeaponPurchaseStatus() && UpgradeManager.Instance.CreditOK(UpgradeManager.Instance.getCurrentWeaponPrice()))
				{
					ShowPopupWeapon();
				}
				else
				{
					MyDebug.Log("CANCEL: " + this.gameObject.name);
					SoundManager.Instance.MenuError();
				}
				break;

			case CarSkill.perk:
				if (!UpgradeManager.Instance.getCurrentModPurchaseStatus() && UpgradeManager.Instance.CreditOK(UpgradeManager.Instance.getCurrentModPrice()))
				{
					ShowPopupPerk();
				}
				else
				{
					MyDebug.Log("CANCEL: " + this.gameObject.name);
					SoundManager.Instance.MenuError();
				}
				break;
		}
		// Called after every case, including rejected ones.
		UpgradeManager.Instance.ValuesChanged(true);
	}

	void ShowPopup()
	{
		SoundManager.Instance.MenuQuestion();
		// Prepare gets the skill's enum index before the popup opens, and Sender hands the popup
		// this button. Without popupGO, only a log call happens.
		UpgradeManager.Instance.Prepare((int)carSkill);

		if (popupGO)
		{
			popupGO.SetActive(true);
			popupGO.GetComponent<Popup>().Sender(this.gameObject);
		}
		else
		{
			MyDebug.Log("POPUP WINDOW MISSING");
		}
	}

	/*
     * Perk mod purchase demands a special live-updating popup window.
     * Shows current mod to be bought.
     */

	void ShowPopupPerk()
	{
		SoundManager.Instance.MenuQuestion();
		// The purchase is prepared for the currently selected mod, so the popup shows what the
		// arrows point at.
		UpgradeManager.Instance.PreparePerkPurchase(UpgradeManager.Instance.getCurrentMod());

		if (popupGO)
		{
			popupGO.SetActive(true);
			popupGO.GetComponent<Popup>().Sender(this.gameObject);
		}
		else
		{
			MyDebug.Log("POPUP WINDOW MISSING");
		}
	}

	/*
     * Weapon purchase demands a special live-updating popup window.
     * Shows current weapon to be bought.
     */

	void ShowPopupWeapon()
	{
		SoundManager.Instance.MenuQuestion();
		UpgradeManager.Instance.PrepareWeaponPurchase(UpgradeManager.Instance.getCurrentWeapon());

		if (popupGO)
		{
			popupGO.SetActive(true);
			popupGO.GetComponent<Popup>().Sender(this.gameObject);
		}
		else
		{
			MyDebug.Log("POPUP WINDOW MISSING");
		}
	}

	/*
     * Vehicle purchase demands a special live-updating popup window.
     * Shows current vehicle to be bought.
     */

	void ShowPopupCar()
	{
		SoundManager.Instance.MenuQuestion();
		UpgradeManager.Instance.PrepareCarPurchase(UpgradeManager.Instance.getCVIndex());

		if (popupGO)
		{
			popupGO.SetActive(true);
			popupGO.GetComponent<Popup>().Sender(this.gameObject);
		}
		else
		{
			MyDebug.Log("POPUP WINDOW MISSING");
		}
	}

	void ShowPopupLevel()
	{
		SoundManager.Instance.MenuQuestion();
		UpgradeManager.Instance.PrepareLevelPurchase(2);

		if (popupGO)
		{
			popupGO.SetActive(true);
			popupGO.GetComponent<Popup>().Sender(this.gameObject);
		}
		else
		{
			MyDebug.Log("POPUP WINDOW MISSING");
		}
	}

	void UpdateButton()
	{

		// Reset every frame to the "$" prefix and a cap of 5, before each skill fills in its own
		// values.
		currentPrice = "$";
		currentMax = 5;

		switch (carSkill)
		{
			case CarSkill.speed:
				currentMax = UpgradeManager.Instance.getCurrentMaxSpeed();
				currentLevel = UpgradeManager.Instance.getCVSpeed();
				currentPrice += UpgradeManager.Instance.getSpeedPrice();
				AsciiMeter();
				break;
			case CarSkill.handling:
				// handling leaves the text as it was.
				break;
			case CarSkill.armor:
				currentMax = UpgradeManager.Instance.getCurrentMaxArmor();
				currentLevel = UpgradeManager.Instance.getCVArmor();
				currentPrice += UpgradeManager.Instance.getArmorPrice();
				AsciiMeter();
				break;
			case CarSkill.firepower:
				currentMax = UpgradeManager.Instance.getCurrentMaxFirepower();
				currentLevel = UpgradeManager.Instance.getCVFirepower();
				currentPrice += UpgradeManager.Instance.getFirepowerPrice();
				AsciiMeter();
				break;
			case CarSkill.paint:
				currentMax = GameManager.Instance.getTextureCount();
				currentLevel = UpgradeManager.Instance.getCurrentVehiclePaint();
				// The paint counter runs over all textures, not a per-vehicle cap.
				NumberMeter(GameManager.Instance.getTextureCount());
				break;
			case CarSkill.weapon:
				currentMax = UpgradeManager.Instance.getWeaponCount();
				currentLevel = UpgradeManager.Instance.getCurrentWeapon();
				WeaponText();
				break;
			case CarSkill.perk:
				currentMax = UpgradeManager.Instance.getModCount();
				currentLevel = UpgradeManager.Instance.getCurrentMod();
				PerkText();
				break;
			case CarSkill.vehicle:
				currentMax = UpgradeManager.Instance.getCarCount();
				currentLevel = current;
				currentPrice += UpgradeManager.Instance.getCurrentVehiclePrice();

				// The vehicle case re-runs UpdateVehicleVisuals each frame, which hides, repaints
				// and reveals the car.
				NameMeter(UpgradeManager.Instance.getCarNickname(current));
				UpdateVehicleVisuals();
				break;
			case CarSkill.level:
				LevelText();
				break;
		}
	}

	void AsciiMeter()
	{
		string hightlightColor = "<color=#FFFFFFFF>";

		// Example: at level 2 of 5, priced 300, the text is TURBO, tab, two meter characters, tab,
		// $300. At level 5 the price reads MAX.
		if (currentLevel == currentMax)
		{
			currentPrice = "MAX";
			hightlightColor = "<color=#35A4C9FF>";
		}

		teksti.text = ToUpperCase(myType) + "\t" + myAscii("X", currentLevel) + "\t" + currentPrice;

		if (tekstiBG != null)
		{
			// The background shows the full-length meter in dark grey behind the filled part.
			tekstiBG.text = "<color=#222222FF>" + ToUpperCase(myType) + "\t" + myAscii("X", currentMax) + "</color>";
		}
	}

	void NumberMeter(int currMax)
	{
		// The displayed number is one-based: paint index 0 of 8 textures reads 1/8.
		int myLevel = currentLevel + 1;
		teksti.text = ToUpperCase(myType)
			+ "\t"
			+ cacheArrowLeft
			+ " "
			+ myLevel
			+ "/"
			+ currMax
			+ " " + cacheArrowRight + "\t";


		if (tekstiBG != null)
		{
			tekstiBG.text = string.Empty;
		}
	}

	/// <summary>
	/// Without the label, the nickname is shown unmodified, so uppercase takes effect only when
	/// showMyName is on.
	/// </summary>
	void NameMeter()
	{
		int myLevel = currentLevel + 1;

		string s = UpgradeManager.Instance.getCarNickname(current);
		if (uppercase) s = s.ToUpper();

		if (showMyName)
		{
			teksti.text = ToUpperCase(myType) + "\t"
				+ cacheArrowLeft
				+ " "
				+ s
				+ " "
				+ cacheArrowRight + "\t";
		}
		else
		{
			teksti.text = cacheArrowLeft
				+ " "
				+ UpgradeManager.Instance.getCarNickname(current)
				+ " "
				+ cacheArrowRight + "\t";
		}

		if (tekstiBG != null)
		{
			tekstiBG.text = string.Empty;
		}

	}

	/// <summary>
	/// Unlike the overload above, this applies uppercase in both layouts.
	/// </summary>
	void NameMeter(string nimi)
	{
		int myLevel = currentLevel + 1;

		string s = nimi;
		if (uppercase) s = s.ToUpper();

		if (showMyName)
		{
			teksti.text = ToUpperCase(myType) + "\t"
				+ cacheArrowLeft
				+ " "
				+ s
				+ " "
				+ cacheArrowRight + "\t";
		}

		else
		{
			teksti.text = cacheArrowLeft
				+ " "
				+ s
				+ " "
				+ cacheArrowRight + "\t";
		}

		if (tekstiBG != null)
		{
			tekstiBG.text = string.Empty;
		}

	}

	void PerkText()
	{
		string perkname = UpgradeManager.Instance.getCurrentModName();
		string perkstatus = "$" + UpgradeManager.Instance.getCurrentModPrice();
		string otsikko = "$";

		if (uppercase) perkname = perkname.ToUpper();

		// Owned mods show a blank price slot, and unowned ones show "$" plus their price. The
		// label is always "MOD" rather than myType.
		if (UpgradeManager.Instance.getCurrentModPurchaseStatus())
		{
			otsikko = " ";
		}
		else
		{
			otsikko = perkstatus;
		}

		if (showMyName)
		{
			teksti.text = "MOD"
			+ "\t"
			+ cacheArrowLeft
			+ " "
			+ perkname
			+ " "
			+ cacheArrowRight + "\t"
			+ otsikko;
		}
		else
		{
			teksti.text = cacheArrowLeft
			+ " "
			+ perkname
			+ " "
			+ cacheArrowRight + "\t"
			+ otsikko;
		}

		if (tekstiBG != null)
		{
			tekstiBG.text = string.Empty;
		}
	}

	void WeaponText()
	{
		string weaponname = UpgradeManager.Instance.getCurrentWeaponName();
		string weaponstatus = "$" + UpgradeManager.Instance.getCurrentWeaponPrice();
		string otsikko = "$";

		if (uppercase) weaponname = weaponname.ToUpper();

		// Same layout as PerkText, but labelled with myType, which Start sets to "weapon".
		if (UpgradeManager.Instance.getCurrentWeaponPurchaseStatus())
		{
			otsikko = " ";
		}
		else
		{
			otsikko = weaponstatus;
		}

		if (showMyName)
		{
			teksti.text = ToUpperCase(myType)
				+ "\t"
				+ cacheArrowLeft
				+ " "
				+ weaponname
				+ " "
				+ cacheArrowRight + "\t"
				+ otsikko;
		}

		else
		{
			teksti.text = cacheArrowLeft
				+ " "
				+ weaponname
				+ " "
				+ cacheArrowRight + "\t"
				+ otsikko;
		}

		if (tekstiBG != null)
		{
			tekstiBG.text = string.Empty;
		}
	}

	void LevelText()
	{
		// The map name comes from the scene name stored under the "CurrentLevel" PlayerPrefs key.
		string s = GameManager.Instance.getMapNickname(PlayerPrefs.GetString("CurrentLevel"));

		if (uppercase) s = s.ToUpper();

		if (showMyName)
		{
			teksti.text = cacheArrowLeft + " MAP: " + s + " " + cacheArrowRight;
		}
		else
		{
			teksti.text = cacheArrowLeft + " " + s + " " + cacheArrowRight;
		}

		if (tekstiBG != null)
		{
			tekstiBG.text = string.Empty;
		}
	}

	/// <summary>
	/// merkki is not used: the character of asciiCode is repeated maara times, and zero or negative
	/// maara gives an empty string.
	/// </summary>
	string myAscii(string merkki, int maara)
	{
		string tulos = string.Empty;

		for (int i = 0; i < maara; ++i)
		{
			tulos += (MyUtils.intToAscii(asciiCode));
		}

		return tulos;
	}

	string ToTitleCase(string stringToConvert)
	{
		// Uppercases only the first character; empty input is returned unchanged.
		string s = stringToConvert.Length > 0 ? stringToConvert[0].ToString() : string.Empty;
		return stringToConvert.Length > 0 ? s.ToUpper() + stringToConvert.Substring(1) : stringToConvert;
	}

	string ToUpperCase(string stringToConvert)
	{
		return stringToConvert.ToUpper();
	}

	void UpdateVehicleVisuals()
	{
		// Order matters: UpgradeManager gets current first, because Repaint and UnhideCurrent read
		// the index back from it. Only purchased cars become the cached index.
		HideAll();
		UpgradeManager.Instance.CurrentVehicle(current);
		if (useCache && UpgradeManager.Instance.getVehiclePurchaseStatus(current))
		{
			UpgradeManager.Instance.cacheIndex(current);
		}

		Repaint();
		UnhideCurrent();

	}

	void HideAll()
	{
		// With multiplePlaces, every car stays visible.
		if (multiplePlaces) return;

		foreach (GameObject g in garageVehicles)
		{
			g.SetActive(false);
		}
	}

	void UnhideCurrent()
	{
		garageVehicles[UpgradeManager.Instance.getCurrentVehicleIndex()].SetActive(true);

		// With multiplePlaces, the camera target jumps to the selected car's place and turns to
		// match it.
		if (multiplePlaces && camTarget)
		{
			camTarget.position = garageVehicles[UpgradeManager.Instance.getCurrentVehicleIndex()].transform.position;
			camTarget.rotation = garageVehicles[UpgradeManager.Instance.getCurrentVehicleIndex()].transform.rotation;
		}
	}
}
