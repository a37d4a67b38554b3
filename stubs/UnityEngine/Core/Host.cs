// The host's handle on the engine stand-in (Unity itself is the host in the real game): it registers
// scenes, steps frames (FixedUpdate and physics, Update, coroutines, invokes, tweens, LateUpdate,
// destroys), sets input and resets between runs. Tests and the example drive the game only through it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Host
	{
		/// <summary>Seconds of real time one frame lasts.</summary>
		public static float FrameTime = 1f / 60f;
		/// <summary>InControl polls its devices here, once a frame before Update.</summary>
		public static event Action BeforeUpdate;
		/// <summary>DOTween advances here, with the frame's scaled delta time.</summary>
		public static event Action<float> Tweens;
		/// <summary>Exceptions the game's scripts threw (Unity logs them and goes on).</summary>
		public static readonly List<Exception> Exceptions = new List<Exception>();

		static readonly List<GameObject> world = new List<GameObject>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly List<string> sceneOrder = new List<string>();
		static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
		static readonly List<Behaviour> deferred = new List<Behaviour>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		static int deferDepth;
		static string pendingScene;
		static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
		internal static bool inFrame, inEndOfFrame;
		static float fixedAccumulator;
		static string dataPath;

		/// <summary>Where Application.persistentDataPath points: UNITY_PERSISTENT_DATA_PATH, or a folder in the user's home.</summary>
		public static string PersistentDataPath
		{
			get
			{
				if (dataPath == null)
				{
					dataPath = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
					if (string.IsNullOrEmpty(dataPath))
						dataPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "heist");
					System.IO.Directory.CreateDirectory(dataPath);
				}
				return dataPath;
			}
			set { dataPath = value; System.IO.Directory.CreateDirectory(value); PlayerPrefs.Reload(); }
		}

		/// <summary>A scene is a name and the code that builds its objects; Awake runs once it has built them all.</summary>
		public static void RegisterScene(string name, Action fill)
		{
			if (!scenes.ContainsKey(name)) sceneOrder.Add(name);
			scenes[name] = fill;
		}

		/// <summary>A template object outside the scene (like a prefab asset): asleep, never found, kept across loads.</summary>
		public static GameObject Prefab(string name) { return new GameObject(name, true); }

		/// <summary>Destroys every object and forgets scenes, time, input and pending work.</summary>
		public static void Reset()
		{
			foreach (GameObject go in world.ToList()) if (go.transform.parent == null) go.DestroyNow();
			world.Clear(); activating.Clear(); scenes.Clear(); sceneOrder.Clear(); destroys.Clear(); deferred.Clear(); loads.Clear();
			Exceptions.Clear();
			deferDepth = 0; pendingScene = null; fixedAccumulator = 0f; inFrame = inEndOfFrame = false;
			BeforeUpdate = null; Tweens = null;
			Time.Reset();
			Input.Reset();
			SceneManager.Reset();
			InControl.InputManager.Reset();
			PlayerPrefs.Reload();
		}

		public static void SetKey(KeyCode key, bool down) { Input.Set(key, down); }
		public static void SetButton(string name, bool down) { Input.buttons[name] = down; }
		public static void SetAxis(string name, float value) { Input.axes[name] = value; }
		public static void SetMousePosition(Vector3 position) { Input.mousePosition = position; }
		public static void SetMouseButton(int button, bool down) { Input.Set(KeyCode.Mouse0 + button, down); }

		public static void StepSeconds(float seconds) { Step(Mathf.Max(1, Mathf.RoundToInt(seconds / FrameTime))); }

		public static void Step(int frames = 1)
		{
			for (int i = 0; i < frames; i++) Frame();
		}

		static void Frame()
		{
			inFrame = true;
			Time.BeginFrame(FrameTime);
			StartPending();
			fixedAccumulator += Time.deltaTime;
			while (fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				Time.BeginFixed();
				foreach (Behaviour b in Running()) if (b.isActiveAndEnabled) Call(b, "FixedUpdate");
				Physics.Simulate(Time.fixedDeltaTime);
				Time.EndFixed();
			}
			BeforeUpdate?.Invoke();
			StartPending();
			// A script turned off earlier in the same loop is skipped, as in Unity.
			foreach (Behaviour b in Running()) if (b.isActiveAndEnabled) Call(b, "Update");
			foreach (MonoBehaviour mb in Scripts().Where(m => m.go.activeInHierarchy))
				foreach (Coroutine co in mb.routines.ToList()) if (co.Ready()) co.Step();
			RunInvokes();
			Tweens?.Invoke(Time.deltaTime);
			// As in Unity, a script's Start comes before any of its updates: one added since (during Update) waits.
			foreach (Behaviour b in Running()) if (b.isActiveAndEnabled && (b.started || !(b is MonoBehaviour))) Call(b, "LateUpdate");
			inEndOfFrame = true;
			foreach (MonoBehaviour mb in Scripts().Where(m => m.go.activeInHierarchy))
				foreach (Coroutine co in mb.routines.ToList()) if (co.endOfFrame && co.Ready()) co.Step();
			inEndOfFrame = false;
			DestroyDue();
			AdvanceLoads();
			if (pendingScene != null) { string s = pendingScene; pendingScene = null; LoadNow(s); }
			Input.EndFrame();
			PlayerPrefs.Flush();
			inFrame = false;
		}

		static void DestroyDue()
		{
			foreach (var d in destroys.Where(d => d.Value <= Time.time).ToList()) { destroys.Remove(d); if (d.Key) d.Key.DestroyNow(); }
		}

		// Invokes run on while the object is inactive, as in Unity: only CancelInvoke or Destroy stop them.
		static void RunInvokes()
		{
			foreach (MonoBehaviour mb in Scripts())
				foreach (var inv in mb.invokes.ToList())
				{
					if (Time.time < inv.time || !mb || !mb.invokes.Contains(inv)) continue;
					if (inv.repeat > 0f) inv.time += inv.repeat; else mb.invokes.Remove(inv);
					Call(mb, inv.method);
				}
		}

		static void StartPending()
		{
			foreach (Behaviour b in Running().Where(b => !b.started && b is MonoBehaviour))
			{
				if (b.started || !b.isActiveAndEnabled) continue;
				b.started = true;
				Call(b, "Start");
			}
		}

		static IEnumerable<MonoBehaviour> Scripts() { return Live().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList(); }
		static List<Behaviour> Running()
		{
			return Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Behaviour>()).Where(b => b.enabledField && b.awoken).ToList();
		}

		internal static IEnumerable<GameObject> Live() { return world.Where(g => !g.destroyed && !g.transform.root.gameObject.isPrefab).ToList(); }
		internal static void Register(GameObject go) { world.Add(go); }
		internal static void Unregister(GameObject go) { world.Remove(go); }
		internal static void ScheduleDestroy(Object obj, float at) { destroys.Add(new KeyValuePair<Object, float>(obj, at)); }

		internal sealed class Deferral : IDisposable
		{
			public void Dispose()
			{
				if (--deferDepth > 0) return;
				var queue = deferred.ToList();
				deferred.Clear();
				foreach (Behaviour b in queue) Activate(b);
			}
		}
		internal static IDisposable DeferAwake() { deferDepth++; return new Deferral(); }

		internal static void Added(Component c)
		{
			if (!(c is Behaviour b)) return;
			if (deferDepth > 0) deferred.Add(b);
			else Activate(b);
		}

		static void Activate(Behaviour b)
		{
			if (b.awoken || !b || !b.go.activeInHierarchy) return;
			b.awoken = true;
			Call(b, "Awake");
			if (b && b.enabledField && b.go.activeInHierarchy) Call(b, "OnEnable");
		}

		// Objects being activated or deactivated: as in Unity, nothing under them may change parent meanwhile.
		internal static readonly HashSet<GameObject> activating = new HashSet<GameObject>();

		internal static void ChangeActive(GameObject go, bool on)
		{
			activating.Add(go);
			foreach (Behaviour b in go.GetComponentsInChildren<Behaviour>(true).ToList())
			{
				if (!b.go.activeInHierarchy && on) continue;
				if (on)
				{
					if (!b.awoken) { if (deferDepth == 0) Activate(b); }
					else if (b.enabledField) Call(b, "OnEnable");
				}
				else if (b.awoken && b.enabledField && b.go.activeInHierarchy)
				{
					Call(b, "OnDisable");
					if (b is MonoBehaviour mb) mb.StopAllCoroutines();
				}
			}
			activating.Remove(go);
		}

		// Finds the method a message or lifecycle call reaches: any visibility, base classes too.
		internal static MethodInfo FindMessage(Type type, string name, bool hasValue)
		{
			var key = (type, name, hasValue ? 1 : 0);
			if (methods.TryGetValue(key, out MethodInfo found)) return found;
			MethodInfo zero = null, one = null;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethod) continue;
					int n = m.GetParameters().Length;
					if (n == 0 && zero == null) zero = m;
					if (n == 1 && one == null) one = m;
				}
			found = hasValue ? one ?? zero : zero ?? one;
			methods[key] = found;
			return found;
		}

		internal static object ConvertArg(object value, Type type)
		{
			if (value == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
			if (type.IsInstanceOfType(value)) return value;
			if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type)) return Convert.ChangeType(value, type);
			return value;
		}

		internal static void Call(Component c, string method)
		{
			MethodInfo m = FindMessage(c.GetType(), method, false);
			if (m == null || m.GetParameters().Length != 0) return;
			try
			{
				object result = m.Invoke(c, null);
				if (result is System.Collections.IEnumerator e && c is MonoBehaviour mb && c) mb.StartCoroutine(e);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
		}

		internal static void Report(Exception e) { Exceptions.Add(e); }

		// Scenes: a load started inside a frame happens at the frame's end, as in Unity.
		internal static int SceneIndex(string name) { return sceneOrder.IndexOf(name); }
		internal static string SceneName(int index) { return index >= 0 && index < sceneOrder.Count ? sceneOrder[index] : null; }
		internal static bool HasScene(string name)
		{
			if (name != null && scenes.ContainsKey(name)) return true;
			Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
			return false;
		}
		internal static void RequestLoad(string name)
		{
			if (!HasScene(name)) return;
			if (inFrame) pendingScene = name; else LoadNow(name);
		}
		internal static void AddLoad(AsyncOperation op) { loads.Add(op); }
		static void AdvanceLoads()
		{
			foreach (AsyncOperation op in loads.ToList())
			{
				op.progress = Mathf.Min(0.9f, op.progress + 0.3f);
				if (op.progress < 0.9f || !op.allowSceneActivation) continue;
				loads.Remove(op);
				LoadNow(op.scene);
				op.progress = 1f;
				op.isDone = true;
			}
		}

		static void LoadNow(string name)
		{
			foreach (GameObject go in world.ToList())
				if (!go.destroyed && go.transform.parent == null && !go.keep && !go.isPrefab) go.DestroyNow();
			destroys.RemoveAll(d => !d.Key);
			loads.Clear();
			Scene old = SceneManager.GetActiveScene();
			Scene scene = new Scene(name, SceneIndex(name));
			SceneManager.SetActive(scene);
			Time.LevelLoaded();
			using (DeferAwake()) scenes[name]();
			SceneManager.Raise(old, scene);
			// What the new scene's Awake destroyed (a second singleton) is gone before its first frame, as in Unity.
			DestroyDue();
		}
	}
}
