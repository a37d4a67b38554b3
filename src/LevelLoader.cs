/*
 * Runs the loading screen. Awake resolves the level to load from the saved "CurrentLevel" key,
 * fills in the level name and loadout info, and tells GameManager that loading is not done. Start
 * then loads that scene asynchronously with activation held back and updates the percentage and
 * bar. Once loading reaches its ready point, it swaps to the guide text and activates the scene on
 * a gamepad button or Space, or at once when there is no GamepadManager.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class LevelLoader : MonoBehaviour {
	public GameObject progressbar;
	public GameObject progressbarBG;
	public float progress = 0f;
	public TextMesh levelname;
	public TextMesh carname;
	public TextMesh generalInfo;
	string nextLevel;

	string currentHighscoreId;
	string currentFastestlapId;

	public string lName=string.Empty;
	public bool manualSelection;
	public string manualLevel = "tutorial";

	public TextMesh loadingText;
	public TextMesh guideText;

	private IEnumerator coroutine;
	private string prosentti = string.Empty;

	void Awake(){
		if (guideText != null) {
			guideText.gameObject.SetActive (false);
		}
		if (loadingText != null) {
			loadingText.gameObject.SetActive (true);
		}
		if (progressbarBG!=null) {
			progressbarBG.SetActive(true);
		}
		if (progressbar!=null) {
			progressbar.SetActive(true);
		}

		if (levelname!=null) {
			levelname.text=" ";
		}
		if (carname!=null) {
			carname.text=" ";
		}
		if (generalInfo!=null) {
			generalInfo.text=" ";
		}
		// Written before the key is read below, so a manual selection overrides the saved one.
		if (manualSelection) {
			PlayerPrefs.SetString("CurrentLevel",manualLevel);
			if (GameManager.Instance != null) {
				GameManager.Instance.setCurrentLevelSelection(manualLevel);
			}
		}

		// Names of one character or less, including the empty string returned for a missing key,
		// fall back to "title".
		if (PlayerPrefs.GetString("CurrentLevel")!=null && PlayerPrefs.GetString("CurrentLevel").Length > 1) {
			nextLevel= PlayerPrefs.GetString("CurrentLevel");
		} else {
			nextLevel="title";
		}
		lName=nextLevel;
		currentHighscoreId = nextLevel+"_time";
		currentFastestlapId = nextLevel+"_lap";

		if (levelname != null && GameManager.Instance != null) {
			levelname.text = GameManager.Instance.getMapNickname(PlayerPrefs.GetString("CurrentLevel")).ToUpper();
		}
		if (GameManager.Instance != null && UpgradeManager.Instance != null) {
			if (generalInfo != null) {
				UpgradeManager.Instance.CheckPurchased();
				generalInfo.text= "Vehicle: "+UpgradeManager.Instance.getCarNickname(GameManager.Instance.getVehicle(0)).ToUpper() + "\nWeapon: "+ UpgradeManager.Instance.getCurrentWeaponName().ToUpper();
				string modText = "\nMod: NONE";
				if (UpgradeManager.Instance.getCurrentModPurchaseStatus()) {
					modText= "\nMod: "+UpgradeManager.Instance.getCurrentModName().ToUpper();
				}
				generalInfo.text+= modText;
				if (GameManager.Instance.getDifficulty() > 0) {
					generalInfo.text+= "\n\nDifficulty: HARD\n+10% money, no reward items";
				} else {
					generalInfo.text += "\n\nDifficulty: NORMAL";
				}

				// Deck info is added only on normal difficulty and outside the arena level.
				if (GameManager.Instance.getDifficulty()< 1 && PlayerPrefs.GetString("CurrentLevel")!="arena") {
					if (UpgradeManager.Instance.getDeckType()) {
						generalInfo.text+="\nDeck: MANUAL\n(First perk: "+UpgradeManager.Instance.getNextCardName() +")";
					} else {
						generalInfo.text+="\nDeck: RANDOM";
					}


				}
				generalInfo.text=generalInfo.text.ToUpper();
			}

		}
		if (progressbar != null) {
			progressbar.transform.localScale=new Vector3(1,1,1);
		}
		if (GameManager.Instance != null) {
			GameManager.Instance.LoadingDone(false);
		}
	}

	void Start () {
		coroutine = AsynchronousLoad (nextLevel);
		StartCoroutine(coroutine);
	}

	IEnumerator AsynchronousLoad (string scene) {
		// Waiting one frame lets the loading screen draw before the load starts.
		yield return null; 
		AsyncOperation ao = SceneManager.LoadSceneAsync (scene);
		// With activation held, Unity stops reporting progress at 0.9 until activation is allowed,
		// which is why progress is divided by 0.9; 0.45 shows as 50%.
		ao.allowSceneActivation = false;
		// isDone only becomes true after activation, so the loop keeps yielding while waiting for
		// input.
		while (!ao.isDone) { 
			progress = Mathf.Clamp01 (ao.progress / 0.9f); 
			prosentti = Mathf.Ceil (progress * 100) + "%";
			if (loadingText != null) {
				loadingText.text = "LOADING " + prosentti;
			}
			if (progressbar != null) {
				// The bar grows along z to 15 at full progress.
				progressbar.transform.localScale = new Vector3 (1, 1, 15 * progress);
			}
			if (ao.progress == 0.9f) {
				GameManager.Instance.LoadingDone(true);
				if (guideText) {
					guideText.gameObject.SetActive(true);
				}
				if (loadingText) {
					loadingText.gameObject.SetActive(false);
				}
				if (progressbar) {
					progressbar.SetActive(false);
				}
				if (progressbarBG) {
					progressbarBG.SetActive(false);
				}

				if (GamepadManager.Instance != null) {
					// Checked every frame while waiting; GetKeyUp fires on the frame Space is
					// released.
					if (GamepadManager.Instance.AnyButton () || Input.GetKeyUp (KeyCode.Space)) {
						ao.allowSceneActivation = true;
						if (guideText) {
							guideText.text = "STARTING...";
						}
					}
				} else {
					ao.allowSceneActivation = true;
					if (guideText) {
						guideText.text = "STARTING...";
					}
				}
			}
			yield return null;
		}
	}


}
