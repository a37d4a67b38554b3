/*
 * Drives one selectable 3D menu button: it highlights itself when selected, moves focus to
 * neighbouring buttons by raycasting in the pressed direction, and turns a confirm or left/right
 * press into a menu action chosen by buttonType. Awake and Start set up colours and scales and
 * validate the stored selection; Update then runs every frame, refreshing the label from saved
 * settings, animating the background and reading input. A press runs Click, which applies pressed
 * colours, broadcasts "Press" on this GameObject and calls ClickAction. Delay later calls UnClick
 * to restore the selected look. The game's manager singletons and PlayerPrefs hold the shared
 * state.
 */
using UnityEngine;

public class ButtonScriptCS : MonoBehaviour {

public enum ButtonType
{
	Null,
	Retry,
	Quit,
	SFXVolume,
	MusicVolume,
	Pause,
	Save,
	Load,
	Restart,
	GoTo,
	ExitToSystem,
	Reset,
	LevelSelect,
	LevelStart,
	Resolution,
	Shadows,
	VideoFX,
	Antialiasing,
	FPS,
	CameraDist,
	CameraAngle,
	Quality,
	Vehicle,
	LevelLoader,
	Compass,
	Fullscreen,
	GoBack,
	Weapon,
	TutorialDisable,
	DepthBlur,
	ChallengeSelect,
	ChallengeStart,
	ResetStats,
	UpgradeBrowse,
	UpgradePurchase,
	AmbientVolume,
	MotionBlur,
	Bloom,
	RemapKeys,
	RemapGamepad,
	ResetBindings,
	CRTBlur,
	AmbientOcclusion,
	ChromaticAberration,
	Noise,
	Vignette,
	Weather,
	CarLights,
	PhotoMode,
	Difficulty,
	PerkDeckOrganizer,
	DeckSelect,
	Mod
}

/// <summary>
/// Chooses which branch runs in Start, ClickAction and Tekstit, and so which label and action this
/// button has.
/// </summary>
public ButtonType buttonType;
/// <summary>
/// When true, selecting this button passes its world Y to NaviManager.setMenuCameraY.
/// </summary>
public bool setListHeight = false;
/// <summary>
/// Player 0 uses the shared controls; higher IDs use per-player gamepad calls and get "P2:", "P3:"
/// style labels.
/// </summary>
public int playerID = 0;
/// <summary>
/// Scene name handed to NaviManager.GoTo by GoTo, RemapKeys and RemapGamepad, and to
/// NaviManager.LevelSelect by LevelLoader.
/// </summary>
public string goDestination = "title";
/// <summary>
/// A horizontal list turns left/right (or a bumper) into Click(±1) instead of focus movement, and
/// forces verticalOnly on.
/// </summary>
public bool horizontalList = false;
public bool uppercase = false;

/// <summary>
/// True while this button holds focus; Update handles input and enlargement only for active
/// buttons.
/// </summary>
public bool active = false;
public bool keyConfirmDisabled = false;
/// <summary>
/// Set by Click and cleared by UnClick, so a second press is ignored until the 0.25 s unclick delay
/// has passed.
/// </summary>
private bool clicking = false;
private float clickEndTime = 0; // Used to register individual clicks
/// <summary>
/// Time of the last Select, read by Click to drop presses that arrive within 0.05 s of gaining
/// focus.
/// </summary>
private float selectionTime = 0;
private float clickDelay = 0.25f; // Clicking is delayed, because otherwise visuals will not update.

// Use for moving consecutive times from one button to another (in a row)
public bool moving = false;
/// <summary>
/// Because horiz and verti are ints, a value below this threshold can only be 0; any press of -1 or
/// 1 counts as movement.
/// </summary>
private float moveTreshold = 0.25f;

// Use for camera height setting
public bool horizontalOnly = false;
public bool verticalOnly = false;
/// <summary>
/// Direction read by Ctrl in the range -1..1; MoveFocus turns it into the raycast direction.
/// </summary>
private int horiz = 0;
private int verti = 0;

private AudioSource myAudio;
public TextMesh myText;
public Renderer myBg;

private GameObject[] allButtons;

private bool unavailable = false; // If the game is unpaused answhile ago, sendmessage no longer works
/// <summary>
/// When true, Update and Click do nothing unless GameManager reports the game as paused.
/// </summary>
public bool disableIfNotPaused = true;
private bool mute = false;

/// <summary>
/// Background scales captured in Start: the resting scale and the scale times skaalaus, e.g.
/// (2,1,1) becomes (2.5,1.25,1.25).
/// </summary>
private Vector3 alkuSkaalaus = Vector3.one;
private Vector3 loppuSkaalaus = Vector3.one;
private float skaalaus = 1.25f;

/// <summary>
/// Mirrors !useBg in Awake; when true, every background colour and scale step is skipped.
/// </summary>
private bool ignoreBg = true;
public bool transparentBg = true;

private bool origTextSizeSet = false;

/// <summary>
/// Lets the Fullscreen branch of Aktiivisuus re-enable the collider and idle colour only once after
/// the disabled state ends, instead of every frame.
/// </summary>
private bool colorReset = false;
private BoxCollider myCol;
/// <summary>
/// Marks a button greyed out by Aktiivisuus; colour changes in Select, UnSelect, Click and UnClick
/// respect it so the text stays black.
/// </summary>
private bool tempDisable = false;

/// <summary>
/// Index 0 is the idle colour, 1 the selected colour and 2 the pressed colour, for both text and
/// background; the code checks Length before each index.
/// </summary>
Color[] fgColors = new Color[3];
Color[] bgColors = new Color[3];

public bool useBg = false;

/// <summary>
/// UpgradeButton component found in Start, used only by the UpgradeBrowse and UpgradePurchase
/// actions.
/// </summary>
UpgradeButton upgButton;

public bool silent = false;

/// <summary>
/// These code points are turned into strings in Awake and replace the "&lt;" and "&gt;" defaults
/// that flank cycling labels.
/// </summary>
int arrowLeft = 9668;
int arrowRight = 9658;
string cacheArrowLeft = "<";
string cacheArrowRight = ">";

/// <summary>
/// Reentry guard for ClickAction; it must be cleared on every exit path, including the early
/// returns of LevelStart and ChallengeStart.
/// </summary>
bool clickingAction = false;

/// <summary>
/// Neighbours that PerkDeckOrganizer presses move focus to, via SetUpperButton and SetLowerButton
/// or the inspector.
/// </summary>
[SerializeField] ButtonScriptCS myUpper;
[SerializeField] ButtonScriptCS myLower;
/// <summary>
/// Runs on every enable, so the label and the stored text size are ready before the first Update.
/// </summary>
void OnEnable(){
	Tekstit();
	SetOrigTextSize();
}

/// <summary>
/// ignoreBg must be set first, because the background hiding below and every later background step
/// depend on it.
/// </summary>
void Awake(){
	ignoreBg = !useBg;
	if(this.GetComponent<BoxCollider>() != null){
		myCol = GetComponent<BoxCollider>();
	}

	if(myText == null){
		myText = GetComponent<TextMesh>();
	}
	// Colours are rebuilt here, so any inspector values for these arrays are replaced at startup.
	fgColors = new Color[3];
	fgColors[0] = new Color(0.200f, 0.31f, 0.35f, 1.0f);
	fgColors[1] = new Color(1f,0.65f,0.15f, 1f);
	fgColors[2] = new Color(1,(0x66/255f),0,1);

	bgColors = new Color[3];
	bgColors[0] = new Color(0.3f,0.3f,0.3f, 1f);
	bgColors[1] = Color.red;
	bgColors[2] = Color.yellow;

	// Hide Sprite if no color is defined
	if(ignoreBg && myBg){
		myBg.enabled = false;
	}

	if(!ignoreBg && myBg)
	{
		myBg.material.color = bgColors[0];
		if(transparentBg){
			myBg.enabled = false;
		}
	}
	// Recording the text size here, before Select below can enlarge it, ensures the highlighted
	// size is never taken as the original.
	if(myText != null){
		SetOrigTextSize();
		if(!tempDisable){
			myText.color = fgColors[0];
		}else{
			myText.color = Color.black;
		}
	}
	cacheArrowLeft = MyUtils.intToAscii(arrowLeft);
	cacheArrowRight = MyUtils.intToAscii(arrowRight);


	// Buttons without a TextMesh stop here and never select themselves or register as
	// NaviManager's default button.
	if(myText == null){
		MyDebug.Log("button: "+gameObject.name+" not set up.");
		return;
	}

	// A button marked active in the scene selects itself and becomes NaviManager's default, which
	// Update restores when both bumpers are held.
	if(active){
		Select();

		// set default button in NaviM
		if(NaviManager.Instance != null){
			NaviManager.Instance.RegisterDefaultButton(this);
		}
	}
}

/// <summary>
/// Records the un-highlighted characterSize once; Select multiplies it by highlightTextPercent,
/// e.g. 0.15 becomes 0.18, and UnSelect restores it.
/// </summary>
void SetOrigTextSize(){
	// The flag stops later OnEnable calls on a highlighted button from capturing its enlarged size
	// as the original.
	if(origTextSizeSet || !scaleText){ return; }
	origTextSizeSet = true;
	if(myText != null){
		origTextSize = myText.characterSize;
	}
}
float highlightTextPercent = 1.2f;

void Start () {
	if(myText == null){
		MyDebug.Log("button: "+gameObject.name+" not set up.");
		return;
	}
	// Falls back to this object's own Renderer when no background renderer was assigned.
	if(!ignoreBg && !myBg){
		myBg = GetComponent<Renderer>();
	}
	if(myAudio == null && gameObject.GetComponent<AudioSource>() != null){
			myAudio = gameObject.GetComponent<AudioSource>();
	}

	if(!ignoreBg && myBg){
		alkuSkaalaus = myBg.transform.localScale;
		loppuSkaalaus = myBg.transform.localScale * skaalaus;
		if(bgColors.Length > 0 && bgColors[0] == Color.black){
			myBg.enabled = false;
		}
	}

	// MuteSelect snaps the background to full size at once, so a default button appears enlarged
	// from its first frame.
	if(active){
		MuteSelect();
	}

	switch(buttonType){
	// If the stored level is locked, the selection falls back to "desert" once the tutorial is
	// done, otherwise to "tutorial", before NaviManager is told.
	case ButtonType.LevelStart:
			if(!GameManager.Instance.isMapUnlocked(PlayerPrefs.GetString("CurrentLevel"))){
				MyDebug.Log("Map still locked: "+PlayerPrefs.GetString("CurrentLevel"));
				if(GameManager.Instance.isTutorialDone()){
					GameManager.Instance.setCurrentLevelSelection("desert");
					PlayerPrefs.SetString("CurrentLevel","desert");PlayerPrefs.SetInt("SelectedLevel", 1);
				}else{
					GameManager.Instance.setCurrentLevelSelection("tutorial");
					PlayerPrefs.SetString("CurrentLevel","tutorial");PlayerPrefs.SetInt("SelectedLevel", 0);
				}
			}
			if(NaviManager.Instance != null){
				NaviManager.Instance.LevelSelect(PlayerPrefs.GetString("CurrentLevel"));
			}
		break;

	case ButtonType.DeckSelect:
			UpgradeManager.Instance.SetupDeck();
	break;

	case ButtonType.LevelSelect:
		// Forces the tutorial map when the tutorial is unfinished, either selection key is
		// missing, or the stored level is a challenge map.
		if(!GameManager.Instance.isTutorialDone() || !PlayerPrefs.HasKey("CurrentLevel") || !PlayerPrefs.HasKey("SelectedLevel") || NaviManager.Instance.isChallengeMap(PlayerPrefs.GetString("CurrentLevel"))){
			if(GameManager.Instance != null){
				GameManager.Instance.setCurrentLevelSelection("tutorial");
			}
			PlayerPrefs.SetString("CurrentLevel","tutorial");PlayerPrefs.SetInt("SelectedLevel", 0);
		}

		// Prefers the stored level name and uses GameManager's selection only when the key is
		// missing.
		string cacheCurrentLevel = string.Empty;
		if(PlayerPrefs.HasKey("CurrentLevel") && PlayerPrefs.GetString("CurrentLevel") != null){
			cacheCurrentLevel = PlayerPrefs.GetString("CurrentLevel");
		}else if(GameManager.Instance != null){
			cacheCurrentLevel = GameManager.Instance.getCurrentLevelSelection();
		}
		string cacheMapNickname = ToTitleCase(GameManager.Instance.getMapNickname(cacheCurrentLevel));
		if(uppercase){ cacheMapNickname = cacheMapNickname.ToUpper(); }
		if(myText != null){
			myText.text = cacheArrowLeft+" MAP: "+ cacheMapNickname +" "+cacheArrowRight;
		}
		break;

	// Every time this button starts, the challenge selection is reset to "arena" at index 0 and
	// the level follows it.
	case ButtonType.ChallengeSelect:
		PlayerPrefs.SetString("CurrentChallenge","arena");
		PlayerPrefs.SetString("CurrentLevel","arena");
		if(GameManager.Instance != null){
			GameManager.Instance.setCurrentLevelSelection("arena");
		}
		PlayerPrefs.SetInt("SelectedChallenge", 0);

		string cacheCH = string.Empty;
		if(PlayerPrefs.GetString("CurrentChallenge") != null){
			cacheCH = PlayerPrefs.GetString("CurrentChallenge");
		}
		string cacheMN = ToTitleCase(GameManager.Instance.getMapNickname(cacheCH));
		if(uppercase){ cacheMN = cacheMN.ToUpper(); }
		if(myText != null){
			myText.text = cacheArrowLeft+" MAP: "+ cacheMN +" "+cacheArrowRight;
		}
		break;

	// Browsing with 0 does not step through the list; it equips the current vehicle and writes its
	// label.
	case ButtonType.Vehicle:

			BrowseVehicles(0);
			break;

	case ButtonType.Weapon:
			// An unpurchased equipped weapon is replaced with weapon 0 for player 0 before the
			// label is built.
			if(!UpgradeManager.Instance.getCurrentWeaponPurchaseStatus()){
				Debug.Log("Error3: reset weapon");
				UpgradeManager.Instance.EquipWeapon(0, 0);
			}
			BrowseWeapons(0);
			break;

	case ButtonType.Mod:
			if(!UpgradeManager.Instance.getCurrentModPurchaseStatus()){
				Debug.Log("Error3: reset mod");
				UpgradeManager.Instance.EquipMod(0);
			}
			BrowseMods(0);
			break;

	case ButtonType.Compass:
			myText.text = "COMPASS: "+GameManager.Instance.strCompassDir();
			break;

	case ButtonType.TutorialDisable:
		bool cacheSetting = PlayerPrefsX.GetBool("tutorialDisabled");
		string strEnabled = (cacheSetting) ? "TUTORIAL: DISABLED":"TUTORIAL: ENABLED";
		myText.text = strEnabled;
		break;

	case ButtonType.UpgradeBrowse:
		if(this.GetComponent<UpgradeButton>() != null){
			upgButton = this.GetComponent<UpgradeButton>();
		}
		break;

	case ButtonType.UpgradePurchase:
		if(this.GetComponent<UpgradeButton>() != null){
			upgButton = this.GetComponent<UpgradeButton>();
		}
		break;
	}
}

/// <summary>
/// Untagging takes this object out of the "Button" tag check in MoveFocus, so focus moves can no
/// longer land on it.
/// </summary>
public void DisableButton(){
	MyDebug.Log("disabling "+gameObject.name);
	if(myCol != null){ myCol.enabled = false; }
	this.gameObject.tag = "Untagged";
	colorReset = false;
	myText.color = Color.black;
}

