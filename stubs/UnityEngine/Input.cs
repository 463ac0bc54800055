// Stand-in for Unity's Input, KeyCode, Screen and Cursor (engine: not rebuilt; the host sets key, mouse and screen state).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Quote = 39, Comma = 44, Minus = 45, Period = 46, Slash = 47,
		Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
		Semicolon = 59, Equals = 61, LeftBracket = 91, Backslash = 92, RightBracket = 93, BackQuote = 96,
		A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
		N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
		Delete = 127,
		Keypad0 = 256, Keypad1 = 257, Keypad2 = 258, Keypad3 = 259, Keypad4 = 260, Keypad5 = 261, Keypad6 = 262, Keypad7 = 263, Keypad8 = 264, Keypad9 = 265,
		KeypadEnter = 271,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
		F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287, F7 = 288, F8 = 289, F9 = 290, F10 = 291, F11 = 292, F12 = 293,
		RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
		LeftCommand = 310, RightCommand = 309,
		Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		static HashSet<KeyCode> pressed = new HashSet<KeyCode>();
		static HashSet<KeyCode> down = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get; private set; }

		// --- set by the host: a press shows in GetKeyDown on the next frame ---
		public static void SetKey(KeyCode key, bool isDown)
		{
			if (isDown && held.Add(key)) pressed.Add(key);
			if (!isDown) held.Remove(key);
		}

		public static void SetMousePosition(Vector3 position) => mousePosition = position;

		internal static void NextFrame()
		{
			down = pressed;
			pressed = new HashSet<KeyCode>();
		}

		internal static void Reset()
		{
			held.Clear();
			pressed.Clear(); down.Clear();
			mousePosition = Vector3.zero;
		}

		public static bool GetKey(KeyCode key) => held.Contains(key);
		public static bool GetKeyDown(KeyCode key) => down.Contains(key);
		/// <summary>
		/// Unity names the arrow keys "up", "down", "left" and "right" and the keypad keys "[1]"
		/// and so on. Those are not KeyCode names, so they throw here.
		/// </summary>
		public static bool GetKeyDown(string name) => GetKeyDown(KeyNamed(name));

		// Unity's key names are the KeyCode names in lower case ("escape", "left shift").
		static KeyCode KeyNamed(string name) => Enum.TryParse(name.Replace(" ", ""), true, out KeyCode k) ? k
			: throw new ArgumentException("Input Key named: " + name + " is unknown");
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		static int w, h;

		// UNITY_SCREEN gives the size as WIDTHxHEIGHT (default 1920x1080).
		static void Load()
		{
			if (w > 0) return;
			string[] parts = (Environment.GetEnvironmentVariable("UNITY_SCREEN") ?? "1920x1080").Split('x');
			if (parts.Length != 2 || !int.TryParse(parts[0], out w) || !int.TryParse(parts[1], out h)) { w = 1920; h = 1080; }
		}

		public static int width { get { Load(); return w; } }
		public static int height { get { Load(); return h; } }
		public static void SetSize(int width, int height) { w = width; h = height; }
		internal static void Reset() { w = h = 0; fullScreen = false; sleepTimeout = SleepTimeout.SystemSetting; }
		public static bool fullScreen { get; set; }
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			// The size changes at once here; Unity applies a resolution switch only when the
			// current frame ends.
			SetSize(width, height);
			fullScreen = fullscreen;
		}
	}

	public enum CursorMode { Auto = 0 }

	public static class Cursor
	{
		public static bool visible { get; set; } = true;

		internal static void Reset() { visible = true; }

		/// <summary>
		/// The texture is ignored here; Unity replaces the cursor image with it.
		/// </summary>
		public static void SetCursor(Texture2D tex, Vector2 hotspot, CursorMode cursorMode)
		{
		}
	}
}
