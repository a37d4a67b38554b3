// What each scene of the flow holds, as Unity's scene files would: objects, their components, tags,
// layers and Inspector fields. The art is not here, so models, sounds and effects are blank
// placeholders (objects with no mesh).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Kind = ButtonScriptCS.ButtonType;

static class Scenes
{
	/// <summary>The one level here; the level select steps to it from the tutorial.</summary>
	public const string Level = "desert";

	public static void Register()
	{
		Host.RegisterScene("preload", Preload);
		Host.RegisterScene("title", Title);
		Host.RegisterScene("settings", Settings);
		Host.RegisterScene("shop", Shop);
		Host.RegisterScene("blankLoader", () => Obj("BlankLoader").AddComponent<BlankLoader>());
		Host.RegisterScene("loading", Loading);
		Host.RegisterScene(Level, Desert);
		Host.RegisterScene("hardReset", () => Obj("HardReset").AddComponent<HardReset>());
	}

	// The persistent managers, each on its own object as their singletons expect, then on to the title.
	static void Preload()
	{
		Obj("GameManager").AddComponent<GameManager>();
		Obj("UpgradeManager").AddComponent<UpgradeManager>();
		Obj("GamepadManager").AddComponent<GamepadManager>();
		ChallengeManager challenges = Obj("ChallengeManager").AddComponent<ChallengeManager>();
		challenges.ilmoitusOtsikko = Text("Otsikko", challenges.transform);
		challenges.ilmoitusTeksti = Text("Teksti", challenges.transform);
		SoundManager sound = Obj("SoundManager").AddComponent<SoundManager>();
		sound.overrideChannel = sound.gameObject.AddComponent<AudioSource>();
		sound.skidChannel = sound.gameObject.AddComponent<AudioSource>();
		sound.sfxSource = sound.gameObject.AddComponent<AudioSource>();
		sound.ambientSource = sound.gameObject.AddComponent<AudioSource>();
		sound.musicSource = sound.gameObject.AddComponent<AudioSource>();
		sound.speechSource = sound.gameObject.AddComponent<AudioSource>();
		sound.kanava = new[] { sound.gameObject.AddComponent<AudioSource>(), sound.gameObject.AddComponent<AudioSource>() };
		sound.kanava1 = new[] { sound.gameObject.AddComponent<AudioSource>() };
		// Every clip a blank placeholder of two minutes, every clip list three of them.
		foreach (FieldInfo field in typeof(SoundManager).GetFields())
		{
			if (field.FieldType == typeof(AudioClip))
			{
				field.SetValue(sound, Clip(field.Name));
			}
			else if (field.FieldType == typeof(AudioClip[]))
			{
				field.SetValue(sound, new[] { Clip(field.Name + " 1"), Clip(field.Name + " 2"), Clip(field.Name + " 3") });
			}
		}
		Obj("NaviManager").AddComponent<NaviManager>();
		Obj("MyTimer").AddComponent<MyTimer>();
		Obj("SteamManager").AddComponent<SteamManager>();
		GameObject steam = Obj("SteamStatsAndAchievements");
		// The class is internal to the game; a scene file names it all the same.
		steam.AddComponent(typeof(GameManager).Assembly.GetType("SteamStatsAndAchievements"));
		steam.AddComponent<DontDestroy>();
		GameObject fx = Obj("Camera_FX");
		postVHSPro vhs = fx.AddComponent<postVHSPro>();
		CameraTransition transition = fx.AddComponent<CameraTransition>();
		transition.myCam = fx.AddComponent<Camera>();
		transition.myPostVHS = vhs;
		fx.AddComponent<FXCamera>().myPostVHS = vhs;
		Obj("FirstBootSettings").AddComponent<FirstBootSettings>();
		Obj("GoTo").AddComponent<GoTo>().delay = 0.5f;
	}

	// The main menu: a column of buttons that focus moves along (up and down), START focused.
	static void Title()
	{
		Obj("Preloader").AddComponent<Preloader>();
		Button("LevelSelect", Kind.LevelSelect, 3f, "").horizontalList = true;
		Button("Start", Kind.LevelStart, 2f, "START").active = true;
		Button("Settings", Kind.GoTo, 1f, "SETTINGS").goDestination = "settings";
		Button("Shop", Kind.GoTo, 0f, "SHOP").goDestination = "shop";
	}

