/*
 * Checks the popup component's slide-in, backdrop, stacking and message handling by stepping the
 * simulated clock and reading positions, colours and layers, plus the statics that hold the
 * backdrop, camera, root and current popup. Make creates and configures a popup, runs it and marks
 * it loaded, so motion starts on the next step.
 */
using System;
using UnityEngine;
using Xunit;

public class PopupTests : HostTest
{
	/// <summary>
	/// The popup count is static and outlives Host.Reset, so each test starts it at zero.
	/// </summary>
	public PopupTests() { xPopup.nPopupCount = 0; }

	static xPopup Make(bool isPopup = true, Action<xPopup> set = null) {
		xPopup p = xPopup.create();
		p.border.isPopup = isPopup;
		set?.Invoke(p);
		p.run();
		p.bLoad = true;
		return p;
	}
	static Vector3 Pos(xPopup p) => p.transform.position;

	[Fact]
	public void PopupSlidesInOverFadedLockedBackdrop() {
		xPopup p = xPopup.create();
		p.border.isPopup = true;
		p.run();
		Host.Run(0.1f);
		// Until bLoad is set the popup is parked off to the side and no motion starts.
		Assert.Equal(-999, Pos(p).x);
		p.bLoad = true;
		Host.Run(0.1f);
		Assert.True(Pos(p).y > 1, "starts above, at its hide position");
		Assert.True(xPopup.fade_renderer.color.a > 0 && xPopup.fade_renderer.color.a < 0.4f);
		Host.Run(0.4f);
		Assert.True(xPopup.fade_renderer.color.a < 0.2f, "the backdrop takes about a second");
		Host.Run(0.8f);
		Assert.Equal(new Vector3(0, 0, -1), Pos(p));
		// At rest the backdrop is at alpha 0.4 with its collider on, and the camera sits one unit
		// in front of the popup at z -1.
		Assert.Equal(0.4f, xPopup.fade_renderer.color.a, 3);
		Assert.True(xPopup.fade_collider.enabled);
		Assert.Equal(-2, xPopup.camera_object.transform.position.z, 3);
	}

	[Fact]
	public void EachDirectionSlidesFromHidePositionInBothPlacements() {
		var dirs = new[] { type_move.top_down, type_move.bot_up, type_move.left_right, type_move.right_left };
		var step = new[] { new Vector3(0, -10, 0), new Vector3(0, 10, 0), new Vector3(10, 0, 0), new Vector3(-10, 0, 0) };
		var ps = new xPopup[8];
		// Popups 0 to 3 slide in to where run placed them; popups 4 to 7 set thisPosIsHidePos, so
		// their placed spot is the start and they slide away from it.
		for (int i = 0; i < 8; i++) ps[i] = Make(false, p => { p.motion.in_direction = dirs[i % 4]; p.border.thisPosIsHidePos = i >= 4; });
		Host.Step();
		for (int k = 0; k < 2; k++) {
			for (int i = 0; i < 8; i++) {
				// The i-th popup made sits at z -(i + 1). Example: top_down has step (0, -10, 0),
				// so popup 0 starts near (0, 10, -1) and ends at (0, 0, -1).
				Vector3 placed = new Vector3(0, 0, -(i + 1)), hide = i >= 4 ? placed : placed - step[i % 4];
				// One step has passed before the first check, so it allows up to a unit; after a
				// full second the end must be exact.
				Assert.True((Pos(ps[i]) - hide - k * step[i % 4]).magnitude < (k == 0 ? 1 : 1e-4f));
				// Popups that use their own position as hide position stay unparented; the others
				// go under the shared root.
				Assert.Equal(i >= 4 ? null : xPopup.root.transform, ps[i].transform.parent);
			}
			Host.Run(1f);
		}
	}

