// Stand-in for Unity's player loop (scenes, frames, magic methods, SendMessage, coroutines, destroys) with the Host API
// the example and the tests drive it by; also Time, Input, Application, Screen and Debug.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public static class Host {
		public static float frameTime = 1f / 60;
		public static string prefsPath = Environment.GetEnvironmentVariable("UNITY_PREFS_PATH") ?? "PlayerPrefs.json";
		internal static readonly List<GameObject> all = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		internal static bool mouse, mouseDown, mouseUp;
		internal static string pendingLevel;
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly List<Action> posted = new List<Action>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<(Type, string, bool), (MethodInfo, bool)> methods = new Dictionary<(Type, string, bool), (MethodInfo, bool)>();
		static Vector3 nextMouse;
		static bool nextPressed;
		static int hold;

		public static IEnumerable<GameObject> Roots => all.Where(g => !g.destroyed && g.transform._parent is null).ToList();
		public static void RegisterScene(string name, Action build) => scenes[name] = build;
		public static void SetMouse(Vector3 screenPosition, bool pressed) { nextMouse = screenPosition; nextPressed = pressed; }
		public static void PressKey(KeyCode key) => keys.Add(key);
		public static void Post(Action action) { lock (posted) posted.Add(action); }

		public static void LoadScene(string name) {
			if (!scenes.TryGetValue(name, out var build)) { Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been registered."); return; }
			foreach (var g in Roots) if (!g.persistent) DestroyNow(g);
			FlushDestroys();
			Application.loadedLevelName = name;
			hold++;
			try { build(); } finally { hold--; }
			Activate(behaviours.ToList());
		}

		public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }
		/// <summary>
		/// No FixedUpdate, OnGUI or physics step runs in a frame here, whatever fixedDeltaTime
		/// holds, unlike Unity, which calls them on their own schedule.
		/// </summary>
		public static void Frame() {
			Time.frameCount++;
			Time.time += Time.deltaTime;
			Time.realtimeSinceStartup += frameTime;
			mouseDown = nextPressed && !mouse;
			mouseUp = !nextPressed && mouse;
			mouse = nextPressed;
			Input.mousePosition = nextMouse;
			Action[] actions;
			lock (posted) { actions = posted.ToArray(); posted.Clear(); }
			foreach (var a in actions) {
				try { a(); } catch (Exception e) { Debug.LogError(e); }
			}
			foreach (var mb in behaviours.ToArray()) if (mb.live && !mb.started) { mb.started = true; Call(mb, "Start"); }
			foreach (var mb in behaviours.ToArray()) if (mb.live && mb.started) Call(mb, "Update");
			foreach (var c in coroutines.ToArray()) if (!c.done && !c.owner.destroyed && Ready(c)) Step(c);
			coroutines.RemoveAll(c => c.done || c.owner.destroyed);
			foreach (var mb in behaviours.ToArray()) if (mb.live && mb.started) Call(mb, "LateUpdate");
			FlushDestroys();
			if (pendingLevel != null) { var level = pendingLevel; pendingLevel = null; LoadScene(level); }
			keys.Clear();
		}

		public static void Quit() { foreach (var mb in behaviours.ToArray()) if (!mb.destroyed) Call(mb, "OnApplicationQuit"); }

		public static void Reset() {
			while (all.Count > 0) { foreach (var g in all.ToArray()) DestroyNow(g); FlushDestroys(); }
			destroyQueue.Clear();
			coroutines.Clear();
			lock (posted) posted.Clear();
			pendingLevel = null;
			keys.Clear();
			mouse = mouseDown = mouseUp = nextPressed = false;
			nextMouse = Input.mousePosition = Vector3.zero;
			Time.timeScale = 1;
			Time.time = Time.realtimeSinceStartup = 0;
			Time.frameCount = 0;
			Application.loadedLevelName = "";
		}

		// Awake for the components on active objects first, then OnEnable for the active and enabled ones.
		internal static void Activate(List<MonoBehaviour> list) {
			if (hold > 0) return;
			foreach (var mb in list) if (!mb.awoken && !mb.destroyed && mb.go.activeInHierarchy) { mb.awoken = true; Call(mb, "Awake"); }
			foreach (var mb in list) Sync(mb);
		}

		// Brings one behaviour's Awake/OnEnable/OnDisable up to its object's state.
		internal static void Sync(MonoBehaviour mb) {
			if (hold > 0 || mb.destroyed) return;
			bool active = mb.go.activeInHierarchy;
			if (active && !mb.awoken) { mb.awoken = true; Call(mb, "Awake"); active = mb.go.activeInHierarchy; }
			if (!active) StopCoroutines(mb);
			bool want = active && mb._enabled && !mb.destroyed;
			if (want == mb.live) return;
			mb.live = want;
			Call(mb, want ? "OnEnable" : "OnDisable");
		}

		internal static void SyncTree(GameObject g) {
			if (hold > 0) return;
			foreach (var c in g.components.ToArray()) if (c is MonoBehaviour mb) Sync(mb);
			foreach (var t in g.transform.children.ToArray()) SyncTree(t.go);
		}

		// The method of that name nearest the most derived type, taking no argument or one (the one matching `arg` preferred).
		static (MethodInfo m, bool takesArg) Method(Type type, string name, bool arg) {
			if (methods.TryGetValue((type, name, arg), out var found)) return found;
			for (var t = type; found.Item1 == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					int n = m.Name == name && !m.ContainsGenericParameters ? m.GetParameters().Length : 2;
					if (n <= 1 && (found.Item1 == null || (n == 1) == arg)) found = (m, n == 1);
				}
			return methods[(type, name, arg)] = found;
		}

		static void Call(MonoBehaviour mb, string name) {
			var (m, takesArg) = Method(mb.GetType(), name, false);
			if (m != null && !takesArg) Invoke(mb, m, null);
		}

		static void Invoke(MonoBehaviour mb, MethodInfo m, object[] args) {
			try {
				if (m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, args, null) is IEnumerator routine) StartCoroutine(mb, routine);
			} catch (Exception e) { Debug.LogError(e); }
		}

		/// <summary>
		/// A name that no component answers is passed over without a message, while Unity's
		/// SendMessage by default logs an error when nothing receives it.
		/// </summary>
		internal static void Send(GameObject g, string name, object value, bool hasValue) {
			foreach (var c in g.components.ToArray())
				if (c is MonoBehaviour mb) {
					var (m, takesArg) = Method(mb.GetType(), name, hasValue);
					if (m != null) Invoke(mb, m, takesArg ? new[] { value } : null);
				}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine) {
			if (!mb.go.activeInHierarchy) { Debug.LogError("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!"); return null; }
			var c = new Coroutine { owner = mb, routine = routine };
			coroutines.Add(c);
			Step(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour mb) { foreach (var c in coroutines) if (ReferenceEquals(c.owner, mb)) c.done = true; }

		static void Step(Coroutine c) {
			bool more;
			try { more = c.routine.MoveNext(); } catch (Exception e) { Debug.LogError(e); more = false; }
			if (!more) { c.done = true; return; }
			c.wait = c.routine.Current;
			c.frame = Time.frameCount + 1;
			if (c.wait is WaitForSeconds w) c.until = Time.time + w.seconds;
			else if (c.wait is IEnumerator inner) c.wait = StartCoroutine(c.owner, inner);
		}

		// A fetch being waited for is awaited here, so the coroutine goes on in the first frame after it was yielded.
		static bool Ready(Coroutine c) => Time.frameCount >= c.frame && c.wait switch {
			WaitForSeconds _ => Time.time >= c.until,
			Coroutine inner => inner.done,
			WWW www => www.WaitDone(),
			_ => true
		};

		internal static void QueueDestroy(Object obj) {
			if (!(obj is null) && !obj.destroyed && !destroyQueue.Contains(obj)) destroyQueue.Add(obj);
		}

		static void FlushDestroys() {
			while (destroyQueue.Count > 0) {
				var list = destroyQueue.ToArray();
				destroyQueue.Clear();
				foreach (var o in list) DestroyNow(o);
			}
			all.RemoveAll(g => g.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
		}

		static void DestroyNow(Object obj) {
			if (obj.destroyed || obj is Transform) return;
			if (obj is GameObject g) {
				var tree = new List<GameObject>();
				Collect(g, tree);
				var mbs = tree.SelectMany(x => x.components).OfType<MonoBehaviour>().ToList();
				foreach (var mb in mbs) Disable(mb);
				foreach (var mb in mbs) if (mb.awoken) Call(mb, "OnDestroy");
				foreach (var x in tree) { x.destroyed = true; x.components.ForEach(c => c.destroyed = true); }
				g.transform._parent?.children.Remove(g.transform);
			} else if (obj is Component c) {
				if (c is MonoBehaviour mb) { Disable(mb); if (mb.awoken) Call(mb, "OnDestroy"); }
				c.go.components.Remove(c);
				c.destroyed = true;
			} else obj.destroyed = true;
		}

		static void Disable(MonoBehaviour mb) { if (mb.live) { mb.live = false; Call(mb, "OnDisable"); } }

		static void Collect(GameObject g, List<GameObject> tree) {
			tree.Add(g);
			foreach (var t in g.transform.children) Collect(t.go, tree);
		}
	}

	public static class Time {
		public static float timeScale = 1, fixedDeltaTime = 0.02f;
		/// <summary>
		/// A fixed step of frameTime scaled by timeScale, where Unity measures the real length of
		/// each frame.
		/// </summary>
		public static float deltaTime => Host.frameTime * timeScale;
		public static float unscaledDeltaTime => Host.frameTime;
		public static float time { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public static class Input {
		public static Vector3 mousePosition { get; internal set; }
		/// <summary>
		/// Only the left button (0) is tracked here; any other button always gives false, unlike
		/// Unity.
		/// </summary>
		public static bool GetMouseButton(int button) => button == 0 && Host.mouse;
		public static bool GetMouseButtonDown(int button) => button == 0 && Host.mouseDown;
		public static bool GetMouseButtonUp(int button) => button == 0 && Host.mouseUp;
		public static bool GetKeyDown(KeyCode key) => Host.keys.Contains(key);
		/// <summary>
		/// A key counts only in the frame after PressKey set it, so GetKey is the same as
		/// GetKeyDown here, while Unity's GetKey stays true for as long as the key is held down.
		/// </summary>
		public static bool GetKey(KeyCode key) => Host.keys.Contains(key);
	}

	public static class Application {
		public static string loadedLevelName { get; internal set; } = "";
		public static void LoadLevel(string name) => Host.pendingLevel = name;
		public static void Quit() => Host.Quit();
	}

	public static class Screen {
		public static int width = 960, height = 640;
	}

	public static class Debug {
		static bool Verbose => Environment.GetEnvironmentVariable("UNITY_LOG") != null;
		/// <summary>
		/// Log and LogWarning print only when UNITY_LOG is set, whereas Unity always records them.
		/// </summary>
		public static void Log(object message) { if (Verbose) Console.Error.WriteLine(message); }
		public static void LogWarning(object message) { if (Verbose) Console.Error.WriteLine("Warning: " + message); }
		public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
	}
}
