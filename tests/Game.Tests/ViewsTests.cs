/*
 * Tests for the list, tree, scroll and sheet views, each built from plain GameObjects with the
 * fields its scene or prefab would wire and driven through the test host's frames, mouse and keys.
 * Small builders make each view. Mouse maps units to screen pixels. Shown reads which list rows
 * are laid out. Each test then presses, drags, clicks or feeds text and checks positions, pools
 * and callbacks. Several tests run Host.Step between a press and a drag so that time passes
 * between the two input events.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// List, tree, scroll and sheet views, built as their scene or prefab holds them (U5-U8).
public class ViewsTests : HostTest
{
	/// <summary>
	/// Parents with worldPositionStays false, so the new object keeps a zero local position under
	/// its parent.
	/// </summary>
	static GameObject Go(string n, Transform p = null) { var g = new GameObject(n); if (p != null) g.transform.SetParent(p, false); return g; }
	/// <summary>
	/// The label's TextFont sits on a child, which is where Text later finds the TextMesh.
	/// </summary>
	static xText Txt(Transform p) { var g = Go("t", p); Go("CM", g.transform).AddComponent<TextFont>(); return g.AddComponent<xText>(); }
	static string Text(Component c) => c.GetComponentInChildren<TextMesh>().text;
	static xButton Btn(Transform p) {
		var b = Go("btn", p).AddComponent<xButton>();
		b._text = Txt(b.transform);
		b.on = new[] { Go("on", b.transform) };
		b.off = new[] { Go("off", b.transform) };
		return b;
	}
	// A scroll panel with contents under a zero point and its four masks, and the main camera (72 pixels a unit).
	static T Panel<T>() where T : xScroll {
		Go("cam").AddComponent<Camera>().tag = "MainCamera";
		var s = Go("view").AddComponent<T>();
		s.contents = Go("contents", Go("zero", s.transform).transform).transform;
		s.mask_t = Go("t", s.transform).AddComponent<BoxCollider>();
		s.mask_b = Go("b", s.transform).AddComponent<BoxCollider>();
		s.mask_l = Go("l", s.transform).AddComponent<BoxCollider>();
		s.mask_r = Go("r", s.transform).AddComponent<BoxCollider>();
		return s;
	}
	/// <summary>
	/// Converts units to pixels around a screen centre of (640, 360) at 72 pixels a unit, so
	/// Mouse(0.4f) puts the pointer at y 388.8.
	/// </summary>
	static void Mouse(float y, float x = 0) => Host.SetMousePosition(new Vector3(640 + x * 72, 360 + y * 72, 0));
	static float Y(xScroll s) => s.contents.localPosition.y;

	// The project's list view with a game's own hidden row template, and the main camera.
	static xListView List(System.Func<Transform, xListViewItem> row, float w, float h) {
		Go("cam").AddComponent<Camera>().tag = "MainCamera";
		xListView lv = xListView.create(0, 0, w, h);
		lv.setBaseItem(row(lv.transform).gameObject);
		// The template is deactivated and stays outside contents, so only the clones made from it
		// count as rows.
		lv.base_item.gameObject.SetActive(false);
		return lv;
	}
	static xListViewItem RoomRow(Transform p) {
		var r = Go("room", p).AddComponent<xListViewItemRoom>();
		r.user_count = Txt(r.transform);
		r.btn_name = Btn(r.transform);
		r.imgLock = Go("lock", r.transform);
		return r;
	}
	static xListViewItem TextRow(Transform p) {
		var r = Go("line", p).AddComponent<xListViewItemText>();
		// The row's text field is not public, so reflection fills it with the TextFont the row
		// writes to.
		typeof(xListViewItemText).GetField("text", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(r, Go("text", r.transform).AddComponent<TextFont>());
		return r;
	}
	/// <summary>
	/// The default GetComponentsInChildren skips inactive objects, so pooled rows under hide are
	/// not counted, and the indices are sorted because child order need not follow them.
	/// </summary>
	static int[] Shown(xListView lv) => lv.contents.GetComponentsInChildren<xListViewItem>().Select(r => r.idx).OrderBy(i => i).ToArray();

	[Fact]
	public void ListViewShowsRoomRowsAndAddsRowsWhileScrolling() {
		xListView lv = List(RoomRow, 2, 1);
		Host.Step(); Host.Step();
		lv.init_body<xListViewItemRoom>(true, 20, (it, i) => ((xListViewItemRoom)it).setItem(i, new RoomData { name = "room" + i, user_cnt = i, isLock = i == 1 }), 0, 0, 2, 1, 1, 0.25f);
		// 1 / 0.25 visible lines plus two are laid out; the pool keeps one more.
		var rows = lv.contents.GetComponentsInChildren<xListViewItemRoom>();
		// Six rows are shown and one is pooled, seven clones in all.
		Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, Shown(lv));
		Assert.Equal(1, lv.hide.childCount);
		// A y of -0.375 is one 0.25-high line plus half of the next.
		Assert.Equal(new Vector3(0, -0.375f, 0), rows[1].transform.localPosition);
		Assert.Equal("1 / 8", Text(rows[1].user_count));
		Assert.Equal("room1", Text(rows[1].btn_name));
		// Only room 1 was given isLock, so only its lock image is active.
		Assert.True(rows[1].imgLock.activeSelf);
		Assert.False(rows[0].imgLock.activeSelf);

		// Dragging from -0.4 to 0.4 moves the contents up by the 0.8 the pointer travelled.
		Mouse(-0.4f); lv.onDown(); Host.Step();
		Mouse(0.4f); lv.onDrag();
		Assert.Equal(0.8f, Y(lv), 3);
		// At 0.8 the window reaches further down, so rows up to index 9 are laid out and the new
		// ones are filled by the callback.
		Assert.Equal(Enumerable.Range(0, 10), Shown(lv));
		Assert.Equal("room9", Text(lv.contents.GetComponentsInChildren<xListViewItemRoom>().First(r => r.idx == 9).btn_name));
		Host.Step(); Host.Step();
		Mouse(0); lv.onDrag();
		// Dragging back to 0 moves the contents to 0.4, but rows already laid out stay.
		Assert.Equal(0.4f, Y(lv), 3);
		Assert.Equal(Enumerable.Range(0, 10), Shown(lv));
		// A fling carried it past its rows; moving back adds the window's rows up to the last item.
		lv.contents.localPosition = new Vector3(0, 3.5f, 0);
		lv.OnMove(false);
		// A y of 3.5 is 14 lines of 0.25, so rows from that window to the last index, 19, are
		// added while rows 0 to 9 stay.
		Assert.Equal(Enumerable.Range(0, 10).Concat(Enumerable.Range(11, 9)), Shown(lv));
	}

	[Fact]
	public void ListViewLaysOutTextRowsByLineAndReusesItsPool() {
		xListView lv = List(TextRow, 1, 1);
		Host.Step();
		// Rows 3 and 4 use the longer Set overload with a right-anchored label, which is checked
		// below.
		lv.init_body(false, 5, (it, i) => {
			var t = (xListViewItemText)it;
			if (i < 3) t.Set(i, "L" + i);
			else t.Set(i, "R" + i, 0.3f, TextAnchor.MiddleRight, TextAlignment.Right);
		}, 0, 0, 1, 1, 2, 0.5f);
		var rows = lv.contents.GetComponentsInChildren<xListViewItemText>();
		Assert.Equal(new[] { 0, 1, 2, 3, 4 }, Shown(lv));
		Assert.Equal(4, lv.hide.childCount);
		Assert.Equal(new Vector3(0.75f, -0.75f, 0), rows[3].transform.localPosition);
		Assert.Equal(new Vector3(1.25f, -0.25f, 0), rows[4].transform.localPosition);
		TextMesh l2 = rows[2].GetComponentInChildren<TextMesh>(), r3 = rows[3].GetComponentInChildren<TextMesh>();
		Assert.Equal(("L2", TextAnchor.UpperLeft, 0f), (l2.text, l2.anchor, l2.transform.localPosition.x));
		Assert.Equal(("R3", TextAnchor.MiddleRight, TextAlignment.Right, 0.3f), (r3.text, r3.anchor, r3.alignment, r3.transform.localPosition.x));
		// With all five items already on screen, a move adds no rows.
		lv.OnMove(true);
		Assert.Equal(5, Shown(lv).Length);
		// The half-filled third line counts: dragged left it is held 15% past it.
		Host.Step(); Mouse(0, 0.4f); lv.onDown(); Host.Step();
		Mouse(0, -0.4f); lv.onDrag();
		// Five items over two lines take three columns, 1.5 wide, in a panel 1 wide, so the scroll
		// limit is -0.5 and 15% of the width past it gives -0.65.
		Assert.Equal(-0.65f, lv.contents.localPosition.x, 3);

		lv.init_body(true, 2, null, 0, 0, 1, 1);
		Assert.Equal(new[] { 0, 1 }, Shown(lv));
		// Nine clones existed, so showing two leaves seven in the pool.
		Assert.Equal(7, lv.hide.childCount);
		// The true argument includes the inactive pooled rows, whose idx is reset to -1.
		Assert.All(lv.hide.GetComponentsInChildren<xListViewItem>(true), r => Assert.Equal(-1, r.idx));
		// Across, rows past the first screen come while dragging.
		lv.init_body(false, 20, null, 0, 0, 1, 1, 2, 0.5f);
		// Eight of the twenty items fit the first screen across.
		Assert.Equal(Enumerable.Range(0, 8), Shown(lv));
		Mouse(0, 0.4f); lv.onDown(); Host.Step(); Host.Step();
		Mouse(0, -0.4f); lv.onDrag();
		// Dragging 0.8 to the left brings in indices up to 11.
		Assert.Equal(Enumerable.Range(0, 12), Shown(lv));
	}

	// The scene's tree: a row template with a label and a fold button, a highlight and a line marker.
	static xTreeView Tree() {
		var tv = Panel<xTreeView>();
		var row = Go("row");
		Txt(row.transform);
		Btn(row.transform);
		row.SetActive(false);
		tv.base_item = row.transform;
		tv.Highlight = Go("highlight");
		tv.LineSplitter = Go("splitter");
		return tv;
	}

	[Fact]
	public void TreeViewAddsFoldsAndUnfoldsItems() {
		xTreeView tv = Tree();
		var drawn = new List<string>();
		bool ready = false;
		// The draw callback receives each item and its visible line number from 1, and it runs for
		// every item after each add, as the drawn list shows.
		tv.init(3, 0.5f, 4, 3, () => ready = true, (it, n) => drawn.Add(it.name + n));
		Assert.True(ready);
		tv.addItem("a");
		tv.addItem("b");
		// "b" went under "a", so the root is chosen as the target to place "c" at the top level.
		tv.cur_click_item = tv.root;
		tv.addItem("c");
		xTreeViewItem a = tv.root.list[0], b = a.list[0], c = tv.root.list[1];
		Assert.Equal(new[] { "a1", "a1", "b2", "a1", "b2", "c3" }, drawn);
		Assert.Same(a.transform, b.transform.parent);
		// Lines are 0.5 high and centred, so line n sits at -(n - 0.5) * 0.5. Children are placed
		// relative to their parent and indented 0.25, so b is at world y -0.75.
		Assert.Equal(new Vector3(0, -0.25f, 0), a.transform.localPosition);
		Assert.Equal(new Vector3(0.25f, -0.5f, 0), b.transform.localPosition);
		Assert.Equal(new Vector3(0, -1.25f, 0), c.transform.localPosition);
		Assert.Equal("b", Text(b.transform));
		// The highlight is parented to the most recently added item.
		Assert.Same(c.transform, tv.Highlight.transform.parent);
		Assert.True(a.btn_fold.on[0].activeSelf);
		Assert.Same(b, tv.findTarget(tv.root, 2));

		Transform bRow = b.transform;
		// Folding "a" hides b's row and clears b.transform, and c moves up one line to -0.75.
		Host.Click(a.btn_fold.gameObject);
		Assert.False(a.bOpen);
		Assert.True(a.btn_fold.off[0].activeSelf);
		Assert.Null(b.transform);
		Assert.False(bRow.gameObject.activeSelf);
		Assert.Equal(-0.75f, c.transform.localPosition.y, 4);
		Assert.Same(c, tv.findTarget(tv.root, 2));
		Assert.Null(tv.findTarget(tv.root, 3));

		Host.Click(a.btn_fold.gameObject);
		// Unfolding gives b back the same row object rather than a new one.
		Assert.Same(bRow, b.transform);
		Assert.True(bRow.gameObject.activeSelf);
		Assert.Equal(-1.25f, c.transform.localPosition.y, 4);
	}

	[Fact]
	public void TreeViewParsesTabbedTextAndPlacesItsMarkers() {
		xTreeView tv = Tree();
		var root = new xTreeViewItem { depth = -1 };
		// Leading tabs set each item's depth, and the order of the lines sets the tree order.
		xTreeView.parseTreeString(root, "x\n\ty\n\t\tz\n\tw\nv", (it, s) => it.name = s);
		var lines = new List<string>();
		tv.getTreeStringFromEachItems(root, it => lines.Add(it.depth + it.name + it.idx));
		// Each line is depth, name and idx, where idx numbers the items 1 to 5 in text order.
		Assert.Equal(new[] { "0x1", "1y2", "2z3", "1w4", "0v5" }, lines);

		var target = Go("target");
		target.transform.position = new Vector3(1, 2, 0);
		tv.LineSplitter.SetActive(false);
		tv.setLineSplitter(target.transform);
		Assert.True(tv.LineSplitter.activeSelf);
		// The splitter takes the target's y but an x of 0, and is turned on.
		Assert.Equal(new Vector3(0, 2, 0), tv.LineSplitter.transform.position);
		tv.setLineSplitter();
		// With no target the splitter is parked at y 102.
		Assert.Equal(new Vector3(0, 102, 0), tv.LineSplitter.transform.position);
		tv.setHighlight(target.transform);
		Assert.Same(target.transform, tv.Highlight.transform.parent);
		Assert.Equal(Vector3.zero, tv.Highlight.transform.localPosition);
		tv.setHighlight();
		// With no target the highlight is unparented and parked at y 102, with x 1.
		Assert.Null(tv.Highlight.transform.parent);
		Assert.Equal(new Vector3(1, 102, 0), tv.Highlight.transform.position);
	}

	[Fact]
	public void ScrollDragMovesContentsThenMomentumDecays() {
		var s = Panel<xScroll>();
		var moves = new List<bool>();
		s.OnMove = moves.Add;
		// The panel is 2 by 2 over content 10 high, so it can scroll 8.
		s.setPanel(2, 2);
		s.setRealSize(10);
		Host.Step(); Host.Step();
		Mouse(0); s.onDown(); Host.Run(0.5f);
		Mouse(0.1f); s.onDrag(); s.onUp();
		Assert.Equal(0.1f, Y(s), 3);
		var ys = new List<float>();
		for (int i = 0; i < 12; i++) { Host.Step(); ys.Add(Y(s)); }
		// After release the contents keep rising, and each step moves less than the step before.
		Assert.True(ys[0] - 0.1f > ys[1] - ys[0] && ys[1] > ys[0]);
		// By the eleventh step the momentum has run out.
		Assert.Equal(ys[10], ys[11]);
		Assert.True(moves.Count > 0 && moves.All(m => m));
		// A y of 3 lies outside the 2-high panel, so this press starts nothing and the contents
		// stay where they were.
		Mouse(3); s.onDown(); s.onUp(); Host.Step();
		Assert.Equal(ys[11], Y(s));
		moves.Clear();
		Mouse(0); s.onDown(); Host.Step();
		Mouse(-0.2f); s.onDrag(); Host.Step(); Host.Step();
		Mouse(0.1f); s.onDrag();
		// The contents end offset by the pointer's net travel from the press, +0.1, not by the
		// path it took.
		Assert.Equal(ys[11] + 0.1f, Y(s), 3);
		// The flag follows each drag's direction: false for the drag down, true for the drag back
		// up.
		Assert.Equal(new[] { false, true }, moves);
	}

	[Fact]
	public void ScrollPulledPastAnEdgeIsClampedAndBouncesBack() {
		var s = Panel<xScroll>();
		Host.Step();
		foreach (bool v in new[] { true, false }) {
			s.isVScroll = v;
			s.setPanel(2, 2);
			// Content 3 in a 2 panel leaves a scroll range of 1.
			s.setRealSize(3);
			s.contents.localPosition = Vector3.zero;
			// Along the axis a list scrolls (x runs the other way): press, release, held at 15% past the edge, settled on it.
			foreach (var (a, b, held, rest) in new[] { (0.9f, -0.9f, -0.3f, 0f), (-0.9f, 0.9f, 1.3f, 1f) }) {
				// Across, the mouse x is negated and the contents' x is read negated, so both axes
				// share the same numbers.
				Mouse(v ? a : 0, v ? 0 : -a); s.onDown(); Host.Step();
				Mouse(v ? b : 0, v ? 0 : -b); s.onDrag();
				// Pulled 1.8 past an edge, the contents are held 0.3 past it, which is 15% of the
				// panel's 2.
				Assert.Equal(held, v ? Y(s) : -s.contents.localPosition.x, 3);
				s.onUp();
				// Within 0.6 seconds of release the contents settle back on the edge they passed,
				// 0 or 1.
				Host.Run(0.6f);
				Assert.Equal(rest, v ? Y(s) : -s.contents.localPosition.x, 3);
			}
		}
	}

	[Fact]
	public void ScrollPressedOutsideOrLockedLeavesContents() {
		var s = Panel<xScroll>();
		s.setPanel(2, 2);
		s.setRealSize(10);
		var log = new List<string>();
		s.OnLockMouseDown = () => log.Add("down");
		s.OnLockMouseMove = () => log.Add("move");
		s.OnLockMouseUp = () => log.Add("up");
		Host.Step();
		// This press at y 3 and the one after it fall outside the panel, so neither moves the
		// contents nor reaches the lock callbacks.
		Mouse(3); s.onDown(); Host.Step();
		Mouse(2); s.onDrag(); s.onUp(); Host.Step();
		Mouse(3); s.onDown(); Host.Step();
		Mouse(0.4f); s.onDrag(); s.onUp(); Host.Step();
		s.bLockScroll = true;
		Mouse(0.2f); s.onDown(); Host.Step();
		// The second drag at the same point adds no further "move" entry.
		Mouse(0.5f); s.onDrag(); s.onDrag(); s.onUp(); Host.Step();
		Assert.Equal(new[] { "down", "move", "up" }, log);
		Assert.Equal(Vector3.zero, s.contents.localPosition);
	}

	static Table Sheet(out xSheet s) {
		var g = Go("sheet");
		var t = g.AddComponent<Table>();
		s = g.AddComponent<xSheet>();
		// A step lets the components run their start-up before a test uses them.
		Host.Step();
		return t;
	}

	[Fact]
	public void SheetReadsCsvPaddedAndWritesItBack() {
		Table t = Sheet(out xSheet s);
		s.setCSV_to_Table("a,b,c\n1,2");
		// Two short lines are padded to 27 rows and 12 columns, with size_string filling every
		// empty cell.
		Assert.Equal((27, 12), (t.data.Count, t.columns.Count));
		Assert.Equal(new[] { "1", "2", xSheet.size_string }, t.data[1].elements.Take(3).Select(e => e.value));
		Assert.All(t.data[26].elements, e => Assert.Equal(xSheet.size_string, e.value));
		string csv = s.getTable_to_CSV();
		Assert.Equal(27, csv.Split('\n').Length);
		// The header row is written back padded with the filler as well.
		Assert.StartsWith("a,b,c," + xSheet.size_string + ",", csv);
		s.setCSV_to_Table(csv);
		// Reading back a written CSV and writing it again gives the same text.
		Assert.Equal(csv, s.getTable_to_CSV());
		s.setCSV_to_Table(string.Join(",", Enumerable.Range(0, 14)) + "\n" + string.Join(",", Enumerable.Range(0, 16)));
		// Wider input widens the table to its first line's 14 columns, and the longer second row
		// is cut to that width.
		Assert.Equal(14, t.columns.Count);
		Assert.Equal(14, t.data[1].elements.Count);
	}

	[Fact]
	public void SheetHeaderClickSortsBothWaysWithEmptyCellsLast() {
		Table t = Sheet(out xSheet s);
		s.setCSV_to_Table_with_Header("n,name\n3,b\n10,\n,a\n2,c");
		Assert.Equal(new[] { "n", "name" }, t.columns.Select(c => c.headerValue));
		// With a header, the 26 data rows are written as 27 lines.
		Assert.Equal(26, t.data.Count);
		Assert.Equal(27, s.getTable_to_CSV().Split('\n').Length);
		// Cells are trimmed because padding leaves extra characters around the short values.
		string Col(int c) => string.Join(",", t.data.Take(5).Select(d => d.elements[c].value.Trim()));
		t.ClickHeader(t.columns[0], null);
		// A first click sorts numbers descending and a second ascending, with empty cells kept
		// last both times.
		Assert.Equal("10,3,2,,", Col(0));
		t.ClickHeader(t.columns[0], null);
		Assert.Equal("2,3,10,,", Col(0));
		t.ClickHeader(t.columns[1], null);
		Assert.Equal("c,b,a,,", Col(1));
		t.ClickHeader(t.columns[1], null);
		Assert.Equal("a,b,c,,", Col(1));
		s.setCSV_to_Table_with_Header("x,y\n1,2", false);
		// Passing false takes the headers from the second line instead of "x,y".
		Assert.Equal(new[] { "1", "2" }, t.columns.Select(c => c.headerValue));
	}

	[Fact]
	public void SheetKeysMoveTheSelectionAndResetEmptiesIt() {
		Table t = Sheet(out xSheet s);
		s.setCSV_to_Table("a,b\nc,d");
		var got = new List<string>();
		s.onSelected = (d, c) => got.Add(d.uid + ":" + c.idx);
		void Press(KeyCode k) { Host.PressKey(k); Host.Step(); Host.ReleaseKey(k); }
		foreach (KeyCode k in new[] { KeyCode.Tab, KeyCode.Return, KeyCode.DownArrow, KeyCode.UpArrow, KeyCode.LeftArrow, KeyCode.RightArrow })
			Press(k);
		// Each entry is the row uid and column index. Tab steps right, Return and Down go one row
		// down, Up goes back, and Left and Right change the column.
		Assert.Equal(new[] { "0:1", "1:1", "2:1", "1:1", "1:0", "1:1" }, got);
		s.Reset();
		// Reset leaves no rows and one column.
		Assert.Equal((0, 1), (t.data.Count, t.columns.Count));
		t.data.Add(Datum.Body("x"));
		Press(KeyCode.Tab);
		// After Reset, Tab selects nothing even with a row added.
		Assert.Equal(6, got.Count);
	}
}
