// Stand-in for the Unity engine's Input: keys, buttons, axes and the mouse are state the host sets
// (Host.SetKey and friends); GetKeyDown is true in the frame the key went down.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), before = new HashSet<KeyCode>();
		internal static readonly Dictionary<string, bool> buttons = new Dictionary<string, bool>();
		static readonly Dictionary<string, bool> buttonsBefore = new Dictionary<string, bool>();
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		public static Vector3 mousePosition { get; internal set; }
		public static Vector2 mouseScrollDelta { get { return new Vector2(0f, GetAxis("Mouse ScrollWheel")); } }
		/// <summary>
		/// Always true in this stub; Unity reports whether a mouse is actually attached.
		/// </summary>
		public static bool mousePresent { get { return true; } }

		// The default input manager's buttons: the keys that press them.
		static readonly Dictionary<string, KeyCode[]> buttonKeys = new Dictionary<string, KeyCode[]>
		{
			{ "Submit", new[] { KeyCode.Return, KeyCode.KeypadEnter, KeyCode.Space } },
			{ "Cancel", new[] { KeyCode.Escape } },
			{ "Fire1", new[] { KeyCode.LeftControl, KeyCode.Mouse0 } },
			{ "Fire2", new[] { KeyCode.LeftAlt, KeyCode.Mouse1 } },
			{ "Jump", new[] { KeyCode.Space } },
		};

		internal static void Set(KeyCode key, bool down) { if (down) held.Add(key); else held.Remove(key); }
		internal static void EndFrame()
		{
			before.Clear(); before.UnionWith(held);
			buttonsBefore.Clear(); foreach (var b in buttons) buttonsBefore[b.Key] = b.Value;
		}
		internal static void Reset() { held.Clear(); before.Clear(); buttons.Clear(); buttonsBefore.Clear(); axes.Clear(); mousePosition = Vector3.zero; }

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return held.Contains(key) && !before.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !held.Contains(key) && before.Contains(key); }
		public static bool GetKey(string name) { return GetKey(KeyFromName(name)); }
		public static bool GetKeyDown(string name) { return GetKeyDown(KeyFromName(name)); }
		public static bool GetKeyUp(string name) { return GetKeyUp(KeyFromName(name)); }
		public static bool anyKey { get { return held.Count > 0 || buttons.Values.Any(v => v); } }
		public static bool anyKeyDown { get { return held.Any(k => !before.Contains(k)) || buttons.Any(b => b.Value && !WasButton(b.Key)); } }

		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

		static bool WasButton(string name) { return buttonsBefore.TryGetValue(name, out bool v) && v; }
		static bool IsButton(string name) { return buttons.TryGetValue(name, out bool v) && v; }
		/// <summary>
		/// A button name that is neither in buttonKeys nor set by the host gets an empty key list,
		/// so GetButton and its Down and Up forms return false, where Unity throws an
		/// ArgumentException for a button that is not set up.
		/// </summary>
		static KeyCode[] Keys(string name) { return buttonKeys.TryGetValue(name, out KeyCode[] k) ? k : new KeyCode[0]; }
		public static bool GetButton(string name) { return IsButton(name) || Keys(name).Any(GetKey); }
		public static bool GetButtonDown(string name) { return IsButton(name) && !WasButton(name) || Keys(name).Any(GetKeyDown); }
		public static bool GetButtonUp(string name) { return !IsButton(name) && WasButton(name) || Keys(name).Any(GetKeyUp); }

		// An axis the host set, or else the default input manager's keys for it.
		public static float GetAxis(string name)
		{
			// Values come back unsmoothed, so holding D gives 1 in the very first frame, where
			// Unity's GetAxis eases keyboard axes in and out; an unknown name gives 0 here, while
			// Unity throws an ArgumentException.
			if (axes.TryGetValue(name, out float v)) return v;
			if (name == "Horizontal") return Pair(KeyCode.D, KeyCode.RightArrow) - Pair(KeyCode.A, KeyCode.LeftArrow);
			if (name == "Vertical") return Pair(KeyCode.W, KeyCode.UpArrow) - Pair(KeyCode.S, KeyCode.DownArrow);
			return 0f;
		}
		/// <summary>
		/// Same value as GetAxis here; in Unity only GetAxisRaw skips the smoothing.
		/// </summary>
		public static float GetAxisRaw(string name) { return GetAxis(name); }
		static float Pair(KeyCode a, KeyCode b) { return GetKey(a) || GetKey(b) ? 1f : 0f; }

		static readonly Dictionary<string, KeyCode> named = new Dictionary<string, KeyCode>
		{
			{ "space", KeyCode.Space }, { "return", KeyCode.Return }, { "enter", KeyCode.KeypadEnter }, { "escape", KeyCode.Escape },
			{ "backspace", KeyCode.Backspace }, { "tab", KeyCode.Tab }, { "up", KeyCode.UpArrow }, { "down", KeyCode.DownArrow },
			{ "left", KeyCode.LeftArrow }, { "right", KeyCode.RightArrow }, { "left shift", KeyCode.LeftShift }, { "right shift", KeyCode.RightShift },
			{ "left ctrl", KeyCode.LeftControl }, { "right ctrl", KeyCode.RightControl }, { "left alt", KeyCode.LeftAlt }, { "right alt", KeyCode.RightAlt },
		};
		static KeyCode KeyFromName(string name)
		{
			name = name.ToLowerInvariant();
			if (named.TryGetValue(name, out KeyCode k)) return k;
			if (name.Length == 1 && name[0] >= 'a' && name[0] <= 'z') return KeyCode.A + (name[0] - 'a');
			if (name.Length == 1 && name[0] >= '0' && name[0] <= '9') return KeyCode.Alpha0 + (name[0] - '0');
			if (name.StartsWith("f") && int.TryParse(name.Substring(1), out int f) && f >= 1 && f <= 15) return KeyCode.F1 + (f - 1);
			throw new System.ArgumentException("Input Key named: " + name + " is unknown");
		}
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Ampersand = 38, Quote = 39, LeftParen = 40, RightParen = 41,
		Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
		LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127,
		Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
		KeypadPeriod = 266, KeypadDivide = 267, KeypadMultiply = 268, KeypadMinus = 269, KeypadPlus = 270, KeypadEnter = 271, KeypadEquals = 272,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
		Numlock = 300, CapsLock = 301, ScrollLock = 302, RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
		RightAlt = 307, LeftAlt = 308, RightCommand = 309, LeftCommand = 310, LeftWindows = 311, RightWindows = 312, AltGr = 313,
		Help = 315, Print = 316, SysReq = 317, Break = 318, Menu = 319,
		Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
		JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5, JoystickButton6,
		JoystickButton7, JoystickButton8, JoystickButton9, JoystickButton10, JoystickButton11, JoystickButton12, JoystickButton13,
		JoystickButton14, JoystickButton15, JoystickButton16, JoystickButton17, JoystickButton18, JoystickButton19,
	}
}
