using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;

/// <summary>
/// GameManager's progress part: the maps and their records in playerInfo.dat, XP unlocks, settings,
/// paints, vehicles and the local copies of the leaderboards.
/// </summary>
public partial class GameManager {

	public enum ControlType { Gamepad, Keyboard, OUYA }
	public ControlType currentControl = ControlType.Gamepad;

	public Texture2D mouseOverCursor;

	// Inspector data; empty slots get blank placeholder textures.
	public Texture2D[] paints;
	public Texture2D[] copPaints;
	public Texture2D[] humanPaints;
	public Texture2D[] humanRobberPaints;
	public GameObject[] vehicles;

	// NaviManager's levels first (every one of them completed completes the game), then the
	// survival maps. Nicknames and unlock XP go by the same index.
	private string[] mapNames = { "tutorial", "desert", "winter", "coast", "peaks", "dtroit", "vegas", "arena", "testdrive" };
	private string[] mapNicknames = { "Tutorial", "Devil's Plains", "Misty Fields", "Sunny Coast", "Martin's Valley", "Motor Bay", "Golden Sands", "Arena", "Test Drive" };
	private int[] mapUnlockXP = { 0, 0, 20000, 50000, 100000, 200000, 350000, 0, 0 };
	private int storyLevelCount = 7;

	private PlayerData playerData = null;
	private bool firstRunDone;
	private string currentLevelSelection = string.Empty;
	private bool steamReady;

	private int xpAnimSeen = -1;
	private float xpAnimStart;
	private float xpAnimDuration = 1.5f;

	private List<string> localBoard = new List<string>();
	private List<string> localBoardTops = new List<string>();
	private bool localBoardLoading;
	private bool localBoardTopsLoading;

	/////////////////////////////////////
	// Saves

	private string savePath() {
		return Application.persistentDataPath + "/playerInfo.dat";
	}

	/// <summary>
	/// PlayerData keeps its maps in a Dictionary, so it is written with DataContractSerializer,
	/// which takes every field of a [Serializable] class, private ones too, and dictionaries.
	/// </summary>
	public void Save() {
		CheckGameCompleted();
		DataContractSerializer sarjoittaja = new DataContractSerializer(typeof(PlayerData));
		using (FileStream file = File.Create(savePath())) {
			sarjoittaja.WriteObject(file, getPlayerData());
		}
		MyDebug.Log("Saved " + savePath());
	}

	public void Load() {
		playerData = null;
		firstRunDone = File.Exists(savePath());
		if (firstRunDone) {
			try {
				DataContractSerializer sarjoittaja = new DataContractSerializer(typeof(PlayerData));
				using (FileStream file = File.OpenRead(savePath())) {
					playerData = (PlayerData)sarjoittaja.ReadObject(file);
				}
			} catch (System.Exception e) {
				MyDebug.Log("playerInfo.dat unreadable: " + e.Message);
				playerData = null;
			}
		}
		if (playerData == null) {
			playerData = new PlayerData();
		}
		if (playerData.maps == null) {
			playerData.maps = new Dictionary<string, Map>();
		}
		if (playerData.achievements == null) {
			playerData.achievements = new List<string>();
		}
		for (int i = 0; i < mapNames.Length; i++) {
			getMap(mapNames[i]);
		}
		// What is unlocked now is no news on the result screen.
		if (!PlayerPrefs.HasKey("UnlockedMapCount")) {
			PlayerPrefs.SetInt("UnlockedMapCount", unlockedMapCount());
		}
	}

	public void Delete() {
		if (File.Exists(savePath())) {
			File.Delete(savePath());
		}
		PlayerPrefs.DeleteKey("UnlockedMapCount");
		playerData = null;
	}

	/// <summary>
	/// Loads on first use, so the records are there before anyone asks.
	/// </summary>
	private PlayerData getPlayerData() {
		if (playerData == null) {
			Load();
		}
		return playerData;
	}

	/////////////////////////////////////
	// Maps

	/// <summary>
	/// The map kept for a scene name; an unknown name gets a new map.
	/// </summary>
	public Map getMap(string levelName) {
		Map kartta;
		if (!getPlayerData().maps.TryGetValue(levelName, out kartta)) {
			int indeksi = System.Array.IndexOf(mapNames, levelName);
			kartta = new Map(indeksi >= 0 ? indeksi : playerData.maps.Count, levelName);
			kartta.UpdateNickname(getMapNickname(levelName));
			playerData.maps[levelName] = kartta;
		}
		return kartta;
	}

