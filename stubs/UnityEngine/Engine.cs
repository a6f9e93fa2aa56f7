// Stand-in for the Unity engine (not Unity itself): value types and the static services (time,
// input, application, prefs, random, maths, log), with only the members that src/ and player/ call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	[Serializable]
	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public Vector3(float x, float y) : this(x, y, 0f) { }

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }

		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
		public float sqrMagnitude { get { return x * x + y * y + z * z; } }
		public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return a * d; }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
		public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < 1e-10f; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
		public override bool Equals(object o) { return o is Vector3 v && this == v; }
		public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() << 2 ^ z.GetHashCode() >> 2; }
		public override string ToString() { return "(" + x.ToString("F1") + ", " + y.ToString("F1") + ", " + z.ToString("F1") + ")"; }

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { t = Mathf.Clamp01(t); return a + (b - a) * t; }
		public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
	}

	/// <summary>Rotation kept as Euler angles; the stand-in never turns positions by it.</summary>
	[Serializable]
	public struct Quaternion
	{
		Vector3 euler;
		public static Quaternion identity { get { return new Quaternion(); } }
		public static Quaternion Euler(Vector3 e) { return new Quaternion { euler = e }; }
		public Vector3 eulerAngles { get { return euler; } }
		/// <summary>
		/// Unity composes the two rotations; this stub only adds their Euler angles, which matches
		/// Unity just when both turn about the same single axis.
		/// </summary>
		public static Quaternion operator *(Quaternion a, Quaternion b) { return Euler(a.euler + b.euler); }
		/// <summary>
		/// Unity turns the vector by the rotation; this stub gives it back unchanged, so a rotation
		/// never moves a position or a direction.
		/// </summary>
		public static Vector3 operator *(Quaternion q, Vector3 v) { return v; }
	}

	[Serializable]
	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public Color(float r, float g, float b) : this(r, g, b, 1f) { }

		public static Color black { get { return new Color(0, 0, 0, 1); } }
		public static Color white { get { return new Color(1, 1, 1, 1); } }
		public static Color red { get { return new Color(1, 0, 0, 1); } }
		public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f, 1); } }
		public static Color yellow { get { return new Color(1, 0.92f, 0.016f, 1); } }

		public static Color operator +(Color x, Color y) { return new Color(x.r + y.r, x.g + y.g, x.b + y.b, x.a + y.a); }
		public static Color operator -(Color x, Color y) { return new Color(x.r - y.r, x.g - y.g, x.b - y.b, x.a - y.a); }
		public static Color operator *(Color x, float d) { return new Color(x.r * d, x.g * d, x.b * d, x.a * d); }
		public static Color operator *(float d, Color x) { return x * d; }
		public static Color operator *(Color x, Color y) { return new Color(x.r * y.r, x.g * y.g, x.b * y.b, x.a * y.a); }
		public static Color operator /(Color x, float d) { return new Color(x.r / d, x.g / d, x.b / d, x.a / d); }
		/// <summary>
		/// Unity compares colours with a small tolerance; this stub needs every channel to match
		/// exactly.
		/// </summary>
		public static bool operator ==(Color x, Color y) { return x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a; }
		public static bool operator !=(Color x, Color y) { return !(x == y); }
		public override bool Equals(object o) { return o is Color c && this == c; }
		public override int GetHashCode() { return r.GetHashCode() ^ g.GetHashCode() ^ b.GetHashCode() ^ a.GetHashCode(); }
		public static Color Lerp(Color x, Color y, float t) { t = Mathf.Clamp01(t); return x + (y - x) * t; }
	}

	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, OSXWebPlayer, OSXDashboardPlayer, WindowsWebPlayer, WindowsEditor, LinuxPlayer }

	public enum KeyCode
	{
		None, Backspace, Delete, Tab, Return, Escape, Space,
		UpArrow, DownArrow, RightArrow, LeftArrow,
		Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		Keypad0, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		RightShift, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt, RightCommand, LeftCommand
	}

	public enum QualityLevel { Fastest, Fast, Simple, Good, Beautiful, Fantastic }
	public enum PlayMode { StopSameLayer, StopAll }
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	public static class Time
	{
		internal static float now, delta, unscaledDelta;
		public static float time { get { return now; } }
		public static float deltaTime { get { return delta; } }
		public static float unscaledDeltaTime { get { return unscaledDelta; } }
		public static float timeScale = 1f;
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1024 by 768 here, whereas Unity reports the real screen or window size;
		/// fullScreen below is a plain field that changes nothing.
		/// </summary>
		public static int width { get { return 1024; } }
		public static int height { get { return 768; } }
		public static bool fullScreen;
	}

	public static class Input
	{
		internal static readonly HashSet<string> held = new HashSet<string>(), pressed = new HashSet<string>();
		internal static readonly bool[] mouseHeld = new bool[7], mousePressed = new bool[7];
		internal static string typed = "";

		public static Vector3 mousePosition;
		public static string inputString { get { return typed; } }
		public static bool anyKey { get { return held.Count > 0 || mouseHeld.Any(b => b); } }
		public static bool anyKeyDown { get { return pressed.Count > 0 || mousePressed.Any(b => b); } }

		public static bool GetKey(string name) { return held.Contains(name); }
		public static bool GetKeyDown(string name) { return pressed.Contains(name); }
		public static bool GetKey(KeyCode key) { return GetKey(KeyName(key)); }
		public static bool GetKeyDown(KeyCode key) { return GetKeyDown(KeyName(key)); }
		public static bool GetMouseButton(int button) { return mouseHeld[button]; }
		public static bool GetMouseButtonDown(int button) { return mousePressed[button]; }

		public static void ResetInputAxes()
		{
			held.Clear();
			pressed.Clear();
			Array.Clear(mouseHeld);
			Array.Clear(mousePressed);
		}

		/// <summary>Unity's name of a key code, as GetKey(string) takes it.</summary>
		internal static string KeyName(KeyCode key)
		{
			string s = key.ToString();
			if (key >= KeyCode.A && key <= KeyCode.Z) return s.ToLowerInvariant();
			if (key >= KeyCode.Alpha0 && key <= KeyCode.Alpha9) return s.Substring(5);
			if (key >= KeyCode.Keypad0 && key <= KeyCode.Keypad9) return "[" + s.Substring(6) + "]";
			if (s.EndsWith("Arrow")) return s.Substring(0, s.Length - 5).ToLowerInvariant();
			foreach (string side in new[] { "Left", "Right" })
				if (s.StartsWith(side))
					return side.ToLowerInvariant() + " " + s.Substring(side.Length).ToLowerInvariant().Replace("control", "ctrl").Replace("command", "cmd");
			return s.ToLowerInvariant();
		}
	}

	public static class Application
	{
		internal static string pendingLevel;
		internal static string currentLevel = "";

		public static string dataPath { get { return Host.DataPath; } }
		public static RuntimePlatform platform { get { return Host.Platform; } }
		/// <summary>
		/// Always false in this stub; Unity gives true when running inside the editor.
		/// </summary>
		public static bool isEditor { get { return false; } }
		public static string loadedLevelName { get { return currentLevel; } }
		public static void LoadLevel(string name) { pendingLevel = name; }
		/// <summary>
		/// Unity ends the player; this stub only raises a flag for the host to act on, so the
		/// calling code and later frames keep running until the host checks it.
		/// </summary>
		public static void Quit() { Host.QuitRequested = true; }
	}

	public static class Debug
	{
		public static void Log(object message) { Host.Log(message == null ? "Null" : message.ToString()); }
		/// <summary>
		/// Written exactly like Log, with no separate error level, unlike Unity's console.
		/// </summary>
		public static void LogError(object message) { Log(message); }
		public static void LogException(Exception e) { Host.Log(e.ToString()); }
	}

	/// <summary>Preferences kept in memory and written through to the file that the host names.</summary>
	public static class PlayerPrefs
	{
		internal static Dictionary<string, object> values = new Dictionary<string, object>();

		static T Get<T>(string key, T defaultValue) { return values.TryGetValue(key, out object v) && v is T t ? t : defaultValue; }
		/// <summary>
		/// Each set rewrites the whole prefs file at once, whereas Unity writes prefs to disk on
		/// quit or on PlayerPrefs.Save.
		/// </summary>
		static void Set(string key, object value) { values[key] = value; Host.SavePrefs(); }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
		public static void SetString(string key, string value) { Set(key, value); }
	}

	public static class Random
	{
		/// <summary>
		/// Seeded with 0, and reseeded by Host.Seed, so every run gives the same sequence; Unity
		/// starts from a different seed each time.
		/// </summary>
		internal static System.Random generator = new System.Random(0);
		public static float value { get { return (float)generator.NextDouble(); } }
		public static int Range(int min, int max) { return max <= min ? min : generator.Next(min, max); }
		/// <summary>
		/// NextDouble never reaches 1, so max itself never comes out, though Unity's float Range
		/// can return max.
		/// </summary>
		public static float Range(float min, float max) { return min + (max - min) * value; }
		public static Vector3 onUnitSphere
		{
			get
			{
				Vector3 v;
				do { v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); } while (v.magnitude < 1e-3f || v.magnitude > 1f);
				return v.normalized;
			}
		}
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Rad2Deg = 180f / PI;

		public static float Abs(float f) { return Math.Abs(f); }
		public static int Abs(int i) { return Math.Abs(i); }
		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Atan(float f) { return (float)Math.Atan(f); }
		public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
		public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
		public static float Min(float a, float b) { return a < b ? a : b; }
		public static int Min(int a, int b) { return a < b ? a : b; }
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static int Max(int a, int b) { return a > b ? a : b; }
		public static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }
		public static int Clamp(int v, int min, int max) { return v < min ? min : v > max ? max : v; }
		public static float Clamp01(float v) { return Clamp(v, 0f, 1f); }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
		public static float Repeat(float t, float length) { return t - (float)Math.Floor(t / length) * length; }
		public static float SmoothStep(float from, float to, float t) { t = Clamp01(t); t = -2f * t * t * t + 3f * t * t; return to * t + from * (1f - t); }
		public static int RoundToInt(float f) { return (int)Math.Round(f); }
	}
}
