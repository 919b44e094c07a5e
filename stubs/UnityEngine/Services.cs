// Stand-in for the Unity engine (version 3 API): Time, Input, Screen, QualitySettings, Physics, Application, Debug, Gizmos.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Time, input, screen and settings hold plain values that tests set and Runtime advances, with
	/// no device or clock behind them.
	/// </summary>
	public static class Time
	{
		public static float time { get { return (float)(Runtime.s_inFixed ? Runtime.s_fixedTime : Runtime.s_time); } }
		public static float deltaTime { get { return Runtime.s_inFixed ? fixedDeltaTime : Runtime.s_deltaTime; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;
		/// <summary>
		/// Sums the dt passed to frames, unlike Unity, which reads a real clock.
		/// </summary>
		public static float realtimeSinceStartup { get { return (float)Runtime.s_realTime; } }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public struct Touch
	{
		public Touch(TouchPhase phase, Vector2 position) { this.phase = phase; this.position = position; }
		public Vector2 position { get; private set; }
		public TouchPhase phase { get; private set; }
	}

	public static class Input
	{
		static readonly Dictionary<string, float> s_axes = new Dictionary<string, float>();
		static HashSet<string> s_held = new HashSet<string>(), s_prevHeld = new HashSet<string>(), s_pressed = new HashSet<string>(), s_prevPressed = new HashSet<string>();
		static Touch[] s_touches = new Touch[0];
		static string s_inputString = "";
		static Vector3 s_mouse;

		internal static void Reset()
		{
			s_axes.Clear(); s_held.Clear(); s_prevHeld.Clear(); s_pressed.Clear(); s_prevPressed.Clear();
			s_touches = new Touch[0]; s_inputString = ""; s_mouse = Vector3.zero;
		}
		internal static void EndFrame()
		{
			s_prevHeld = new HashSet<string>(s_held);
			s_prevPressed = s_pressed; s_pressed = new HashSet<string>();
			s_touches = new Touch[0]; s_inputString = "";
		}
		static bool Held(string k) { return s_held.Contains(k) || s_pressed.Contains(k); }
		static bool Down(string k) { return s_pressed.Contains(k) || (s_held.Contains(k) && !s_prevHeld.Contains(k)); }
		static void Set(string k, bool down) { if (down) s_held.Add(k); else s_held.Remove(k); }

		public static void SetAxis(string name, float value) { s_axes[name] = value; }
		public static void PressButton(string name) { s_pressed.Add("b:" + name); }
		public static void SetMouseButton(int button, bool down) { Set("m:" + button, down); }
		public static void SetMousePosition(Vector3 position) { s_mouse = position; }
		public static void SetTouches(params Touch[] touches) { s_touches = touches; }
		public static void SetInputString(string s) { s_inputString = s; }

		/// <summary>
		/// An axis never set gives 0 here, unlike Unity, which throws for an axis not set up.
		/// </summary>
		public static float GetAxis(string axisName) { float v; return s_axes.TryGetValue(axisName, out v) ? v : 0f; }
		public static bool GetButtonDown(string buttonName) { return Down("b:" + buttonName); }
		public static bool GetMouseButton(int button) { return Held("m:" + button); }
		public static bool GetMouseButtonDown(int button) { return Down("m:" + button); }
		public static Vector3 mousePosition { get { return s_mouse; } }
		public static int touchCount { get { return s_touches.Length; } }
		public static Touch GetTouch(int index) { return s_touches[index]; }
		public static string inputString { get { return s_inputString; } }
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1024;
		public static int height { get; private set; } = 768;
		public static bool showCursor { get; set; } = true;
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; }
		internal static void Reset() { SetResolution(1024, 768, false); showCursor = true; }
	}

	public static class QualitySettings
	{
		static int s_level = 3;
		public static int vSyncCount { get; set; } = 1;
		public static int GetQualityLevel() { return s_level; }
		public static void SetQualityLevel(int index) { s_level = index; }
		internal static void Reset() { s_level = 3; vSyncCount = 1; }
	}

	public static class Physics
	{
		public static int solverIterationCount { get; set; } = 6;
		internal static void Reset() { solverIterationCount = 6; }
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5, WiiPlayer = 6,
		WindowsEditor = 7, IPhonePlayer = 8, XBOX360 = 10, PS3 = 9, Android = 11, NaCl = 12, LinuxPlayer = 13, FlashPlayer = 15
	}
	public static class Application
	{
		public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.WindowsPlayer;
		public static string loadedLevelName { get; internal set; } = "";
		public static int loadedLevel { get; internal set; }
		public static bool isEditor { get { return false; } }
		public static int targetFrameRate { get; set; } = -1;
		/// <summary>
		/// A new temporary folder here, made on first use and removed by EngineHost.Reset, unlike
		/// Unity's fixed per-application folder.
		/// </summary>
		public static string persistentDataPath { get { return EngineHost.PersistentDataPath; } }
		public static void LoadLevel(string name) { Runtime.s_pendingLevel = name; }
		public static void Quit() { EngineHost.QuitRequested = true; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		/// <summary>
		/// Empty in this stub, unlike Unity, which draws in the Scene view.
		/// </summary>
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}
}