	/// <summary>
	/// The map of the level scene being played.
	/// </summary>
	public Map getCurrentMap() {
		return getMap(MySceneLoader.loadedLevelName());
	}

	public string getMapNickname(string levelName) {
		int indeksi = System.Array.IndexOf(mapNames, levelName);
		if (indeksi < 0) {
			return (levelName == null) ? string.Empty : levelName;
		}
		return mapNicknames[indeksi];
	}

	public void setCurrentLevelSelection(string levelName) {
		currentLevelSelection = levelName;
	}

	public string getCurrentLevelSelection() {
		if (string.IsNullOrEmpty(currentLevelSelection)) {
			return PlayerPrefs.GetString("CurrentLevel", "tutorial");
		}
		return currentLevelSelection;
	}

	public bool getCompleteStatus(string levelName) {
		Map kartta;
		return getPlayerData().maps.TryGetValue(levelName, out kartta) && kartta.isCompleted;
	}

	private void CheckGameCompleted() {
		for (int i = 0; i < storyLevelCount; i++) {
			if (!getCompleteStatus(mapNames[i])) {
				return;
			}
		}
		PlayerPrefs.SetInt("IsGameCompleted", 1);
	}

	/// <summary>
	/// True once when the XP has opened a map since the last notice.
	/// </summary>
	public bool nextLevelNowUnlocked() {
		getPlayerData();
		int avattu = unlockedMapCount();
		if (avattu > PlayerPrefs.GetInt("UnlockedMapCount")) {
			PlayerPrefs.SetInt("UnlockedMapCount", avattu);
			return true;
		}
		return false;
	}

	public bool isTutorial() {
		return MySceneLoader.loadedLevelName() == "tutorial";
	}

	public bool isTutorialDone() {
		return getCompleteStatus("tutorial");
	}

	public bool isTestLevel() {
		string skene = MySceneLoader.loadedLevelName();
		return skene == "testdrive" || skene == "arena";
	}

	/// <summary>
	/// False through the first run, which started without a save file.
	/// </summary>
	public bool isFirstRunDone() {
		getPlayerData();
		return firstRunDone;
	}

	/////////////////////////////////////
	// XP and unlocks

	private int currentXP() {
		return PlayerPrefs.GetInt("nExperience");
	}

	public int NeededXP(string levelName) {
		int indeksi = System.Array.IndexOf(mapNames, levelName);
		return (indeksi < 0) ? 0 : mapUnlockXP[indeksi];
	}

	public bool isMapUnlocked(string levelName) {
		return currentXP() >= NeededXP(levelName);
	}

	private int unlockedMapCount() {
		int maara = 0;
		for (int i = 0; i < mapNames.Length; i++) {
			if (isMapUnlocked(mapNames[i])) {
				maara++;
			}
		}
		return maara;
	}

	/// <summary>
	/// The smallest unlock step above the XP; with every map open, the last step.
	/// </summary>
	public int getNextXPStep() {
		int xp = currentXP();
		int seuraava = -1;
		int suurin = 0;
		for (int i = 0; i < mapUnlockXP.Length; i++) {
			if (mapUnlockXP[i] > xp && (seuraava < 0 || mapUnlockXP[i] < seuraava)) {
				seuraava = mapUnlockXP[i];
			}
			suurin = Mathf.Max(suurin, mapUnlockXP[i]);
		}
		return (seuraava < 0) ? suurin : seuraava;
	}

	private int getPreviousXPStep() {
		int xp = currentXP();
		int edellinen = 0;
		for (int i = 0; i < mapUnlockXP.Length; i++) {
			if (mapUnlockXP[i] <= xp) {
				edellinen = Mathf.Max(edellinen, mapUnlockXP[i]);
			}
		}
		return edellinen;
	}

	public float getXpPercent() {
		int askel = getNextXPStep();
		if (askel <= 0) {
			return 1f;
		}
		return Mathf.Clamp01((float)currentXP() / askel);
	}

	/// <summary>
	/// Progress from the last unlock step to the next, e.g. 35000 XP between 20000 and 50000 is 0.5.
	/// </summary>
	public float getRelativeXpPercent() {
		int edellinen = getPreviousXPStep();
		int seuraava = getNextXPStep();
		if (seuraava <= edellinen) {
			return 1f;
		}
		return Mathf.Clamp01((float)(currentXP() - edellinen) / (seuraava - edellinen));
	}