	/// <summary>
	/// Steps the equipped weapon by value with wraparound, then scans in the same direction for a
	/// purchased entry. Example with 4 weapons: current 3 and value +1 wraps to 0; if 0 is
	/// unpurchased and 1 is purchased, weapon 1 is equipped.
	/// </summary>
	void BrowseWeapons(int value)
	{
		int cacheCurrentWeapon = UpgradeManager.Instance.getCurrentWeapon(playerID);
		// Only a nonzero step wraps; the check is a single jump to the other end, not a modulo, so
		// with 4 weapons a step from 3 by +3 lands on 0.
		if(value != 0){

			// Move wagon forward in array
			cacheCurrentWeapon += value;
			if(cacheCurrentWeapon < 0){
		 	   	cacheCurrentWeapon = UpgradeManager.Instance.getWeaponCount()-1;
			}else if(cacheCurrentWeapon > UpgradeManager.Instance.getWeaponCount()-1){
				cacheCurrentWeapon = 0;
			}
		}
		// tempTest walks one slot at a time, up to count slots; if nothing is purchased, the
		// stepped index is still equipped.
		bool targetFound = false;
		int tempTest = cacheCurrentWeapon;
		if(value > 0){

			// Check 'forwards' if the found wagon IS purchased or not
			// If not, keep moving forwards
			for(int i=0; i<UpgradeManager.Instance.getWeaponCount(); i++){
				if(UpgradeManager.Instance.getWeaponPurchaseStatus(tempTest)){
					targetFound = true; break;
				}else{
					tempTest++;
					if(tempTest < 0){
						tempTest = UpgradeManager.Instance.getWeaponCount()-1;
					}else if(tempTest > UpgradeManager.Instance.getWeaponCount()-1){
						tempTest = 0;
					}
				}
			}
		}else if(value < 0){
			// Check 'backwards' if the found wagon IS purchased or not
			// If not, keep moving backwards
			for(int i=0; i<UpgradeManager.Instance.getWeaponCount(); i++){
				if(UpgradeManager.Instance.getWeaponPurchaseStatus(tempTest)){
					targetFound = true; break;
				}else{
					tempTest--;
					if(tempTest < 0){
						tempTest = UpgradeManager.Instance.getWeaponCount()-1;
					}else if(tempTest > UpgradeManager.Instance.getWeaponCount()-1){
						tempTest = 0;
					}
				}
			}
		}else{
			// Player hasn't used equip, check current wagon purchase, find nearby
			if(UpgradeManager.Instance.getWeaponPurchaseStatus(tempTest)){
				targetFound = true;
			}
		}

		if(targetFound){
			cacheCurrentWeapon = tempTest;
		}
		UpgradeManager.Instance.EquipWeapon(playerID, cacheCurrentWeapon);

		string strWeaponName = ToTitleCase(UpgradeManager.Instance.getWeaponName(cacheCurrentWeapon));
		// Player IDs are 0-based, so playerID 1 is shown as "P2".
		int extraPlayer = playerID + 1;
		if(uppercase){ strWeaponName = strWeaponName.ToUpper(); }
		if(myText != null){
			if(playerID < 1){
				myText.text = cacheArrowLeft+" GUN: "+ strWeaponName +" "+cacheArrowRight;
			}else{
				myText.text = cacheArrowLeft+" P"+extraPlayer+": "+ strWeaponName +" "+cacheArrowRight;
			}
		}
	}

