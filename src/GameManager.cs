using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

/// <summary>
/// The game's centre, kept across scenes: the round and its phases, pause and time, photo mode, the
/// player car's state, the police and other enemies, money, the heist, the compass and the round's
/// result. The progress part (maps, saves, XP, settings, paints) is in GameManagerProgress.cs.
/// </summary>
public partial class GameManager : MonoBehaviour {
	public static GameManager Instance = null;

	public enum GamePhase { Preparing, Playing, Escape, EscapeTop, GameOver, GameOverAnim, Won, WonAnim }
	public GamePhase currentPhase = GamePhase.Preparing;

	// Prefabs handed out to the player car, its gun and lasers (Inspector fields).
	public GameObject headlight;
	public GameObject reBirth;
	public GameObject shockwave;
	public GameObject mineBomb;
	public GameObject gunHeatUp;
	public GameObject gunCoolDown;
	public GameObject enemyDamage;
	// Moved onto the closest robbery spot the compass finds.
	public Transform detourTarget;

	// The level scenes are the maps (GameManagerProgress.cs); every other scene is a menu, where
	// isPaused stays true for the buttons.
	private bool inLevel;
	private bool levelObjectsPending;

	/////////////////////////////////////
	// Round
	public bool win;
	private bool gameStarted;
	private bool roundEnded;
	private bool loadingDone;
	private string endCause = "BUSTED!";
	private float escapeTimer;
	private float escapeAnimTime = 1.5f;

	/////////////////////////////////////
	// Pause and time
	public bool isPaused = true;
	public bool unpausing;
	private float regularTimeScale = 1f;
	private float bulletTimeScale = 0.35f;
	private bool bulletTime;
	private float bulletTimeEnd;
	private float pauseToggleTime = -100f;
	private float pauseDelay = 0.3f;
	private int lastPauseFrame = -1;

	// Photo mode
	private bool photoMode;
	private bool photoTaking;
	private int photoModeFrame;
	private PhotoModeCtrl photoCtrl;
	private bool photoHadFog;
	private Transform photoCam;
	private Vector3 photoCamPos;
	private Quaternion photoCamRot;

	/////////////////////////////////////
	// Player car
	public GameObject player;
	private Hitpoints playerHp;
	private Rigidbody playerRb;
	private Vector3 startPos;
	private Vector3 trackedPos;
	private bool tracked;
	private float roundDistance;
	private int playerHP;
	private int extraLives;
	private float hurtUntil;
	private bool healthBonus, pointHeal, percentualHeal, healthRestore, heistEnd;
	private int healthBonusPoint = 1;
	private float healthBonusPercent = 0.5f;
	private bool turbo;
	private float boostMeter;
	private float playerMagnitude;
	private float topSpeed;
	private float aimX, aimY;
	private Vector3 mouseAim;
	private bool mouseHit;
	private Vector3 mouseHitPoint;
	private int bullets;

	/////////////////////////////////////
	// Police and enemies
	public int currentWave;
	private bool chase;
	private float chaseTime;
	private int enemyCount;
	private bool arresting;
	private float arrestMeter;
	private float arrestTime = 3f;
	private bool raidersAlerted;
	private bool helicopterAlerted;
	private Helicopter helicopter;
	private float nextHelicopterSearch;
	private float helicopterSight = 60f;
	private float warnedUntil, prohibitedUntil;

	/////////////////////////////////////
	// Money and the heist
	public int currentMoney;
	public bool playerCarPopulated;
	public GameObject heistGoal;
	public string currentClosest = string.Empty;
	private int multiplier = 1;
	private int totalReward;
	private int roundXP;
	private float rewardNotifyUntil;
	private List<MoneySpawnpoint> robberyScripts = new List<MoneySpawnpoint>();
	private List<GameObject> robberySpots = new List<GameObject>();
	private List<HeistGoal> goals = new List<HeistGoal>();
	private List<Vector3> goalPositions = new List<Vector3>();
	private string currentRobbery = string.Empty;
	private int loot;
	private int crewCount;
	private int robberies;
	private int secrets;
	private float getawayTime = 40f;
	private float timeLeft;
	private int timeBonus;
	private float timeBonusUntil;

	// Compass: 0 off, 1 loot (then the goal), 2 exit.
	private bool compassActive = true;
	private int compassDir = 1;
	private string[] compassNames = { "OFF", "LOOT", "EXIT" };

	void Awake() {
		if (Instance != null && Instance != this) {
			Destroy(gameObject);
			return;
		}
		Instance = this;
		DontDestroyOnLoad(gameObject);
		compassDir = PlayerPrefs.GetInt("CompassDir", 1);
		SceneManager.activeSceneChanged += activeSceneChanged;
		SceneStarted(SceneManager.GetActiveScene().name);
	}

