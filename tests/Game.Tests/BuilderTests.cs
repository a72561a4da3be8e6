/*
 * Exercises the interface builders on the host. The tests cover the text scripts xResource.Load
 * turns into frames, images, slices, buttons, gauges, spine objects and lists, standalone items,
 * and the layered text label. They also cover the log panel, spine loading with animation lists,
 * the sprite packer and flash effect, the sprite and local-image loaders, the shader controller
 * and the movie call. Most tests write tiny PNG headers with Png under dataDir and read the built
 * objects back through the resource object's typed lookups.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Interface builders: roadmap texts, the UI manager's images and gauges, text layers and the log panel.
public class BuilderTests : HostTest
{
	// A blank PNG: only the header with its size.
	internal static string Png(string path, int w, int h) {
		// Only the low byte of each size is written (b[19] and b[23]), so w and h must stay under
		// 256; 300 would be stored as 44. Every size used in this file fits.
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		var b = new byte[24];
		new byte[] { 0x89, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82 }.CopyTo(b, 0);
		b[19] = (byte)w; b[23] = (byte)h;
		File.WriteAllBytes(path, b);
		return path;
	}
	static GameObject Kid(GameObject p, string name, params Type[] types) {
		var g = new GameObject(name, types);
		g.transform.parent = p.transform;
		return g;
	}
	// A label as the text prefab holds it: the face CM at the origin, a shadow copy right-down, an outline copy left-up.
	static xText Label(GameObject p) {
		var g = Kid(p, "label");
		foreach (var (n, x) in new[] { ("CM", 0f), ("SH", 0.02f), ("OL", -0.02f) }) {
			Kid(g, n, typeof(TextFont)).transform.localPosition = new Vector3(x, -x, 0);
		}
		return g.AddComponent<xText>();
	}

	[Fact]
	public void RoadmapBuildsFramesImagesSlicesButtonsSpineAndList() {
		// Load hands back the object it already built for a name it has seen (see the last
		// assertion), so init runs before this test's loads.
		xResource.init();
		string sp = xFile.LOCAL_PATH_ + "builder/";
		Png(sp + "hero.png", 8, 8);
		File.WriteAllText(sp + "hero.atlas", "hero.png");
		File.WriteAllText(sp + "hero.json", "{\"animations\":{\"idle\":{}}}");
		string a = Png(dataDir + "/a.png", 40, 20), b = Png(dataDir + "/b.png", 30, 10);

		// Each line is "name type x y args", and leading tabs nest an item under the last item one
		// level up. The "//" line and the blank line are skipped, and "hide" deactivates its
		// parent item. The indented rows become the list's template items, and "tail" at one tab
		// returns to the shop frame.
		xResourceObject r = xResource.Load("shop", string.Join("\n",
			"// the shop", "shop frame", "\tbg img 1 2 " + a, "\t\thide", "  ", "\tbox slice 0 -1 " + a + " 2 1 3 4 5 6",
			"\tbuy button 1 0", "\t\tBTN_UP img 0 0 " + b, "\t\tBTN_DW img 0 0 " + b, "\t\tBTN_OFF img 0 0 " + b,
			"\thero ani 0 0 builder hero idle:2", "\tcaption text 0 0", "\tok check 2 0", "\tpick radio 3 0",
			"\trows list 0 -2 3 4", "\t\trow1 frame", "\t\trow2 frame", "\ttail frame"));
		// The spine files are deleted right after Load, so the hero item must already hold
		// everything it read.
		Directory.Delete(sp, true);

		GameObject shop = r.frame("shop");
		Assert.Equal("■shop■", shop.transform.parent.name);
		Assert.IsType<RectTransform>(shop.transform);
		Image bg = r.img("bg");
		Assert.False(bg.gameObject.activeSelf);
		// z here is -0.01, with bg the second item after the shop frame. In the gauge test, top is
		// the eighth item and gets -0.07, so both fit -0.01 times the item's position in the
		// script counting the root as 0.
		Assert.Equal(new Vector3(1, 2, -0.01f), bg.transform.localPosition);
		Assert.Equal(new Vector2(40, 20), bg.rectTransform.sizeDelta);
		// sizeDelta keeps the image's pixel size, 40 by 20, and the 0.01 scale turns pixels into
		// world units.
		Assert.Equal(0.01f, bg.transform.localScale.x, 5);
		Image box = r.slice("box");
		Assert.Equal(Image.Type.Sliced, box.type);
		// The slice's "2 1" come out as 200 by 100, not the image's 40 by 20, and the four numbers
		// after them become the sprite border.
		Assert.Equal(new Vector2(200, 100), box.rectTransform.sizeDelta);
		Assert.Equal(new Vector4(3, 4, 5, 6), box.sprite.border);

		xButton buy = r.btn("buy");
		Assert.Equal(new[] { "BTN_UP", "BTN_DW", "BTN_OFF" }, new[] { buy.on[0], buy.down[0], buy.off[0] }.Select(g => g.name));
		Assert.False(buy.down[0].activeSelf || buy.off[0].activeSelf || buy._text.gameObject.activeSelf);
		// The collider is 3000 by 1000 while the state images are 30 by 10 pixels, a factor of
		// 100.
		Assert.Equal(new Vector3(3000, 1000, 1), buy.GetComponent<BoxCollider>().size);
		// Images nested inside a button and text items are not registered by name in r.item.
		Assert.False(r.item.ContainsKey("BTN_UP") || r.item.ContainsKey("caption"));
		// Check and radio items are built as buttons whose TextMesh shows their own item name.
		Assert.Equal(new[] { "ok", "pick" }, new[] { r.btn("ok"), r.btn("pick") }.Select(c => c.GetComponentInChildren<TextMesh>().text));
		Host.Step();
		// The label child shows up only after a frame has passed, ahead of the three state images.
		Assert.Equal(new[] { "label", "BTN_UP", "BTN_DW", "BTN_OFF" }, buy.transform.Cast<Transform>().Select(t => t.name));
		int clicks = 0;
		buy._Click.AddListener(() => clicks++);
		Host.MouseDown(buy.gameObject);
		Assert.True(buy.down[0].activeSelf);
		Host.MouseUp(buy.gameObject);
		// Release restores the up image, hides the down one and fires _Click exactly once.
		Assert.True(buy.on[0].activeSelf && !buy.down[0].activeSelf && clicks == 1);

		var hero = r.ani("hero").AnimationState.GetCurrent(0);
		// "idle:2" queues idle twice, so the current track entry is followed by a second idle.
		Assert.Equal("idle", hero.Next.Animation.Name);
		Assert.Same(shop.transform, r.ani("hero").transform.parent);
		Assert.Equal(new[] { "row1", "row2" }, r.list("rows").base_item.Cast<Transform>().Select(t => t.name));
		Assert.Same(shop.transform, r.frame("tail").transform.parent);
		// List mode ends when an item at a shallower depth follows the rows.
		Assert.False(r.bListMode);
		Assert.Same(r, xResource.Load("shop", "other frame"));
	}

	[Fact]
	public void GaugesFollowTheirDirectionWordsAndBackImage() {
		xResource.init();
		string a = Png(dataDir + "/g.png", 50, 10);
		string[] words = "clock round round_right unclock round_left round_reverse top vertical left right_to_left right".Split(' ');
		// Each gauge line reads x, y, image, fill percentage, direction word and back-image alpha
		// percentage. The bare bar line gives none of the last three.
		xResourceObject r = xResource.Load("gauges", "hp frame\n" + string.Join("\n", words.Select(w => $"\t{w} gauge 2 3 {a} 40 {w} 50")) + "\n\tbare bar 0 0 " + a);
		string Fill(string id) { Image g = r.gauge(id); return $"{g.fillMethod} {g.fillOrigin} {g.fillClockwise}"; }
		string[] want = { "Radial360 2 True", "Radial360 2 False", "Vertical 0 True", "Horizontal 1 True", "Horizontal 0 True" };
		// Eleven words map onto five fill settings. Clock, round and round_right give Radial360
		// from origin 2 clockwise, and unclock, round_left and round_reverse give the same
		// counter-clockwise. Top and vertical give Vertical 0, left and right_to_left give
		// Horizontal 1, and right gives Horizontal 0.
		Assert.Equal(new[] { 0, 0, 0, 1, 1, 1, 2, 2, 3, 3, 4 }.Select(i => want[i]), words.Select(Fill));
		Image top = r.gauge("top");
		// The 40 becomes fillAmount 0.4, and the trailing 50 becomes the back image's alpha of
		// 0.5.
		Assert.Equal(0.4f, top.fillAmount, 5);
		Assert.Equal(new Vector3(2, 3, -0.07f), top.transform.localPosition);
		Assert.Equal(new Vector2(50, 10), top.rectTransform.sizeDelta);
		Image back = top.transform.Find("back").GetComponent<Image>();
		Assert.Equal(0.5f, back.color.a, 5);
		Image bare = r.bar("bare");
		Assert.Equal("Horizontal 0 True", Fill("bare"));
		Assert.Equal(0f, bare.fillAmount);
		Assert.Equal(0, bare.transform.childCount);
		// A bar starts empty with no back child, and createGauge called directly with these
		// arguments also adds no child.
		Assert.Equal(0, xUIManager.createGauge(bare.transform, Vector3.zero, "g", bare.sprite, 1, 0, 5).transform.childCount);
	}

	[Fact]
	public void UnityUIRootsAndLooseItemsGoUnderTheManagersZeroPosition() {
		xResource.init();
		var ui = new GameObject("ui").AddComponent<xUIManager>();
		ui.zeroPosition = new GameObject("zero").transform;
		ui.zeroPosition.position = new Vector3(5, 0, 0);
		Host.Step();
		string a = Png(dataDir + "/a.png", 4, 4);
		// With the third argument true, the root goes under the manager's zeroPosition.
		xResourceObject r = xResource.Load("hud", "logo img 1 2 " + a, true);
		Assert.Same(ui.zeroPosition, r.root.gameObject.transform.parent);
		Assert.Equal("■hud■", r.root.gameObject.name);
		Assert.Same(r.root.gameObject.transform, r.frame("logo").transform.parent);
		GameObject pic = xResourceObject._makeItem("pic img 3 4 " + a);
		Assert.Same(ui.zeroPosition, pic.transform.parent);
		// The item lands at world (3, 4, 0) even though zeroPosition sits at x = 5, so the
		// script's coordinates end up as a world position here.
		Assert.Equal(new Vector3(3, 4, 0), pic.transform.position);
		// A line with no type and a line with an unknown type both give null.
		Assert.Null(xResourceObject._makeItem("lonely"));
		Assert.Null(xResourceObject._makeItem("x unknown 1 2"));
	}

	[Fact]
	public void TextSetsEveryLayerAndTypeShowsShadowOrOutline() {
		xText t = Label(new GameObject("ui"));
		TextMesh[] m = t.GetComponentsInChildren<TextMesh>();
		var font = new Font("f");
		t.TEXT = "hi";
		t.SetColor(Color.red, Color.black);
		t.SetFont(font);
		t.SetFontSize(20);
		t.SetAnchor(TextAnchor.UpperLeft);
		t.SetAlignment(TextAlignment.Right);
		Assert.All(m, x => Assert.True(x.text == "hi" && x.font == font && x.fontSize == 20 && x.anchor == TextAnchor.UpperLeft && x.alignment == TextAlignment.Right));
		// The face CM gets the first color, and the shadow and outline layers both get the second.
		Assert.Equal(new[] { Color.red, Color.black, Color.black }, m.Select(x => x.color));
		Assert.True(t.DRAW_W > 0);
		string Shown() => string.Concat(m.Where(x => x.gameObject.activeSelf).Select(x => x.name));
		t.SetType(xText.TEXT_TYPE.normal);
		Assert.Equal("CM", Shown());
		t.SetType(xText.TEXT_TYPE.shadow);
		Assert.Equal("CMSH", Shown());
		t.SetType(xText.TEXT_TYPE.outline);
		// Each type adds one layer to the shown set: normal shows only CM, shadow adds SH, and
		// outline adds OL.
		Assert.Equal("CMSHOL", Shown());
	}

	[Fact]
	public void LogPanelListsLogsAndErrorsAndEscapeClearsAndHides() {
		var p = new GameObject("log").AddComponent<xLogPanel>();
		TextFont f = p.GetComponent<TextFont>();
		Assert.Equal(new Vector3(-6.4f, 3.6f, 0), p.transform.position);
		Assert.Equal(12, f.TEXT_COMPONENT.fontSize);
		Debug.Log("one");
		Debug.LogError("bad");
		// Each entry is prefixed with a newline, so the panel's text starts "\none".
		Assert.StartsWith("\none", f.TEXT);
		Assert.Contains("bad\n", f.TEXT);
		// An error also carries its stack trace, which names this test method.
		Assert.Contains(nameof(LogPanelListsLogsAndErrorsAndEscapeClearsAndHides), f.TEXT);
		Host.PressKey(KeyCode.Escape);
		Host.Step();
		Assert.False(p.gameObject.activeSelf);
		// Escape both hides the panel and empties its text. The next log shows it again, holding
		// only that entry.
		Assert.Equal("", f.TEXT);
		Debug.Log("again");
		Assert.True(p.gameObject.activeSelf);
		Assert.Equal("\nagain", f.TEXT);
	}

	static string Track(Spine.Unity.SkeletonRenderer s) {
		string t = "";
		for (var e = s.AnimationState.GetCurrent(0); e != null; e = e.Next) t += e.Animation.Name + (e.Loop ? "+ " : " ");
		return t.Trim();
	}

	[Fact]
	public void SpineLoadsPagesAndQueuesAnimationLists() {
		string d = dataDir + "/sp/";
		Png(d + "hero.png", 8, 8);
		File.WriteAllText(d + "hero.atlas", "hero.png");
		File.WriteAllText(d + "hero.json", "{\"animations\":{\"idle\":{},\"run\":{}}}");
		int Pages() => xSpine.LoadSpineObject(d, "hero").skeletonDataAsset.atlasAssets[0].materials.Length;
		// Each extra page file named after the atlas (hero2.png, hero3.png) adds one material.
		Assert.Equal(1, Pages());
		Png(d + "hero2.png", 8, 8);
		Assert.Equal(2, Pages());
		Png(d + "hero3.png", 8, 8);
		// A folder given without its trailing slash loads the same, and the third argument is a
		// list of "name:count" entries.
		var s = xSpine.LoadSpineObject(d.TrimEnd('/'), "hero", "idle:3,run:0");
		Assert.Equal(new[] { "hero", "hero2", "hero3" }, s.skeletonDataAsset.atlasAssets[0].materials.Select(m => m.mainTexture.name));
		Assert.Equal(0.01f, s.skeletonDataAsset.scale);
		// "idle:3" plays idle three times, and a count of 0 loops run, shown as "run+".
		Assert.Equal("idle idle idle run+", Track(s));
		Assert.Equal("idle", Track(xSpine.LoadSpineObject(d, "hero")));
		var ui = xSpine.LoadSpineObjectUI(d, "hero", "run:2,idle");
		Assert.Equal("run run idle", Track(ui));
		Assert.Equal("run", ui.startingAnimation);
		// The UI object uses scale 1 against 0.01 for the world object, and its startingAnimation
		// is the first name in the list.
		Assert.Equal(1f, ui.skeletonDataAsset.scale);

		xSpine.setAnimation(s.gameObject, "run", 0);
		// setAnimation replaces the whole queue: count 0 loops, 3 plays three times, and no
		// arguments gives a single idle.
		Assert.Equal("run+", Track(s));
		xSpine.setAnimation(s, "run", 3);
		Assert.Equal("run run run", Track(s));
		xSpine.setAnimation(s);
		Assert.Equal("idle", Track(s));
		// An object with no skeleton must be handled without throwing.
		xSpine.setAnimation(new GameObject("plain"), "run");

		File.WriteAllText(d + "solo.atlas", "solo.png");
		// An atlas with no json, and a json without animations, both load as null, as does a name
		// with no files at all.
		Assert.Null(xSpine.LoadSpineObject(d, "solo"));
		File.WriteAllText(d + "solo.json", "{}");
		Assert.Null(xSpine.LoadSpineObject(d, "solo"));
		Assert.Null(xSpine.LoadSpineObjectUI(d, "solo"));
		Assert.Null(xSpine.LoadSpineObjectUI(d, "nobody"));
	}

	[Fact]
	public void SpritePackerCollectsChildSpritesAndSetRightFlashesEffect() {
		var pk = new GameObject("packer");
		Sprite coin = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);
		Kid(pk, "coin", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().sprite = coin;
		pk.AddComponent<xSpritePacker>();
		Host.Step();
		Assert.Same(coin, xSpritePacker.getSprite("coin"));
		Assert.Null(xSpritePacker.getSprite("gem"));
		// The packer registers each child sprite under the child's name and hides the child.
		Assert.False(pk.transform.Find("coin").gameObject.activeSelf);
		var t = new GameObject("hero");
		SpriteRenderer[] r = { Kid(t, "a", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>(), Kid(t, "b", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>() };
		xSpritePacker.setRight(t);
		Material m = r[0].material;
		// setRight gives every renderer under the object one shared material with the base_draw
		// shader.
		Assert.Same(m, r[1].material);
		Assert.Equal("xShader/base_draw", m.shader.name);
		float top = 0;
		for (int i = 0; i < 30; i++) { Host.Step(); top = Math.Max(top, m.GetFloat("eff_trans")); }
		// eff_trans climbs to nearly 1 within 30 frames and is back at 0 after another 0.3
		// seconds.
		Assert.True(top > 0.99f);
		Host.Run(0.3f);
		Assert.Equal(0f, m.GetFloat("eff_trans"));
	}

	[Fact]
	public void SpriteLoaderReadsItsLocalFileOnAwake() {
		Png(Path.Combine(xFile.LOCAL_PATH, "builder", "pic.png"), 20, 10);
		var g = new GameObject("s");
		// The object is kept inactive while the private fields are set, so the loader reads them
		// only on activation.
		g.SetActive(false);
		var l = g.AddComponent<xSpriteLoader>();
		var nf = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
		l.GetType().GetField("mFilePath", nf).SetValue(l, "/builder/pic.png");
		l.GetType().GetField("mAlign", nf).SetValue(l, SpriteAlignment.TopLeft);
		g.SetActive(true);
		// The file is deleted right after activation, so the sprite must have been read during
		// that activation.
		Directory.Delete(Path.Combine(xFile.LOCAL_PATH, "builder"), true);
		Sprite s = g.GetComponent<SpriteRenderer>().sprite;
		Assert.Equal(20, s.texture.width);
		// TopLeft on a 20 by 10 image puts the pivot at (0, 10) in pixels.
		Assert.Equal(new Vector2(0, 10), s.pivot);
	}

	[Fact]
	public void LocalImageLoadShowsItsFixedFile() {
		string cwd = Directory.GetCurrentDirectory();
		Directory.SetCurrentDirectory(dataDir);
		try {
			// The loader opens this fixed path. Off Windows "D:/test.png" is a relative path, so
			// with the working directory moved it lands inside dataDir.
			Png("D:/test.png", 64, 32);
			var g = new GameObject("img");
			g.AddComponent<xLocalImageLoad>().spr = g.AddComponent<SpriteRenderer>();
			Host.Step();
			Assert.Equal(new Vector2(64, 32), g.GetComponent<SpriteRenderer>().sprite.rect.size);
		} finally { Directory.SetCurrentDirectory(cwd); }
	}

	[Fact]
	public void ShaderControllerGivesANewMaterialOnEachEnable() {
		var g = new GameObject("s");
		var sr = g.AddComponent<SpriteRenderer>();
		var c = g.AddComponent<shaderController>();
		Material m = sr.material;
		Assert.Equal("xShader/base_draw", m.shader.name);
		c.enabled = false;
		c.enabled = true;
		// Disabling and re-enabling the controller gives the renderer a new material rather than
		// reusing the old one.
		Assert.NotSame(m, sr.material);
	}

	[Fact]
	public void MoviePlaysFullScreenOnTheDevice() {
		xMoviePlayer.ShowMovie("intro.mp4");
		// Host.Recorded holds the device calls the player made, with their arguments.
		Assert.Equal(new[] { "PlayFullScreenMovie intro.mp4 CancelOnInput" }, Host.Recorded);
	}
}
