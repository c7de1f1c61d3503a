// Stand-in for the Unity engine: Input (keys and axes that the host sets, one-frame presses cleared at the end of each frame; no mouse) and KeyCode.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Quote = 39, Comma = 44, Minus = 45, Period = 46, Slash = 47,
		Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
		Colon = 58, Semicolon = 59, Equals = 61, Question = 63, At = 64,
		A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
		N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
		Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
		F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287, F7 = 288, F8 = 289, F9 = 290, F10 = 291, F11 = 292, F12 = 293,
		RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
		Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
	}

	public static class Input
	{
		static HashSet<KeyCode> down = new HashSet<KeyCode>();
		static HashSet<string> downNames = new HashSet<string>();
		static Dictionary<string, float> axes = new Dictionary<string, float>();

		/// <summary>
		/// GetKey reads the same one-frame set as GetKeyDown, so it answers as GetKeyDown does,
		/// whereas Unity's GetKey stays true on every frame a key is held.
		/// </summary>
		public static bool GetKey(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKey(string name) { return downNames.Contains(name); }
		public static bool GetKeyDown(string name) { return downNames.Contains(name); }
		/// <summary>
		/// Always false here, whereas Unity reports whether the button is held.
		/// </summary>
		public static bool GetMouseButton(int button) { return false; }
		public static bool anyKeyDown { get { return downNames.Count > 0; } }

		/// <summary>
		/// An unknown axis gives 0 here, whereas Unity throws for an axis not set up.
		/// </summary>
		public static float GetAxis(string axisName)
		{
			float v;
			return axes.TryGetValue(axisName, out v) ? v : 0f;
		}

		// ---- host side (not Unity API) ----
		// The key is down during the next frame only.
		public static void PressKey(KeyCode k)
		{
			down.Add(k);
			downNames.Add(KeyName(k));
		}

		// The keys of the text's characters are down during the next frame.
		public static void TypeText(string s)
		{
			foreach (char ch in s)
			{
				char c = ch == '\n' ? '\r' : char.ToLowerInvariant(ch);
				if (Enum.IsDefined(typeof(KeyCode), (int)c)) PressKey((KeyCode)c);
				downNames.Add(c.ToString());
			}
		}

		public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

		// Unity's names of the keys, as Input.GetKey(string) takes them.
		static string KeyName(KeyCode k)
		{
			if (k > KeyCode.Space && k <= KeyCode.Z) return ((char)k).ToString();
			switch (k)
			{
				case KeyCode.UpArrow: return "up";
				case KeyCode.DownArrow: return "down";
				case KeyCode.LeftArrow: return "left";
				case KeyCode.RightArrow: return "right";
				case KeyCode.LeftShift: return "left shift";
				case KeyCode.RightShift: return "right shift";
				case KeyCode.LeftControl: return "left ctrl";
				case KeyCode.RightControl: return "right ctrl";
				case KeyCode.LeftAlt: return "left alt";
				case KeyCode.RightAlt: return "right alt";
				case KeyCode.PageUp: return "page up";
				case KeyCode.PageDown: return "page down";
			}
			return k.ToString().ToLowerInvariant();
		}

		internal static void EndFrame()
		{
			down.Clear();
			downNames.Clear();
		}

		internal static void Reset()
		{
			EndFrame();
			axes.Clear();
		}
	}
}
