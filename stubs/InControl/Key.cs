// Replacement for InControl's Key: the keyboard keys a binding can name, read through UnityEngine.Input.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace InControl
{
	public enum Key
	{
		None,
		Shift, Alt, Control,
		Escape, Space, Return, Tab, Backspace,
		UpArrow, DownArrow, LeftArrow, RightArrow,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		/// <summary>
		/// Only these keys can be bound here. InControl's Key also names function, keypad and
		/// punctuation keys.
		/// </summary>
		Key0, Key1, Key2, Key3, Key4, Key5, Key6, Key7, Key8, Key9
	}

	internal static class KeyInfo
	{
		static readonly Dictionary<Key, KeyCode[]> codes = new Dictionary<Key, KeyCode[]>();

		// Modifier keys stand for both their left and right keys.
		internal static KeyCode[] Codes( Key key )
		{
			KeyCode[] result;
			if (codes.TryGetValue( key, out result )) return result;

			string[] names;
			switch (key)
			{
				case Key.None: names = new string[0]; break;
				case Key.Shift: names = new[] { "LeftShift", "RightShift" }; break;
				case Key.Alt: names = new[] { "LeftAlt", "RightAlt" }; break;
				case Key.Control: names = new[] { "LeftControl", "RightControl" }; break;
				default:
					names = new[] { key >= Key.Key0 ? "Alpha" + (key - Key.Key0) : key.ToString() };
					break;
			}
			var list = new List<KeyCode>();
			foreach (string name in names)
			{
				KeyCode code;
				if (Enum.TryParse( name, out code )) list.Add( code );
			}
			result = list.ToArray();
			codes[key] = result;
			return result;
		}

		internal static bool IsDown( Key key )
		{
			foreach (KeyCode code in Codes( key ))
			{
				if (Input.GetKey( code )) return true;
			}
			return false;
		}

		internal static bool WentDown( Key key )
		{
			foreach (KeyCode code in Codes( key ))
			{
				if (Input.GetKeyDown( code )) return true;
			}
			return false;
		}

		internal static string Name( Key key )
		{
			return key >= Key.Key0 ? (key - Key.Key0).ToString() : key.ToString();
		}
	}
}
