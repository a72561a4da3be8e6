using System.IO;
using UnityEngine;

/// <summary>
/// Loads sprites, textures and text from files; a missing file gives null, or string.Empty for text.
/// </summary>
public class xUtil {
	public static Sprite LoadSprite(string path, SpriteAlignment align) {
		return LoadSpriteBorder(path, align, 0, 0, 0, 0);
	}
	public static Sprite LoadSprite(type_path type, string path, SpriteAlignment align) {
		return LoadSprite((type == type_path.ASSET_PATH ? xFile.ASSET_PATH : xFile.LOCAL_PATH) + "/" + path.TrimStart('/'), align);
	}
	/// <summary>
	/// The pivot follows the alignment (TopLeft is 0,1); 100 pixels per unit.
	/// </summary>
	public static Sprite LoadSpriteBorder(string path, SpriteAlignment align, float left, float bottom, float right, float top) {
		Texture2D tex = LoadTexture2D(path);
		if (tex == null) return null;
		string a = align.ToString();
		Vector2 pivot = new Vector2(a.Contains("Left") ? 0 : a.Contains("Right") ? 1 : 0.5f, a.StartsWith("Top") ? 1 : a.StartsWith("Bottom") ? 0 : 0.5f);
		return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), pivot, 100, 0, SpriteMeshType.FullRect, new Vector4(left, bottom, right, top));
	}
	public static string ReadStringFromFile(string path) {
		return File.Exists(path) ? File.ReadAllText(path) : string.Empty;
	}
	public static Texture2D LoadTexture2D(string path) {
		if (!File.Exists(path)) return null;
		Texture2D tex = new Texture2D(2, 2);
		tex.LoadImage(File.ReadAllBytes(path));
		return tex;
	}
}