	/// <summary>
	/// Same step, wrap and purchased-entry search as BrowseWeapons, but for the current mod. The
	/// mod getter and EquipMod take no player index, so playerID only affects the label.
	/// </summary>
	void BrowseMods(int value)
	{
		int cacheCurrentMod = UpgradeManager.Instance.getCurrentMod();
		if(value != 0){

			// Move wagon forward in array
			cacheCurrentMod += value;
			if(cacheCurrentMod < 0){
		 	   	cacheCurrentMod = UpgradeManager.Instance.getModCount()-1;
			}else if(cacheCurrentMod > UpgradeManager.Instance.getModCount()-1){
				cacheCurrentMod = 0;
			}
		}
		bool targetFound = false;
		int tempTest = cacheCurrentMod;
		if(value > 0){

			// Check 'forwards' if the found wagon IS purchased or not
			// If not, keep moving forwards
			for(int i=0; i<UpgradeManager.Instance.getModCount(); i++){
				if(UpgradeManager.Instance.getModPurchaseStatus(tempTest)){
					targetFound = true; break;
				}else{
					tempTest++;
					if(tempTest < 0){
						tempTest = UpgradeManager.Instance.getModCount()-1;
					}else if(tempTest > UpgradeManager.Instance.getModCount()-1){
						tempTest = 0;
					}
				}
			}
		}else if(value < 0){
			// Check 'backwards' if the found wagon IS purchased or not
			// If not, keep moving backwards
			for(int i=0; i<UpgradeManager.Instance.getModCount(); i++){
				if(UpgradeManager.Instance.getModPurchaseStatus(tempTest)){
					targetFound = true; break;
				}else{
					tempTest--;
					if(tempTest < 0){
						tempTest = UpgradeManager.Instance.getModCount()-1;
					}else if(tempTest > UpgradeManager.Instance.getModCount()-1){
						tempTest = 0;
					}
				}
			}
		}else{
			// Player hasn't used equip, check current wagon purchase, find nearby
			if(UpgradeManager.Instance.getModPurchaseStatus(tempTest)){
				targetFound = true;
			}
		}

		if(targetFound){
			cacheCurrentMod = tempTest;
		}
		UpgradeManager.Instance.EquipMod(cacheCurrentMod);

		string strModName = ToTitleCase(UpgradeManager.Instance.getModName(cacheCurrentMod));
		int extraPlayer = playerID + 1;
		if(uppercase){ strModName = strModName.ToUpper(); }
		if(myText != null){
			if(playerID < 1){
				myText.text = cacheArrowLeft+" MOD: "+ strModName +" "+cacheArrowRight;
			}else{
				myText.text = cacheArrowLeft+" P"+extraPlayer+": "+ strModName +" "+cacheArrowRight;
			}
		}
	}