	void OnDestroy() {
		SceneManager.activeSceneChanged -= activeSceneChanged;
	}

	private void activeSceneChanged(Scene vanha, Scene uusi) {
		SceneStarted(uusi.name);
	}

	/// <summary>
	/// Runs when a scene has been filled, before its objects' Start: a level starts a new round,
	/// any other scene is a menu and counts as paused.
	/// </summary>
	private void SceneStarted(string nimi) {
		ResetRound();
		inLevel = System.Array.IndexOf(mapNames, nimi) >= 0;
		isPaused = !inLevel;
		unpausing = false;
		Time.timeScale = regularTimeScale;
		if (inLevel) {
			gameStarted = true;
			levelObjectsPending = true;
			// The level's scripts find the player car from their Start on.
			FindPlayer();
			TellSteam(EClientGameState.k_EClientGameActive);
			if (SoundManager.Instance != null) SoundManager.Instance.GameStart();
		}
	}

	/// <summary>
	/// Round state back to the start. What the new scene's Awake and OnEnable already reported
	/// (speed, top speed, enemy count) is kept.
	/// </summary>
	private void ResetRound() {
		currentPhase = GamePhase.Preparing;
		win = false;
		gameStarted = roundEnded = false;
		endCause = "BUSTED!";
		StopBulletTime();
		photoMode = photoTaking = false;
		photoCtrl = null;
		player = null;
		playerHp = null;
		playerRb = null;
		tracked = false;
		roundDistance = 0f;
		extraLives = 0;
		hurtUntil = 0f;
		healthBonus = pointHeal = percentualHeal = healthRestore = heistEnd = false;
		turbo = mouseHit = false;
		aimX = aimY = 0f;
		bullets = 0;
		currentWave = 0;
		chase = false;
		chaseTime = 0f;
		arresting = false;
		arrestMeter = 0f;
		raidersAlerted = helicopterAlerted = false;
		helicopter = null;
		warnedUntil = prohibitedUntil = 0f;
		currentMoney = totalReward = roundXP = 0;
		multiplier = 1;
		rewardNotifyUntil = 0f;
		playerCarPopulated = false;
		heistGoal = null;
		currentClosest = string.Empty;
		robberyScripts.Clear();
		robberySpots.Clear();
		goals.Clear();
		goalPositions.Clear();
		currentRobbery = string.Empty;
		loot = crewCount = robberies = secrets = timeBonus = 0;
		timeLeft = timeBonusUntil = 0f;
	}

	/// <summary>
	/// The player car, the robbery spots and the getaway goals of the level, looked up once the
	/// scene's objects are there.
	/// </summary>
	private void FindLevelObjects() {
		if (!inLevel || !levelObjectsPending) {
			return;
		}
		levelObjectsPending = false;
		FindPlayer();
		foreach (MoneySpawnpoint piste in FindObjectsOfType<MoneySpawnpoint>()) {
			robberyScripts.Add(piste);
			robberySpots.Add(piste.gameObject);
		}
		foreach (HeistGoal maali in FindObjectsOfType<HeistGoal>()) {
			goals.Add(maali);
			goalPositions.Add(maali.transform.position);
		}
		if (goals.Count > 0) {
			heistGoal = goals[0].gameObject;
		}
		getCurrentMap().MoneyBagCount(robberyScripts.Count);
	}

	private void FindPlayer() {
		GameObject pelaaja = GameObject.FindWithTag("Player");
		if (pelaaja == null) {
			return;
		}
		player = pelaaja.transform.root.gameObject;
		playerHp = player.GetComponent<Hitpoints>();
		playerRb = player.GetComponent<Rigidbody>();
		startPos = player.transform.position;
	}

