// Stand-in for the engine's built-in components and assets: camera, renderers, text mesh, collider, audio,
// shaders, materials, textures and sprites. Nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
	public enum SpriteAlignment { Center = 0, TopLeft = 1, TopCenter = 2, TopRight = 3, LeftCenter = 4, RightCenter = 5, BottomLeft = 6, BottomCenter = 7, BottomRight = 8, Custom = 9 }
	public enum SpriteMeshType { FullRect = 0, Tight = 1 }
	public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }
	public enum TextAlignment { Left = 0, Center = 1, Right = 2 }
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, BGRA32 = 14, ETC_RGB4 = 34, RGB = 3 }
	public enum FullScreenMovieControlMode { Full = 0, Minimal = 1, CancelOnInput = 2, Hidden = 3 }

	public partial class Camera : Behaviour
	{
		public bool orthographic { get; set; } = true;
		public float orthographicSize { get; set; } = 5f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);

		// The enabled camera tagged MainCamera.
		public static Camera main {
			get {
				foreach (GameObject g in Host.AllObjects())
					if (g.tag == "MainCamera" && g.activeInHierarchy) {
						Camera c = g.GetComponent<Camera>();
						if (c != null && c.enabled) return c;
					}
				return null;
			}
		}

		// Orthographic: the screen's height spans twice orthographicSize around the camera.
		public Vector3 ScreenToWorldPoint(Vector3 p) {
			// Always maps orthographically over the full screen, ignoring orthographic and rect,
			// whereas Unity projects perspective cameras using p.z as the distance.
			float unit = orthographicSize * 2 / Screen.height;
			Vector3 local = new Vector3((p.x - Screen.width / 2f) * unit, (p.y - Screen.height / 2f) * unit, p.z);
			return transform.position + transform.rotation * local;
		}
	}

	public partial class Renderer : Component
	{
		Material _material;
		public bool enabled { get; set; } = true;
		public int sortingOrder { get; set; }
		public Material material { get { return _material ?? (_material = new Material(Shader.Find("Standard"))); } set { _material = value; } }
		/// <summary>
		/// Keeps one material: the getter wraps it in a one-element array and the setter keeps only
		/// the first entry, while Unity keeps the whole array.
		/// </summary>
		public Material[] materials { get { return new[] { material }; } set { _material = value.Length > 0 ? value[0] : null; } }
		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
		public bool receiveShadows { get; set; }
		public UnityEngine.Rendering.ShadowCastingMode shadowCastingMode { get; set; }
	}

	public partial class MeshRenderer : Renderer
	{
		// A text mesh's drawn size: its characters at the mesh's size, scaled with the object.
		public override Bounds bounds {
			get {
				TextMesh tm = GetComponent<TextMesh>();
				if (tm == null) return base.bounds;
				string[] lines = (tm.text ?? string.Empty).Split('\n');
				int longest = 0;
				foreach (string l in lines) longest = Math.Max(longest, l.Length);
				// Unity measures the glyph mesh, but this estimate takes 0.6 of a cell per
				// character of the longest line and ignores anchor: "abc" at characterSize 1 and
				// fontSize 0 (read as 13) is 3 × 1.3 × 0.6 = 2.34 wide at unit scale.
				float ch = tm.characterSize * (tm.fontSize == 0 ? 13 : tm.fontSize) / 10f;
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.position, new Vector3(longest * ch * 0.6f * Math.Abs(s.x), lines.Length * ch * tm.lineSpacing * Math.Abs(s.y), 0));
			}
		}
	}

	public partial class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public override Bounds bounds => sprite == null ? base.bounds : new Bounds(transform.position, Vector3.Scale(sprite.bounds.size, transform.lossyScale));
	}

	[RequireComponent(typeof(MeshRenderer))]
	public partial class TextMesh : Component
	{
		public string text { get; set; } = string.Empty;
		public Color color { get; set; } = Color.white;
		public Font font { get; set; }
		public int fontSize { get; set; }
		public float characterSize { get; set; } = 1f;
		public float lineSpacing { get; set; } = 1f;
		public TextAnchor anchor { get; set; } = TextAnchor.UpperLeft;
		public TextAlignment alignment { get; set; } = TextAlignment.Left;
	}

	public partial class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}
	public partial class BoxCollider : Collider
	{
		public Vector3 size { get; set; } = Vector3.one;
		public Vector3 center { get; set; }
	}
	public partial class BoxCollider2D : Collider
	{
		public Vector2 size { get; set; } = Vector2.one;
		public Vector2 offset { get; set; }
	}

	public partial class AudioClip : Object
	{
		public float length { get; set; }
	}
	public partial class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public bool isPlaying { get; private set; }
		/// <summary>
		/// Nothing is heard, and isPlaying stays true until Stop, whereas Unity clears it when a
		/// non-looping clip ends.
		/// </summary>
		public void Play() { isPlaying = clip != null; }
		public void Stop() { isPlaying = false; }
	}

	public partial class Font : Object
	{
		public Material material { get; set; }
		public Font() { }
		public Font(string name) { this.name = name; }
	}

	public partial class Shader : Object
	{
		/// <summary>
		/// Returns a new shader for any name, where Unity returns null for a shader it cannot find.
		/// </summary>
		public static Shader Find(string name) => new Shader { name = name };
	}

	// Keeps the main texture, colour and the values set on it.
	public partial class Material : Object
	{
		readonly Dictionary<string, object> values = new Dictionary<string, object>();
		public Shader shader { get; set; }
		public Texture mainTexture { get; set; }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Material(Shader shader) { this.shader = shader; name = shader?.name ?? string.Empty; }
		public Material(Material source) { shader = source.shader; mainTexture = source.mainTexture; name = source.name; foreach (var kv in source.values) values[kv.Key] = kv.Value; }
		public void SetFloat(string n, float v) => values[n] = v;
		public float GetFloat(string n) => values.TryGetValue(n, out object v) && v is float f ? f : 0f;
		public void SetColor(string n, Color c) => values[n] = c;
		public Color GetColor(string n) => values.TryGetValue(n, out object v) && v is Color c ? c : Color.white;
	}

	public partial class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	// Pixels are a blank placeholder; LoadImage reads a PNG's size.
	public partial class Texture2D : Texture
	{
		public static Texture2D whiteTexture => new Texture2D(4, 4) { name = "whiteTexture" };
		public TextureFormat format { get; private set; }
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { this.width = width; this.height = height; this.format = format; }
		public bool LoadImage(byte[] data) {
			// Accepts only PNG data and reads just its header's width and height, while Unity also
			// decodes JPG and loads the pixels.
			if (data == null || data.Length < 24 || data[0] != 0x89 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
			width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
			height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
			return true;
		}
		public void Apply() { }
		/// <summary>
		/// Gives clear colours sized to the texture, and SetPixels and Apply do nothing, while
		/// Unity reads and writes real pixels.
		/// </summary>
		public Color[] GetPixels() => new Color[width * height];
		public void SetPixels(Color[] c) { }
	}

	public partial class TextAsset : Object
	{
		public string text { get; }
		public byte[] bytes => System.Text.Encoding.UTF8.GetBytes(text);
		public TextAsset() : this(string.Empty) { }
		public TextAsset(string text) { this.text = text; }
	}

	public partial class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; }
		public Vector4 border { get; private set; }
		public Vector2[] vertices { get; private set; }
		public Vector2[] uv { get; private set; }
		public Bounds bounds => new Bounds(new Vector3((rect.width / 2 - pivot.x) / pixelsPerUnit, (rect.height / 2 - pivot.y) / pixelsPerUnit, 0), new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0.2f));

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f, 0, SpriteMeshType.Tight, Vector4.zero);
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => Create(texture, rect, pivot, pixelsPerUnit, 0, SpriteMeshType.Tight, Vector4.zero);
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude) => Create(texture, rect, pivot, pixelsPerUnit, extrude, SpriteMeshType.Tight, Vector4.zero);
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType) => Create(texture, rect, pivot, pixelsPerUnit, extrude, meshType, Vector4.zero);
		// pivot is given relative to the rect (0..1) and kept in pixels, as the engine does.
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border) {
			if (texture == null) throw new ArgumentNullException(nameof(texture));
			var s = new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit, border = border, name = texture.name };
			float l = -s.pivot.x / pixelsPerUnit, b = -s.pivot.y / pixelsPerUnit, r = l + rect.width / pixelsPerUnit, t = b + rect.height / pixelsPerUnit;
			s.vertices = new[] { new Vector2(l, t), new Vector2(r, t), new Vector2(r, b), new Vector2(l, b) };
			float u0 = rect.x / texture.width, v0 = rect.y / texture.height, u1 = rect.xMax / texture.width, v1 = rect.yMax / texture.height;
			s.uv = new[] { new Vector2(u0, v1), new Vector2(u1, v1), new Vector2(u1, v0), new Vector2(u0, v0) };
			return s;
		}
	}

	// Device hooks: they record what they were asked.
	public static partial class Handheld
	{
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode) { Host.Record("PlayFullScreenMovie " + path + " " + controlMode); return true; }
	}

	public partial class AndroidJavaObject : IDisposable
	{
		protected readonly string name;
		public AndroidJavaObject(string className, params object[] args) { name = className; Host.Record("new " + className + Args(args)); }
		protected static string Args(object[] args) => "(" + string.Join(", ", Array.ConvertAll(args ?? new object[0], a => a?.ToString() ?? "null")) + ")";
		public T GetStatic<T>(string field) { Host.Record(name + "." + field); return Make<T>(name + "." + field); }
		public void Call(string method, params object[] args) => Host.Record(name + "." + method + Args(args));
		public T Call<T>(string method, params object[] args) { Host.Record(name + "." + method + Args(args)); return Make<T>(name + "." + method + "()"); }
		public void CallStatic(string method, params object[] args) => Host.Record(name + "." + method + Args(args));
		public T CallStatic<T>(string method, params object[] args) { Host.Record(name + "." + method + Args(args)); return Make<T>(name + "." + method + "()"); }
		/// <summary>
		/// No Java runs: calls are only recorded, AndroidJavaObject results are new objects named
		/// after the call, and other types give their default.
		/// </summary>
		static T Make<T>(string what) => typeof(AndroidJavaObject).IsAssignableFrom(typeof(T)) ? (T)(object)new AndroidJavaObject(what, true) : default(T);
		AndroidJavaObject(string what, bool result) { name = what; }
		public override string ToString() => name;
		public void Dispose() { }
	}
	public partial class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type t) { m_Type0 = t; }
		public RequireComponent(Type t, Type t1) { m_Type0 = t; m_Type1 = t1; }
		public RequireComponent(Type t, Type t1, Type t2) { m_Type0 = t; m_Type1 = t1; m_Type2 = t2; }
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public class UnityEvent
	{
		readonly List<UnityAction> calls = new List<UnityAction>();
		public void AddListener(UnityAction call) => calls.Add(call);
		public void RemoveAllListeners() => calls.Clear();
		public void Invoke() { foreach (UnityAction c in calls.ToArray()) c(); }
	}
	public class UnityEvent<T0>
	{
		readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) => calls.Add(call);
		public void RemoveAllListeners() => calls.Clear();
		public void Invoke(T0 arg) { foreach (UnityAction<T0> c in calls.ToArray()) c(arg); }
	}
}

namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode { Off = 0, On = 1, TwoSided = 2, ShadowsOnly = 3 }
}
