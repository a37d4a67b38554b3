// Stand-in for the Unity engine's Screen, Resolution, QualitySettings and Cursor: the display offers a
// fixed list of resolutions; the chosen size, fullscreen mode and quality level are kept in PlayerPrefs
// under the player's own keys, as Unity's standalone player does, so they outlive a run.
namespace UnityEngine
{
	public struct Resolution
	{
		public int width, height, refreshRate;
		public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
	}

	public static class Screen
	{
		const string WidthKey = "Screenmanager Resolution Width", HeightKey = "Screenmanager Resolution Height", ModeKey = "Screenmanager Fullscreen mode";
		const int FullScreenWindow = 1, Windowed = 3;
		static readonly Resolution[] list =
		{
			new Resolution { width = 1024, height = 768, refreshRate = 60 },
			new Resolution { width = 1280, height = 720, refreshRate = 60 },
			new Resolution { width = 1366, height = 768, refreshRate = 60 },
			new Resolution { width = 1600, height = 900, refreshRate = 60 },
			new Resolution { width = 1920, height = 1080, refreshRate = 60 },
		};

		/// <summary>The display's resolutions, smallest first (a copy, as in Unity).</summary>
		public static Resolution[] resolutions { get { return (Resolution[])list.Clone(); } }
		/// <summary>The desktop's resolution: the largest.</summary>
		public static Resolution currentResolution { get { return list[list.Length - 1]; } }

		public static int width { get { return PlayerPrefs.GetInt(WidthKey, currentResolution.width); } }
		public static int height { get { return PlayerPrefs.GetInt(HeightKey, currentResolution.height); } }
		public static bool fullScreen
		{
			get { return PlayerPrefs.GetInt(ModeKey, FullScreenWindow) != Windowed; }
			set { PlayerPrefs.SetInt(ModeKey, value ? FullScreenWindow : Windowed); }
		}

		public static void SetResolution(int w, int h, bool fullscreen)
		{
			PlayerPrefs.SetInt(WidthKey, w);
			PlayerPrefs.SetInt(HeightKey, h);
			fullScreen = fullscreen;
		}
	}

	public static class QualitySettings
	{
		const string LevelKey = "UnityGraphicsQuality";
		public static readonly string[] names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };

		public static int GetQualityLevel() { return Mathf.Clamp(PlayerPrefs.GetInt(LevelKey, names.Length - 1), 0, names.Length - 1); }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { PlayerPrefs.SetInt(LevelKey, Mathf.Clamp(index, 0, names.Length - 1)); }
	}

	public enum CursorMode { Auto = 0, ForceSoftware = 1 }

	public static class Cursor
	{
		public static bool visible = true;
		internal static Texture2D texture;

		public static void SetCursor(Texture2D tex, Vector2 hotspot, CursorMode cursorMode) { texture = tex; }
	}
}
