// Stand-in for the Unity engine (version 3 API): the script runtime (lifecycle, coroutines, frame driver, scenes) and the host's EngineHost.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Scripts run only when the host calls EngineHost.Frame, Run or RunUntil with a fixed step
	/// (1/30 s unless given), unlike Unity's own player loop. Each frame runs Start, as many
	/// FixedUpdate steps as fit, Update, coroutines, LateUpdate, end-of-frame waits, queued
	/// destroys and a pending level load, in that order. Script messages are found by reflection,
	/// and their exceptions are logged and also kept in EngineHost.Exceptions.
	/// </summary>
	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction { internal float m_Seconds; public WaitForSeconds(float seconds) { m_Seconds = seconds; } }
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	/// <summary>
	/// Has no isDone or progress here, and a yield of it resumes after one frame like null, unlike
	/// Unity, which waits for the operation to finish.
	/// </summary>
	public class AsyncOperation : YieldInstruction
	{
	}
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_owner;
		internal IEnumerator m_routine;
		internal string m_name;
		internal bool m_done, m_stopped;
		internal object m_wait;
		internal int m_waitFrame, m_waitFixed;
		internal double m_waitUntil;
	}

	public static class EngineHost
	{
		static string s_persistent;
		public static bool QuitRequested { get; set; }
		public static string PersistentDataPath
		{
			get { if (s_persistent == null) s_persistent = Directory.CreateTempSubdirectory("standin-data-").FullName; return s_persistent; }
			set { s_persistent = value; }
		}
		public static readonly List<string> NetworkEvents = new List<string>();
		public static readonly List<Exception> Exceptions = new List<Exception>();

		public static void Reset()
		{
			foreach (GameObject go in Runtime.s_objects.ToArray()) if (!go.m_destroyed && go.transform.parent == null) Runtime.DestroyNow(go);
			foreach (GameObject go in Runtime.s_objects) go.m_destroyed = true;
			Resources.Reset();
			Runtime.Reset();
			Input.Reset(); Screen.Reset(); QualitySettings.Reset(); Physics.Reset(); Shader.Reset();
			Network.Reset();
			NetworkEvents.Clear(); Exceptions.Clear();
			Time.timeScale = 1f; Time.fixedDeltaTime = 0.02f;
			Random.Reset();
			Application.platform = RuntimePlatform.WindowsPlayer; Application.loadedLevelName = ""; Application.loadedLevel = 0; Application.targetFrameRate = -1;
			QuitRequested = false;
			try { if (s_persistent != null && Path.GetFileName(s_persistent).StartsWith("standin-data-")) Directory.Delete(s_persistent, true); } catch (Exception e) when (e is IOException || e is UnauthorizedAccessException) { }
			s_persistent = null;
		}
		public static void Frame(float dt = 1f / 30f) { Runtime.Frame(dt); }
		public static void Run(float seconds, float dt = 1f / 30f) { int n = (int)Math.Ceiling(seconds / dt - 1e-4); for (int i = 0; i < n; i++) Frame(dt); }
		public static bool RunUntil(Func<bool> cond, float maxSeconds, float dt = 1f / 30f)
		{
			for (float t = 0f; !cond() && t < maxSeconds - 1e-5f; t += dt) Frame(dt);
			return cond();
		}
		public static void RegisterScene(string name, Action build) { Runtime.s_scenes[name] = build; }
		public static GameObject LoadPrefabFile(string jsonPath) { return PrefabLoader.LoadFile(jsonPath); }
		public static void SetPlatform(RuntimePlatform platform) { Application.platform = platform; }
		/// <summary>The other player arrives: on a server a client joins; on a client (Connect only asks) the server accepts.</summary>
		public static NetworkPlayer ConnectPlayer() { return Network.AddPeer(); }
	}

	internal static class Runtime
	{
		internal static readonly List<GameObject> s_objects = new List<GameObject>();
		static readonly List<Behaviour> s_behaviours = new List<Behaviour>();
		static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, double>> s_destroys = new List<KeyValuePair<Object, double>>();
		static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> s_methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();
		internal static readonly Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
		internal static readonly Dictionary<string, int> s_layers = new Dictionary<string, int>();
		internal static string s_pendingLevel;
		internal static int s_building, s_frame, s_fixedSteps;
		internal static double s_time, s_fixedTime, s_realTime;
		internal static float s_deltaTime;
		internal static bool s_inFixed, s_inEndOfFrame;
		static int s_idSeed;

		static Runtime() { Reset(); }
		internal static int NewId() { return ++s_idSeed; }
		internal static void Reset()
		{
			s_objects.Clear(); s_behaviours.Clear(); s_coroutines.Clear(); s_destroys.Clear(); s_scenes.Clear();
			s_layers.Clear();
			s_layers["Default"] = 0; s_layers["TransparentFX"] = 1; s_layers["Ignore Raycast"] = 2; s_layers["Water"] = 4;
			s_pendingLevel = null; s_building = 0; s_frame = 0; s_fixedSteps = 0;
			s_time = s_fixedTime = s_realTime = 0; s_deltaTime = 0f; s_inFixed = s_inEndOfFrame = false;
		}

		internal static void Register(GameObject go) { s_objects.Add(go); }
		internal static GameObject[] LiveObjects() { return s_objects.Where(g => !g.m_destroyed && !g.m_isAsset).ToArray(); }
		internal static void Added(Component c) { if (c is Behaviour b) s_behaviours.Add(b); }
		internal static T[] TypedArray<T>(Type type, IEnumerable<T> items)
		{
			T[] src = items.ToArray();
			Array arr = Array.CreateInstance(type, src.Length);
			Array.Copy(src, arr, src.Length);
			return (T[])arr;
		}
		internal static Type FindType(string name)
		{
			Type t = typeof(Object).Assembly.GetType("UnityEngine." + name);
			if (t != null) return t;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) if ((t = a.GetType(name)) != null) return t;
			try { return Assembly.Load("Game").GetType(name); } catch (IOException) { return null; }
		}

		#region Reflection calls
		static MethodInfo Method(Type type, string name)
		{
			var key = new KeyValuePair<Type, string>(type, name);
			MethodInfo m;
			if (s_methods.TryGetValue(key, out m)) return m;
			for (Type t = type; t != null && m == null && t != typeof(MonoBehaviour); t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
			return s_methods[key] = m;
		}
		internal static bool HasMethod(Object o, string name) { return Method(o.GetType(), name) != null; }
		internal static object Call(Object target, string name, object arg = null, bool warnMissing = false)
		{
			MethodInfo m = Method(target.GetType(), name);
			if (m == null)
			{
				if (warnMissing) Debug.LogError("Coroutine '" + name + "' couldn't be started!");
				return null;
			}
			try { return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg }); }
			catch (Exception e) { Report(e); return null; }
		}
		internal static void Report(Exception e)
		{
			if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			EngineHost.Exceptions.Add(e);
			Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}
		internal static void Send(GameObject go, string name, object value)
		{
			foreach (Component c in go.m_components.ToArray()) if (c is MonoBehaviour && !c.m_destroyed) Call(c, name, value);
		}
		internal static void Broadcast(string name, object value = null)
		{
			foreach (Behaviour b in s_behaviours.ToArray()) if (b is MonoBehaviour && b.IsRunning) Call(b, name, value);
		}
		#endregion

		#region Activation
		internal static void Refresh(Component c)
		{
			var b = c as Behaviour;
			if (b == null || b.m_destroyed) return;
			bool activeH = b.m_gameObject.IsActiveInHierarchy;
			if (activeH && !b.m_awoken)
			{
				b.m_awoken = true;
				b.EngineAwake();
				if (b is MonoBehaviour) Call(b, "Awake");
				if (b.m_destroyed) return;
			}
			bool run = activeH && b.enabled;
			if (run != b.m_running)
			{
				b.m_running = run;
				if (b is MonoBehaviour) Call(b, run ? "OnEnable" : "OnDisable");
			}
			if (!activeH && b is MonoBehaviour mb) StopCoroutines(mb, null);
		}
		internal static void RefreshTree(GameObject go)
		{
			if (go.m_isAsset) return;
			foreach (Transform t in go.transform.AllInTree()) foreach (Component c in t.m_gameObject.m_components.ToArray()) Refresh(c);
		}
		#endregion

		#region Destroy
		internal static void ScheduleDestroy(Object obj, float t) { s_destroys.Add(new KeyValuePair<Object, double>(obj, t > 0f ? s_time + t : -1)); }
		internal static void DestroyNow(Object obj)
		{
			if (obj.m_destroyed) return;
			if (obj is GameObject go)
			{
				Transform[] tree = go.transform.AllInTree().ToArray();
				foreach (Transform t in tree) foreach (Component c in t.m_gameObject.m_components.ToArray()) Disable(c);
				foreach (Transform t in tree) foreach (Component c in t.m_gameObject.m_components.ToArray()) Kill(c);
				foreach (Transform t in tree) { t.m_gameObject.m_destroyed = true; s_objects.Remove(t.m_gameObject); }
				go.transform.m_parent?.m_children.Remove(go.transform);
			}
			else if (obj is Transform) Debug.LogError("Destroying the transform component is not allowed.");
			else if (obj is Component c)
			{
				Disable(c);
				Kill(c);
				c.m_gameObject.m_components.Remove(c);
			}
			else obj.m_destroyed = true;
		}
		static void Disable(Component c)
		{
			if (c is Behaviour b && b.m_running && !b.m_destroyed) { b.m_running = false; if (b is MonoBehaviour) Call(b, "OnDisable"); }
		}
		static void Kill(Component c)
		{
			if (c.m_destroyed) return;
			if (c is MonoBehaviour mb && mb.m_awoken) Call(mb, "OnDestroy");
			c.m_destroyed = true;
			if (c is Behaviour b) s_behaviours.Remove(b);
			if (c is MonoBehaviour m) StopCoroutines(m, null);
		}
		#endregion

		#region Coroutines
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			var co = new Coroutine { m_owner = owner, m_routine = routine, m_name = name };
			s_coroutines.Add(co);
			Step(co);
			return co;
		}
		static void Step(Coroutine co)
		{
			if (co.m_done) return;
			bool more;
			try { more = co.m_routine.MoveNext(); }
			catch (Exception e) { Report(e); more = false; }
			if (co.m_done) return;
			if (!more)
			{
				co.m_done = true;
				s_coroutines.Remove(co);
				foreach (Coroutine w in s_coroutines.Where(x => x.m_wait == co).ToArray()) Step(w);
				return;
			}
			object y = co.m_routine.Current;
			co.m_waitFrame = s_frame + (y is WaitForEndOfFrame && s_inEndOfFrame ? 1 : 0);
			co.m_waitFixed = s_fixedSteps;
			if (y is WaitForSeconds ws) co.m_waitUntil = s_time + ws.m_Seconds;
			if (y is IEnumerator ie) y = StartCoroutine(co.m_owner, ie, null);
			co.m_wait = y;
		}
		internal static void StopCoroutines(MonoBehaviour owner, string name)
		{
			foreach (Coroutine co in s_coroutines.ToArray())
				if (co.m_owner == (object)owner && (name == null || co.m_name == name)) { co.m_done = co.m_stopped = true; s_coroutines.Remove(co); }
		}
		static void Resume(Func<Coroutine, bool> ready)
		{
			foreach (Coroutine co in s_coroutines.ToArray())
			{
				if (co.m_done) continue;
				if (co.m_owner.m_destroyed || !co.m_owner.m_gameObject.IsActiveInHierarchy) { co.m_done = co.m_stopped = true; s_coroutines.Remove(co); continue; }
				if (ready(co)) Step(co);
			}
		}
		static bool ReadyAfterUpdate(Coroutine co)
		{
			object w = co.m_wait;
			if (w is WaitForEndOfFrame || w is WaitForFixedUpdate) return false;
			if (co.m_waitFrame >= s_frame) return false;
			if (w is WaitForSeconds) return s_time >= co.m_waitUntil - 1e-7;
			if (w is Coroutine c) return c.m_done && !c.m_stopped;
			return true;
		}
		#endregion

		#region Frame
		static void ForRunning(string method, bool startedOnly = true)
		{
			foreach (Behaviour b in s_behaviours.ToArray())
				if (b is MonoBehaviour && b.IsRunning && (b.m_started || !startedOnly) && HasMethod(b, method)) Call(b, method);
		}
		static void StartPass()
		{
			foreach (Behaviour b in s_behaviours.ToArray())
			{
				if (!(b is MonoBehaviour mb) || !b.IsRunning || b.m_started) continue;
				b.m_started = true;
				if (Call(mb, "Start") is IEnumerator e) StartCoroutine(mb, e, null);
			}
		}
		internal static void Frame(float dt)
		{
			s_frame++;
			s_realTime += dt;
			s_deltaTime = dt * Time.timeScale;
			s_time += s_deltaTime;
			StartPass();
			float fdt = Time.fixedDeltaTime;
			// Steps per frame have no cap here, unlike Unity, which limits catch-up through
			// Time.maximumDeltaTime; a 1 s frame with fixedDeltaTime 0.02 runs all 50 FixedUpdate
			// steps.
			while (fdt > 0f && s_fixedTime + fdt <= s_time + 1e-6)
			{
				s_fixedTime += fdt;
				s_inFixed = true;
				ForRunning("FixedUpdate");
				s_fixedSteps++;
				Resume(co => co.m_wait is WaitForFixedUpdate && co.m_waitFixed < s_fixedSteps);
				s_inFixed = false;
			}
			StartPass();
			ForRunning("Update");
			Resume(ReadyAfterUpdate);
			ForRunning("LateUpdate");
			s_inEndOfFrame = true;
			Resume(co => co.m_wait is WaitForEndOfFrame && co.m_waitFrame <= s_frame);
			s_inEndOfFrame = false;
			foreach (var d in s_destroys.ToArray())
				if (d.Value < 0 || d.Value <= s_time + 1e-7) { s_destroys.Remove(d); DestroyNow(d.Key); }
			if (s_pendingLevel != null) LoadLevel();
			Input.EndFrame();
		}
		static void LoadLevel()
		{
			string name = s_pendingLevel;
			s_pendingLevel = null;
			foreach (GameObject go in LiveObjects()) if (!go.m_destroyed && go.transform.m_parent == null && !go.m_dontDestroy) DestroyNow(go);
			Application.loadedLevelName = name;
			Application.loadedLevel = s_scenes.Keys.ToList().IndexOf(name);
			Action build;
			// A level with no registered scene only logs a warning here, yet the old objects are
			// destroyed and loadedLevelName is still set, unlike Unity, which logs an error and
			// loads nothing.
			if (s_scenes.TryGetValue(name, out build))
			{
				try { build(); } catch (Exception e) { Report(e); }
			}
			else Debug.LogWarning("Level '" + name + "' has no scene registered by the host.");
			Broadcast("OnLevelWasLoaded", Application.loadedLevel);
		}
		#endregion
	}
}
