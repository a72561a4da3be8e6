// Stand-in for the engine's player services: Time, Input, Screen, Application, Debug, PlayerPrefs, Resources, scenes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static partial class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		/// <summary>
		/// No smoothing in this stub: it returns the last step, unlike Unity, which averages over
		/// recent frames.
		/// </summary>
		public static float smoothDeltaTime => deltaTime;
		public static float fixedDeltaTime { get; set; } = Host.FrameStep;
		public static float timeScale { get; set; } = 1f;
		/// <summary>
		/// Same value as time in this stub; Unity measures real time here, apart from the frame
		/// clock.
		/// </summary>
		public static float realtimeSinceStartup => time;
		public static float timeSinceLevelLoad => time - levelLoad;
		static float levelLoad;
		/// <summary>
		/// time grows by the unscaled step while deltaTime is scaled; in Unity Time.time follows
		/// timeScale as well.
		/// </summary>
		internal static void Advance(float dt) { deltaTime = dt * timeScale; time += dt; }
		internal static void LevelLoaded() => levelLoad = time;
		internal static void Reset() { time = 0; deltaTime = 0; levelLoad = 0; timeScale = 1; }
	}

	public static partial class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		public static Vector3 mousePosition { get; set; }
		public static bool GetKeyDown(KeyCode k) => down.Contains(k);
		public static bool GetKey(KeyCode k) => held.Contains(k);
		public static bool GetMouseButtonDown(int b) => down.Contains(KeyCode.Mouse0 + b);
		internal static void Press(KeyCode k) { if (held.Add(k)) down.Add(k); }
		internal static void Release(KeyCode k) { if (held.Remove(k)) up.Add(k); }
		internal static void EndFrame() { down.Clear(); up.Clear(); }
		internal static void Reset() { held.Clear(); EndFrame(); mousePosition = Vector3.zero; }
	}

	public static partial class Screen
	{
		public static int width { get; private set; } = 1280;
		public static int height { get; private set; } = 720;
		public static int sleepTimeout { get; set; }
		public static bool fullScreen { get; set; }
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
	}
	public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
	public enum SystemLanguage { Korean = 23, English = 10, Unknown = 42 }
	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	public static partial class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		static LogCallback logHandlers;
		// Data folders come from the settings UNITY_PERSISTENT_DATA_PATH and UNITY_DATA_PATH, else folders under the working folder.
		public static string persistentDataPath => Folder("UNITY_PERSISTENT_DATA_PATH", "persistent");
		public static string dataPath => Folder("UNITY_DATA_PATH", "assets");
		static string Folder(string setting, string name) {
			string p = Environment.GetEnvironmentVariable(setting);
			if (string.IsNullOrEmpty(p)) p = Path.Combine(Directory.GetCurrentDirectory(), "data", name);
			Directory.CreateDirectory(p);
			return p;
		}
		public static string version => ProjectSettings.Get("version", "1.0.0");
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		/// <summary>
		/// Fixed in this stub; Unity reports the platform actually running.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
		/// <summary>
		/// Always Korean here; Unity reports the device's language.
		/// </summary>
		public static SystemLanguage systemLanguage => SystemLanguage.Korean;
		public static int targetFrameRate { get; set; } = -1;
		public static bool runInBackground { get; set; }
		public static void OpenURL(string url) => Host.Record("OpenURL " + url);
		public static void Quit() { Host.Record("Quit"); Host.QuitRequested = true; }
		public static void RegisterLogCallback(LogCallback handler) => logHandlers = handler;
		public static event LogCallback logMessageReceived;
		internal static void Log(string condition, string stack, LogType type) {
			logHandlers?.Invoke(condition, stack, type);
			logMessageReceived?.Invoke(condition, stack, type);
		}
		internal static void Reset() { logHandlers = null; logMessageReceived = null; internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; }
	}

	// The project's own settings (src/ProjectSettings.txt): "key = value" lines, layers as "layer.N = Name".
	static class ProjectSettings
	{
		static Dictionary<string, string> values;
		internal static string Get(string key, string fallback) {
			if (values == null) {
				values = new Dictionary<string, string>();
				string file = Path.Combine(AppContext.BaseDirectory, "ProjectSettings.txt");
				if (File.Exists(file))
					foreach (string line in File.ReadAllLines(file)) {
						int i = line.IndexOf('=');
						if (i > 0 && !line.StartsWith("#")) values[line.Substring(0, i).Trim()] = line.Substring(i + 1).Trim();
					}
			}
			return values.TryGetValue(key, out string v) ? v : fallback;
		}
		internal static IEnumerable<KeyValuePair<string, string>> All { get { Get("", ""); return values; } }
	}

	public partial struct LayerMask
	{
		public int value;
		public static int NameToLayer(string name) {
			foreach (var kv in ProjectSettings.All)
				if (kv.Key.StartsWith("layer.") && kv.Value == name) return int.Parse(kv.Key.Substring(6));
			return -1;
		}
		public static implicit operator int(LayerMask m) => m.value;
		public static implicit operator LayerMask(int v) => new LayerMask { value = v };
	}

	public static partial class Debug
	{
		public static void Log(object message) => Write(message, LogType.Log, Environment.StackTrace);
		public static void Log(object message, Object context) => Log(message);
		public static void LogError(object message) => Write(message, LogType.Error, Environment.StackTrace);
		public static void LogError(object message, Object context) => LogError(message);
		public static void LogException(Exception e) => Write(e.GetType().Name + ": " + e.Message, LogType.Exception, e.StackTrace ?? string.Empty);
		public static bool Quiet { get; set; }
		static void Write(object message, LogType type, string stack) {
			string text = message == null ? "Null" : message.ToString();
			if (!Quiet) (type == LogType.Log ? Console.Out : Console.Error).WriteLine((type == LogType.Log ? "" : type + ": ") + text);
			Application.Log(text, stack, type);
		}
	}

	// Kept in a plain file under persistentDataPath, written on every change.
	public static partial class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
		static Dictionary<string, string> Values {
			get {
				if (values == null) {
					values = new Dictionary<string, string>();
					if (File.Exists(FilePath))
						foreach (string line in File.ReadAllLines(FilePath)) {
							int i = line.IndexOf('\t');
							if (i > 0) values[Unescape(line.Substring(0, i))] = Unescape(line.Substring(i + 1));
						}
				}
				return values;
			}
		}
		static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		static string Unescape(string s) {
			var sb = new System.Text.StringBuilder();
			for (int i = 0; i < s.Length; i++) {
				if (s[i] == '\\' && i + 1 < s.Length) {
					char c = s[++i];
					sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
				} else sb.Append(s[i]);
			}
			return sb.ToString();
		}
		static void Set(string key, string value) { Values[key] = value; Save(); }
		public static void Save() => File.WriteAllLines(FilePath, Values.Select(kv => Escape(kv.Key) + "\t" + Escape(kv.Value)));
		// Forgets what was read, so the next call reads the file again (a restart of the player).
		public static void Reload() => values = null;
		public static void SetInt(string key, int value) => Set(key, value.ToString());
		public static void SetFloat(string key, float value) => Set(key, value.ToString("R", System.Globalization.CultureInfo.InvariantCulture));
		public static void SetString(string key, string value) => Set(key, value);
		public static int GetInt(string key, int def = 0) => Values.TryGetValue(key, out string v) && int.TryParse(v, out int r) ? r : def;
		public static float GetFloat(string key, float def = 0f) => Values.TryGetValue(key, out string v) && float.TryParse(v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float r) ? r : def;
		public static string GetString(string key, string def = "") => Values.TryGetValue(key, out string v) ? v : def;
		public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
	}

	public static partial class Resources
	{
		public static Object Load(string path) => Host.LoadResource(path);
		public static T Load<T>(string path) where T : Object => Host.LoadResource(path) as T;
		public static Object Load(string path, Type type) { Object o = Host.LoadResource(path); return type.IsInstanceOfType(o) ? o : null; }
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	public struct Scene
	{
		public string name { get; }
		public int buildIndex { get; }
		internal Scene(int index, string name) { buildIndex = index; this.name = name; }
	}

	public static class SceneManager
	{
		public static event Action<Scene, LoadSceneMode> sceneLoaded;
		static Scene active;
		public static Scene GetActiveScene() => active;
		public static void LoadScene(int index) => LoadScene(index, LoadSceneMode.Single);
		public static void LoadScene(string name) => LoadScene(name, LoadSceneMode.Single);
		public static void LoadScene(string name, LoadSceneMode mode) => Host.RequestScene(Host.SceneIndex(name), mode);
		public static void LoadScene(int index, LoadSceneMode mode) => Host.RequestScene(index, mode);
		internal static void Loaded(Scene s, LoadSceneMode mode) {
			if (mode == LoadSceneMode.Single) active = s;
			sceneLoaded?.Invoke(s, mode);
		}
		internal static void Reset() { sceneLoaded = null; active = default(Scene); }
	}
}