	void Update() {
		float nyt = Time.realtimeSinceStartup;
		if (unpausing && nyt > pauseToggleTime + pauseDelay) {
			unpausing = false;
		}
		if (bulletTime && nyt > bulletTimeEnd) {
			StopBulletTime();
			Time.timeScale = getCurrentTimeScale();
		}
		if (!inLevel) {
			return;
		}
		FindLevelObjects();
		if (player == null) {
			FindPlayer();
		}
		// The photo mode key (RemapControl's PhotoMode action) does what the pause menu's button does.
		if (!photoMode && !roundEnded && GamepadManager.Instance != null && GamepadManager.Instance.PhotoMode()) {
			EnterPhotoMode();
		}
		// The Change Music key (RemapControl's ChangeMusic action) plays the next track.
		if (GamepadManager.Instance != null && GamepadManager.Instance.ChangeMusic() && SoundManager.Instance != null) {
			SoundManager.Instance.NextTrack();
		}
		if (photoMode && Time.frameCount > photoModeFrame
			&& (Input.GetKeyDown(KeyCode.Escape) || (GamepadManager.Instance != null && GamepadManager.Instance.Cancel()))) {
			ExitPhotoMode();
		}

		// Paused, every timer below stands still with deltaTime at zero.
		float dt = Time.deltaTime;
		if (chase && !roundEnded) {
			chaseTime += dt;
		}
		if (playerCarPopulated && timeLeft > 0f) {
			timeLeft = Mathf.Max(0f, timeLeft - dt);
		}
		if (!roundEnded) {
			arrestMeter = Mathf.Clamp01(arrestMeter + (arresting ? dt : -dt) / arrestTime);
			if (arrestMeter >= 1f) {
				endCause = "BUSTED!";
				FinishRound(false);
			}
		}
		if (currentPhase == GamePhase.Escape || currentPhase == GamePhase.EscapeTop) {
			escapeTimer -= dt;
			if (escapeTimer <= 0f) {
				if (currentPhase == GamePhase.Escape) {
					currentPhase = GamePhase.EscapeTop;
					escapeTimer = escapeAnimTime;
				} else {
					currentPhase = GamePhase.WonAnim;
					StopPlayer();
				}
			}
		}
	}

	/////////////////////////////////////
	// The round

	public bool isGameStarted() {
		return gameStarted;
	}

	public bool isGameOver() {
		return currentPhase == GamePhase.GameOver || currentPhase == GamePhase.GameOverAnim
			|| currentPhase == GamePhase.Won || currentPhase == GamePhase.WonAnim;
	}

	public void LoadingDone(bool status) {
		loadingDone = status;
	}

	/// <summary>
	/// Leaving or restarting the level: nothing of the round is kept or recorded.
	/// </summary>
	public void Abort() {
		ResetRound();
		Time.timeScale = regularTimeScale;
	}

	public void ExitMap() {
		ResetRound();
		inLevel = false;
		Time.timeScale = regularTimeScale;
	}

	/// <summary>
	/// The round ends once: the loot still in the car is lost, the money is banked in the stash,
	/// the map's records and the save are written and Steam hears of it. An escape plays the
	/// Escape phases first, a bust goes to the animated game over.
	/// </summary>
	private void FinishRound(bool escaped) {
		if (roundEnded || !inLevel) {
			return;
		}
		roundEnded = true;
		win = escaped;
		arresting = false;
		playerCarPopulated = false;
		loot = crewCount = 0;
		timeLeft = 0f;
		StopBulletTime();
		if (SoundManager.Instance != null) SoundManager.Instance.StopMusic();
		if (!isPaused) {
			Time.timeScale = regularTimeScale;
		}
		FindLevelObjects();
		totalReward = currentMoney;
		roundXP = totalReward + 10 * (int)chaseTime;
		if (escaped) {
			currentPhase = GamePhase.Escape;
			escapeTimer = escapeAnimTime;
		} else {
			currentPhase = GamePhase.GameOverAnim;
			StopPlayer();
			if (SoundManager.Instance != null) {
				SoundManager.Instance.GameOver();
				SoundManager.Instance.PlayBustedMusic();
			}
		}

		Map kartta = getCurrentMap();
		kartta.MoneyBagCount(robberyScripts.Count);
		kartta.Mileage(nTotalDistance());
		kartta.RoundEnds(chaseTime, robberies, escaped, totalReward, getRatio(), secrets);
		if (isTestLevel() && ChallengeManager.Instance != null) {
			ChallengeManager.Instance.RoundEnds(MySceneLoader.loadedLevelName(), chaseTime, totalReward);
		}
		getPlayerData().stashMoney += totalReward;
		// Without Steam nobody else counts the round's XP.
		if (!isSteamReady()) {
			PlayerPrefs.SetInt("nExperience", PlayerPrefs.GetInt("nExperience") + roundXP);
		}
		Save();
		TellSteam(EClientGameState.k_EClientGameOver);
	}

	private void StopPlayer() {
		if (player != null) {
			player.SendMessage("Stop", SendMessageOptions.DontRequireReceiver);
		}
	}

	public void CarCrash() {
		if (roundEnded) {
			return;
		}
		endCause = "WRECKED!";
		FinishRound(false);
	}

	public void PlayerDrowned() {
		if (roundEnded) {
			return;
		}
		endCause = "DROWNED!";
		FinishRound(false);
	}

	/// <summary>
	/// Out of the map: with an extra life left the car's hp goes to zero and PC respawns it;
	/// otherwise the round ends.
	/// </summary>
	public void KillPlayer() {
		if (roundEnded) {
			return;
		}
		playerHP = 0;
		if (playerHp != null) {
			playerHp.hp = 0;
		}
		if (extraLives <= 0) {
			CarCrash();
		}
	}

