/*
 * Covers the version check scene, logo scene, system object, screen fade and touch widgets. Tests
 * register scenes with the host that build the objects each component needs, then step the clock
 * and read the active scene index, object state and recorded messages. ScreensProbe logs every
 * message it receives into a shared static list, so a test can check which objects got which
 * messages and in what order. The constructor clears the system and fade statics, which keep their
 * values across Host.Reset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ScreensProbe : MonoBehaviour
{
	public static List<string> got = new List<string>();
	/// <summary>
	/// Each entry is the receiver's name, the message and its argument: a GameObject by name, a
	/// component by type name, anything else as text.
	/// </summary>
	void Add(string what, object v) => got.Add(name + " " + what + (v is GameObject g ? " " + g.name : v is Component c ? " " + c.GetType().Name : " " + v));
	void onClick(object v) => Add("onClick", v);
	void hit(object v) => Add("hit", v);
	void xUI_OnSetState(object v) => Add("State", v);
	void xUI_OnShow(object v) => Add("Show", v);
	void xUI_OnHide(object v) => Add("Hide", v);
	void xUI_OnDelete(object v) => Add("Delete", v);
	void xUI_OnShowFlip(object v) => Add("ShowFlip", v);
}

public class ScreensTests : HostTest
{
	readonly PageServer http = new PageServer();

	public ScreensTests() {
		// These flags are static, so one test's settings would reach the next without this reset.
		xSystem.bLoaded = xSystem.bLogConsole = xSystem.bShowFPS = xSystem.bCanvasUIManager = false;
		xSystem.onLoaded = null;
		xFade.bFading = xFade.isFade = false;
		ScreensProbe.got.Clear();
	}

	public override void Dispose() {
		http.Dispose();
		base.Dispose();
	}

	// The store page from a local server; a null page answers 404.
	void Serve(string page) {
		http.Pages.Clear();
		if (page != null) http.Put("details", page);
		// Set after the pages are in place so the checker's store request reaches this server.
		Environment.SetEnvironmentVariable("UNITY_WWW_BASE_URL", http.Url);
	}

	static int Scene => SceneManager.GetActiveScene().buildIndex;

	/// <summary>
	/// Scene 0 builds the checker with a hidden update popup; 0.1 s of running lets the check end
	/// either by showing the popup or by loading scene 1.
	/// </summary>
	BV_VersionChecker Checker() {
		BV_VersionChecker v = null;
		Host.RegisterScene(1, "game", () => new GameObject("game"));
		Host.RegisterScene(0, "check", () => {
			v = new GameObject("checker").AddComponent<BV_VersionChecker>();
			v.PopupUpdate = new GameObject("PopupUpdate");
			v.PopupUpdate.SetActive(false);
		});
		Host.LoadSceneNow(0);
		Host.Run(0.1f);
		return v;
	}

	[Fact]
	public void NewerStoreVersionShowsUpdatePopupThatOpensStore() {
		// 1.0.1 and 1.0.0 both go to the game in the next test, so 1.0.2 is the only newer version
		// here; the popup shows and the scene stays 0.
		Serve("<div><span class=\"htlgb\">1.0.2</span></div>");
		BV_VersionChecker v = Checker();
		Assert.True(v.PopupUpdate.activeSelf);
		Assert.Equal(0, Scene);
		v.OnClick_OpenURL();
		// The host records the OpenURL call instead of opening anything, and it is the only call
		// recorded.
		Assert.StartsWith("OpenURL https://play.google.com/store/apps/details?id=", Assert.Single(Host.Recorded));
	}

	[Fact]
	public void SameOlderUnreadableOrNoStorePageGoesToGame() {
		// Cases: same version, older version, a page without the version span, a 404, and no
		// network; each loads the game scene.
		foreach (string p in new[] { "<span class=\"htlgb\">1.0.1</span>", "<span class=\"htlgb\">1.0.0</span>", "<html>busy</html>", null, "offline" }) {
			Host.Reset();
			Serve(p);
			if (p == "offline") Host.SetReachability(NetworkReachability.NotReachable);
			BV_VersionChecker v = Checker();
			Assert.Equal(1, Scene);
			// The checker component is destroyed with its scene, and Unity's null check makes it
			// false.
			Assert.False(v);
		}
		// With the server gone the request fails outright, and the game scene still loads.
		http.Dispose();
		Host.Reset();
		Checker();
		Assert.Equal(1, Scene);
	}

	xLogoManager Logo() {
		xLogoManager m = null;
		Host.RegisterScene(1, "game", () => new GameObject("game"));
		Host.RegisterScene(0, "logo", () => {
			m = new GameObject("logo").AddComponent<xLogoManager>();
			m.title1 = new GameObject("title1");
			m.title2 = new GameObject("title2");
		});
		Host.LoadSceneNow(0);
		// One step lets the manager start, so the title scales begin at zero.
		Host.Step();
		return m;
	}

	[Fact]
	public void LogoTitlesGrowInThenGameLoads() {
		xLogoManager m = Logo();
		Assert.Equal(0, m.title1.transform.localScale.y);
		// The titles grow in turn: title1 is part way at 0.5 s while title2 is still flat, and
		// both are at 1 by 1.2 s.
		Host.Run(0.5f);
		Assert.InRange(m.title1.transform.localScale.y, 0.01f, 1.5f);
		Assert.Equal(0, m.title2.transform.localScale.y);
		Host.Run(0.7f);
		Assert.Equal(1, m.title1.transform.localScale.y);
		Assert.Equal(1, m.title2.transform.localScale.y);
		// At 3.1 s in all the logo scene is still active; by 3.3 s the game scene has loaded.
		Host.Run(1.9f);
		Assert.Equal(0, Scene);
		Host.Run(0.2f);
		Assert.Equal(1, Scene);
	}

	[Fact]
	public void LogoClickLoadsGameAtOnce() {
		Logo();
		Host.Run(1f);
		// A press on no object at all still skips to the game, and two steps are enough for the
		// load.
		Host.MouseDown(null);
		Host.Step();
		Host.Step();
		Assert.Equal(1, Scene);
	}

	[Fact]
	public void SystemStartsOnceWithSoundLogFpsAndCanvas() {
		// All three options on, so the system builds the log console, FPS display and canvas.
		xSystem.bLogConsole = xSystem.bShowFPS = xSystem.bCanvasUIManager = true;
		var sys = new GameObject("xSystem").AddComponent<xSystem>();
		var log = new GameObject("log");
		log.SetActive(false);
		sys.log = log.AddComponent<xLogConsole>();
		sys.fps = new GameObject("fps");
		sys.fps.SetActive(false);
		Host.Step();
		Assert.True(Screen.fullScreen);
		Assert.Equal(1280, Screen.width);
		Transform sound = sys.transform.Find("xSound");
		// The system creates a child xSound with five audio sources.
		Assert.Equal(5, sound.GetComponents<AudioSource>().Length);
		Assert.NotNull(sound.GetComponent<xSound>());
		Assert.True(log.activeSelf && sys.log.show);
		Debug.Log("hello");
		// Escape toggles the log renderer; the key is released before the second press so that
		// press counts again.
		Host.PressKey(KeyCode.Escape);
		Host.Step();
		Assert.False(log.GetComponent<Renderer>().enabled);
		// Logged text appears in the console, each line led by a newline.
		Assert.Equal("\nhello", log.GetComponent<TextFont>().TEXT);
		Host.ReleaseKey(KeyCode.Escape);
		Host.PressKey(KeyCode.Escape);
		Host.Step();
		Assert.True(log.GetComponent<Renderer>().enabled);
		Assert.True(sys.fps.activeSelf);
		Assert.NotNull(GameObject.Find("xCanvas"));
		// A second system adds no children and xSystem.me still points at the first.
		var again = new GameObject("second").AddComponent<xSystem>();
		Host.Step();
		Assert.Equal(0, again.transform.childCount);
		Assert.Same(sys, xSystem.me);
	}

	[Fact]
	public void SystemLoadsScenesByIndexAdditiveAndNameWithCallback() {
		// Each scene makes one object named after it, so Find shows which scenes are loaded.
		foreach (var (i, n) in new[] { (0, "a"), (1, "b"), (2, "c") }) Host.RegisterScene(i, n, () => new GameObject(n));
		Host.LoadSceneNow(0);
		int loaded = 0;
		xSystem.LoadScene(1);
		Host.Step();
		Assert.True(GameObject.Find("a") == null && GameObject.Find("b") != null);
		// The true flag loads additively, so b stays.
		xSystem.LoadScene(2, true);
		Host.Step();
		Assert.True(GameObject.Find("b") != null && GameObject.Find("c") != null);
		// The host's own load of scene 1 in between does not fire the callback; it runs on the
		// step that loads a, which replaces the other scenes.
		xSystem.LoadScene("a", false, () => loaded++);
		Host.LoadSceneNow(1, LoadSceneMode.Additive);
		Assert.Equal(0, loaded);
		Host.Step();
		Assert.Equal(1, loaded);
		Assert.True(GameObject.Find("a") != null && GameObject.Find("c") == null);
		xSystem.LoadScene("b");
		Host.Step();
		xSystem.LoadScene(2);
		Host.Step();
		// Later loads do not call the earlier callback again.
		Assert.Equal(1, loaded);
	}

	static float Alpha => xFade.fade_renderer.color.a;

	[Fact]
	public void FadeShowsHidesAndFlips() {
		new GameObject("cam", typeof(Camera)) { tag = "MainCamera" };
		xFade.showBlack();
		Host.Run(0.25f);
		// showBlack takes about 0.3 s: part way at 0.25 s and fully black, with taps blocked, by
		// 0.35 s.
		Assert.InRange(Alpha, 0.5f, 0.99f);
		Assert.True(xFade.fade_collider.enabled);
		Host.Run(0.1f);
		Assert.Equal(1, Alpha);
		xFade.hide();
		Host.Run(0.1f);
		Assert.InRange(Alpha, 0.5f, 0.9f);
		Host.Run(0.25f);
		Assert.Equal(0, Alpha);
		// Once a hide ends, both the collider and the fade camera are off.
		Assert.False(xFade.fade_collider.enabled || xFade.fade_camera.activeSelf);
		// showFlip shows when the screen is clear and hides when it is black.
		xFade.showFlip();
		Host.Run(0.35f);
		Assert.True(Alpha == 1 && xFade.fade_camera.activeSelf);
		xFade.showFlip();
		Host.Run(0.35f);
		Assert.Equal(0, Alpha);
	}

	[Fact]
	public void FadeSetBlackLocksAsAskedAndCallsWhileFadingAreIgnored() {
		new GameObject("cam", typeof(Camera)) { tag = "MainCamera" };
		xFade.setBlack(false);
		// setBlack(false) goes black at once without the collider; setBlack with no argument turns
		// it on.
		Assert.True(Alpha == 1 && xFade.isFade && !xFade.fade_collider.enabled);
		xFade.setBlack();
		Assert.True(xFade.fade_collider.enabled);
		xFade.hide();
		Host.Run(0.4f);
		// setBlack after a finished hide turns the fade camera back on.
		xFade.setBlack();
		Assert.True(xFade.fade_camera.activeSelf);
		xFade.hide();
		Host.Step();
		// Calls made while a hide is running are ignored, so the screen still ends clear.
		xFade.showBlack();
		xFade.showFlip();
		Host.Run(0.4f);
		Assert.Equal(0, Alpha);
		// show(0.5, false) reaches half alpha without the collider, and the hide sent while it
		// fades is ignored.
		xFade.show(0.5f, false);
		Host.Step();
		xFade.hide();
		Host.Run(0.4f);
		Assert.True(Alpha == 0.5f && !xFade.fade_collider.enabled);
	}

	static xUIBtn.init_target T(GameObject g, ClickAction a) => new xUIBtn.init_target { Target = g, action = a };

	[Fact]
	public void ButtonGrowsShrinksThenSendsFunctionAndActions() {
		var parent = new GameObject("parent", typeof(ScreensProbe));
		var target = new GameObject("target", typeof(ScreensProbe));
		var btn = new GameObject("btn", typeof(ScreensProbe)).AddComponent<xUIBtn>();
		btn.transform.parent = parent.transform;
		// One target per action, plus a null target that falls back to the button's parent, as the
		// last assert shows.
		btn.action_target = new[] { T(target, ClickAction.State), T(target, ClickAction.Show), T(target, ClickAction.Hide), T(target, ClickAction.Create),
			T(target, ClickAction.Delete), T(target, ClickAction.ShowFlip), T(null, ClickAction.Hide) };
		Host.Step();
		Host.MouseDown(btn.gameObject);
		Host.Run(0.1f);
		// Held down, the button grows to 1.1 in about 0.3 s, and nothing is sent before release.
		Assert.InRange(btn.transform.localScale.x, 1.01f, 1.09f);
		Host.Run(0.2f);
		Assert.Equal(1.1f, btn.transform.localScale.x);
		Assert.Empty(ScreensProbe.got);
		Host.MouseUp(btn.gameObject);
		Host.Run(0.3f);
		Assert.Equal(1, btn.transform.localScale.x);
		// On release the button sends onClick to itself, then each action in order with value 1;
		// Create sends nothing but clones the target.
		Assert.Equal(new[] { "btn onClick btn", "target State 1", "target Show 1", "target Hide 1", "target Delete 1", "target ShowFlip 1", "parent Hide 1" }, ScreensProbe.got);
		Assert.NotNull(GameObject.Find("target(Clone)"));
		Assert.Same(parent, btn.action_target[6].Target);
	}

	[Fact]
	public void ButtonIgnoresPressesDuringItsWait() {
		var target = new GameObject("target", typeof(ScreensProbe));
		var btn = new GameObject("btn").AddComponent<xUIBtn>();
		btn.FunctionTarget = target;
		btn.FunctionName = "hit";
		// With a 0.5 s wait, a second click 0.1 s after the first is ignored, and a click after
		// the wait sends again.
		btn.WaitForSeconds = 0.5f;
		Host.Step();
		Host.Click(btn.gameObject);
		Host.Run(0.1f);
		Host.Click(btn.gameObject);
		Host.Run(0.5f);
		Assert.Equal(new[] { "target hit btn" }, ScreensProbe.got);
		Host.Click(btn.gameObject);
		Host.Run(0.1f);
		Assert.Equal(2, ScreensProbe.got.Count);
	}

	[Fact]
	public void TouchPanelAndCheckButtonAnswerPresses() {
		var parent = new GameObject("parent", typeof(ScreensProbe));
		var panel = new GameObject("panel", typeof(ScreensProbe)).AddComponent<xUITouchPanel>();
		panel.transform.parent = parent.transform;
		panel.msg_touch = "hit";
		panel.action_target = new[] { new xUITouchPanel.init_target { action = ClickAction.ShowFlip, value = "v" } };
		Host.Step();
		Host.MouseDown(panel.gameObject);
		// On mouse down the panel sends msg_touch with itself, then the action to its parent with
		// the given value.
		Assert.Equal(new[] { "panel hit xUITouchPanel", "parent ShowFlip v" }, ScreensProbe.got);

		var b = new GameObject("b").AddComponent<xButton>();
		GameObject on = new GameObject("on"), down = new GameObject("down"), off = new GameObject("off");
		b.on = new[] { on }; b.down = new[] { down }; b.off = new[] { off };
		int clicks = 0;
		b._Click.AddListener(() => clicks++);
		Host.MouseDown(b.gameObject);
		// Mouse down shows only the down objects; release shows on and fires _Click.
		Assert.True(down.activeSelf && !on.activeSelf && !off.activeSelf);
		Host.MouseUp(b.gameObject);
		Assert.True(on.activeSelf && !down.activeSelf && clicks == 1);
		// After setCheck(false) a click ends in the off state and still fires _Click.
		b.setCheck(false);
		Host.Click(b.gameObject);
		Assert.True(off.activeSelf && !on.activeSelf && clicks == 2);
	}

	[Fact]
	public void SlidePanelMovesEachWayAndItsButtonToggles() {
		var b = new GameObject("b").AddComponent<xButton>();
		var sp = new GameObject("panel").AddComponent<SlidePanel>();
		sp.btn_action = b;
		Host.Step();
		// The second click comes while the panel is sliding and does not turn it back; it ends
		// shown at x 3.08.
		Host.Click(b.gameObject);
		Host.Click(b.gameObject);
		Assert.InRange(sp.transform.localPosition.x, 0.1f, 3f);
		Host.Run(0.3f);
		Assert.True(sp.bShow);
		Assert.Equal(3.08f, sp.transform.localPosition.x, 4);
		Host.Click(b.gameObject);
		Host.Run(0.4f);
		Assert.Equal(0, sp.transform.localPosition.x, 4);
		var dirs = new[] { (type_move.left_right, 2f, 0f), (type_move.right_left, -2f, 0f), (type_move.bot_up, 0f, 2f), (type_move.top_down, 0f, -2f) };
		foreach (var (d, x, y) in dirs) {
			// setShow moves the given distance in the given direction over 0.2 s, and back to zero
			// when hiding.
			sp.setShow(true, d, 0.2f, 2f);
			Host.Run(0.25f);
			Assert.Equal(new Vector3(x, y, 0), sp.transform.localPosition);
			sp.setShow(false, d, 0.2f, 2f);
			Host.Run(0.25f);
			Assert.Equal(Vector3.zero, sp.transform.localPosition);
		}
	}
}
