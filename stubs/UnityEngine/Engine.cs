// Stand-in for the Unity player itself, driven by the host: object registry, messages, frame loop, coroutines, Invoke, deferred Destroy, scenes and prefabs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public static class Engine {
		/// <summary>
		/// Each Step advances time by this fixed amount, so 30 steps make one second; Unity
		/// measures each frame's real duration instead.
		/// </summary>
		public const float FrameTime = 1f / 30f;

		static readonly List<GameObject> s_objects = new List<GameObject>();
		static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		static readonly List<Component> s_deferredAwake = new List<Component>();
		static readonly List<Object> s_pendingDestroy = new List<Object>();
		static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		static readonly List<Invocation> s_invokes = new List<Invocation>();
		static readonly Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
		static readonly List<string> s_sceneOrder = new List<string>();
		static readonly Dictionary<string, Object> s_prefabs = new Dictionary<string, Object>();
		static int s_deferDepth;
		static string s_pendingScene;

		class Invocation { public MonoBehaviour owner; public string method; public float time; }

		public static string AbsoluteURL { get; set; } = string.Empty;
		public static string LastOpenedURL { get; internal set; }
		public static bool QuitRequested { get; internal set; }
		public static bool BuildingAssets { get; private set; }
		public static string LoadedScene { get; private set; } = string.Empty;
		public static string DataPath { get; } = FindAssets();
		/// <summary>
		/// Unlike Unity, which builds this folder from the company and product names, this stub
		/// uses one fixed folder under the system temp directory that the host can set.
		/// </summary>
		public static string PersistentDataPath { get; set; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "unity-standin");

		static string FindAssets() {
			for (string dir = AppContext.BaseDirectory; dir != null; dir = System.IO.Path.GetDirectoryName(dir))
				if (System.IO.Directory.Exists(System.IO.Path.Combine(dir, "Assets")) && System.IO.Directory.Exists(System.IO.Path.Combine(dir, "src")))
					return System.IO.Path.Combine(dir, "Assets");
			return System.IO.Path.Combine(Environment.CurrentDirectory, "Assets");
		}

		// ---- registry ----
		internal static void Register(GameObject go) { if (!go.m_isAsset) s_objects.Add(go); }
		internal static IEnumerable<GameObject> SceneObjects() { return s_objects.Where(o => !o.m_destroyed).ToList(); }

		// Objects made inside this scope are prefabs: they get no messages and are not in the scene.
		public static IDisposable Assets() {
			BuildingAssets = true;
			return new Scope(() => BuildingAssets = false);
		}
		public static void RegisterPrefab(string path, Object prefab) { s_prefabs[path] = prefab; }
		internal static Object FindPrefab(string path) { return s_prefabs.TryGetValue(path, out Object o) ? o : null; }

		// Components added inside this scope wake together when it closes, as a loaded scene does.
		internal static IDisposable DeferAwake() {
			s_deferDepth++;
			return new Scope(() => { if (--s_deferDepth == 0) WakeDeferred(); });
		}
		static void WakeDeferred() {
			List<Component> waking = s_deferredAwake.ToList();
			s_deferredAwake.Clear();
			foreach (Component c in waking)
				if (c is MonoBehaviour mb && !mb.m_destroyed && mb.gameObject.activeInHierarchy) Activate(mb);
		}

		sealed class Scope : IDisposable {
			Action m_end;
			public Scope(Action end) { m_end = end; }
			public void Dispose() { m_end?.Invoke(); m_end = null; }
		}

		// ---- lifecycle ----
		internal static void OnComponentAdded(Component c) {
			if (!(c is MonoBehaviour mb) || c.gameObject.m_isAsset) return;
			s_behaviours.Add(mb);
			if (s_deferDepth > 0) s_deferredAwake.Add(c);
			else if (c.gameObject.activeInHierarchy) Activate(mb);
		}

		static void Activate(MonoBehaviour mb) {
			if (!mb.m_awoken) {
				mb.m_awoken = true;
				Messages.Send(mb, "Awake", null);
			}
			if (mb.m_enabled && !mb.m_onEnableCalled && !mb.m_destroyed && mb.gameObject.activeInHierarchy) {
				mb.m_onEnableCalled = true;
				Messages.Send(mb, "OnEnable", null);
			}
		}

		static void Deactivate(MonoBehaviour mb) {
			if (!mb.m_onEnableCalled) return;
			mb.m_onEnableCalled = false;
			Messages.Send(mb, "OnDisable", null);
		}

		internal static void OnActiveChanged(GameObject go, bool active) {
			if (go.m_isAsset) return;
			foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>(true)) {
				if (mb.gameObject.activeInHierarchy != active) continue;
				if (active) { if (s_deferDepth > 0) s_deferredAwake.Add(mb); else Activate(mb); }
				else Deactivate(mb);
			}
		}

		internal static void OnEnabledChanged(Behaviour b) {
			if (!(b is MonoBehaviour mb) || b.gameObject.m_isAsset || !b.gameObject.activeInHierarchy) return;
			if (b.m_enabled) Activate(mb); else Deactivate(mb);
		}

		// ---- destroy ----
		internal static void QueueDestroy(Object obj) { if (!s_pendingDestroy.Contains(obj)) s_pendingDestroy.Add(obj); }

		internal static void DestroyNow(Object obj) {
			if (obj.m_destroyed) return;
			if (obj is GameObject go) {
				foreach (Transform child in go.transform.m_children.ToList()) DestroyNow(child.gameObject);
				foreach (Component c in go.m_components.ToList()) DestroyNow(c);
				go.m_destroyed = true;
				if (go.transform.parent != null) go.transform.parent.m_children.Remove(go.transform);
				s_objects.Remove(go);
			} else if (obj is Component c) {
				if (c is MonoBehaviour mb) {
					if (mb.gameObject.activeInHierarchy) Deactivate(mb);
					if (mb.m_awoken) Messages.Send(mb, "OnDestroy", null);
					s_behaviours.Remove(mb);
					s_coroutines.RemoveAll(r => r.m_owner == mb);
					s_invokes.RemoveAll(i => i.owner == mb);
				}
				c.m_destroyed = true;
				if (!(c is Transform)) c.gameObject.m_components.Remove(c);
			} else {
				obj.m_destroyed = true;
			}
		}

		// ---- coroutines and Invoke ----
		static readonly object EndOfFrameMark = new object();

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
			if (!owner.gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { m_owner = owner, m_routine = routine };
			s_coroutines.Add(c);
			Advance(c);
			return c;
		}

		static void Advance(Coroutine c) {
			try {
				if (!c.m_routine.MoveNext()) { Finish(c); return; }
			} catch (Exception e) {
				Messages.LogException(e);
				Finish(c);
				return;
			}
			object yielded = c.m_routine.Current;
			c.m_waitFor = null;
			c.m_resumeAt = 0;
			c.m_resumeFrame = Time.frameCount + 1;
			if (yielded is WaitForSeconds w) c.m_resumeAt = Time.time + w.m_seconds;
			else if (yielded is WaitForEndOfFrame) { c.m_waitFor = EndOfFrameMark; c.m_resumeFrame = s_inEndOfFrame ? Time.frameCount + 1 : Time.frameCount; }
			else if (yielded is Coroutine inner) c.m_waitFor = inner;
			else if (yielded is IEnumerator nested) c.m_waitFor = StartCoroutine(c.m_owner, nested);
		}

		static void Finish(Coroutine c) { c.m_done = true; s_coroutines.Remove(c); }

		static bool s_inEndOfFrame;

		static void RunCoroutines(bool endOfFrame) {
			s_inEndOfFrame = endOfFrame;
			foreach (Coroutine c in s_coroutines.ToList()) {
				if (c.m_done) continue;
				if (!c.m_owner || !c.m_owner.gameObject.activeInHierarchy) { Finish(c); continue; }
				if (Time.frameCount < c.m_resumeFrame) continue;
				bool ready = endOfFrame
					? c.m_waitFor == EndOfFrameMark
					: c.m_waitFor == null ? Time.time >= c.m_resumeAt : c.m_waitFor is Coroutine inner && inner.m_done;
				if (ready) Advance(c);
			}
			s_inEndOfFrame = false;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match) {
			foreach (Coroutine c in s_coroutines.Where(c => c.m_owner == owner && match(c)).ToList()) Finish(c);
		}

		internal static void Invoke(MonoBehaviour owner, string method, float delay) {
			s_invokes.Add(new Invocation { owner = owner, method = method, time = Time.time + delay });
		}
		internal static bool IsInvoking(MonoBehaviour owner, string method) {
			return s_invokes.Any(i => i.owner == owner && i.method == method);
		}

		static void RunInvokes() {
			foreach (Invocation i in s_invokes.Where(i => Time.time >= i.time).ToList()) {
				s_invokes.Remove(i);
				if (i.owner) Messages.Call(i.owner, i.method, null);
			}
		}

		// ---- frame loop ----
		static IEnumerable<MonoBehaviour> Live() {
			return s_behaviours.ToList().Where(mb => !mb.m_destroyed && mb.m_enabled && mb.gameObject.activeInHierarchy);
		}

		public static void Step() {
			Time.Advance(FrameTime);
			Input.BeginFrame();
			for (List<MonoBehaviour> starting; (starting = Live().Where(mb => !mb.m_started).ToList()).Count > 0; )
				foreach (MonoBehaviour mb in starting) {
					mb.m_started = true;
					Messages.Send(mb, "Start", null);
				}
			// Physics runs once per frame and no FixedUpdate message is sent; Unity steps physics
			// at its own fixed rate and sends FixedUpdate for each step.
			Physics.Step?.Invoke();
			foreach (MonoBehaviour mb in Live()) if (mb.m_started && mb.enabled) Messages.Send(mb, "Update", null);
			RunInvokes();
			RunCoroutines(false);
			foreach (MonoBehaviour mb in Live()) if (mb.m_started && mb.enabled) Messages.Send(mb, "LateUpdate", null);
			IMGUIHost.RunFrame(() => {
				// OnGUI is sent once per behaviour per frame; Unity sends it at least twice, for a
				// Layout and a Repaint event, and again for each input event.
				foreach (MonoBehaviour mb in Live()) if (mb.m_started && mb.enabled) {
					IMGUIHost.BeginOnGUI();
					Messages.Send(mb, "OnGUI", null);
				}
			});
			RunCoroutines(true);
			while (s_pendingDestroy.Count > 0) {
				Object o = s_pendingDestroy[0];
				s_pendingDestroy.RemoveAt(0);
				DestroyNow(o);
			}
			Input.EndFrame();
			PlayerPrefs.Flush();
			if (s_pendingScene != null) {
				string scene = s_pendingScene;
				s_pendingScene = null;
				LoadSceneNow(scene);
			}
		}

		public static void Run(float seconds) {
			int frames = (int)Math.Ceiling(seconds / FrameTime - 0.001);
			for (int i = 0; i < frames; i++) Step();
		}

		// ---- scenes ----
		public static void RegisterScene(string name, Action build) {
			if (!s_scenes.ContainsKey(name)) s_sceneOrder.Add(name);
			s_scenes[name] = build;
		}

		// Loads at the end of the current frame, as Unity does.
		public static void LoadScene(string name) { s_pendingScene = name; }

		public static bool LoadSceneNow(string name) {
			if (!s_scenes.TryGetValue(name, out Action build)) {
				Debug.LogError("Scene '" + name + "' is not registered.");
				return false;
			}
			foreach (GameObject go in s_objects.Where(o => o.transform.parent == null && !o.m_keepOnLoad).ToList()) DestroyNow(go);
			LoadedScene = name;
			using (DeferAwake()) build();
			int index = s_sceneOrder.IndexOf(name);
			foreach (MonoBehaviour mb in Live()) Messages.Send(mb, "OnLevelWasLoaded", index);
			return true;
		}

		// Clears every object, prefab, scene, timer and input state: a fresh player for the next test.
		public static void Reset() {
			foreach (GameObject go in s_objects.Where(o => o.transform.parent == null).ToList()) DestroyNow(go);
			s_objects.Clear();
			s_behaviours.Clear();
			s_deferredAwake.Clear();
			s_pendingDestroy.Clear();
			s_coroutines.Clear();
			s_invokes.Clear();
			s_scenes.Clear();
			s_sceneOrder.Clear();
			s_prefabs.Clear();
			s_pendingScene = null;
			LoadedScene = string.Empty;
			Time.Reset();
			Input.Reset();
			PlayerPrefs.Reload();
			IMGUIHost.Reset();
		}
	}

	// Finds and calls message methods by name, public or private, and logs what they throw.
	static class Messages {
		static readonly Dictionary<(Type, string), MethodInfo> s_cache = new Dictionary<(Type, string), MethodInfo>();

		static MethodInfo Find(Type type, string name) {
			if (s_cache.TryGetValue((type, name), out MethodInfo m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
			return s_cache[(type, name)] = m;
		}

		public static object Call(MonoBehaviour target, string name, object arg) {
			MethodInfo m = Find(target.GetType(), name);
			if (m == null) { Debug.LogError("Trying to Invoke method: " + target.GetType().Name + "." + name + " couldn't be called."); return null; }
			return Invoke(target, m, arg);
		}

		static object Invoke(MonoBehaviour target, MethodInfo m, object arg) {
			try {
				return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
			} catch (TargetInvocationException e) {
				LogException(e.InnerException);
			} catch (ArgumentException e) {
				LogException(e);
			}
			return null;
		}

		// Calls the message if the target has it; an IEnumerator result runs as a coroutine.
		public static bool Send(MonoBehaviour target, string name, object arg) {
			MethodInfo m = Find(target.GetType(), name);
			if (m == null) return false;
			// Any message whose method returns an IEnumerator runs as a coroutine here, while
			// Unity allows this only for some messages such as Start and refuses it for Awake and
			// Update.
			if (Invoke(target, m, arg) is IEnumerator routine && target.gameObject.activeInHierarchy) Engine.StartCoroutine(target, routine);
			return true;
		}

		public static void LogException(Exception e) {
			// Only the first stack frame is kept; Unity's exception log shows the whole trace.
			string at = e.StackTrace?.Split('\n').FirstOrDefault()?.Trim() ?? string.Empty;
			Debug.LogError(e.GetType().Name + ": " + e.Message + (at.Length > 0 ? " (" + at + ")" : string.Empty));
		}
	}
}