	/// <summary>
	/// The exit reached: the round is won.
	/// </summary>
	public void Home() {
		FinishRound(true);
	}

	/// <summary>
	/// The continue press on the animated end screen shows the results.
	/// </summary>
	public void ViewResults() {
		if (currentPhase == GamePhase.GameOverAnim) {
			currentPhase = GamePhase.GameOver;
		} else if (currentPhase == GamePhase.WonAnim) {
			currentPhase = GamePhase.Won;
		}
	}

	private void TellSteam(EClientGameState tila) {
		SteamStatsAndAchievements steam = FindObjectOfType<SteamStatsAndAchievements>();
		if (steam != null) {
			steam.OnGameStateChange(tila);
		}
	}

	/////////////////////////////////////
	// Pause and time

	/// <summary>
	/// Toggles the pause in a level; one toggle a frame, and none into a pause after the round.
	/// </summary>
	public void Pause() {
		if (!inLevel || Time.frameCount == lastPauseFrame || (!isPaused && isGameOver())) {
			return;
		}
		lastPauseFrame = Time.frameCount;
		pauseToggleTime = Time.realtimeSinceStartup;
		isPaused = !isPaused;
		unpausing = !isPaused;
		Time.timeScale = getCurrentTimeScale();
		if (SoundManager.Instance != null) {
			if (isPaused) SoundManager.Instance.PauseAudio();
			else SoundManager.Instance.UnPauseAudio();
		}
	}

	public bool getPauseStatus() {
		return isPaused;
	}

	public bool isTimeDelayLocked() {
		return Time.realtimeSinceStartup < pauseToggleTime + pauseDelay;
	}

	public float getRegularTimeScale() {
		return regularTimeScale;
	}

	public float getCurrentTimeScale() {
		if (inLevel && isPaused || Tutoriaali.Instance != null && Tutoriaali.Instance.getPauseStatus()) {
			return 0f;
		}
		return bulletTime ? bulletTimeScale : regularTimeScale;
	}

	/// <summary>
	/// Slows time for the given real seconds.
	/// </summary>
	public void BulletTime(float kesto) {
		if (!inLevel || roundEnded) {
			return;
		}
		bulletTime = true;
		bulletTimeEnd = Time.realtimeSinceStartup + kesto;
		Time.timeScale = getCurrentTimeScale();
		if (SoundManager.Instance != null) {
			SoundManager.Instance.SlowMo();
			SoundManager.Instance.PitchAll(bulletTimeScale);
		}
	}

	// Bullet time is over (its time ran out, or the round ended): the sound back to its pitch.
	private void StopBulletTime() {
		if (bulletTime && SoundManager.Instance != null) {
			SoundManager.Instance.PitchAll(1f);
		}
		bulletTime = false;
	}

	/// <summary>
	/// From the pause menu: the main camera gets a PhotoModeCtrl and fog, the game stays paused
	/// and the pause menu and HUD hide. Escape or cancel returns to the pause menu.
	/// </summary>
	public void EnterPhotoMode() {
		if (!inLevel || photoMode || Camera.main == null) {
			return;
		}
		photoMode = true;
		photoModeFrame = Time.frameCount;
		isPaused = true;
		Time.timeScale = 0f;
		photoCam = Camera.main.transform;
		photoCamPos = photoCam.localPosition;
		photoCamRot = photoCam.localRotation;
		photoHadFog = photoCam.GetComponent<Kino.Fog>() != null;
		photoCtrl = photoCam.gameObject.AddComponent<PhotoModeCtrl>();
		photoCtrl.AddFog();
	}

	private void ExitPhotoMode() {
		photoMode = photoTaking = false;
		lastPauseFrame = Time.frameCount;
		pauseToggleTime = Time.realtimeSinceStartup;
		if (photoCtrl != null) {
			Kino.Fog sumu = photoCtrl.GetComponent<Kino.Fog>();
			if (!photoHadFog && sumu != null) {
				Destroy(sumu);
			}
			// Off at once, so its Update and LateUpdate this frame do not move the camera put back below.
			photoCtrl.enabled = false;
			Destroy(photoCtrl);
		}
		photoCtrl = null;
		if (photoCam != null) {
			photoCam.localPosition = photoCamPos;
			photoCam.localRotation = photoCamRot;
		}
	}

	public bool isPhotoMode() {
		return photoMode;
	}

	public void TakePhoto(bool status) {
		photoTaking = status;
	}

	public bool takingPhoto() {
		return photoTaking;
	}

	/////////////////////////////////////
	// The player car

	public void PlayerHealth(int hp) {
		playerHP = hp;
	}

	public int getPlayerHP() {
		return playerHP;
	}

	public int getCurrentHP() {
		return playerHP;
	}