	/// <summary>
	/// Goes from 0 to 1 over xpAnimDuration in real time, starting again whenever the XP changes.
	/// </summary>
	public float getXpAnimPercent() {
		if (currentXP() != xpAnimSeen) {
			xpAnimSeen = currentXP();
			xpAnimStart = Time.realtimeSinceStartup;
		}
		return Mathf.Clamp01((Time.realtimeSinceStartup - xpAnimStart) / xpAnimDuration);
	}

	/////////////////////////////////////
	// Settings

	public int getDifficulty() {
		return PlayerPrefs.GetInt("Difficulty");
	}

	/// <summary>
	/// Toggles between normal (0) and hard (1).
	/// </summary>
	public void setDifficulty() {
		PlayerPrefs.SetInt("Difficulty", (getDifficulty() > 0) ? 0 : 1);
	}

	public bool getFullscreen() {
		return Screen.fullScreen;
	}

	public void SetFullscreen(bool fullscreen) {
		Screen.fullScreen = fullscreen;
		PlayerPrefsX.SetBool("Fullscreen", fullscreen);
	}

	/// <summary>
	/// The index in Screen.resolutions of the given size, or of the one closest in pixel count.
	/// </summary>
	public int getResoIndex(int leveys, int korkeus) {
		Resolution[] kaikki = Screen.resolutions;
		int paras = 0;
		for (int i = 0; i < kaikki.Length; i++) {
			if (kaikki[i].width == leveys && kaikki[i].height == korkeus) {
				return i;
			}
			if (Mathf.Abs(kaikki[i].width * kaikki[i].height - leveys * korkeus) < Mathf.Abs(kaikki[paras].width * kaikki[paras].height - leveys * korkeus)) {
				paras = i;
			}
		}
		return paras;
	}

	public void Reso(int leveys, int korkeus, bool fullscreen) {
		Screen.SetResolution(leveys, korkeus, fullscreen);
		PlayerPrefs.SetInt("Resolution", getResoIndex(leveys, korkeus));
		PlayerPrefs.SetString("CurrentResolution", leveys + "x" + korkeus);
		PlayerPrefsX.SetBool("Fullscreen", fullscreen);
	}

	/// <summary>
	/// True at the largest resolution the screen offers.
	/// </summary>
	public bool isMaxReso(int leveys, int korkeus) {
		Resolution[] kaikki = Screen.resolutions;
		if (kaikki.Length < 1) {
			return false;
		}
		Resolution suurin = kaikki[0];
		for (int i = 1; i < kaikki.Length; i++) {
			if (kaikki[i].width * kaikki[i].height > suurin.width * suurin.height) {
				suurin = kaikki[i];
			}
		}
		return leveys >= suurin.width && korkeus >= suurin.height;
	}

	public float getCameraDist() {
		return PlayerPrefs.GetFloat("maxCameraDistance", 79f);
	}

	public void setCameraDist(float etaisyys) {
		PlayerPrefs.SetFloat("maxCameraDistance", Mathf.Clamp(etaisyys, 30f, 130f));
	}

	public float getCameraAngle() {
		return PlayerPrefs.GetFloat("CameraAngle", 1f);
	}

	public void setCameraAngle(float kulma) {
		PlayerPrefs.SetFloat("CameraAngle", kulma);
	}

	public void setSteamStatus(bool status) {
		steamReady = status;
	}

	public bool isSteamReady() {
		return steamReady;
	}

	/////////////////////////////////////
	// Paints and vehicles

	private Texture2D[] blankPaints(ref Texture2D[] maalit, params string[] nimet) {
		if (maalit == null || maalit.Length < 1) {
			maalit = new Texture2D[nimet.Length];
		}
		for (int i = 0; i < maalit.Length; i++) {
			if (maalit[i] == null) {
				maalit[i] = new Texture2D(2, 2);
				maalit[i].name = (i < nimet.Length) ? nimet[i] : "paint" + i;
			}
		}
		return maalit;
	}

	// The first seven follow RandomTexture.Specified.
	private Texture2D[] carPaints() {
		return blankPaints(ref paints, "sininen", "tumma", "keltainen", "pakettiauto", "OG", "vihrea", "punainen");
	}

	public Texture2D getTexture(int indeksi) {
		Texture2D[] maalit = carPaints();
		return maalit[Mathf.Clamp(indeksi, 0, maalit.Length - 1)];
	}

