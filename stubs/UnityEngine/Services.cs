// Stand-in for the Unity engine (version 3 API): Time, Input, Screen, QualitySettings, Physics, Application, Debug, Gizmos, PlayerPrefs.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get { return (float)(Runtime.s_inFixed ? Runtime.s_fixedTime : Runtime.s_time); } }
		public static float deltaTime { get { return Runtime.s_inFixed ? fixedDeltaTime : Runtime.s_deltaTime; } }
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static float fixedTime { get { return (float)Runtime.s_fixedTime; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float maximumDeltaTime { get; set; } = 0.3333333f;
		public static float timeScale { get; set; } = 1f;
		public static float realtimeSinceStartup { get { return (float)Runtime.s_realTime; } }
		public static float timeSinceLevelLoad { get { return (float)(Runtime.s_time - Runtime.s_levelLoadTime); } }
		public static int frameCount { get { return Runtime.s_frame; } }
		public static int captureFramerate { get; set; }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public struct Touch
	{
		public Touch(TouchPhase phase, Vector2 position) : this(phase, position, Vector2.zero, 0) { }
		public Touch(TouchPhase phase, Vector2 position, Vector2 deltaPosition, int fingerId)
		{
			this.phase = phase; this.position = position; this.deltaPosition = deltaPosition; this.fingerId = fingerId; deltaTime = 0f; tapCount = 1;
		}
		public int fingerId { get; private set; }
		public Vector2 position { get; private set; }
		public Vector2 deltaPosition { get; private set; }
		public float deltaTime { get; private set; }
		public int tapCount { get; private set; }
		public TouchPhase phase { get; private set; }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		Menu = 319, Mouse0 = 323, Mouse1, Mouse2
	}

	public static class Input
	{
		static readonly Dictionary<string, float> s_axes = new Dictionary<string, float>();
		static HashSet<string> s_held = new HashSet<string>(), s_prevHeld = new HashSet<string>(), s_pressed = new HashSet<string>(), s_prevPressed = new HashSet<string>();
		static Touch[] s_touches = new Touch[0];
		static string s_inputString = "";
		static Vector3 s_mouse, s_accel;

		internal static void Reset()
		{
			s_axes.Clear(); s_held.Clear(); s_prevHeld.Clear(); s_pressed.Clear(); s_prevPressed.Clear();
			s_touches = new Touch[0]; s_inputString = ""; s_mouse = s_accel = Vector3.zero; multiTouchEnabled = false;
		}
		internal static void EndFrame()
		{
			s_prevHeld = new HashSet<string>(s_held);
			s_prevPressed = s_pressed; s_pressed = new HashSet<string>();
			s_touches = new Touch[0]; s_inputString = "";
		}
		static bool Held(string k) { return s_held.Contains(k) || s_pressed.Contains(k); }
		static bool Down(string k) { return s_pressed.Contains(k) || (s_held.Contains(k) && !s_prevHeld.Contains(k)); }
		static bool Up(string k) { return (!s_held.Contains(k) && s_prevHeld.Contains(k)) || (s_prevPressed.Contains(k) && !Held(k)); }
		static void Set(string k, bool down) { if (down) s_held.Add(k); else s_held.Remove(k); }

		public static void SetAxis(string name, float value) { s_axes[name] = value; }
		public static void PressButton(string name) { s_pressed.Add("b:" + name); }
		public static void SetButton(string name, bool down) { Set("b:" + name, down); }
		public static void PressKey(KeyCode key) { s_pressed.Add("k:" + key); }
		public static void SetKey(KeyCode key, bool down) { Set("k:" + key, down); }
		public static void SetMouseButton(int button, bool down) { Set("m:" + button, down); }
		public static void SetMousePosition(Vector3 position) { s_mouse = position; }
		public static void SetTouches(params Touch[] touches) { s_touches = touches; }
		public static void SetInputString(string s) { s_inputString = s; }
		public static void SetAcceleration(Vector3 a) { s_accel = a; }

		public static float GetAxis(string axisName) { float v; return s_axes.TryGetValue(axisName, out v) ? v : 0f; }
		public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }
		public static bool GetButton(string buttonName) { return Held("b:" + buttonName); }
		public static bool GetButtonDown(string buttonName) { return Down("b:" + buttonName); }
		public static bool GetButtonUp(string buttonName) { return Up("b:" + buttonName); }
		public static bool GetKey(KeyCode key) { return Held("k:" + key); }
		public static bool GetKeyDown(KeyCode key) { return Down("k:" + key); }
		public static bool GetKeyUp(KeyCode key) { return Up("k:" + key); }
		static KeyCode Key(string name)
		{
			switch (name.ToLowerInvariant())
			{
				case "up": return KeyCode.UpArrow;
				case "down": return KeyCode.DownArrow;
				case "left": return KeyCode.LeftArrow;
				case "right": return KeyCode.RightArrow;
				case "enter": return KeyCode.Return;
			}
			if (name.Length == 1 && char.IsDigit(name[0])) return KeyCode.Alpha0 + (name[0] - '0');
			KeyCode k;
			return Enum.TryParse(name.Replace(" ", ""), true, out k) ? k : KeyCode.None;
		}
		public static bool GetKey(string name) { return GetKey(Key(name)); }
		public static bool GetKeyDown(string name) { return GetKeyDown(Key(name)); }
		public static bool GetKeyUp(string name) { return GetKeyUp(Key(name)); }
		public static bool GetMouseButton(int button) { return Held("m:" + button); }
		public static bool GetMouseButtonDown(int button) { return Down("m:" + button); }
		public static bool GetMouseButtonUp(int button) { return Up("m:" + button); }
		public static Vector3 mousePosition { get { return s_mouse; } }
		public static Vector3 acceleration { get { return s_accel; } }
		public static int touchCount { get { return s_touches.Length; } }
		public static Touch[] touches { get { return (Touch[])s_touches.Clone(); } }
		public static Touch GetTouch(int index) { return s_touches[index]; }
		public static string inputString { get { return s_inputString; } }
		public static bool anyKey { get { return s_held.Count > 0 || s_pressed.Count > 0; } }
		public static bool anyKeyDown { get { return s_pressed.Count > 0 || s_held.Any(k => !s_prevHeld.Contains(k)); } }
		public static bool multiTouchEnabled { get; set; }
		public static void ResetInputAxes() { s_axes.Clear(); }
	}

	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = 3 }
	public struct Resolution { public int width, height, refreshRate; }
	public static class Screen
	{
		public static int width { get; private set; } = 1024;
		public static int height { get; private set; } = 768;
		public static bool fullScreen { get; set; }
		public static bool showCursor { get; set; } = true;
		public static bool lockCursor { get; set; }
		public static float dpi { get; set; }
		public static int sleepTimeout { get; set; }
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
		public static void SetResolution(int w, int h, bool full, int preferredRefreshRate) { SetResolution(w, h, full); }
		internal static void Reset() { SetResolution(1024, 768, false); showCursor = true; lockCursor = false; orientation = ScreenOrientation.LandscapeLeft; }
	}

	public static class QualitySettings
	{
		static int s_level = 3;
		public static int vSyncCount { get; set; } = 1;
		public static int antiAliasing { get; set; }
		public static int pixelLightCount { get; set; } = 2;
		public static string[] names { get { return new[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" }; } }
		public static int GetQualityLevel() { return s_level; }
		public static void SetQualityLevel(int index) { s_level = index; }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { s_level = index; }
		public static void IncreaseLevel() { if (s_level < 5) s_level++; }
		public static void DecreaseLevel() { if (s_level > 0) s_level--; }
		internal static void Reset() { s_level = 3; vSyncCount = 1; }
	}

	public static class Physics
	{
		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
		public static int solverIterationCount { get; set; } = 6;
		public static float bounceThreshold { get; set; } = 2f;
		public static float sleepVelocity { get; set; } = 0.15f;
		public static float sleepAngularVelocity { get; set; } = 0.14f;
		public static float maxAngularVelocity { get; set; } = 7f;
		public static float minPenetrationForPenalty { get; set; } = 0.05f;
		public const int kDefaultRaycastLayers = -5, kAllLayers = -1, kIgnoreRaycastLayer = 4;
		public static bool Raycast(Vector3 origin, Vector3 direction, float distance = Mathf.Infinity, int layerMask = kDefaultRaycastLayers) { return false; }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = kDefaultRaycastLayers) { hitInfo = new RaycastHit(); return false; }
		public static bool Raycast(Ray ray, float distance = Mathf.Infinity, int layerMask = kDefaultRaycastLayers) { return false; }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = kDefaultRaycastLayers) { hitInfo = new RaycastHit(); return false; }
		public static RaycastHit[] RaycastAll(Ray ray, float distance = Mathf.Infinity, int layerMask = kDefaultRaycastLayers) { return new RaycastHit[0]; }
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance = Mathf.Infinity, int layerMask = kDefaultRaycastLayers) { return new RaycastHit[0]; }
		public static bool Linecast(Vector3 start, Vector3 end, int layerMask = kDefaultRaycastLayers) { return false; }
		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = kDefaultRaycastLayers) { hitInfo = new RaycastHit(); return false; }
		public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = kDefaultRaycastLayers) { hitInfo = new RaycastHit(); return false; }
		public static bool CheckSphere(Vector3 position, float radius, int layerMask = kDefaultRaycastLayers) { return false; }
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = kAllLayers) { return new Collider[0]; }
		public static void IgnoreCollision(Collider a, Collider b, bool ignore = true) { }
		public static void IgnoreLayerCollision(int a, int b, bool ignore = true) { }
		internal static void Reset() { gravity = new Vector3(0f, -9.81f, 0f); solverIterationCount = 6; }
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5, WiiPlayer = 6,
		WindowsEditor = 7, IPhonePlayer = 8, XBOX360 = 10, PS3 = 9, Android = 11, NaCl = 12, LinuxPlayer = 13, FlashPlayer = 15
	}
	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German,
		Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian,
		SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, Unknown, Hungarian = Hugarian
	}
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.WindowsPlayer;
		public static SystemLanguage systemLanguage { get { return EngineHost.SystemLanguage; } }
		public static string loadedLevelName { get; internal set; } = "";
		public static int loadedLevel { get; internal set; }
		public static int levelCount { get { return Runtime.s_scenes.Count; } }
		public static bool isLoadingLevel { get { return Runtime.s_pendingLevel != null; } }
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static bool isWebPlayer { get { return platform == RuntimePlatform.OSXWebPlayer || platform == RuntimePlatform.WindowsWebPlayer; } }
		public static bool runInBackground { get; set; }
		public static int targetFrameRate { get; set; } = -1;
		public static string unityVersion { get { return "3.5.7f6"; } }
		public static string persistentDataPath { get { return EngineHost.PersistentDataPath; } }
		public static string temporaryCachePath { get { return EngineHost.PersistentDataPath; } }
		public static string dataPath { get { return AppContext.BaseDirectory; } }
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static void LoadLevel(string name) { Runtime.s_pendingLevel = name; }
		public static void LoadLevel(int index) { LoadLevel(index >= 0 && index < Runtime.s_scenes.Count ? Runtime.s_scenes.Keys.ElementAt(index) : index.ToString()); }
		public static bool CanStreamedLevelBeLoaded(string name) { return Runtime.s_scenes.ContainsKey(name); }
		public static void Quit() { EngineHost.QuitRequested = true; }
		public static void OpenURL(string url) { EngineHost.OpenedURLs.Add(url); }
		public static void CaptureScreenshot(string filename) { }
	}

	public static class Debug
	{
		public static bool isDebugBuild { get { return false; } }
		public static void Log(object message) { Console.WriteLine(message); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception e) { LogError(e); }
		public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0f) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color = default(Color), float duration = 0f) { }
		public static void Break() { }
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawIcon(Vector3 center, string name) { }
	}

	public enum FogMode { Linear = 1, Exponential, ExponentialSquared }
	public static class RenderSettings
	{
		public static bool fog { get; set; }
		public static Color fogColor { get; set; } = Color.gray;
		public static float fogDensity { get; set; } = 0.01f;
		public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
		public static float fogStartDistance { get; set; }
		public static float fogEndDistance { get; set; } = 300f;
		public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
		public static Material skybox { get; set; }
		public static float haloStrength { get; set; } = 0.5f;
		public static float flareStrength { get; set; } = 1f;
		internal static void Reset() { fog = false; fogColor = Color.gray; fogDensity = 0.01f; ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f); skybox = null; }
	}

	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> s_prefs = new Dictionary<string, object>();
		internal static void Reset() { s_prefs.Clear(); }
		static T Get<T>(string key, T def) { object v; return s_prefs.TryGetValue(key, out v) && v is T t ? t : def; }
		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { s_prefs[key] = value; }
		public static void SetFloat(string key, float value) { s_prefs[key] = value; }
		public static void SetString(string key, string value) { s_prefs[key] = value; }
		public static bool HasKey(string key) { return s_prefs.ContainsKey(key); }
		public static void DeleteKey(string key) { s_prefs.Remove(key); }
		public static void DeleteAll() { s_prefs.Clear(); }
		public static void Save() { }
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier { get { return "stand-in-device"; } }
		public static string deviceModel { get { return "PC"; } }
		public static string deviceName { get { return "stand-in"; } }
		public static string operatingSystem { get { return "stand-in"; } }
		public static int systemMemorySize { get { return 2048; } }
		public static int graphicsMemorySize { get { return 256; } }
		public static int processorCount { get { return 2; } }
		public static bool supportsShadows { get { return true; } }
	}
}