	/// <summary>
	/// As Hitpoints.SetupHP counts it: the car's base armor, 5 per armor level and the extra.
	/// </summary>
	public int getCurrentMaxHP() {
		if (UpgradeManager.Instance == null) {
			return Mathf.Max(playerHP, 1);
		}
		return UpgradeManager.Instance.getCurrentMinArmor() + UpgradeManager.Instance.getCVArmor() * 5 + getExtraHP();
	}

	public int getExtraHP() {
		return 0;
	}

	public float getHealthPercent() {
		return Mathf.Clamp01((float)playerHP / Mathf.Max(1, getCurrentMaxHP()));
	}

	public bool isPlayerHealthMaxed() {
		return playerHP >= getCurrentMaxHP();
	}

	public void ColorDamage() {
		hurtUntil = Time.time + 0.6f;
	}

	public bool getPlayerHurt() {
		return Time.time < hurtUntil;
	}

	/// <summary>
	/// Shakes the main camera's Shake by the damage taken.
	/// </summary>
	public void ScreenShake(int vahinko) {
		if (Camera.main == null) {
			return;
		}
		Shake ravistin = Camera.main.GetComponentInParent<Shake>();
		if (ravistin != null) {
			ravistin.ShakeMe(vahinko * 5);
		}
	}

	public int getExtraLife() {
		return extraLives;
	}

	public void setExtraLife(int maara) {
		extraLives = maara;
	}

	public void useExtraLife() {
		if (extraLives > 0) {
			extraLives--;
		}
	}

	// Heal requests, each served once by PC.
	public bool getHealthBonus() { return healthBonus; }
	public void setHealthBonus(bool status) { healthBonus = status; }
	public bool getPointHeal() { return pointHeal; }
	public void setPointHeal(bool status, int maara) { pointHeal = status; healthBonusPoint = maara; }
	public int getHealthBonusPoint() { return healthBonusPoint; }
	public bool getPercentualHeal() { return percentualHeal; }
	public void setPercentualHeal(bool status) { percentualHeal = status; }
	public float getHealthBonusPercent() { return healthBonusPercent; }
	public bool getHealthRestore() { return healthRestore; }
	public void setHealthRestore(bool status) { healthRestore = status; }
	public bool getHeistEnd() { return heistEnd; }
	public void setHeistEnd(bool status) { heistEnd = status; }

	/// <summary>
	/// Where a car with an extra life comes back: the last grounded position reported, raised.
	/// </summary>
	public Vector3 getSpawnPos(float korkeus) {
		return (tracked ? trackedPos : startPos) + Vector3.up * korkeus;
	}

	/// <summary>
	/// PC reports the car's grounded position once a second; the round's distance adds up from it.
	/// </summary>
	public void TrackPlayer(Vector3 paikka) {
		if (roundEnded) {
			return;
		}
		if (tracked) {
			roundDistance += Vector3.Distance(trackedPos, paikka);
		}
		trackedPos = paikka;
		tracked = true;
	}

	public Vector3 getPlayerCurrentPos() {
		if (player != null) {
			return player.transform.position;
		}
		return tracked ? trackedPos : startPos;
	}

	public Transform getPlayerTransform() {
		return (player != null) ? player.transform : null;
	}

	public Vector3 getPlayerVelocity() {
		return (playerRb != null) ? playerRb.velocity : Vector3.zero;
	}

	public void setPlayerMagnitude(float arvo) {
		playerMagnitude = arvo;
	}

	public float getPlayerMagnitude() {
		return playerMagnitude;
	}

	public void SetTopSpeed(float nopeus) {
		topSpeed = nopeus;
	}

	public bool getPlayerVisibility() {
		if (playerHp == null || playerHp.myMesh == null) {
			return true;
		}
		return playerHp.myMesh.isVisible;
	}

	// Boost: the meter is the car's turbo seconds; the BigBoost item (3) makes it bigger.
	private bool bigBoost() {
		return UpgradeManager.Instance != null && UpgradeManager.Instance.isItemActive(3);
	}

	// Each TURBO level of the car in use adds to its power.
	public float getBoostPower() {
		float taso = (UpgradeManager.Instance != null) ? UpgradeManager.Instance.getCVSpeed() : 0f;
		return (bigBoost() ? 10f : 0f) + 5f * taso;
	}
	public float getBoostMax() { return bigBoost() ? 3f : 2f; }
	public float getBoostRecovery() { return 0.5f; }
	public void setBoostMeter(float sekunnit) { boostMeter = sekunnit; }
	public float getBoostPercent() { return Mathf.Clamp01(boostMeter / getBoostMax()); }
	public float getTurboPercent() { return getBoostPercent(); }
	public void setTurbo(bool status) { turbo = status; }
	public bool getTurbo() { return turbo; }

