// Stand-in for the engine's UI components, pointer events and WWW (a real HTTP GET; the setting
// UNITY_WWW_BASE_URL replaces the scheme and host of every requested URL).
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public partial class Graphic : Behaviour
	{
		public Color color { get; set; } = Color.white;
		public Material material { get; set; }
		public RectTransform rectTransform => transform as RectTransform;
	}

	public partial class Image : Graphic
	{
		public enum Type { Simple = 0, Sliced = 1, Tiled = 2, Filled = 3 }
		public enum FillMethod { Horizontal = 0, Vertical = 1, Radial90 = 2, Radial180 = 3, Radial360 = 4 }
		public Sprite sprite { get; set; }
		public Type type { get; set; }
		public FillMethod fillMethod { get; set; } = FillMethod.Radial360;
		public int fillOrigin { get; set; }
		public float fillAmount { get; set; } = 1f;
		public bool fillClockwise { get; set; } = true;
	}

	public partial class Text : Graphic
	{
		public string text { get; set; } = string.Empty;
		public Font font { get; set; }
		public int fontSize { get; set; } = 14;
		public TextAnchor alignment { get; set; }
	}

	public partial class InputField : Behaviour
	{
		public string text { get; set; } = string.Empty;
	}

	public partial class Canvas : Behaviour { }
}

namespace UnityEngine.EventSystems
{
	public partial class PointerEventData
	{
		public Vector2 position { get; set; }
	}
}

namespace UnityEngine
{
	public partial class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		readonly Task<HttpResponseMessage> request;
		byte[] body;
		string failure;
		public string url { get; }

		public WWW(string url) {
			this.url = url;
			request = client.GetAsync(Redirect(url));
		}

		// With UNITY_WWW_BASE_URL set, "https://host/path?q" is requested as "<base>/path?q".
		public static string Redirect(string url) {
			string b = Environment.GetEnvironmentVariable("UNITY_WWW_BASE_URL");
			if (string.IsNullOrEmpty(b)) return url;
			int s = url.IndexOf("://", StringComparison.Ordinal);
			int p = s < 0 ? -1 : url.IndexOf('/', s + 3);
			return b.TrimEnd('/') + (p < 0 ? "/" : url.Substring(p));
		}

		public bool isDone => request.IsCompleted;
		public override bool keepWaiting => !isDone;
		internal override void WaitForCompletion() { try { request.Wait(TimeSpan.FromSeconds(30)); } catch (Exception) { } }
		/// <summary>
		/// Only 0 or 1 in this stub; Unity reports fractions while the download runs.
		/// </summary>
		public float progress => isDone ? 1 : 0;

		void Read() {
			if (body != null || failure != null) return;
			WaitForCompletion();
			try {
				HttpResponseMessage r = request.Result;
				body = r.Content.ReadAsByteArrayAsync().Result;
				if (!r.IsSuccessStatusCode) failure = (int)r.StatusCode + " " + r.ReasonPhrase;
			} catch (Exception e) {
				body = new byte[0];
				failure = (e.InnerException ?? e).Message;
			}
		}
		public byte[] bytes { get { Read(); return body; } }
		public string text { get { Read(); return System.Text.Encoding.UTF8.GetString(body); } }
		public string data => text;
		public string error { get { Read(); return failure; } }
		public Texture2D texture { get { var t = new Texture2D(2, 2); t.LoadImage(bytes); return t; } }
		public void Dispose() { }
	}
}

namespace UnityEngine.Networking
{
	// src/xMath.cs names this namespace and uses nothing in it.
	class Unused { }
}