	static void Settings()
	{
		Button("SFX", Kind.SFXVolume, 3f, "").horizontalList = true;
		Button("Music", Kind.MusicVolume, 2f, "").horizontalList = true;
		Button("Compass", Kind.Compass, 1f, "");
		Button("Back", Kind.GoBack, 0f, "BACK").active = true;
	}

	static void Shop()
	{
		Button("Car", Kind.Vehicle, 3f, "").horizontalList = true;
		Button("Gun", Kind.Weapon, 2f, "").horizontalList = true;
		Button("Mod", Kind.Mod, 1f, "").horizontalList = true;
		Button("Back", Kind.GoBack, 0f, "BACK").active = true;
	}

	static void Loading()
	{
		LevelLoader loader = Obj("LevelLoader").AddComponent<LevelLoader>();
		loader.levelname = Text("LevelName", loader.transform);
		loader.carname = Text("CarName", loader.transform);
		loader.generalInfo = Text("GeneralInfo", loader.transform);
		loader.loadingText = Text("LoadingText", loader.transform);
		loader.guideText = Text("Guide", loader.transform, "PRESS SPACE TO START");
		loader.progressbar = Obj("Progressbar", loader.transform);
		loader.progressbarBG = Obj("ProgressbarBG", loader.transform);
	}

	// The level: a flat ground, the player's car facing north (+z), the robbery spot ahead, the
	// getaway goal beyond it and the exit last; once the alarm goes, police cars wait by the road.
	static void Desert()
	{
		MakePrefabs();
		GameObject cam = Obj("Main Camera", null, new Vector3(0f, 60f, -40f));
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();

		GameObject ground = Obj("Ground");
		ground.layer = 15;
		ground.tag = "Ground";
		BoxCollider floor = ground.AddComponent<BoxCollider>();
		floor.center = new Vector3(0f, -0.5f, 250f);
		floor.size = new Vector3(800f, 1f, 1000f);

		// The pools wake before the bag and the car that ask them for robbers and effects.
		GameObject pools = Obj("Pools");
		BulletPooler bullets = pools.AddComponent<BulletPooler>();
		bullets.pooledAmount = 10;
		bullets.weaponBullets = new[] { bullet };
		bullets.carBullets = new[] { bullet };
		ExplosionPooler explosions = pools.AddComponent<ExplosionPooler>();
		explosions.fiery = new[] { effect, effect, effect };
		explosions.dusty = new[] { effect, effect };
		explosions.flash = new[] { effect };
		explosions.sparkle = new[] { effect };
		explosions.vehicleDebris = new[] { effect };
		explosions.policeDebris = new[] { effect };
		GUIPooler texts = pools.AddComponent<GUIPooler>();
		texts.tiny = floatingText;
		texts.hpNPC = floatingText;
		pools.AddComponent<MoneyPooler>().robber = robber;
		ScorePooler score = pools.AddComponent<ScorePooler>();
		score.money = money.GetComponent<CollectableValue>();
		score.pooledAmount = 10;
		SkidPooler skids = pools.AddComponent<SkidPooler>();
		skids.skidMat = new Material(Shader.Find("Standard"));
		skids.sand = skids.gravel = skids.snow = skids.tireSmoke = effect;

		GameObject player = Obj("Player", null, new Vector3(0f, 0.5f, 0f));
		player.tag = "Player";
		player.layer = 16;
		CarControl car = Car(player, true);
		PC pc = player.AddComponent<PC>();
		pc.carCtrl = car;
		pc.crosshairPrefab = crosshair;
		// PC comes before Hitpoints, so its Update has stored a hit's HP before Hitpoints reads it.
		pc.hp = player.AddComponent<Hitpoints>();
		pc.hp.isPlayer = true;
		GunControl2 gun = player.AddComponent<GunControl2>();
		gun.isPlayer = true;
		gun.bulletStartSpot = Obj("Gun", player.transform, new Vector3(0f, 1.5f, 0f)).transform;
		CompassTarget compass = player.AddComponent<CompassTarget>();
		compass.obuKohteeseen = arrow;
		compass.tekstiKohteeseen = label;

		GameObject bank = Obj("Bank", null, new Vector3(0f, 0f, 150f));
		bank.AddComponent<MyName>().myName = "First Bank";
		MoneySpawnpoint spot = bank.AddComponent<MoneySpawnpoint>();
		GameObject bag = Obj("MoneyBag", bank.transform);
		SphereCollider near = bag.AddComponent<SphereCollider>();
		near.isTrigger = true;
		spot.moneyBag = bag.AddComponent<MoneyBag>();
		spot.moneyBag.myTrigger = near;

		GameObject hideout = Obj("Hideout", null, new Vector3(0f, 0f, 300f));
		SphereCollider arrival = hideout.AddComponent<SphereCollider>();
		arrival.isTrigger = true;
		HeistGoal goal = hideout.AddComponent<HeistGoal>();
		goal.myTrigger = arrival;
		goal.robber = robber;
		hideout.AddComponent<MyName>().myName = "Hideout";

		GameObject exit = Obj("ExitZone", null, new Vector3(0f, 0f, 450f));
		exit.tag = "Exit";
		BoxCollider gate = exit.AddComponent<BoxCollider>();
		gate.isTrigger = true;
		gate.size = new Vector3(60f, 10f, 10f);
		exit.AddComponent<ExitZone>();
		exit.AddComponent<MyName>().myName = "Highway";

		GameObject countdown = Obj("AlertCops");
		countdown.AddComponent<AlertCops>().myText = countdown.AddComponent<TextMesh>();
		GameObject station = Obj("PoliceStation", null, new Vector3(-40f, 0.2f, 220f));
		SimpleCopSpawner spawner = station.AddComponent<SimpleCopSpawner>();
		spawner.enemy = cop;
		spawner.ignoreProximity = true;

		Gui();
	}