	public string strTurbo() {
		return "BOOST " + Mathf.RoundToInt(getBoostPercent() * 100f) + "%";
	}

	// Handling constants of the player car.
	public float getFriction() { return 0.5f; }
	public int getFallDamage() { return 3; }
	public float getNudgePower() { return 15f; }
	public float getMaximumVelocityForNudge() { return 8f; }
	public float getExtraReach() { return 0f; }
	public bool getAmok() { return false; }
	public bool isSpiderCar() { return false; }

	// Aim: the right stick (PlayerAim) or the mouse (PlayerMouseAim, setMouseHit).
	public void PlayerAim(float x, float y) { aimX = x; aimY = y; }
	public float getPlayerAimX(int pelaaja) { return aimX; }
	public float getPlayerAimY(int pelaaja) { return aimY; }
	public void PlayerMouseAim(Vector3 suunta) { mouseAim = suunta; }
	public Vector3 getPlayerMouseAim() { return mouseAim; }
	public void setMouseHit(Vector3 piste) { mouseHit = true; mouseHitPoint = piste; }
	public void setMouseHit(bool status) { mouseHit = status; }
	public bool getMouseHit() { return mouseHit; }
	public Vector3 getMouseHitPoint() { return mouseHitPoint; }

	public void PlayerShots() {
		bullets++;
	}

	public int getBullets() {
		return bullets;
	}

	public GameObject getEnemyDamage() {
		return enemyDamage;
	}

	public string strHP() {
		return "HP: " + playerHP;
	}

	public string strHealth() {
		return playerHP + "/" + getCurrentMaxHP();
	}

	public string strSpecs() {
		return (UpgradeManager.Instance != null) ? UpgradeManager.Instance.getCVSpecs() : string.Empty;
	}

	/////////////////////////////////////
	// Police and other enemies

	/// <summary>
	/// The chase starts (the countdown, a robbery, a civilian shot) and the round is on.
	/// </summary>
	public void AlertCops() {
		if (!inLevel || roundEnded || chase) {
			return;
		}
		chase = true;
		if (SoundManager.Instance != null) SoundManager.Instance.ChasePhase();
		if (currentPhase == GamePhase.Preparing) {
			currentPhase = GamePhase.Playing;
		}
	}

	public bool getChaseStatus() {
		return chase;
	}

	public float getChaseTime() {
		return chaseTime;
	}

	public string formattedTime() {
		return MyUtils.floatToTimecodeString(chaseTime);
	}

	public void WaveUp() {
		if (!roundEnded) {
			currentWave++;
		}
	}

	public void EnemyBirth() {
		enemyCount++;
	}

	public void EnemyDeath() {
		enemyCount = Mathf.Max(0, enemyCount - 1);
	}

	/// <summary>
	/// Four cops at first, two more each wave, at most thirty.
	/// </summary>
	public bool maxEnemyCountReached() {
		return enemyCount >= Mathf.Min(4 + 2 * currentWave, 30);
	}

	/// <summary>
	/// While the police hold the car the arrest meter fills in arrestTime seconds, and empties
	/// as fast; a full meter busts the player.
	/// </summary>
	public void PoliceArresting(bool status) {
		arresting = status;
	}

	public float getPoliceArrestPercent() {
		return arrestMeter;
	}

	public void AlertRaiders() {
		if (inLevel && !roundEnded) {
			raidersAlerted = true;
		}
	}

	public bool getRaidersStatus() {
		return raidersAlerted;
	}

	public void AlertHelicopters(bool status) {
		helicopterAlerted = status;
	}

	public bool isHelicopterAlerted() {
		return helicopterAlerted;
	}

	/// <summary>
	/// The level's helicopter, looked up at most once a second while there is none.
	/// </summary>
	public Transform getHelicopter() {
		if (helicopter == null && inLevel && Time.time >= nextHelicopterSearch) {
			nextHelicopterSearch = Time.time + 1f;
			helicopter = FindObjectOfType<Helicopter>();
		}
		return (helicopter != null) ? helicopter.transform : null;
	}

	/// <summary>
	/// An alerted helicopter within helicopterSight of the car, measured on the ground plane.
	/// </summary>
	public bool isHelicopterOnSight() {
		if (!helicopterAlerted || player == null || getHelicopter() == null) {
			return false;
		}
		Vector3 ero = helicopter.transform.position - player.transform.position;
		ero.y = 0f;
		return ero.sqrMagnitude < helicopterSight * helicopterSight;
	}

	public void setWarning(bool status, float kesto) {
		warnedUntil = status ? Time.time + kesto : 0f;
	}

	public bool isWarned() {
		return Time.time < warnedUntil;
	}

	public void setProhibited(bool status, float kesto) {
		prohibitedUntil = status ? Time.time + kesto : 0f;
	}