	// LEVEL SELECT, VEHICLE
	void BrowseVehicles(int value)
	{
		int cacheCurrentVehicle = 0;

		cacheCurrentVehicle = UpgradeManager.Instance.getCurrentVehicleIndex();

		// Move wagon forward in array
		cacheCurrentVehicle += value;
		if(cacheCurrentVehicle < 0){
	 	   	cacheCurrentVehicle = UpgradeManager.Instance.getCarCount()-1;
		}else if(cacheCurrentVehicle > UpgradeManager.Instance.getCarCount()-1){
			cacheCurrentVehicle = 0;
		}
		bool targetFound = false;
		int tempTest = 0;
		tempTest = cacheCurrentVehicle;
		if(value > 0){

			// Check 'forwards' if the found wagon IS purchased or not
			// If not, keep moving forwards
			for(int i=0; i<UpgradeManager.Instance.getCarCount(); i++){
				if(UpgradeManager.Instance.getVehiclePurchaseStatus(tempTest)){
					targetFound = true; break;
				}else{
					tempTest++;
					if(tempTest < 0){
						tempTest = UpgradeManager.Instance.getCarCount()-1;
					}else if(tempTest > UpgradeManager.Instance.getCarCount()-1){
						tempTest = 0;
					}
				}
			}
		}else if(value < 0){
			// Check 'backwards' if the found wagon IS purchased or not
			// If not, keep moving backwards
			for(int i=0; i<UpgradeManager.Instance.getCarCount(); i++){
				if(UpgradeManager.Instance.getVehiclePurchaseStatus(tempTest)){
					targetFound = true; break;
				}else{
					tempTest--;
					if(tempTest < 0){
						tempTest = UpgradeManager.Instance.getCarCount()-1;
					}else if(tempTest > UpgradeManager.Instance.getCarCount()-1){
						tempTest = 0;
					}
				}
			}
		}else{
			// Player hasn't used equip, check current wagon purchase, find nearby
			if(UpgradeManager.Instance.getVehiclePurchaseStatus(tempTest)){
				targetFound = true;
			}
		}

		if(targetFound){
			cacheCurrentVehicle = tempTest;
		}
		UpgradeManager.Instance.CurrentVehicle(cacheCurrentVehicle);

		string strVehicleName = ToTitleCase(UpgradeManager.Instance.getCarNickname(cacheCurrentVehicle));
		if(uppercase){ strVehicleName = strVehicleName.ToUpper(); }
		if(myText != null){
			myText.text = cacheArrowLeft+" CAR: "+ strVehicleName +" "+cacheArrowRight;
		}

	}

	/// <summary>
	/// Gates run in this order: missing managers stop everything, and Aktiivisuus runs before the
	/// popup, photo mode and pause gates so Fullscreen greying is kept up even while they block
	/// input.
	/// </summary>
	void Update () {
		if(!GameManager.Instance || !GamepadManager.Instance || !UpgradeManager.Instance){ return; }
		// Holding both bumpers sends focus back to the registered default button.
		if(GamepadManager.Instance.LeftBumper() && GamepadManager.Instance.RightBumper()){
			NaviManager.Instance.SelectDefaultButton();
		}
		Aktiivisuus();
		// Unhide on unpause **Might be unneccesary
		if(unavailable || UpgradeManager.Instance.PopupPhase() || GameManager.Instance.isPhotoMode()){ return; }
		if(disableIfNotPaused && !GameManager.Instance.isPaused){ return; }
		if(GameManager.Instance != null && GameManager.Instance.unpausing){ return; }
		// Labels are rewritten every frame that passes the gates, so changes made by managers
		// appear without this button being pressed.
		Tekstit();

		// CLICKING DELAY
		if(clicking){
			Delay();
		}

		// REMOVE NLARGEMENT
		if(!active){
			if(!ignoreBg && myBg != null && (myBg.transform.localScale.x - alkuSkaalaus.x) > scalingTreshold){
				myBg.transform.localScale = Vector3.Lerp(myBg.transform.localScale, alkuSkaalaus, Time.deltaTime*8);
			}else if(!ignoreBg && myBg != null){
				myBg.transform.localScale = alkuSkaalaus;
			}
			return;
		}

		// ENLARGE
		if(!ignoreBg && myBg != null && (loppuSkaalaus.x - myBg.transform.localScale.x) > scalingTreshold){
			myBg.transform.localScale = Vector3.Lerp(myBg.transform.localScale, loppuSkaalaus, Time.deltaTime*10);
		}else if(!ignoreBg && myBg != null){
			myBg.transform.localScale = loppuSkaalaus;
		}

		// HANDLE CONTROLS
		if(playerID < 1){
			Ctrl();
		}else{
			Ctrl(playerID);
		}
		// Setting verticalOnly keeps Ctrl from writing horiz, so left/right only cycle values
		// through Click(±1) here.
		if(horizontalList && GamepadManager.Instance != null){
			verticalOnly = true;
			if(playerID < 1){
				if(GamepadManager.Instance.MenuRight() || GamepadManager.Instance.RightBumper()){
					Click(1);
				}else if(GamepadManager.Instance.MenuLeft() || GamepadManager.Instance.LeftBumper()){
					Click(-1);
				}
			}else{
				if(GamepadManager.Instance.MenuRight(playerID) || GamepadManager.Instance.RightBumper(playerID)){
					Click(1);
				}else if(GamepadManager.Instance.MenuLeft(playerID) || GamepadManager.Instance.LeftBumper(playerID)){
					Click(-1);
				}
			}
		}

		// CLICK
		if(Mathf.Abs(horiz) < moveTreshold && Mathf.Abs(verti) < moveTreshold){
			moving = false;
			if(!keyConfirmDisabled){
				if(playerID < 1){
					if(Input.GetButtonDown("Submit") || (GamepadManager.Instance != null && GamepadManager.Instance.Action1()) ){
						Click();
					}
				}else{
						if(GamepadManager.Instance != null && GamepadManager.Instance.Action1(playerID) ){
							Click();
						}
				}
			}
		}else{
			// While moving is true, a held direction is ignored; the button that receives focus
			// also starts with moving true from Select.
			if(!moving){
				// Navigate different horizOnly menus
				if(horizontalOnly){
					verti = 0;
				}

				// Navigate different vertOnly menus
				if(verticalOnly){
					horiz = 0;
				}

				// Search for an horizontally valid button
				if(horiz != 0 || verti != 0){
					MoveFocus(new Vector3(horiz, verti, 0));
				}
			}
		}
	}

	// CONTROLS
	void Ctrl(){
		if(GamepadManager.Instance == null){ return; }
		if(!horizontalList && !verticalOnly){
			if(GamepadManager.Instance.MenuLeft()){
				horiz = -1;
			}else if(GamepadManager.Instance.MenuRight()){
				horiz = 1;
			}else{
				horiz = 0;
			}
		}
		verti = 0;
		// The scroll wheel takes priority over menu up/down; scrolling up gives verti 1, which
		// MoveFocus turns into this button's local up direction.
		if(Input.GetAxis("Mouse ScrollWheel") > 0 ){
			verti = 1;
		}else if(Input.GetAxis("Mouse ScrollWheel") < 0 ){
			verti = -1;
		}else if(GamepadManager.Instance.MenuUp()){
			verti = 1;
		}else if(GamepadManager.Instance.MenuDown()){
			verti = -1;
		}
	}

	void Ctrl(int playerIndex){
	}

	/// <summary>
	/// Player slots above 0 blank their text when the device count is not 1 and is less than
	/// playerID+1, e.g. playerID 2 with two pads; a single device leaves it shown.
	/// </summary>
	void Aktiivisuus(){
		// If multiple players no multiple controllers, set colors to black
		if(playerID > 0 && GamepadManager.Instance != null && GamepadManager.Instance.getDeviceCount() != 1 && GamepadManager.Instance.getDeviceCount() < playerID+1){
			myText.text = string.Empty;
			return;
		}
		switch(buttonType){
		case ButtonType.Fullscreen:
		{
			// At the largest resolution the Fullscreen button is greyed: collider off and text
			// black until the resolution changes.
			if(GameManager.Instance.isMaxReso(Screen.width, Screen.height)){
				if(myCol != null){ myCol.enabled = false; }
				tempDisable = true;
				colorReset = false;
				myText.color = Color.black;
			}else{
				tempDisable = false;
				if(!colorReset){
					colorReset = true;
					if(myCol != null){ myCol.enabled = true; }
					myText.color = fgColors[0];
				}
			}
		}	break;
		}
	}