	public int getTextureCount() {
		return carPaints().Length;
	}

	public Texture2D getRandomTexture() {
		Texture2D[] maalit = carPaints();
		return maalit[Random.Range(0, maalit.Length)];
	}

	public Texture2D getRandomCopTexture() {
		Texture2D[] maalit = blankPaints(ref copPaints, "poliisi");
		return maalit[Random.Range(0, maalit.Length)];
	}

	public Texture2D getRandomHumanTexture() {
		Texture2D[] maalit = blankPaints(ref humanPaints, "siviili", "siviili2");
		return maalit[Random.Range(0, maalit.Length)];
	}

	public Texture2D getRandomHumanRobberTexture() {
		Texture2D[] maalit = blankPaints(ref humanRobberPaints, "rosvo", "rosvo2");
		return maalit[Random.Range(0, maalit.Length)];
	}

	/// <summary>
	/// The vehicle (car index) of a player; one car is driven.
	/// </summary>
	public int getVehicle(int pelaaja) {
		return UpgradeManager.Instance.getCurrentVehicleIndex();
	}

	/// <summary>
	/// One garage vehicle per car in UpgradeManager's car list.
	/// </summary>
	public int getVehicleCount() {
		return UpgradeManager.Instance.getCarCount();
	}

	/// <summary>
	/// A copy of the car's prefab with only its transforms, meshes and renderers, made while the
	/// prefab is inactive so none of its scripts wake. Without a prefab, a bare mesh object.
	/// </summary>
	public GameObject MeshOnlyFromVehiclePrefab(int indeksi) {
		if (vehicles == null || indeksi < 0 || indeksi >= vehicles.Length || vehicles[indeksi] == null) {
			GameObject tyhja = new GameObject(UpgradeManager.Instance.getCarNickname(indeksi));
			tyhja.AddComponent<MeshFilter>();
			tyhja.AddComponent<MeshRenderer>();
			return tyhja;
		}
		GameObject prefab = vehicles[indeksi];
		bool aktiivinen = prefab.activeSelf;
		prefab.SetActive(false);
		GameObject kopio = Instantiate(prefab);
		prefab.SetActive(aktiivinen);
		foreach (Component comp in kopio.GetComponentsInChildren<Component>(true)) {
			if (!(comp is Transform) && !(comp is MeshFilter) && !(comp is Renderer)) {
				DestroyImmediate(comp);
			}
		}
		kopio.name = prefab.name;
		kopio.SetActive(aktiivinen);
		return kopio;
	}

	/////////////////////////////////////
	// Local leaderboards

	/// <summary>
	/// Rows downloaded by SteamStatsAndAchievements, around the player's rank.
	/// </summary>
	public void WriteLocalLeaderboard(List<string> rivit) {
		localBoard = new List<string>(rivit);
		localBoardLoading = false;
	}

	/// <summary>
	/// Rows downloaded by SteamStatsAndAchievements, the top ten.
	/// </summary>
	public void WriteLocalLeaderboardTops(List<string> rivit) {
		localBoardTops = new List<string>(rivit);
		localBoardTopsLoading = false;
	}

	/// <summary>
	/// Asks for the board around the player's rank; the rows come back through
	/// WriteLocalLeaderboard(List).
	/// </summary>
	public void WriteLocalLeaderboard(string boardID) {
		localBoard = new List<string>();
		localBoardLoading = requestBoard(boardID, false);
	}

	public void WriteLocalLeaderboardTops(string boardID) {
		localBoardTops = new List<string>();
		localBoardTopsLoading = requestBoard(boardID, true);
	}

	private bool requestBoard(string boardID, bool tops) {
		SteamStatsAndAchievements stats = FindObjectOfType<SteamStatsAndAchievements>();
		if (stats == null || !steamReady) {
			return false;
		}
		stats.Init(boardID, tops);
		return true;
	}

	public string getLocalLeaderboard() {
		return boardText(localBoard, localBoardLoading);
	}

	public string getLocalLeaderboard(string boardID) {
		return boardText(localBoard, localBoardLoading);
	}

	public string getLocalLeaderboardTops(string boardID) {
		return boardText(localBoardTops, localBoardTopsLoading);
	}

	private string boardText(List<string> rivit, bool lataa) {
		if (rivit.Count > 0) {
			return string.Join("\n", rivit.ToArray());
		}
		if (lataa) {
			return "Loading...";
		}
		return steamReady ? "No scores" : "Leaderboards offline";
	}
}
