using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The tests' one helper: each test starts on a fresh engine with its own save folder, and builds its
/// scenes through the host as the example does.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly string dataDir;

	protected GameTest()
	{
		dataDir = Path.Combine(Path.GetTempPath(), "heist-tests", Guid.NewGuid().ToString("N"));
		Host.PersistentDataPath = dataDir;
		Host.Reset();
	}

	public virtual void Dispose()
	{
		Host.Reset();
		try { Directory.Delete(dataDir, true); } catch (IOException) { }
	}

	/// <summary>An object with one component, as a scene would hold it.</summary>
	protected static T Make<T>(string name = null) where T : Component
	{
		return new GameObject(name ?? typeof(T).Name).AddComponent<T>();
	}

	protected static string Scene() { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name; }

	protected static void Tap(KeyCode key)
	{
		Host.SetKey(key, true);
		Host.Step();
		Host.SetKey(key, false);
		Host.Step();
	}

	/// <summary>A key press after the buttons' click delay has passed.</summary>
	protected static void Press(KeyCode key) { Host.Step(20); Tap(key); }

	/// <summary>A key press, then the buttons' click delay waited out.</summary>
	protected static void Click(KeyCode key) { Tap(key); Host.Step(20); }

	/// <summary>
	/// The persistent managers as "preload" holds them: SoundManager with all its channels and clips, ChallengeManager
	/// with its notice texts. Made once, unless <paramref name="again"/> (preload run a second time).
	/// </summary>
	protected static void Managers(bool again = false)
	{
		if (GameManager.Instance && !again) return;
		Make<GameManager>(); Make<UpgradeManager>(); Make<GamepadManager>(); Make<NaviManager>();
		var notices = Make<ChallengeManager>();
		notices.ilmoitusOtsikko = new GameObject("IlmoitusOtsikko").AddComponent<TextMesh>();
		notices.ilmoitusTeksti = new GameObject("IlmoitusTeksti").AddComponent<TextMesh>();
		notices.ilmoitusOtsikko.transform.SetParent(notices.transform);
		notices.ilmoitusTeksti.transform.SetParent(notices.transform);
		var sm = Make<SoundManager>();
		Func<AudioSource> src = () => sm.gameObject.AddComponent<AudioSource>();
		sm.sfxSource = src(); sm.musicSource = src(); sm.ambientSource = src();
		sm.overrideChannel = src(); sm.skidChannel = src(); sm.speechSource = src();
		sm.kanava = new[] { src(), src() };
		sm.kanava1 = new[] { src() };
		// Every clip a 60 s blank, every clip list three of them.
		foreach (var f in typeof(SoundManager).GetFields())
			if (f.FieldType == typeof(AudioClip)) f.SetValue(sm, AudioClip.Create(f.Name, 60000, 1, 1000, false));
			else if (f.FieldType == typeof(AudioClip[]))
				f.SetValue(sm, new[] { 1, 2, 3 }.Select(i => AudioClip.Create(f.Name + i, 60000, 1, 1000, false)).ToArray());
	}

	/// <summary>A menu button as the scenes hold them: tagged, with a collider and a label.</summary>
	protected static ButtonScriptCS Button(string name, float y, ButtonScriptCS.ButtonType type, bool active = false, bool list = false)
	{
		var go = new GameObject(name);
		go.tag = "Button";
		go.transform.position = new Vector3(0f, y, 0f);
		go.AddComponent<BoxCollider>();
		go.AddComponent<TextMesh>();
		var b = go.AddComponent<ButtonScriptCS>();
		b.buttonType = type;
		b.active = active;
		b.horizontalList = list;
		return b;
	}

	/// <summary>
	/// Registers the loader scene and a scene that holds the managers (as preload left them) and what
	/// fill adds, opens it and steps the given frames.
	/// </summary>
	protected static void Menu(string name, Action fill, int frames = 2)
	{
		Host.RegisterScene("blankLoader", () => Make<BlankLoader>());
		Host.RegisterScene(name, () => { Managers(); fill(); });
		SceneManager.LoadScene(name);
		Host.Step(frames);
	}

	/// <summary>
	/// A car as CarControl expects it on the given root: a body, a rigidbody, two axles of wheels
	/// (each with a wheel mesh two levels down) and an engine sound.
	/// </summary>
	protected static CarControl Body(GameObject car, string tag, int layer, Vector3 at)
	{
		car.tag = tag;
		car.layer = layer;
		car.transform.position = at;
		var body = car.AddComponent<BoxCollider>();
		body.center = new Vector3(0f, 0.5f, 0f);
		body.size = new Vector3(2f, 0.6f, 4f);
		var rb = car.AddComponent<Rigidbody>();
		rb.mass = 1500f;
		car.AddComponent<AudioSource>();
		var ctrl = car.AddComponent<CarControl>();
		ctrl.rb = rb;
		ctrl.skidit = new List<SkidmarkerCS>();
		ctrl.axleInfos = new List<AxleInfo> { Axle(car, 1.3f, true, false), Axle(car, -1.3f, false, true) };
		return ctrl;
	}

	/// <summary>The player car: tagged Player on layer 16, with PC before Hitpoints and a gun.</summary>
	protected static PC Car(Vector3 at)
	{
		var car = new GameObject("Car");
		var ctrl = Body(car, "Player", 16, at);
		ctrl.isPlayer = true;
		var pc = car.AddComponent<PC>();
		pc.carCtrl = ctrl;
		pc.crosshairPrefab = Host.Prefab("Crosshair");
		var gun = new GameObject("Gun").AddComponent<GunControl2>();
		gun.transform.SetParent(car.transform, false);
		gun.isPlayer = true;
		gun.shooterMeshes = new Renderer[0];
		gun.bulletStartSpot = gun.transform;
		var hp = car.AddComponent<Hitpoints>();
		hp.isPlayer = true;
		hp.parts = new Transform[0];
		pc.hp = hp;
		return pc;
	}

	static AxleInfo Axle(GameObject car, float z, bool steering, bool motorized)
	{
		return new AxleInfo { leftWheel = Wheel(car, -0.9f, z), rightWheel = Wheel(car, 0.9f, z), steering = steering, motorized = motorized };
	}

	static WheelCollider Wheel(GameObject car, float x, float z)
	{
		var w = new GameObject("Wheel").AddComponent<WheelCollider>();
		w.transform.SetParent(car.transform, false);
		w.transform.localPosition = new Vector3(x, 0f, z);
		w.gameObject.AddComponent<SkidmarkerCS>();
		var pivot = new GameObject("Pivot");
		pivot.transform.SetParent(w.transform, false);
		new GameObject("Tyre").transform.SetParent(pivot.transform, false);
		return w;
	}
}
