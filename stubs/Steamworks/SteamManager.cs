// Stand-in for Steamworks.NET's SteamManager helper: made on first use, kept across scenes, calls SteamAPI.Init and runs SteamAPI.RunCallbacks each frame; Initialized tells whether Init succeeded.
using UnityEngine;
using Steamworks;

public class SteamManager : MonoBehaviour
{
	private static SteamManager s_instance;
	private bool m_bInitialized;

	private static SteamManager Instance {
		get {
			if (s_instance == null)
				new GameObject("SteamManager").AddComponent<SteamManager>();
			return s_instance;
		}
	}

	public static bool Initialized {
		get { return Instance.m_bInitialized; }
	}

	void Awake()
	{
		if (s_instance != null) {
			Destroy(gameObject);
			return;
		}
		s_instance = this;
		DontDestroyOnLoad(gameObject);
		m_bInitialized = SteamAPI.Init();
		if (!m_bInitialized)
			Debug.LogError("[Steamworks.NET] SteamAPI_Init() failed: Steam is not running.");
	}

	void OnDestroy()
	{
		if (s_instance != this)
			return;
		s_instance = null;
		if (m_bInitialized)
			SteamAPI.Shutdown();
	}

	void Update()
	{
		if (m_bInitialized)
			SteamAPI.RunCallbacks();
	}
}
