/*
 * Shows a full-screen black overlay and fades it in or out over roughly a third of a second.
 * makeFade lazily builds it once: a zero-alpha sprite under its own orthographic camera that
 * renders only the SystemFade layer; every public entry calls it first. show, hide and showFlip
 * pass the _fade coroutine to xCoroutine._start, while setBlack sets full alpha at once. Shared
 * static flags: bFading makes new fades be ignored while one runs, and isFade records whether the
 * overlay ended shown.
 */
using System.Collections;
using UnityEngine;

public class xFade : MonoBehaviour
{
	public static GameObject fade_object;
	public static BoxCollider fade_collider;
	public static SpriteRenderer fade_renderer;
	public static bool isFade;
	public static bool bFading = false;

    // fade camera
    public static GameObject fade_camera = null;

    // layer index
    public enum Layer_index : int
    {
        none = -1,				// 수동 설정
        PopupHide = 27,			// 팝업 전체 꺼짐 처리
        Popup = 28,				// 팝업 보이기
        SystemFade = 30,		// 거의 최상단
        System = 31,			// 최상단
    }

	private static void makeFade()
	{
		if (fade_object == null)
		{
			fade_object = new GameObject("fader");
			fade_object.transform.position = Camera.main.transform.position;
			fade_object.transform.Translate(0, 0, 2);
			fade_object.transform.localScale = new Vector3(100, 100, 0);
			
			fade_renderer = fade_object.AddComponent<SpriteRenderer>();
			
			Texture2D t = new Texture2D(100, 100, TextureFormat.RGB24, false);
			fade_renderer.sprite = Sprite.Create(t, new Rect(0,0,100,100), new Vector2(0.5f, 0.5f), 300.0f);
			fade_renderer.receiveShadows = false;
			fade_renderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
			fade_renderer.color = new Color(0, 0, 0, 0f);
			fade_renderer.sortingOrder = -9999;

			fade_collider = fade_object.AddComponent<BoxCollider>();
			fade_collider.transform.localScale = new Vector3(12, 12, 0);
			fade_collider.enabled = false;

            // The camera clears only depth, has depth 31 and a culling mask of bit 30, so it draws
            // only objects on the SystemFade layer without clearing the colour beneath.
            fade_camera = new GameObject("xCameraFade");
            GameObject xSystem = GameObject.Find("xSystem");

            if (xSystem == null)
                fade_camera.transform.parent = ( new GameObject("xSystem") ).transform;
            else
                fade_camera.transform.parent = xSystem.transform;

			Camera c = fade_camera.AddComponent<Camera>();
            c.clearFlags = CameraClearFlags.Depth;
			c.orthographic = true;
			c.depth = 31;
			c.cullingMask = 1 << (int)Layer_index.SystemFade;

			fade_object.transform.parent = fade_camera.transform;

			fade_object.transform.position = fade_camera.transform.position;
			fade_object.transform.Translate(0, 0, 1);
            fade_object.layer = (int)Layer_index.SystemFade;
            fade_object.transform.localScale = new Vector2(123, 123);
        }
	}

	public static void setLockScreen(bool bLock)
	{
		// Needs makeFade to have run first; the collider stays disabled until a lock is requested.
		fade_collider.enabled = bLock;
	}

	public static void setBlack()
	{
		setBlack(true);
	}

	public static void setBlack(bool bLockScreen)
	{
		makeFade();

		setLockScreen(bLockScreen);

		// Clearing bFading makes a running _fade leave its loop at its next check, skipping its
		// final alpha, and lets a new fade start.
		bFading = false;
		isFade = true;
		if (fade_camera.activeSelf == false) fade_camera.SetActive(true);
		Color c = fade_object.GetComponent<SpriteRenderer>().color;
		fade_object.GetComponent<SpriteRenderer>().color = new Color(c.r, c.g, c.b, 1);
	}
	public static void showBlack()
	{
		show(1f, true);	
	}
	public static void showBlack(bool bLockScreen)
	{
		show(1f, bLockScreen);
	}
	public static void show(float trans, bool bLockScreen)
	{
		if (bFading) return;

		makeFade();
		xCoroutine._start(_fade(true, trans, bLockScreen));
	}
	public static void hide()
	{
		if (bFading) return;

		makeFade();
		// Fades from the current alpha down to zero and never locks the screen.
		xCoroutine._start(_fade(false, fade_renderer.color.a, false));
	}
	public static void showFlip()
	{
		showFlip(true);
	}
	public static void showFlip(bool bLockScreen)
	{
		if (bFading) return;

		makeFade();
		// Shows if the last completed fade left the overlay hidden and hides otherwise, using full
		// alpha.
		xCoroutine._start(_fade(!isFade, 1, bLockScreen));
	}

	public static IEnumerator _fade(bool bShow, float fade_max, bool bLockScreen)
	{
		bFading = true;

		if (bShow)
		{
			if (bLockScreen)
			{
				setLockScreen(true);
			}
		
			// sub camera on when fade in
			if (fade_camera.activeSelf == false) fade_camera.SetActive(true);
		}

		SpriteRenderer spr = fade_object.GetComponent<SpriteRenderer>();		
		float counter = 0;

		while(bFading)
		{
            // At 60 fps deltaTime is about 0.0167, so counter gains 0.05 a frame and reaches 1
            // after 20 frames; alpha goes from 0 to fade_max on show, or from fade_max to 0 on
            // hide.
            counter += Time.deltaTime * 3.0f;

			if (counter < 1)
			{
				spr.color = new Color(spr.color.r, spr.color.g, spr.color.b, (bShow ? fade_max * counter : fade_max - fade_max * counter));
			}
			else
			{
				// The last step writes the exact end alpha, because counter usually overshoots 1.
				spr.color = new Color(spr.color.r, spr.color.g, spr.color.b, (bShow ? fade_max : 0));
				isFade = bShow;

				break;
			}

			yield return null;
		}

		// Fade-outs release the lock and deactivate the camera; fade-ins keep both until a hide.
		if (bShow == false)
		{
			setLockScreen(false);

			// sub camera off when fade end (save device resource)
			if (fade_camera.activeSelf) fade_camera.SetActive(false);
		}
		
		bFading = false;
	}
}