	public bool isProhibited() {
		return Time.time < prohibitedUntil;
	}

	/////////////////////////////////////
	// Money

	// Hard difficulty pays 10% more.
	private float moneyFactor() {
		return (getDifficulty() > 0) ? 1.1f : 1f;
	}

	/// <summary>
	/// A pickup or a reward, times the multiplier.
	/// </summary>
	public void RewardPlayer(int arvo) {
		if (roundEnded) {
			return;
		}
		currentMoney += Mathf.RoundToInt(arvo * multiplier * moneyFactor());
		rewardNotifyUntil = Time.time + 1f;
		if (SoundManager.Instance != null) SoundManager.Instance.CollectedMoney();
	}

	public void GotMoney(int arvo) {
		if (roundEnded) {
			return;
		}
		currentMoney += arvo;
		rewardNotifyUntil = Time.time + 1f;
		if (SoundManager.Instance != null) SoundManager.Instance.CollectedMoney();
	}

	public void MoneyLoss(int arvo) {
		currentMoney = Mathf.Max(0, currentMoney - arvo);
	}

	public void percentualMoneyLoss(float osuus) {
		MoneyLoss(Mathf.CeilToInt(currentMoney * osuus));
	}

	public bool getRewardNotifier() {
		return Time.time < rewardNotifyUntil;
	}

	public int getMultiplier() {
		return multiplier;
	}

	public string strMultiplier() {
		return "X" + multiplier;
	}

	public string strMoney() {
		return "$" + currentMoney;
	}

	public string strMoneyWMultiplier() {
		return "$" + currentMoney + " X" + multiplier;
	}

	/// <summary>
	/// The round's money; after the round, what it paid into the stash.
	/// </summary>
	public int getTotalReward() {
		return roundEnded ? totalReward : currentMoney;
	}

	/// <summary>
	/// Money per second of chase.
	/// </summary>
	public int getRatio() {
		return (chaseTime >= 1f) ? (int)(getTotalReward() / chaseTime) : getTotalReward();
	}

	public int getStashMoney() {
		return getPlayerData().stashMoney;
	}

	public string strBank() {
		return "$" + getStashMoney();
	}

	/// <summary>
	/// Pays from the stash (UpgradeManager's purchases); false and nothing paid if it is short.
	/// </summary>
	public bool SpendMoney(int hinta) {
		if (hinta < 0 || getStashMoney() < hinta) {
			return false;
		}
		getPlayerData().stashMoney -= hinta;
		Save();
		TellSteam(EClientGameState.k_EClientSpendMoney);
		return true;
	}

	/// <summary>
	/// A floating text through GUIPooler: kind 0 the player's small text, others the NPC one. The
	/// caller passes false for both flags; nothing here needs them.
	/// </summary>
	public void myGUIString(int tyyppi, string teksti, Vector3 paikka, bool lippu1, bool lippu2) {
		if (GUIPooler.current == null) {
			return;
		}
		GameObject teksti3D = (tyyppi == 0) ? GUIPooler.current.GetTiny() : GUIPooler.current.GetHpNPC();
		if (teksti3D != null) {
			teksti3D.transform.position = paikka;
			teksti3D.SetActive(true);
			teksti3D.SendMessage("Show", teksti);
		}
	}

	/////////////////////////////////////
	// The heist

	public List<MoneySpawnpoint> getRobberyScript() {
		FindLevelObjects();
		return robberyScripts;
	}

	public List<GameObject> getRobberySpot() {
		FindLevelObjects();
		return robberySpots;
	}

	/// <summary>
	/// A bag's loot grows with the waves.
	/// </summary>
	public int getCurrentRobberyValue() {
		return Mathf.RoundToInt((150 + 50 * currentWave) * moneyFactor());
	}

	/// <summary>
	/// The crew has boarded: the chase is on, the getaway clock runs and the goal comes back where
	/// it stood (a delivery lifts it out of reach).
	/// </summary>
	public void GetawayStart(string paikka, int arvo, int miehisto) {
		if (roundEnded || playerCarPopulated) {
			return;
		}
		FindLevelObjects();
		playerCarPopulated = true;
		currentRobbery = paikka;
		loot = arvo;
		crewCount = miehisto;
		timeLeft = getawayTime;
		if (SoundManager.Instance != null) SoundManager.Instance.RobbedMoney();
		AlertCops();
		if (goals.Count > 0) {
			int i = Random.Range(0, goals.Count);
			if (goals[i] != null) {
				goals[i].transform.position = goalPositions[i];
				heistGoal = goals[i].gameObject;
			}
		}
	}