	// Unclick
	void Delay(){
		if(Time.realtimeSinceStartup >= clickEndTime){
			UnClick();
		}
	}

	// Investigate if there's a button in wanted position
	void Investigate(Vector3 suunta){
		if(!active || suunta == Vector3.zero){ return; }
		RaycastHit hit;
		Vector3 fwd = transform.TransformDirection(suunta);
		Debug.DrawRay(transform.position, fwd * 5, Color.green);
		if (Physics.Raycast(transform.position, fwd, out hit)){
			if(hit.collider.tag == "Button"){
				if(hit.collider.gameObject != gameObject){
					if(hit.collider.gameObject.GetComponent<TextDeckSlotData>() != null && hit.collider.gameObject.GetComponent<TextDeckSlotData>().isLocked()){
						return;
					}
					if(hit.collider.gameObject.GetComponent<ButtonScriptCS>() != null){
						moving = true;
						UnSelect();
						if(SoundManager.Instance != null){
							SoundManager.Instance.MenuSelection();
						}
						hit.collider.gameObject.GetComponent<ButtonScriptCS>().Select();
					}
				}
			}
		}
	}

	// Move Focus
	void MoveFocus(Vector3 suunta){
		if(!active){ return; }
		RaycastHit hit;

		// Mark line
		Vector3 fwd = transform.TransformDirection(suunta);
		Debug.DrawRay(transform.position, fwd * 5, Color.green);

		// Do a physics raycast
		if (Physics.Raycast(transform.position, fwd, out hit)){
			if(hit.collider.tag == "Button" && hit.collider.gameObject != gameObject
				 && hit.collider.gameObject.GetComponent<ButtonScriptCS>() != null){
				moving = true;
				// UnSelect runs before the target's Select, so this button's colour and size are
				// restored before focus passes.
				UnSelect();
				if(SoundManager.Instance != null){
					SoundManager.Instance.MenuSelection();
				}
				hit.collider.gameObject.GetComponent<ButtonScriptCS>().Select();
			}
		}
	}

	/// <summary>
	/// Like Select, but without the camera effect or NaviManager.UnSelectAll, so the caller must
	/// unselect the previous button itself, as PerkDeckOrganizer does.
	/// </summary>
	public void ManualMove(){
		MyDebug.Log("manually selecting now "+gameObject.name);
		active = false;
		selectionTime = Time.realtimeSinceStartup;
		moving = true;
		active = true;
		// If colors are defined, set to selected
		if(myText != null && fgColors.Length > 2){
			if(!tempDisable){
				myText.color = fgColors[1];
			}
			if(origTextSizeSet){
				myText.characterSize = origTextSize * highlightTextPercent;
			}
		}
		if(!ignoreBg && myBg != null && bgColors.Length > 1){
			myBg.enabled = true;
			myBg.material.color = bgColors[1];
		}

		switch(buttonType){
		case ButtonType.PerkDeckOrganizer:
			if(gameObject.GetComponent<TextDeckSlotData>() != null){
				gameObject.GetComponent<TextDeckSlotData>().UpdateDescription();
			}
			break;
		}
		if(setListHeight && NaviManager.Instance != null){
			NaviManager.Instance.setMenuCameraY(gameObject.transform.position.y);
		}
	}

	/// <summary>
	/// Sends "Snadi" to an object named "Camera_FX" when one exists and the game is not paused.
	/// </summary>
	private void KameraEffu(){
		if(GameManager.Instance != null && GameManager.Instance.getPauseStatus()){ return; }
		if(GameObject.Find("Camera_FX") != null){
			GameObject kameraEffu = GameObject.Find("Camera_FX");
			kameraEffu.SendMessage("Snadi");
		}
	}
	/// <summary>
	/// For player 0, NaviManager unselects all buttons first. active is set true only after that
	/// call, so this button ends up active whatever the call changed.
	/// </summary>
	public void Select(){
		selectionTime = Time.realtimeSinceStartup;
		active = false;
		if(playerID < 1){
			KameraEffu();
			// Unselect other buttons
			if(NaviManager.Instance != null){
				NaviManager.Instance.UnSelectAll();
			}
		}

		moving = true;
		active = true;
		// If colors are defined, set to selected
		if(myText != null && fgColors.Length > 2){
			if(!tempDisable){
				myText.color = fgColors[1];
			}
			if(origTextSizeSet){
				myText.characterSize = origTextSize * highlightTextPercent;
			}
		}
		if(!ignoreBg && myBg != null && bgColors.Length > 1){
			myBg.enabled = true;
			myBg.material.color = bgColors[1];
		}

		switch(buttonType){
		case ButtonType.PerkDeckOrganizer:
			if(gameObject.GetComponent<TextDeckSlotData>() != null){
				gameObject.GetComponent<TextDeckSlotData>().UpdateDescription();
			}
			break;
		}
		if(setListHeight && NaviManager.Instance != null){
			NaviManager.Instance.setMenuCameraY(gameObject.transform.position.y);
		}
	}

	/// <summary>
	/// Snaps the background straight to the enlarged scale instead of letting Update lerp to it,
	/// then selects normally.
	/// </summary>
	public void MuteSelect(){
		mute = true;
		if(!ignoreBg && myBg != null){
			myBg.transform.localScale = loppuSkaalaus;
		}
		Select();
	}

	public void PreSelect(){
		Select();
	}

	/// <summary>
	/// Restores idle colour and original text size and hides the background; it does not clear
	/// clicking, so a pending unclick still runs.
	/// </summary>
	public void UnSelect(){
		active = false;
		moving = false;

		// If colors are defined, set to unselected
		if(myText != null){
			if(fgColors.Length > 2 && !tempDisable){
				myText.color = fgColors[0];
			}
			if(origTextSizeSet){
				myText.characterSize = origTextSize;
			}
		}
		if(!ignoreBg && myBg != null && bgColors != null && bgColors.Length > 0){
			myBg.material.color = bgColors[0];
			myBg.enabled = false;
		}
	}

	// PERFORM CLICK AND START UNCLICK DELAY
	public void Click(int suunta){
		if(Time.realtimeSinceStartup < (selectionTime + 0.05f)){ return; }
		if(UpgradeManager.Instance.PopupPhase()){ return; }
		if(GameManager.Instance.isTimeDelayLocked() || GameManager.Instance.isPhotoMode()){ return; }
		if(suunta < 0){
			suunta = -1;
		}else if(suunta > 0){
			suunta = 1;
		}
		if(disableIfNotPaused && !GameManager.Instance.isPaused){ return; }
		if(GameManager.Instance != null && GameManager.Instance.unpausing){ return; }
		if(clicking){ return; }
		clicking = true;
		if(SoundManager.Instance != null  && !silent){
			SoundManager.Instance.MenuActivate();
		}
		// Button currently selected
		Select();

		// Change background and border color
		if(!ignoreBg && myBg != null && bgColors.Length > 2){
			myBg.material.color = bgColors[2];
		}
		if(myText != null && fgColors.Length > 2 && !tempDisable){
			myText.color = fgColors[2];
		}

		// Set delay
		clickEndTime = Time.realtimeSinceStartup + clickDelay;

		// Let other scripts do their stuff
		SendMessage("Press", suunta, SendMessageOptions.DontRequireReceiver);
		ClickAction(suunta);
	}