	// GUIManagerCS's screens, out of the way of the level: the HUD, the two end screens and the
	// pause menu. The ones shown later start hidden, so their buttons wake when they show.
	static void Gui()
	{
		GUIManagerCS gui = Obj("GUI", null, new Vector3(0f, 1000f, 0f)).AddComponent<GUIManagerCS>();
		gui.hud = Obj("HUD", gui.transform);
		Hud("Money", gui.hud, HUDText.Property.money, false);
		Hud("HP", gui.hud, HUDText.Property.hp, false);
		Hud("ChaseTime", gui.hud, HUDText.Property.time, true);
		Hud("TimeLeft", gui.hud, HUDText.Property.timeLeft, true);
		Hud("Jobs", gui.hud, HUDText.Property.location, false);

		gui.gameOverPhaseOne = Obj("GameOverPhaseOne", gui.transform);
		Hud("GameOverTitle", gui.gameOverPhaseOne, HUDText.Property.titleGameOver, false);
		gui.gameOverPhaseOne.AddComponent<ButtonBusted>();

		gui.gameOverPhaseTwo = Obj("GameOverPhaseTwo", gui.transform);
		Hud("ResultTitles", gui.gameOverPhaseTwo, HUDText.Property.resultTitles, false);
		Hud("ResultContent", gui.gameOverPhaseTwo, HUDText.Property.resultContent, false);
		Hud("ResultTotal", gui.gameOverPhaseTwo, HUDText.Property.resultTotalSum, false);
		Button("Retry", Kind.Retry, 1f, "RETRY", gui.gameOverPhaseTwo).disableIfNotPaused = false;
		ButtonScriptCS quit = Button("Quit", Kind.Quit, 0f, "QUIT", gui.gameOverPhaseTwo);
		quit.disableIfNotPaused = false;
		quit.active = true;

		gui.pauseMenu = Obj("PauseMenu", gui.transform);
		Button("Resume", Kind.Pause, 2f, "RESUME", gui.pauseMenu).active = true;
		Button("Restart", Kind.Restart, 1f, "RESTART", gui.pauseMenu);
		Button("QuitToTitle", Kind.Quit, 0f, "QUIT", gui.pauseMenu);

		gui.VHSBg = Obj("VHSBg", gui.transform);
		gui.varoitusmerkki = Obj("Varoitusmerkki", gui.transform);
		gui.kieltomerkki = Obj("Kieltomerkki", gui.transform);
		gui.steamStuff = Obj("SteamStuff", gui.gameOverPhaseTwo.transform);
		gui.gameOverPhaseOne.SetActive(false);
		gui.gameOverPhaseTwo.SetActive(false);
		gui.pauseMenu.SetActive(false);
	}

	/////////////////////////////////////
	// Prefabs: made once, like assets, and kept across loads.

	static GameObject effect, bullet, floatingText, robber, money, arrow, label, cop, crosshair;