	/// <summary>
	/// At the goal the loot is banked times the multiplier; in time, the seconds left pay a bonus
	/// and raise the multiplier. The car gets a heal.
	/// </summary>
	public void GetawayEnd(bool success) {
		if (!playerCarPopulated) {
			return;
		}
		playerCarPopulated = false;
		if (success && !roundEnded) {
			timeBonus = 0;
			int saalis = Mathf.RoundToInt(loot * multiplier * moneyFactor());
			if (timeLeft > 0f) {
				timeBonus = Mathf.CeilToInt(timeLeft) * 10 * multiplier;
				timeBonusUntil = Time.time + 2f;
				multiplier++;
			}
			currentMoney += saalis + timeBonus;
			rewardNotifyUntil = Time.time + 1f;
			robberies++;
			heistEnd = true;
		}
		loot = crewCount = 0;
		timeLeft = 0f;
	}

	public int getCrewCount() {
		return crewCount;
	}

	public float getTimeLeft() {
		return timeLeft;
	}

	public float getTimeBarSize() {
		return Mathf.Clamp01(timeLeft / getawayTime);
	}

	public bool getTimeBonus() {
		return Time.time < timeBonusUntil;
	}

	/// <summary>
	/// The time bonus is being shown; the compass waits for it.
	/// </summary>
	public bool TimerWorking() {
		return getTimeBonus();
	}

	public string strTimeLeft() {
		if (getTimeBonus()) {
			return "TIME BONUS +$" + timeBonus;
		}
		return (timeLeft > 0f) ? MyUtils.floatToTimecodeString(timeLeft) : string.Empty;
	}

	public int nRobberies() {
		return robberies;
	}

	public int getCurrentMoneyBags() {
		return robberies;
	}

	public int getCurrentMoneyBagLocations() {
		return getRobberyScript().Count;
	}

	public bool AllBagsCollected() {
		int paikat = getCurrentMoneyBagLocations();
		return paikat > 0 && robberies >= paikat;
	}

	public string getTargetsDone() {
		return robberies + "/" + getCurrentMoneyBagLocations();
	}

	public string strRobberies() {
		return "ROBBERIES: " + robberies;
	}

	public bool isHomerunDone() {
		return win && AllBagsCollected();
	}

	public void SecretFound() {
		if (!roundEnded) {
			secrets++;
		}
	}

	public void SpecialTaskDone(string taso, int tehtava) {
		getMap(taso).SpecialTaskDone(tehtava);
		Save();
	}

	public void MoveDetourTarget(Vector3 paikka) {
		if (detourTarget != null) {
			detourTarget.position = paikka;
		}
	}

	/////////////////////////////////////
	// The compass

	public bool isCompassActive() {
		return compassActive && compassDir > 0;
	}

	public void Compass(bool status) {
		compassActive = status;
	}

	/// <summary>
	/// Steps the compass setting OFF, LOOT, EXIT and round, and keeps it.
	/// </summary>
	public void Compass(int suunta) {
		compassDir = (compassDir + (suunta < 0 ? -1 : 1) + compassNames.Length) % compassNames.Length;
		PlayerPrefs.SetInt("CompassDir", compassDir);
	}

	public void setCompassDir(int suunta) {
		compassDir = Mathf.Clamp(suunta, 0, compassNames.Length - 1);
	}

	public int getCompassDir() {
		return compassDir;
	}

	public string strCompassDir() {
		return compassNames[compassDir];
	}

	public string getTargetPlaceNameClean() {
		return MyUtils.strCleanUp(currentClosest).ToUpper();
	}

	public string getTargetPlaceName() {
		return (currentClosest.Length > 0) ? "TARGET: " + getTargetPlaceNameClean() : string.Empty;
	}

	/////////////////////////////////////
	// The round's result

	public int getThisRoundExperience() {
		return roundXP;
	}

	/// <summary>
	/// Metres driven this round, from the positions PC reported.
	/// </summary>
	public int nTotalDistance() {
		return (int)roundDistance;
	}

	public string getGameOverTitle() {
		return win ? "ESCAPED!" : endCause;
	}

	public string getResultTitles() {
		return "LOOT\nROBBERIES\nSECRETS\nTIME\nDISTANCE\nRATIO";
	}

	public string getResultContent() {
		return "$" + getTotalReward() + "\n" + getTargetsDone() + "\n" + secrets + "\n" + formattedTime()
			+ "\n" + nTotalDistance() + "m\n$" + getRatio() + "/SEC";
	}

	public string strRank() {
		return (UpgradeManager.Instance != null) ? "RANK: " + UpgradeManager.Instance.getCurrentTrophyLevelName() : string.Empty;
	}

	public string strTotalJobs() {
		return "TOTAL JOBS: " + getCurrentMap().totalRobberies;
	}

	public string strXp() {
		return "XP " + PlayerPrefs.GetInt("nExperience") + "/" + getNextXPStep();
	}
}