	// PERFORM CLICK AND START UNCLICK DELAY
	public void OverrideClick(int suunta){
		MyDebug.Log("Using OverrideClick "+gameObject.name+" "+suunta);
		if(UpgradeManager.Instance.PopupPhase()){ return; }
		suunta = Mathf.Clamp(suunta, -1, 1);
		if(disableIfNotPaused && !GameManager.Instance.isPaused){ return; }
		if(GameManager.Instance.unpausing){ return; }
		if(clicking){ return; }
		clicking = true;
		if(SoundManager.Instance != null && !silent){
			SoundManager.Instance.MenuActivate();
		}
		// Set delay
		clickEndTime = Time.realtimeSinceStartup + clickDelay;

		// Let other scripts do their stuff
		SendMessage("Press", suunta, SendMessageOptions.DontRequireReceiver);
		ClickAction(suunta);

	}

	// Perform click actions immediately, skipping clickign delay
	public void ClickAction(int suunta){
		if(clickingAction){ return; }
		clickingAction = true;
		suunta = Mathf.Clamp(suunta, -1, 1);
		ZeroCursor();
		switch(buttonType){

		case ButtonType.Null:
			NaviManager.Instance.Null();
			break;

		case ButtonType.Retry:		// Resume round
			NaviManager.Instance.Retry();
			break;

		case ButtonType.Quit:		// Quit to map select
			NaviManager.Instance.Quit();
			break;

		case ButtonType.SFXVolume:		// Cycle volume
			SoundManager.Instance.SFXVolume(suunta);
			break;

		case ButtonType.MusicVolume:		// Cycle volume
			SoundManager.Instance.MusicVolume(suunta);
			break;

		case ButtonType.AmbientVolume:		// Cycle volume
			SoundManager.Instance.AmbientVolume(suunta);
			break;

		case ButtonType.Pause:		// Pause the game
			NaviManager.Instance.Pause();
			break;

		case ButtonType.Save:		// Save
			NaviManager.Instance.Save();
			break;

		case ButtonType.Load:		// Load
			NaviManager.Instance.Load();
			break;

		case ButtonType.Restart:		// Restart the round
			NaviManager.Instance.Restart();
			break;

		case ButtonType.GoTo:		// Go to specific
			// From the "testdrive" or "arena" scene, the stage select target is swapped for
			// "stageSelectSurvival"; the change stays in the field for later presses.
			if(goDestination == "stageSelect"){
				if(MySceneLoader.loadedLevelName() == "testdrive" || MySceneLoader.loadedLevelName() == "arena"){
					goDestination = "stageSelectSurvival";
				}
			}
			// The current scene name is saved so a GoBack button in the target scene can return
			// here.
			PlayerPrefs.SetString("PreviousLevel", MySceneLoader.loadedLevelName());
			NaviManager.Instance.GoTo (goDestination);
			break;

		case ButtonType.RemapKeys:		// Remap keys
			PlayerPrefs.SetString("PreviousLevel", MySceneLoader.loadedLevelName());
			// bindingsKanava is stored as 0 by RemapKeys and 1 by RemapGamepad before the same
			// scene change.
			PlayerPrefs.SetInt("bindingsKanava", 0);
			NaviManager.Instance.GoTo (goDestination);
			break;

		case ButtonType.RemapGamepad:		// Remap gamepad
			PlayerPrefs.SetString("PreviousLevel", MySceneLoader.loadedLevelName());
			PlayerPrefs.SetInt("bindingsKanava", 1);
			NaviManager.Instance.GoTo (goDestination);
			break;

		case ButtonType.ResetBindings:		// Reset bindings
			GamepadManager.Instance.ResetBindings();
			NaviManager.Instance.GoTo ("settings");
			break;

		case ButtonType.GoBack:		// Go back to previous level
			string previousLevel = "title";
			// Returns to "title" unless the stored previous scene name is longer than one
			// character and is not "shop".
			if(PlayerPrefs.HasKey("PreviousLevel") && PlayerPrefs.GetString("PreviousLevel").Length > 1 && PlayerPrefs.GetString("PreviousLevel") != "shop"){
				previousLevel = PlayerPrefs.GetString("PreviousLevel");
			}
			NaviManager.Instance.GoTo (previousLevel);
			break;

		case ButtonType.ExitToSystem:		// Go Beyond
			NaviManager.Instance.ExitToSystem();
			break;

		case ButtonType.Reset:		// Status Reset
			NaviManager.Instance.Reset();
			break;

		case ButtonType.ResetStats:
			UpgradeManager.Instance.ResetStats();
			break;

		// NaviManager changes the stored level, and the label is rebuilt from the updated
		// "CurrentLevel" value.
		case ButtonType.LevelSelect:		// Cycle current map selection
			NaviManager.Instance.LevelSelect(suunta);
			string cacheMapNicknamey = ToTitleCase(GameManager.Instance.getMapNickname(PlayerPrefs.GetString("CurrentLevel")));
			if(uppercase){ cacheMapNicknamey = cacheMapNicknamey.ToUpper(); }
			if(myText != null){
				myText.text = cacheArrowLeft+" MAP: "+ cacheMapNicknamey +" "+cacheArrowRight;
			}
			break;

		case ButtonType.ChallengeSelect:
			// Cycle current challenge selection
			NaviManager.Instance.ChallengeSelect(suunta);
			string cacheMapNicknameC = ToTitleCase(GameManager.Instance.getMapNickname(PlayerPrefs.GetString("CurrentChallenge")));
			if(uppercase){ cacheMapNicknameC = cacheMapNicknameC.ToUpper(); }
			if(myText != null){
				myText.text = cacheArrowLeft+" MAP: "+ cacheMapNicknameC +" "+cacheArrowRight;
			}
			break;

		case ButtonType.Vehicle:
			BrowseVehicles(suunta);
			break;

		case ButtonType.Weapon:
			BrowseWeapons(suunta);
			break;
		case ButtonType.Mod:
			BrowseMods(suunta);
			break;

		case ButtonType.LevelLoader:		// Level loader
			Time.timeScale = GameManager.Instance.getRegularTimeScale();
			NaviManager.Instance.LevelSelect(goDestination);
			MySceneLoader.LoadLevel("loading");
			break;

		case ButtonType.LevelStart:		// Actual race load
			MyDebug.Log("Attempt to start: "+PlayerPrefs.GetString("CurrentLevel")+", is blocked: "+(!GameManager.Instance.isMapUnlocked(PlayerPrefs.GetString("CurrentLevel"))));
			// A locked map plays the error sound, resets the selection to "desert" or "tutorial"
			// as in Start, and returns without loading.
			if(!GameManager.Instance.isMapUnlocked(PlayerPrefs.GetString("CurrentLevel"))){

				if(SoundManager.Instance != null){
					SoundManager.Instance.MenuError();
				}
				if(GameManager.Instance.isTutorialDone()){
					GameManager.Instance.setCurrentLevelSelection("desert");
					PlayerPrefs.SetString("CurrentLevel", "desert");
					PlayerPrefs.SetInt("SelectedLevel", 1);
				}else{
					GameManager.Instance.setCurrentLevelSelection("tutorial");
					PlayerPrefs.SetString("CurrentLevel","tutorial");PlayerPrefs.SetInt("SelectedLevel", 0);
				}
				clickingAction = false;
				return;
			}else{
				MyDebug.Log("LevelStart onwards..");
			}
			// Before the loading scene, GameManager aborts the current state and time scale
			// returns to the regular value.
			GameManager.Instance.Abort();
			Time.timeScale = GameManager.Instance.getRegularTimeScale();
			MySceneLoader.LoadLevel("loading");
			break;

		case ButtonType.ChallengeStart:		// Actual challenge load
			// When the stored level is not a challenge map, the stored challenge replaces it
			// before the unlock check.
			if(!NaviManager.Instance.isChallengeMap(PlayerPrefs.GetString("CurrentLevel"))){
				PlayerPrefs.SetString("CurrentLevel", PlayerPrefs.GetString("CurrentChallenge"));
			}
			if(!GameManager.Instance.isMapUnlocked(PlayerPrefs.GetString("CurrentLevel"))){
				if(SoundManager.Instance != null){
					SoundManager.Instance.MenuError();
				}

				clickingAction = false;
				return;
			}
			GameManager.Instance.Abort();
			Time.timeScale = GameManager.Instance.getRegularTimeScale();
			MySceneLoader.LoadLevel("loading");
			break;

		case ButtonType.VideoFX:		// Switch Video FX on and off
			NaviManager.Instance.VideoFX(suunta);
			break;

		case ButtonType.DepthBlur:		// Switch Tilt shift on and off
			NaviManager.Instance.TiltShift(suunta);
			break;

		case ButtonType.MotionBlur:		// Switch Motion blur on and off
			NaviManager.Instance.MotionBlur(suunta);
			break;
		case ButtonType.Bloom:
			NaviManager.Instance.Bloom(suunta);
			break;
		case ButtonType.CRTBlur:		// Switch CRT blur on and off
			NaviManager.Instance.CRTBlur(suunta);
			break;
		case ButtonType.AmbientOcclusion:
			NaviManager.Instance.AmbientOcclusion(suunta);
			break;
		case ButtonType.ChromaticAberration:
			NaviManager.Instance.ChromaticAberration(suunta);
			break;
		case ButtonType.Noise:
			NaviManager.Instance.Noise(suunta);
			break;
		case ButtonType.Vignette:
			NaviManager.Instance.Vignette(suunta);
			break;
		case ButtonType.Weather:		// Switch Weather
			NaviManager.Instance.Weather(suunta);
			break;
		case ButtonType.CarLights:		// Switch Car Lights
			NaviManager.Instance.CarLights(suunta);
			break;

		case ButtonType.Shadows:		// Cycle Shadows On off
			NaviManager.Instance.Shadows(suunta);
			break;

		case ButtonType.Quality:		// Cycle quality
			NaviManager.Instance.Quality(suunta);
			break;

		case ButtonType.Resolution:		// Cycle resolution
			NaviManager.Instance.Resolution(suunta);
			break;

		case ButtonType.Fullscreen:		// Switch fullscreen
			NaviManager.Instance.Fullscreen(suunta);
			break;

		case ButtonType.Antialiasing:		// Cycle antialiasing
			NaviManager.Instance.Antialiasing(suunta);
			break;

		case ButtonType.FPS:		// Cycle FPS
			NaviManager.Instance.FPS(suunta);
			break;

		case ButtonType.CameraDist:		// Cycle camera distance
			NaviManager.Instance.CameraDist(suunta);
			break;

		case ButtonType.CameraAngle:		// Cycle camera angle
			NaviManager.Instance.CameraAngle(suunta);
			break;

		case ButtonType.Compass:		// Cycle compass
			GameManager.Instance.Compass(suunta);
			break;
		case ButtonType.PhotoMode:		// Start photo mode
			if(PlayerPrefs.HasKey("PhotoModePause")){
				PlayerPrefs.DeleteKey("PhotoModePause");
			}
			GameManager.Instance.EnterPhotoMode();
			break;
		case ButtonType.TutorialDisable:
			// Flips the stored flag; Tekstit rewrites the label from it on the next Update.
			bool cacheSetting = PlayerPrefsX.GetBool("tutorialDisabled");
			PlayerPrefsX.SetBool("tutorialDisabled", !cacheSetting);
			break;

		case ButtonType.UpgradeBrowse:
			if(upgButton != null){
				upgButton.Browse(suunta);
			}
			break;

		case ButtonType.UpgradePurchase:
			if(upgButton != null){
				upgButton.Upgrade(suunta);
			}
			break;

		case ButtonType.Difficulty:
			GameManager.Instance.setDifficulty();
			break;

		case ButtonType.DeckSelect:		// Choose perk deck
			UpgradeManager.Instance.ChooseDeck();
			break;

		case ButtonType.PerkDeckOrganizer:
			// Negative presses move focus to myUpper and positive presses to myLower after the
			// slot handles the click. Zeroing clickEndTime and calling UnClick end this button's
			// pressed state at once.
			if(gameObject.GetComponent<TextDeckSlotData>() != null){

				gameObject.GetComponent<TextDeckSlotData>().Click(suunta);
				if(suunta < 0){
					if(myUpper != null){
						clickEndTime = 0;
						UnClick();
						UnSelect();
						MyDebug.Log("moving from "+gameObject.name+" to "+myUpper.gameObject.name);
						myUpper.ManualMove();
					}
				}else if(suunta > 0){
					if(myLower != null){
						clickEndTime = 0;
						UnClick();
						UnSelect();
						MyDebug.Log("moving from "+gameObject.name+" to "+myLower.gameObject.name);
						myLower.ManualMove();
					}
				}
			}
			suunta = 0;
			break;
		}
		clickingAction = false;
	}