	static void MakePrefabs()
	{
		if (effect != null)
		{
			return;
		}
		// An effect is a blank object that switches itself off after a while, freeing it for its pool.
		effect = Host.Prefab("Effect");
		effect.AddComponent<ObjectDestroyer>();
		bullet = Host.Prefab("Bullet");
		bullet.AddComponent<BulletCS>();
		floatingText = Host.Prefab("FloatingText");
		floatingText.AddComponent<ShowText>().myText = floatingText.AddComponent<TextMesh>();
		robber = Host.Prefab("Robber");
		Robber r = robber.AddComponent<Robber>();
		r.anim = robber.AddComponent<Animation>();
		r.rb = robber.AddComponent<Rigidbody>();
		r.rb.isKinematic = true;
		money = Host.Prefab("Money");
		money.AddComponent<Rigidbody>();
		money.AddComponent<SphereCollider>();
		money.AddComponent<CollectableValue>();
		crosshair = Host.Prefab("Crosshair");
		arrow = Host.Prefab("CompassArrow");
		label = Host.Prefab("CompassLabel");
		label.AddComponent<TextMesh>();
		cop = Host.Prefab("PoliceCar");
		cop.tag = "Enemy";
		cop.layer = 12;
		Car(cop, false);
		Hitpoints hp = cop.AddComponent<Hitpoints>();
		hp.hp = 3;
		hp.giveMoney = true;
		hp.value = 20;
		cop.AddComponent<NPC>();
		cop.AddComponent<NPCAlert>();
		cop.AddComponent<Enemy>();
	}

	// A car as CarControl and its neighbours expect it: a body, a front (steering) and a rear
	// (driven) axle of wheel colliders, each wheel's model two levels below its collider.
	static CarControl Car(GameObject root, bool player)
	{
		Rigidbody rb = root.AddComponent<Rigidbody>();
		rb.mass = 1500f;
		BoxCollider body = root.AddComponent<BoxCollider>();
		body.center = new Vector3(0f, 0.7f, 0f);
		body.size = new Vector3(1.8f, 0.8f, 4f);
		root.AddComponent<AudioSource>();
		CarControl car = root.AddComponent<CarControl>();
		car.isPlayer = player;
		car.rb = rb;
		car.axleInfos = new List<AxleInfo> {
			new AxleInfo { leftWheel = Wheel(root, -0.8f, 1.3f), rightWheel = Wheel(root, 0.8f, 1.3f), steering = true },
			new AxleInfo { leftWheel = Wheel(root, -0.8f, -1.3f), rightWheel = Wheel(root, 0.8f, -1.3f), motorized = true }
		};
		return car;
	}

	static WheelCollider Wheel(GameObject car, float x, float z)
	{
		GameObject wheel = Obj("Wheel", car.transform, new Vector3(x, 0f, z));
		Obj("Mesh", Obj("Visual", wheel.transform).transform);
		WheelCollider collider = wheel.AddComponent<WheelCollider>();
		wheel.AddComponent<SkidmarkerCS>();
		return collider;
	}

	/////////////////////////////////////
	// Helpers

	static GameObject Obj(string name, Transform parent = null, Vector3 position = default(Vector3))
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent, false);
		go.transform.localPosition = position;
		return go;
	}

	static GameObject Obj(string name, GameObject parent)
	{
		return Obj(name, parent.transform);
	}

	static AudioClip Clip(string name)
	{
		return AudioClip.Create(name, 120000, 1, 1000, false);
	}

	static TextMesh Text(string name, Transform parent, string text = "")
	{
		TextMesh mesh = Obj(name, parent).AddComponent<TextMesh>();
		mesh.text = text;
		return mesh;
	}

	static void Hud(string name, GameObject parent, HUDText.Property property, bool onlyChase)
	{
		HUDText hud = Obj(name, parent).AddComponent<HUDText>();
		hud.myTextMesh = hud.gameObject.AddComponent<TextMesh>();
		hud.myProperty = property;
		hud.onlyChase = onlyChase;
	}

	// A menu button: a "Button"-tagged text with a box that the focus rays of its neighbours hit.
	static ButtonScriptCS Button(string name, Kind kind, float y, string text, GameObject parent = null)
	{
		GameObject go = Obj(name, parent == null ? null : parent.transform, new Vector3(0f, y, 0f));
		go.tag = "Button";
		go.AddComponent<TextMesh>().text = text;
		go.AddComponent<BoxCollider>().size = new Vector3(6f, 0.6f, 1f);
		ButtonScriptCS button = go.AddComponent<ButtonScriptCS>();
		button.buttonType = kind;
		return button;
	}
}
