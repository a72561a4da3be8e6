// Stand-in for the engine's player loop. Host is what a scene and the player would do: the example and
// the tests build objects, register scenes and resources, then step frames on a simulated clock.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static partial class Host
	{
		public const float FrameStep = 1f / 60f;
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Behaviour> behaviours = new List<Behaviour>();
		static readonly List<(Object obj, float at)> pendingDestroy = new List<(Object, float)>();
		static readonly List<(Action act, int frame)> later = new List<(Action, int)>();
		static readonly Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
		static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
		static (int index, LoadSceneMode mode)? sceneToLoad;
		static readonly FrameContext context = new FrameContext();
		public static bool QuitRequested { get; internal set; }
		public static int Frame { get; private set; }
		// What the device and OS hooks were asked, in order.
		public static readonly List<string> Recorded = new List<string>();

		// Clears every object, scene, resource and clock, as a fresh start of the player.
		public static void Reset() {
			foreach (GameObject g in objects.ToArray()) DestroyNow(g);
			objects.Clear(); behaviours.Clear(); pendingDestroy.Clear(); later.Clear();
			scenes.Clear(); resources.Clear(); Recorded.Clear();
			sceneToLoad = null; QuitRequested = false; Frame = 0;
			Time.Reset(); Input.Reset(); Coroutine.Reset(); PlayerPrefs.Reload(); SceneManager.Reset(); Application.Reset();
			SynchronizationContext.SetSynchronizationContext(context);
		}

		// The engine's main-thread context: callbacks posted from other threads (WebClient's events) run at the next
		// step, in order. Reset and Step make it current on their thread, so downloads started there post to it.
		sealed class FrameContext : SynchronizationContext
		{
			readonly ConcurrentQueue<(SendOrPostCallback d, object state)> posted = new ConcurrentQueue<(SendOrPostCallback, object)>();
			public override void Post(SendOrPostCallback d, object state) => posted.Enqueue((d, state));
			internal void Run() {
				for (int n = posted.Count; n > 0 && posted.TryDequeue(out var p); n--) p.d(p.state);
			}
		}

		public static void Record(string what) { Recorded.Add(what); Console.WriteLine("[device] " + what); }

		public static void RegisterScene(int index, string name, Action build) => scenes[index] = (name, build);
		public static void RegisterResource(string path, Object obj) => resources[path] = obj;
		// What the host registered, else the project's prefab file, loaded once.
		internal static Object LoadResource(string path) {
			if (!resources.TryGetValue(path, out Object o)) resources[path] = o = LoadPrefab(path);
			return o;
		}

		internal static IEnumerable<GameObject> AllObjects() => objects.Where(g => !g.destroyed).ToArray();
		internal static void Register(GameObject g) => objects.Add(g);

		// Runs the action after the given number of frame steps.
		public static void Later(Action action, int frames = 1) => later.Add((action, Frame + frames));

		// One frame: input edges, Start, FixedUpdate, Update, coroutines, LateUpdate, timers, destruction, scene load.
		public static void Step() {
			SynchronizationContext.SetSynchronizationContext(context);
			Frame++;
			// Time advances by exactly 1/60 second per step, whatever real time passes, unlike
			// Unity, whose frame times follow the real clock.
			Time.Advance(FrameStep);
			foreach (Behaviour b in behaviours.ToArray()) {
				if (b is MonoBehaviour mb && !mb.started && mb.isActiveAndEnabled) {
					mb.started = true;
					object r = Invoke(mb, "Start", null);
					if (r is IEnumerator e) mb.StartCoroutine(e);
				}
			}
			// FixedUpdate runs exactly once per step, whereas Unity runs it zero or more times per
			// frame to keep to its fixed timestep.
			Each("FixedUpdate");
			Each("Update");
			context.Run();
			Coroutine.RunFrame();
			Each("LateUpdate");
			foreach (var l in later.ToArray()) {
				if (l.frame <= Frame) {
					later.Remove(l);
					l.act();
				}
			}
			foreach (var d in pendingDestroy.ToArray()) {
				if (d.at <= Time.time + 1e-6f) {
					pendingDestroy.Remove(d);
					if (!d.obj.destroyed) DestroyNow(d.obj);
				}
			}
			Input.EndFrame();
			if (sceneToLoad != null) {
				var s = sceneToLoad.Value;
				sceneToLoad = null;
				LoadSceneNow(s.index, s.mode);
			}
		}

		public static void Run(float seconds) {
			float end = Time.time + seconds - 1e-6f;
			while (Time.time < end && !QuitRequested) Step();
		}
		// Steps until the condition holds; false if it still does not after the simulated time.
		// realMsPerFrame lets real network traffic (sockets) arrive between frames.
		public static bool RunUntil(Func<bool> condition, float seconds = 30f, int realMsPerFrame = 0) {
			float end = Time.time + seconds;
			while (!condition()) {
				if (Time.time >= end || QuitRequested) return false;
				Step();
				if (realMsPerFrame > 0) System.Threading.Thread.Sleep(realMsPerFrame);
			}
			return true;
		}

		static void Each(string method) {
			foreach (Behaviour b in behaviours.ToArray())
				if (b is MonoBehaviour mb && mb.started && mb.isActiveAndEnabled) Invoke(mb, method, null);
		}

		// Input from the host.
		public static void PressKey(KeyCode k) => Input.Press(k);
		public static void ReleaseKey(KeyCode k) => Input.Release(k);
		public static void SetMousePosition(Vector3 p) => Input.mousePosition = p;
		/// <summary>
		/// Sends OnMouseDown straight to target without Unity's raycast against colliders, and a
		/// null target only presses the button.
		/// </summary>
		public static void MouseDown(GameObject target) {
			Input.Press(KeyCode.Mouse0);
			if (target != null) target.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
		}
		public static void MouseUp(GameObject target) {
			Input.Release(KeyCode.Mouse0);
			if (target != null) {
				target.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
				// OnMouseUpAsButton is always sent to target, while Unity sends it only when the
				// release lands on the collider that was pressed.
				target.SendMessage("OnMouseUpAsButton", SendMessageOptions.DontRequireReceiver);
			}
		}
		public static void Click(GameObject target) { MouseDown(target); Step(); MouseUp(target); Step(); }
		public static void SendFocus(bool focus) => Broadcast("OnApplicationFocus", focus);
		public static void SendPause(bool pause) => Broadcast("OnApplicationPause", pause);
		public static void SetReachability(NetworkReachability r) => Application.internetReachability = r;
		static void Broadcast(string method, object arg) {
			foreach (Behaviour b in behaviours.ToArray())
				if (b is MonoBehaviour mb && mb.isActiveAndEnabled) Call(mb, method, arg);
		}

		// Life cycle.
		internal static void Awaken(Behaviour b) {
			behaviours.Add(b);
			if (!b.gameObject.activeInHierarchy) { awaitingAwake.Add(b); return; }
			if (b is MonoBehaviour mb) {
				Invoke(mb, "Awake", null);
				if (mb.isActiveAndEnabled) Invoke(mb, "OnEnable", null);
			}
		}
		static readonly HashSet<Behaviour> awaitingAwake = new HashSet<Behaviour>();

		internal static void ActiveChanged(GameObject g, bool nowActive) {
			foreach (Component c in g.components.ToArray()) {
				if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
				if (nowActive && awaitingAwake.Remove(mb)) Invoke(mb, "Awake", null);
				if (!mb.enabled) continue;
				if (nowActive) Invoke(mb, "OnEnable", null);
				else { mb.StopAllCoroutines(); Invoke(mb, "OnDisable", null); }
			}
			foreach (Transform child in g.transform.children.ToArray())
				if (child.gameObject.activeSelf) ActiveChanged(child.gameObject, nowActive);
		}
		internal static void EnabledChanged(Behaviour b, bool now) {
			if (!(b is MonoBehaviour mb)) return;
			// Sends OnEnable or OnDisable even when the object is inactive in the hierarchy,
			// whereas Unity sends them only to behaviours on active objects.
			if (now) Invoke(mb, "OnEnable", null);
			else Invoke(mb, "OnDisable", null);
		}

		internal static void ScheduleDestroy(Object obj, float t) => pendingDestroy.Add((obj, Time.time + t));

		internal static void DestroyNow(Object obj) {
			if (obj.destroyed) return;
			if (obj is GameObject g) {
				foreach (Transform child in g.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in g.components.ToArray()) DestroyComponent(c, g.activeInHierarchy);
				g.transform.parent?.children.Remove(g.transform);
				g.destroyed = true;
				objects.Remove(g);
			} else if (obj is Component c) {
				if (c is Transform) DestroyNow(c.gameObject);
				else { DestroyComponent(c, c.gameObject.activeInHierarchy); c.gameObject.components.Remove(c); }
			} else obj.destroyed = true;
		}
		static void DestroyComponent(Component c, bool active) {
			if (c is MonoBehaviour mb && !mb.destroyed) {
				mb.StopAllCoroutines();
				if (active && mb.enabled) Invoke(mb, "OnDisable", null);
				if (!awaitingAwake.Remove(mb)) Invoke(mb, "OnDestroy", null);
			}
			if (c is Behaviour b) behaviours.Remove(b);
			c.destroyed = true;
		}

		// Scenes.
		internal static void RequestScene(int index, LoadSceneMode mode) {
			if (!scenes.ContainsKey(index)) throw new ArgumentException("Scene " + index + " is not registered with the host");
			sceneToLoad = (index, mode);
		}
		internal static int SceneIndex(string name) {
			foreach (var s in scenes) if (s.Value.name == name) return s.Key;
			throw new ArgumentException("Scene '" + name + "' is not registered with the host");
		}
		internal static string SceneName(int index) => scenes.TryGetValue(index, out var s) ? s.name : string.Empty;
		// Loads a registered scene at once (the host's first load, or a load requested during a frame).
		public static void LoadSceneNow(int index, LoadSceneMode mode = LoadSceneMode.Single) {
			if (mode == LoadSceneMode.Single) {
				foreach (GameObject g in objects.ToArray())
					if (!g.destroyed && g.transform.parent == null && !g.dontDestroyOnLoad) DestroyNow(g);
				Time.LevelLoaded();
			}
			scenes[index].build();
			SceneManager.Loaded(new Scene(index, scenes[index].name), mode);
		}

		// Reflection calls of the engine's messages: private and public methods, with the argument or with none.
		internal static object Invoke(MonoBehaviour mb, string method, object arg) {
			MethodInfo m = Find(mb.GetType(), method, arg != null);
			if (m == null) return null;
			try {
				return m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg });
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException);
				return null;
			}
		}
		internal static bool Call(MonoBehaviour mb, string method, object arg) {
			if (Find(mb.GetType(), method, arg != null) == null) return false;
			Invoke(mb, method, arg);
			return true;
		}
		static MethodInfo Find(Type t, string name, bool withArg) {
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
				MethodInfo[] ms = t.GetMethods(flags).Where(m => m.Name == name && m.GetParameters().Length <= 1).ToArray();
				MethodInfo best = ms.FirstOrDefault(m => m.GetParameters().Length == (withArg ? 1 : 0)) ?? ms.FirstOrDefault();
				if (best != null) return best;
			}
			return null;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
			if (routine == null) return null;
			var co = new Coroutine(owner, routine);
			if (!owner.isActiveAndEnabled && !owner.gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				co.done = true;
				return co;
			}
			owner.coroutines.Add(co);
			co.MoveNext();
			return co;
		}
	}
}