	// END MENU SPECIFIC
	public void SetUpperButton(ButtonScriptCS upper){
		myUpper = upper;
	}

	public void SetLowerButton(ButtonScriptCS lower){
		myLower = lower;
	}

	/// <summary>
	/// Uppercases only the first character, e.g. "desert" gives "Desert"; null or empty input gives
	/// an empty string.
	/// </summary>
	string ToTitleCase(string stringToConvert){
	  if ((stringToConvert == null) || (stringToConvert.Length < 1)){
	    return string.Empty;
	  }
	  string firstLetter = stringToConvert[0].ToString();

	  return (stringToConvert.Length > 0) ? firstLetter.ToUpper() + stringToConvert.Substring(1) : stringToConvert;
	}
	/// <summary>
	/// Confirm presses always act as direction +1.
	/// </summary>
	void Click(){
		if(UpgradeManager.Instance.PopupPhase()){ MyDebug.Log("Popup still active, cancelling clicks"); return; }
		Click(1);
	}

	// "UNCLICK" BUTTON
	void UnClick(){
		if(!clicking){ return; }
		clicking = false;

		// If background is defined, set to unselected
		if(!ignoreBg && myBg != null && !tempDisable){
			myBg.material.color = bgColors[1];
		}
		if(myText != null && active && !tempDisable){
			myText.color = fgColors[1];
		}
	}

	// Transform HEXADECIMAL color jargon to useful stuff
	private Color HexToColor(string hex){
	    byte r = byte.Parse(hex.Substring(0,2), System.Globalization.NumberStyles.HexNumber);
	    byte g = byte.Parse(hex.Substring(2,2), System.Globalization.NumberStyles.HexNumber);
	    byte b = byte.Parse(hex.Substring(4,2), System.Globalization.NumberStyles.HexNumber);
	    return new Color32(r,g,b,255);
	}