	[Fact]
	public void SecondPopupStacksAndBackdropTapsHandBack() {
		xPopup a = Make();
		var child = new GameObject("child");
		child.transform.parent = a.transform;
		Host.Run(1f);
		xPopup b = Make();
		Host.Run(1f);
		// The second popup stacks one unit nearer, and the camera moves to stay one unit in front
		// of it.
		Assert.Equal(-2, Pos(b).z, 3);
		Assert.Equal(-3, xPopup.camera_object.transform.position.z, 3);
		Assert.Equal(b.gameObject, xPopup.popup_cur);
		Assert.Equal(a.gameObject, b.popup_prev);
		// The covered popup and its children move to layer 27, and return to 28 when it is on top
		// again.
		Assert.Equal(27, a.gameObject.layer);
		Assert.Equal(27, child.layer);

		// A tap on the backdrop hides the top popup and hands focus back to the one under it.
		Host.Click(xPopup.fade);
		Host.Run(1f);
		Assert.True(Pos(b).y > 9, "top popup left upwards");
		Assert.Equal(new Vector3(0, 0, -1), Pos(a));
		Assert.Equal(28, child.layer);
		Assert.Equal(a.gameObject, xPopup.popup_cur);
		Assert.Equal(-2, xPopup.camera_object.transform.position.z, 3);
		Assert.Equal(0.4f, xPopup.fade_renderer.color.a, 3);
		// After c, shown over a, is hidden by message, a's child is back on layer 28.
		xPopup c = Make(true, q => q.motion.TaktadadakCount = 3);
		Host.Run(0.1f);
		c.SendMessage("xUI_OnHide");
		Host.Run(1f);
		Assert.Equal(28, child.layer);
		Assert.True(Pos(c).y > 9);

		Host.Click(xPopup.fade);
		Host.Run(1f);
		Assert.True(Pos(a).y > 9);
		Assert.True(xPopup.popup_cur == null);
		// When the last popup leaves, the backdrop object is destroyed and the count is zero
		// again.
		Assert.True(xPopup.fade == null, "backdrop removed after the last popup");
		Assert.Equal(0, xPopup.nPopupCount);
	}

	[Fact]
	public void HideShowFlipAndDeleteMessages() {
		xPopup p = Make(false), d = Make(), h = Make(false, q => q.border.isDeleteOnHide = true);
		Host.Run(1f);
		// ShowFlip toggles: a shown popup goes to its hide position and the next flip brings it
		// back.
		p.SendMessage("xUI_OnShowFlip");
		Host.Run(1f);
		Assert.Equal(new Vector3(0, 10, -1), Pos(p));
		p.SendMessage("xUI_OnShowFlip");
		Host.Run(1f);
		Assert.Equal(new Vector3(0, 0, -1), Pos(p));
		p.SendMessage("xUI_OnHide");
		Host.Run(1f);
		Assert.Equal(new Vector3(0, 10, -1), Pos(p));
		h.SendMessage("xUI_OnHide");
		d.SendMessage("xUI_OnDelete");
		// Delete and delete-on-hide popups survive the step the message arrives and are destroyed
		// after their exit move; a destroyed object converts to false.
		Host.Step();
		Assert.True(d && h);
		Host.Run(1f);
		Assert.False(d || h);
		Assert.True(p);
		Assert.Equal(0, xPopup.nPopupCount);
		Assert.True(xPopup.fade == null);
	}

	[Fact]
	public void BigBangBounceAndJellyEndShownAtScaleOne() {
		var ps = new[] {
			Make(true, p => p.motion.isBigBang = true),
			Make(true, p => p.motion.TaktadadakCount = 3),
			Make(true, p => p.motion.JellymorphCount = 3),
			Make(true, p => p.motion.move_type = type_curve.linear) };
		Host.Step();
		// The big-bang popup starts from near zero scale.
		Assert.True(ps[0].transform.localScale.x < 0.1f);
		Host.Run(0.2f);
		Assert.InRange(Pos(ps[3]).y, 4, 5);
		Host.Run(2f);
		// After 2.3 seconds every effect has settled at y 0 and scale 1.
		for (int i = 0; i < 4; i++) {
			Assert.Equal(0, Pos(ps[i]).y, 2);
			Assert.Equal(1, ps[i].transform.localScale.x, 2);
			Assert.Equal(1, ps[i].transform.localScale.y, 2);
		}
	}
}
