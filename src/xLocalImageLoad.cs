using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class xLocalImageLoad : MonoBehaviour
{
	public SpriteRenderer spr;

	void Start ()
	{
		// Reads a fixed absolute path.
		byte[] bytes = File.ReadAllBytes("D:/test.png");
		Texture2D tex = new Texture2D(2, 2);

		tex.LoadImage(bytes);

		Color[] ColorArr = tex.GetPixels();
		// Paints at most the first 2000 pixels white.
		for (int i = 0; i < 2000 && i < ColorArr.Length; i++)
		{
			ColorArr [i] = Color.white;
		}
		tex.SetPixels (ColorArr);
		tex.Apply();
		//createImage 
		Sprite sprite1 = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
		sprite1.vertices[3] = new Vector2(sprite1.vertices[3].x/2, sprite1.vertices[3].y/2);
		spr.sprite = sprite1;

		foreach(Vector2 v in sprite1.uv){
		}
		foreach(Vector2 v in sprite1.vertices){
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
}