	// Update buttontext
	private void Tekstit(){
		switch(buttonType){
		case ButtonType.SFXVolume:
			if(SoundManager.Instance.getSFXVolume() > 0){
				myText.text = "SFX: "+SoundManager.Instance.strSFXVolume();
			}else{
				myText.text = "SFX: OFF";
			}
			break;

		case ButtonType.MusicVolume:
			if(SoundManager.Instance.getMusicVolume() > 0){
				myText.text = "MUSIC: "+SoundManager.Instance.strMusicVolume();
			}else{
				myText.text = "MUSIC: OFF";
			}
			break;

		case ButtonType.AmbientVolume:
			if(SoundManager.Instance.getAmbientVolume() > 0){
				myText.text = "AMBIENT: "+SoundManager.Instance.strAmbientVolume();
			}else{
				myText.text = "AMBIENT: OFF";
			}
			break;

		case ButtonType.Shadows:
			// Shadows show ON for any quality level above 0.
			if(QualitySettings.GetQualityLevel() > 0){
				myText.text = "SHADOWS: ON";
			}else{
				myText.text = "SHADOWS: OFF";
			}
			break;

		case ButtonType.Quality:
			myText.text = "QUALITY: "+QualitySettings.names[QualitySettings.GetQualityLevel()];
			break;

		case ButtonType.Resolution:
			// On first use, the current screen size is saved as the resolution index and as a
			// "WxH" string, e.g. "1920x1080".
			if(!PlayerPrefs.HasKey("CurrentResolution")){
				int indexy = GameManager.Instance.getResoIndex(Screen.width, Screen.height);
				PlayerPrefs.SetInt("Resolution",indexy);
				string strReso = Screen.width.ToString()+"x"+Screen.height.ToString();
				PlayerPrefs.SetString("CurrentResolution", strReso);
			}
			myText.text = "RESOLUTION: "+PlayerPrefs.GetString("CurrentResolution");
			break;

		case ButtonType.Fullscreen:
			string strFullscreen = " ";
			if(!PlayerPrefs.HasKey("Fullscreen")){
				bool stat = GameManager.Instance.getFullscreen();
				PlayerPrefsX.SetBool("Fullscreen", stat);
			}
			strFullscreen = (GameManager.Instance.getFullscreen()) ? "ON":"OFF";
			myText.text = "FULLSCREEN: "+strFullscreen;
			break;

		case ButtonType.Antialiasing:
			// The stored Antialiasing value indexes this table, e.g. 2 shows "4X", and 0 shows
			// OFF.
			int[] additionalAliases = new int[4]{0, 2, 4, 8};
			if(PlayerPrefs.GetInt("Antialiasing") > 0){
				myText.text = "ANTIALIASING: "+additionalAliases[PlayerPrefs.GetInt("Antialiasing")]+"X";
			}else{
				myText.text = "ANTIALIASING: OFF";
			}
			break;

		case ButtonType.VideoFX:
			if(PlayerPrefsX.GetBool("VideoFX")){
				myText.text = "VHS FX: ON";
			}else{
				myText.text = "VHS FX: OFF";
			}
			break;

		case ButtonType.DepthBlur:
			if(PlayerPrefsX.GetBool("TiltShift")){
				myText.text = "DEPTH BLUR: ON";
			}else{
				myText.text = "DEPTH BLUR: OFF";
			}
			break;

		case ButtonType.MotionBlur:
			if(PlayerPrefsX.GetBool("MotionBlur")){
				myText.text = "MOTION BLUR: ON";
			}else{
				myText.text = "MOTION BLUR: OFF";
			}
			break;

		case ButtonType.Bloom:
			if(PlayerPrefsX.GetBool("Bloom")){
				myText.text = "BLOOM: ON";
			}else{
				myText.text = "BLOOM: OFF";
			}
			break;

		case ButtonType.AmbientOcclusion:
			if(PlayerPrefsX.GetBool("AmbientOcclusion")){
				myText.text = "AMBIENT OCCLUSION: ON";
			}else{
				myText.text = "AMBIENT OCCLUSION: OFF";
			}
			break;

		case ButtonType.ChromaticAberration:
			if(PlayerPrefsX.GetBool("ChromaticAberration")){
				myText.text = "CHROMATIC ABERRATION: ON";
			}else{
				myText.text = "CHROMATIC ABERRATION: OFF";
			}
			break;
		case ButtonType.Noise:
			if(PlayerPrefsX.GetBool("Noise")){
				myText.text = "NOISE: ON";
			}else{
				myText.text = "NOISE: OFF";
			}
			break;
		case ButtonType.Vignette:
			if(PlayerPrefsX.GetBool("Vignette")){
				myText.text = "VIGNETTE: ON";
			}else{
				myText.text = "VIGNETTE: OFF";
			}
			break;
		case ButtonType.Weather:
			if(PlayerPrefsX.GetBool("Weather")){
				myText.text = "WEATHER: ON";
			}else{
				myText.text = "WEATHER: OFF";
			}
			break;
		case ButtonType.CarLights:
			if(PlayerPrefsX.GetBool("CarLights")){
				myText.text = "CAR LIGHTS: ON";
			}else{
				myText.text = "CAR LIGHTS: OFF";
			}
			break;
		case ButtonType.CRTBlur:
			if(PlayerPrefsX.GetBool("CRTBlur")){
				myText.text = "CRT BLUR: ON";
			}else{
				myText.text = "CRT BLUR: OFF";
			}
			break;

		case ButtonType.FPS:

			if(PlayerPrefs.HasKey("FPS")){
				myText.text = "FPS: "+PlayerPrefs.GetInt("FPS");
			}else{
				myText.text = "FPS: -";
			}
			break;

		case ButtonType.CameraDist:
			if(PlayerPrefs.HasKey("maxCameraDistance")){
				if(GameManager.Instance != null){
					myText.text = "Camera Distance: "+GameManager.Instance.getCameraDist();
				}
			}else{
				myText.text = "Camera Distance: -";
			}
			break;

		case ButtonType.CameraAngle:
			if(PlayerPrefs.HasKey("CameraAngleName")){
				myText.text = "CAMERA: "+PlayerPrefs.GetString("CameraAngleName");
			}else{
				myText.text = "CAMERA: -";
			}
			break;

		case ButtonType.Compass:
			myText.text = "COMPASS: "+GameManager.Instance.strCompassDir();
			break;

		case ButtonType.TutorialDisable:
			bool cacheSetting = PlayerPrefsX.GetBool("tutorialDisabled");
			string strEnabled = (cacheSetting) ? "TUTORIAL: DISABLED":"TUTORIAL: ENABLED";
			myText.text = strEnabled;
			break;

		case ButtonType.Difficulty:
			string strCurrentDifficulty = "NORMAL";
			// Any difficulty above 0 shows HARD.
			if(GameManager.Instance.getDifficulty() > 0){
				strCurrentDifficulty = "HARD";
			}
			myText.text = cacheArrowLeft+" DIFFICULTY: "+strCurrentDifficulty+" "+cacheArrowRight;
			break;

		case ButtonType.DeckSelect:
			string strCurrentDeckType = "RANDOM";
			if(UpgradeManager.Instance.getDeckType()){
				strCurrentDeckType = "MANUAL";
			}
			myText.text = cacheArrowLeft+" PERK DECK: "+strCurrentDeckType+" "+cacheArrowRight;
			break;
		}
	}

	public bool scaleText = true;
	/// <summary>
	/// Minimum x-scale gap for which Update lerps the background instead of snapping.
	/// </summary>
	float scalingTreshold = 0.45f;
	/// <summary>
	/// Default used until SetOrigTextSize records the real characterSize.
	/// </summary>
	float origTextSize = 0.15f;

	/// <summary>
	/// Unity calls this when the pointer enters this object's collider, which swaps in
	/// GameManager's hover cursor.
	/// </summary>
	private void OnMouseEnter(){
		if(GameManager.Instance != null){
			Cursor.SetCursor(GameManager.Instance.mouseOverCursor, Vector2.zero, CursorMode.Auto);
		}
	}

	private void OnMouseExit(){
		ZeroCursor();
	}

	/// <summary>
	/// Passing null restores the system default cursor.
	/// </summary>
	private void ZeroCursor(){
		Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
	}
}
