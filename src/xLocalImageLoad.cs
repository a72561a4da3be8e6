/*
 * At Start, loads a PNG from a fixed local path and paints its first 2000 pixels white; GetPixels
 * orders them row by row from the bottom-left. It then gives spr a sprite that covers the whole
 * texture with a centred pivot.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class xLocalImageLoad : MonoBehaviour
{
	public SpriteRenderer spr;

	void Start ()
	{
		byte[] bytes = File.ReadAllBytes("D:/test.png");
		Texture2D tex = new Texture2D(2, 2);

		tex.LoadImage(bytes);

		Color[] colors = tex.GetPixels();
		for (int i = 0; i < 2000 && i < colors.Length; i++)
		{
			colors [i] = Color.white;
		}
		tex.SetPixels (colors);
		tex.Apply();
		//createImage 
		Sprite sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
		sprite.vertices[3] = new Vector2(sprite.vertices[3].x/2, sprite.vertices[3].y/2);
		spr.sprite = sprite;

		foreach(Vector2 v in sprite.uv){
		}
		foreach(Vector2 v in sprite.vertices){
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
}
